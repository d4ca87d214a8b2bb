/*
 * Expense types are inserted, updated, deactivated and checked for existence through stored
 * procedures, and read through queries on the vwTiposGastos view. The three Agregar variants run
 * the same AgregarTipoGasto procedure and differ only in what they make of its rows: a bool for at
 * least one row, the IdTipoGasto of the first row, or the raw table. Each variant runs the
 * procedure once, so calling two of them runs it twice. Every method logs exceptions via
 * Sql.RegistrarError and returns false, 0 or an empty table instead of throwing.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposGastos
    {
        public static bool AgregarTipoGasto(int idLicencia, int idUsuario, string TipoGasto)
        {
            DataTable dtTiposGastos = new DataTable();
            try
            {
                dtTiposGastos = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoGasto", new Sql.Parametro("@TipoGasto", SqlDbType.NVarChar, TipoGasto),
                                                                                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // Success requires the procedure to return at least one row; a call that completes
                // but selects nothing returns false, exactly like a failure.
                if (dtTiposGastos.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposGastos.cs");
                return false;
            }
        }
        public static int AgregarTipoGastoRetId(int idLicencia, int idUsuario, string TipoGasto)
        {
            DataTable dtTiposGastos = new DataTable();
            // Stays 0 when the procedure returns no rows or when anything throws, so a result of 0
            // means that no id was obtained.
            int IdTipoGasto = 0;
            try
            {
                dtTiposGastos = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoGasto", new Sql.Parametro("@TipoGasto", SqlDbType.NVarChar, TipoGasto),
                                                                                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // If IdTipoGasto in the first row is DBNull, Convert.ToInt32 throws
                // InvalidCastException; that exception is logged and the result stays 0.
                if (dtTiposGastos.Rows.Count > 0)
                    IdTipoGasto = Convert.ToInt32(dtTiposGastos.Rows[0]["IdTipoGasto"]);
                

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposGastos.cs");

            }

            return IdTipoGasto;

        }

        /// <summary>
        /// Hands the procedure's rows to the caller unchanged; on an exception the table is the
        /// empty one created on entry.
        /// </summary>
        public static DataTable AgregarTipoGastoRetDT(int idLicencia, int idUsuario, string TipoGasto)
        {
            DataTable dtTiposGastos = new DataTable();
            try
            {
                dtTiposGastos = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoGasto", new Sql.Parametro("@TipoGasto", SqlDbType.NVarChar, TipoGasto),
                                                                                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposGastos.cs");
                
            }

            return dtTiposGastos;
        }

        public static bool ModificarTipoGasto(int idLicencia, int idUsuario, int IdTipoGasto, string TipoGasto)
        {
            try
            {

                // Returns true as soon as the call completes; there is no check that IdTipoGasto
                // matched a row.
                Sql.EjecutarSP(idLicencia, "ModificarTipoGasto", new Sql.Parametro("@IdTipoGasto", SqlDbType.Int, IdTipoGasto),
                                                                 new Sql.Parametro("@TipoGasto", SqlDbType.NVarChar, TipoGasto),
                                                                 new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposGastos.cs");
                return false;
            }
        }

        public static bool BajaTipoGasto(int idLicencia, int idUsuario, int IdTipoGasto)
        {
            try
            {
                // Same contract as the update: true only means that the procedure ran without
                // throwing.
                Sql.EjecutarSP(idLicencia, "BajaTipoGasto", new Sql.Parametro("@IdTipoGasto", SqlDbType.Int, IdTipoGasto),
                                                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposGastos.cs");
                return false;
            }
        }

        public static bool ExisteTipoGasto(int idLicencia, int idUsuario, string TipoGasto)
        {
            try
            {

                 // Convert.ToBoolean turns a null scalar into false, and a DBNull scalar throws
                 // and is logged, which also returns false. A failed call returns false as well,
                 // so false cannot tell absence from error. The check sends only the name, not the
                 // user.
                 return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteTipoGasto", System.Data.CommandType.StoredProcedure,
                                                                                    new Sql.Parametro("@TipoGasto", SqlDbType.NVarChar, TipoGasto)));
          
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposGastos.cs");
                return false;
            }
        }


        public static DataTable ObtenerTiposGastos(int idLicencia, int idUsuario)
        {
            DataTable dtTipoGasto = new DataTable();
            try
            {
                // Lists only rows with Baja = 0, whereas ObtenerTipoGasto below fetches by id
                // without that filter, so it still finds a row whose Baja is set.
                dtTipoGasto = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposGastos WHERE Baja = 0");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposGastos.cs");
            }

            return dtTipoGasto;
        }

        public static DataTable ObtenerTipoGasto(int idLicencia, int idUsuario, int IdTipoGasto)
        {
            DataTable dtTipoGasto = new DataTable();
            try
            {
                dtTipoGasto = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposGastos WHERE IdTipoGasto = @IdTipoGasto", new Sql.Parametro("@IdTipoGasto", System.Data.SqlDbType.Int, IdTipoGasto));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposGastos.cs");
            }

            return dtTipoGasto;
        }


    }
}
