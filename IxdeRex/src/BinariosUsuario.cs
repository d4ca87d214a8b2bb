/*
 * Reads and writes per-user binary records (file name, extension, blob bytes and a type id)
 * through the Sql helper, with a license id passed on every call. The two readers return a
 * DataTable. On any exception they log through Sql.RegistrarError and return the empty table
 * created at the start, so callers cannot tell a failure from no rows. The two writers run stored
 * procedures and return true on success, or log and return false on any exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class BinariosUsuario
    {
        #region Metodos
        public static DataTable ObtenerPorIdUsuario(int idUsuario, int idLicencia)
        {
            DataTable dt = new DataTable();
            try
            {
                // The user id is sent as a typed parameter, not concatenated into the query text.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosUsuarios WHERE IdUsuario = @IdUsuario", new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            { Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosUsuario.ObtenerPorIdUsuario"); }
            // After a caught exception this still returns the table created at the top, which has
            // no columns or rows.
            return dt;
        }

        public static DataTable Obtener(int idLicencia)
        {
            DataTable dt = new DataTable();
            try
            {
                // Has no filter, so it returns all rows, and the license id is the only scoping
                // input.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosUsuario");
            }
            catch(Exception ex)
            { Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosUsuario.Obtener"); }
            return dt;
        }

        public static bool AgregarBinarioUsuario(int idLicencia, int idUsuario, string ext, string archivo, byte[] imagen, int tipoBinario)
        {
            try
            {
                // The same idUsuario fills the owner, creating-user and changing-user parameters.
                // The two timestamps come from separate DateTime.Now reads, so they can differ
                // slightly.
                Sql.EjecutarSP(idLicencia, "AgregarBinarioUsuario",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, tipoBinario), 
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, archivo),
                    new Sql.Parametro("@Blob", SqlDbType.VarBinary, imagen),
                    new Sql.Parametro("@Extension", SqlDbType.NVarChar, ext),
                    new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, DateTime.Now),
                    new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
            }
            catch (Exception ex)
            {
                // Unlike the readers, this logs the real license and user ids instead of 0 and
                // null.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosUsuario.AgregarBinarioUsuario");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The archivo and ext parameters come in the opposite order from AgregarBinarioUsuario.
        /// Both are strings, so a caller that swaps them still compiles.
        /// </summary>
        public static bool ModificarBinarioUsuario(int idLicencia, int idUsuario, int idBinarioUsuario, string archivo, string ext, byte[] imagen, int tipoBinario)
        {
            try
            {
                // Sends only the change user and change time, with no creation fields.
                Sql.EjecutarSP(idLicencia, "ActualizarBinarioUsuario",
                    new Sql.Parametro("@IdBinarioUsuario", SqlDbType.Int, idBinarioUsuario),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, tipoBinario),
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, archivo),
                    new Sql.Parametro("@Blob", SqlDbType.VarBinary, imagen),
                    new Sql.Parametro("@Extension", SqlDbType.NVarChar, ext),
                    new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosUsuario.ModificarBinarioUsuario");
                return false;
            }
            return true;
        }
        #endregion
    }
}
