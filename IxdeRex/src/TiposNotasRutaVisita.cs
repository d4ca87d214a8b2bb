/*
 * Note types for route visits are managed here: each type carries a name and a FotoObligatoria
 * flag sent as a SQL bit. Inserts, updates, deactivation and existence checks go to stored
 * procedures, and reads query the vwTiposNotasRutaVisita view. The three Agregar variants each run
 * AgregarTipoNotaRutaVisita once and differ only in the result they derive from its rows: a bool,
 * the first row's id, or the table itself. Every method catches exceptions, logs them via
 * Sql.RegistrarError, and returns false, 0 or an empty table, so callers never see the exception.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposNotasRutaVisita
    {

        /// <summary>
        /// True only when the procedure returns at least one row; if it completes with no rows
        /// selected, the caller gets false, exactly as when it throws.
        /// </summary>
        public static bool AgregarTipoNotaRutaVisita(int idLicencia, int idUsuario, string TipoNotaRutaVisita,bool fotoObligatoria)
        {
            DataTable dtTiposNotasRutaVisita = new DataTable();
            try
            {
                dtTiposNotasRutaVisita = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoNotaRutaVisita", new Sql.Parametro("@TipoNotaRutaVisita", SqlDbType.NVarChar, TipoNotaRutaVisita),
                                                                                       new Sql.Parametro("@FotoObligatoria", SqlDbType.Bit, fotoObligatoria),
                                                                                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                if (dtTiposNotasRutaVisita.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposNotasRutaVisita.cs");
                return false;
            }
        }

        public static int AgregarTipoNotaRutaVisitaRetId(int idLicencia, int idUsuario, string TipoNotaRutaVisita, bool fotoObligatoria)
        {
            DataTable dtTiposNotasRutaVisita = new DataTable();
            // Default result; it is kept when the procedure returns no rows or when an exception
            // is caught, so 0 always means that no id was read.
            int IdTipoNotaRutaVisita = 0;
            try
            {
                dtTiposNotasRutaVisita = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoNotaRutaVisita", new Sql.Parametro("@TipoNotaRutaVisita", SqlDbType.NVarChar, TipoNotaRutaVisita),
                                                                                       new Sql.Parametro("@FotoObligatoria", SqlDbType.Bit, fotoObligatoria),
                                                                                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // The id is taken from the first row only. A DBNull there makes Convert.ToInt32
                // throw InvalidCastException, which is logged and leaves 0.
                if (dtTiposNotasRutaVisita.Rows.Count > 0)
                    IdTipoNotaRutaVisita = Convert.ToInt32(dtTiposNotasRutaVisita.Rows[0]["IdTipoNotaRutaVisita"]);


            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposNotasRutaVisita.cs");

            }

            return IdTipoNotaRutaVisita;

        }

        /// <summary>
        /// Returns the procedure's rows as they come, including every column the procedure selects;
        /// after an exception the caller receives the empty table created on entry.
        /// </summary>
        public static DataTable AgregarTipoNotaRutaVisitaRetDT(int idLicencia, int idUsuario, string TipoNotaRutaVisita,bool fotoObligatoria)
        {
            DataTable dtTiposNotasRutaVisita = new DataTable();
            try
            {
                dtTiposNotasRutaVisita = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoNotaRutaVisita", new Sql.Parametro("@TipoNotaRutaVisita", SqlDbType.NVarChar, TipoNotaRutaVisita),
                                                                                       new Sql.Parametro("@FotoObligatoria", SqlDbType.Bit, fotoObligatoria),
                                                                                       new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposNotasRutaVisita.cs");

            }

            return dtTiposNotasRutaVisita;
        }

        /// <summary>
        /// The flag is sent along with the name on every update, so callers must pass the current
        /// FotoObligatoria value even when they only rename. True means only that no exception was
        /// thrown.
        /// </summary>
        public static bool ModificarTipoNotaRutaVisita(int idLicencia, int idUsuario, int IdTipoNotaRutaVisita, string TipoNotaRutaVisita,bool fotoObligatoria)
        {
            try
            {

                Sql.EjecutarSP(idLicencia, "ModificarTipoNotaRutaVisita", new Sql.Parametro("@IdTipoNotaRutaVisita", SqlDbType.Int, IdTipoNotaRutaVisita),
                                                                 new Sql.Parametro("@TipoNotaRutaVisita", SqlDbType.NVarChar, TipoNotaRutaVisita),
                                                                 new Sql.Parametro("@FotoObligatoria", SqlDbType.Bit, fotoObligatoria),
                                                                 new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposNotasRutaVisita.cs");
                return false;
            }
        }

        public static bool ExisteTipoNotaRutaVisita(int idLicencia, int idUsuario, string TipoNotaRutaVisita)
        {
            try
            {

                // The check uses the name alone, not the photo flag or the user. A null scalar
                // converts to false, a DBNull scalar throws and yields false after logging, and a
                // failed call also yields false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteTipoNotaRutaVisita", System.Data.CommandType.StoredProcedure,
                                                                                   new Sql.Parametro("@TipoNotaRutaVisita", SqlDbType.NVarChar, TipoNotaRutaVisita)));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposNotasRutaVisita.cs");
                return false;
            }
        }

        public static bool BajaTipoNotaRutaVisita(int idLicencia, int idUsuario, int IdTipoNotaRutaVisita)
        {
            try
            {
                // Reports true once the procedure runs without throwing; an id that matches
                // nothing still gives true.
                Sql.EjecutarSP(idLicencia, "BajaTipoNotaRutaVisita", new Sql.Parametro("@IdTipoNotaRutaVisita", SqlDbType.Int, IdTipoNotaRutaVisita),
                                                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposNotasRutaVisita.cs");
                return false;
            }
        }

        public static DataTable ObtenerTipoNotaRutaVisita(int idLicencia, int idUsuario, int IdTipoNotaRutaVisita)
        {
            DataTable dt = new DataTable();
            try
            {
                // Looks up one type by id with no Baja filter, so a type excluded from the list
                // method below can still be fetched here.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposNotasRutaVisita WHERE IdTipoNotaRutaVisita = @IdTipoNotaRutaVisita", new Sql.Parametro("@IdTipoNotaRutaVisita", System.Data.SqlDbType.Int, IdTipoNotaRutaVisita));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposNotasRutaVisita.cs");
            }

            return dt;
        }

        public static DataTable ObtenerTiposNotasRutaVisita(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // Lists only types whose Baja is 0.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwTiposNotasRutaVisita WHERE Baja = 0");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposNotasRutaVisita.cs");
            }

            return dt;
        }
    }
}
