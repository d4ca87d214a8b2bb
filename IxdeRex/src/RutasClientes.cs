/*
 * Manages which clients belong to a route and in what order, through static wrappers over the Sql
 * helper. Adds go through the AgregarRutaCliente procedure in flag, id and table variants. Order
 * changes and single removals go through stored procedures, while removing every client of a route
 * is a direct UPDATE that sets Baja to 1. Reads over vwRutasClientes either keep only rows with
 * Baja = 0 or, in the lookup by id and the CualquierEstatus variant, include removed rows too.
 * Every method catches exceptions, logs them under idUsuario and returns false, 0 or a possibly
 * empty table instead of throwing.
 */
using IdeaTransferContPAQi;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class RutasClientes
    {
        /// <summary>
        /// Adds a client to a route at the given Orden position. The result is true only when the
        /// procedure returns at least one row. The three Agregar variants send identical parameters
        /// to the same procedure.
        /// </summary>
        public static Boolean AgregarRutaCliente(int idLicencia, int idUsuario, int IdRuta, int IdCliente, int Orden)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaCliente", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                                                                        new Sql.Parametro("@Orden", SqlDbType.Int, Orden), 
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                if (dt.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Same insert, returning the new IdRutaCliente, or 0 when there is no row or an error
        /// occurs.
        /// </summary>
        public static Int32 AgregarRutaClienteRetId(int idLicencia, int idUsuario, int IdRuta, int IdCliente, int Orden)
        {
            DataTable dt = new DataTable();
            int IdRutaCliente = 0;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaCliente", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                                                                        new Sql.Parametro("@Orden", SqlDbType.Int, Orden),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // A DBNull value or a missing IdRutaCliente column throws here, and the catch then
                // returns the initial 0.
                if (dt.Rows.Count > 0)
                    IdRutaCliente = Convert.ToInt32(dt.Rows[0]["IdRutaCliente"]);

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
            }
            return IdRutaCliente;
        }

        /// <summary>
        /// Returns the procedure's full result. On an exception it returns the empty table created
        /// above, which looks the same as an empty result.
        /// </summary>
        public static DataTable AgregarRutaClienteRetDT(int idLicencia, int idUsuario, int IdRuta, int IdCliente, int Orden)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRutaCliente", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                                                                        new Sql.Parametro("@Orden", SqlDbType.Int, Orden),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Changes only the Orden of one route-client link. A true result means the procedure did
        /// not throw; it does not confirm that a row was updated.
        /// </summary>
        public static Boolean ModificarRutaCliente(int idLicencia, int idUsuario, int IdRutaCliente, int Orden)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarRutaCliente", new Sql.Parametro("@IdRutaCliente", SqlDbType.Int, IdRutaCliente),
                                                                        new Sql.Parametro("@Orden", SqlDbType.Int, Orden), 
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Removes a single route-client link through the BajaRutaCliente procedure. As with the
        /// other edits, true only reflects the absence of an exception.
        /// </summary>
        public static Boolean BajaRutaCliente(int idLicencia, int idUsuario, int IdRutaCliente)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaRutaCliente", new Sql.Parametro("@IdRutaCliente", SqlDbType.Int, IdRutaCliente),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
                return false;
            }
        }

        /// <summary>
        /// Marks every client link of the route with Baja = 1 in one statement, stamping the user
        /// and server time. Rows stay in the table, so the Baja = 0 reads below stop returning them
        /// while ObtenerRutasClientePorIdRutaCualquierEstatus still does.
        /// </summary>
        public static Boolean BajaRutasClientesPorIdRuta(int idLicencia, int idUsuario, int IdRuta)
        {
            try
            {
                Sql.EjecutarQuery(idLicencia, "UPDATE RutasClientes SET Baja = 1," +
                                                "IdUsuarioCambio = @IdUsuario," +
                                                "FechaHoraCambio = GETDATE()" +
                                                "WHERE IdRuta = @IdRuta", new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta),
                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasAgenda.cs");
                return false;
            }
        }

        /// <summary>
        /// Looks up one link by id without checking Baja, so links that were removed are still
        /// returned.
        /// </summary>
        public static DataTable ObtenerRutaCliente(int idLicencia, int idUsuario, int IdRutaCliente)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasClientes WHERE IdRutaCliente = @IdRutaCliente",
                                    new Sql.Parametro("@IdRutaCliente", SqlDbType.Int, IdRutaCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Active clients of one route, meaning only rows with Baja = 0.
        /// </summary>
        public static DataTable ObtenerRutasClientePorIdRuta(int idLicencia, int idUsuario, int IdRuta)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasClientes WHERE Baja = 0 AND IdRuta = @IdRuta",
                                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Active links across all routes.
        /// </summary>
        public static DataTable ObtenerRutasClientes(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasClientes WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
            }
            return dt;
        }

        /// <summary>
        /// All links of a route, whether removed or not.
        /// </summary>
        public static DataTable ObtenerRutasClientePorIdRutaCualquierEstatus(int idLicencia, int idUsuario, int IdRuta)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRutasClientes WHERE IdRuta = @IdRuta",
                                    new Sql.Parametro("@IdRuta", SqlDbType.Int, IdRuta));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RutasClientes.cs");
            }
            return dt;
        }

    }
}
