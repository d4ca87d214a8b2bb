/*
 * Wraps GirosEmpresas data for a licence in static calls to the Sql helper: stored procedures add,
 * modify and read giros, and plain queries list the active giros and the companies that use one.
 * Each method catches its own exceptions, logs them with Sql.RegistrarError and returns false, 0
 * or an empty DataTable, so callers see a failure only as an empty or negative result. The three
 * Agregar variants run the same AgregarGiroEmpresa procedure and differ only in what they take
 * from its result. BajaGiroEmpresa is the only method that manages its own connection and
 * transaction, because it runs two procedures as one unit.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class GirosEmpresas
    {
        /// <summary>
        /// Returns true only when the AgregarGiroEmpresa procedure returns at least one row; an
        /// empty result and an exception both give false.
        /// </summary>
        public static bool AgregarGiroEmpresa(int idLicencia, int idUsuario, string GiroEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarGiroEmpresa", new Sql.Parametro("@GiroEmpresa", SqlDbType.NVarChar, GiroEmpresa),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                if (dt.Rows.Count > 0)
                    return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
                return false;
            }

            return false;
        }

        /// <summary>
        /// Reads IdGiroEmpresa from the first returned row. A result of 0 means that no row came
        /// back, that the value could not be converted, or that the call threw.
        /// </summary>
        public static int AgregarGiroEmpresaRetId(int idLicencia, int idUsuario, string GiroEmpresa)
        {
            DataTable dt = new DataTable();
            var result = 0;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarGiroEmpresa", new Sql.Parametro("@GiroEmpresa", SqlDbType.NVarChar, GiroEmpresa),
                 new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                if (dt.Rows.Count > 0) result = Convert.ToInt32(dt.Rows[0]["IdGiroEmpresa"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
            }

            return result;
        }

        /// <summary>
        /// Returns the procedure's rows unchanged, or an empty DataTable when the call throws.
        /// </summary>
        public static DataTable AgregarGiroEmpresaRetDT(int idLicencia, int idUsuario, string GiroEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarGiroEmpresa", new Sql.Parametro("@GiroEmpresa", SqlDbType.NVarChar, GiroEmpresa),
                 new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
            }

            return dt;
        }

        /// <summary>
        /// True means only that EjecutarSP returned without throwing; this method does not check
        /// whether a row with IdGiroEmpresa existed.
        /// </summary>
        public static bool ModificarGiroEmpresa(int idLicencia, int idUsuario, int IdGiroEmpresa, string GiroEmpresa)
        {

            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarGiroEmpresa", new Sql.Parametro("@IdGiroEmpresa", SqlDbType.Int, IdGiroEmpresa), new Sql.Parametro("@GiroEmpresa", SqlDbType.NVarChar, GiroEmpresa), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
                return false;
            }

            return true;
        }

        public static bool BajaGiroEmpresa(int idLicencia, int idUsuario, int IdGiroEmpresa)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction tran;
            // The connection and transaction are created before the try, so a failure to open or
            // begin one reaches the caller as an exception instead of as false.
            SqlConnection cn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            cn.Open();
            tran = cn.BeginTransaction("BajaGiroEmpresa");
            cmd.Transaction = tran;
            cmd.Connection = cn;

            try
            {
                //Baja el Giro
                cmd.CommandText = "BajaGiroEmpresa";
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdGiroEmpresa", SqlDbType.Int).Value = IdGiroEmpresa;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();
                // The same command is reused, so clearing its parameters makes the second
                // procedure receive only @IdGiroEmpresa and not the first call's @IdUsuario.
                cmd.Parameters.Clear();

                cmd.CommandText = "EliminarCategoriasEmpresaPorGiro";
                cmd.Parameters.Add("@IdGiroEmpresa", SqlDbType.Int).Value = IdGiroEmpresa;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.ExecuteNonQuery();

                //Hace el commit a la transaccion.                   
                tran.Commit();

                return true;
            }
            catch (Exception ex)
            {
                // Rolling back discards the changes from both procedures when either one fails, so
                // the two run as one unit.
                tran.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return false;
            }
            finally
            {
                // Runs after both commit and rollback, releasing the connection this method
                // opened.
                cn.Close();
                cmd.Dispose();
                cmd = null;
            }
        }

        public static DataTable AsignadoAEmpresa(int idLicencia, int idUsuario, int IdGiroEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // Lists GiroEmpresa and Nombre for each vwEmpresas row that uses this giro; an
                // empty table can also mean that the query failed.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT GiroEmpresa, Nombre FROM vwEmpresas WHERE IdGiroEmpresa = @IdGiroEmpresa", new Sql.Parametro("@IdGiroEmpresa", SqlDbType.Int, IdGiroEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
            }

            return dt;
        }
        public static DataTable ObtenerGirosEmpresasActivos(int idLicencia, int idUsuario)
        {
            System.Data.DataTable dt;
            try
            {
                // Filters to Baja = 0. On failure the catch below substitutes an empty table
                // instead of leaving dt unassigned.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwGirosEmpresas WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
                dt = new DataTable();
            }

            return dt;
        }
        public static DataTable ObtenerGiroEmpresaPorIdCategoriaEmpresa(int idLicencia, int idUsuario, int idCategoria)
        {
            System.Data.DataTable dt;
            try
            {
                // Looks up the giro linked to a category through its procedure, and falls back to
                // an empty table when the call throws.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerGiroEmpresaPorIdCategoriaEmpresa", new Sql.Parametro("@IdCategoriaEmpresa", SqlDbType.Int, idCategoria));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
                dt = new DataTable();
            }

            return dt;
        }


        public static DataTable ObtenerGiroEmpresa(int idLicencia, int idUsuario, int idGiroEmpresa)
        {
            System.Data.DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerGiroEmpresa", new Sql.Parametro("@IdGiroEmpresa", SqlDbType.Int, idGiroEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GirosEmpresas.cs");
                dt = new DataTable();
            }

            return dt;
        }
    }




}
