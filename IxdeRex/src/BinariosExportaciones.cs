/*
 * Manages export files in BinariosExportaciones through the Sql helper. Insertion returns the new
 * id, deletion works either by id or by a name prefix, and reads fetch by id or by the same
 * prefix. Each method logs any exception with Sql.RegistrarError and falls back to 0, false or an
 * empty table.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class BinariosExportaciones
    {
        /// <summary>
        /// Returns the new id read from the IdBinarioExportacion column of the first returned row.
        /// The result is 0 when the procedure returns a null or empty table, lacks that column, or
        /// throws. Callers should therefore treat 0 as failure.
        /// </summary>
        public static int AgregarBinarioExportacion(int IdLicencia, int IdUsuario, TiposBinarios TipoBinario, string NombreArchivo, string Extension, byte[] Blob)
        {
            int IdBinarioExportacion = 0;

            try
            {
                DataTable dt = Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarBinarioExportacion",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, (int)TipoBinario),
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, NombreArchivo),
                    new Sql.Parametro("@Extension", SqlDbType.NVarChar, Extension),
                    new Sql.Parametro("@Blob", SqlDbType.VarBinary, Blob));

                if (dt != null && dt.Rows.Count > 0)
                    IdBinarioExportacion = Convert.ToInt32(dt.Rows[0]["IdBinarioExportacion"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "BinariosExportaciones.cs");
            }

            return IdBinarioExportacion;
        }

        /// <summary>
        /// Deletes one row by id. IdUsuario only feeds the error log.
        /// </summary>
        public static bool EliminarBinarioExportacion(int IdLicencia, int IdUsuario, int IdBinarioExportacion)
        {
            try
            {
                Sql.EjecutarSP(IdLicencia, "EliminarBinarioExportacion",
                    new Sql.Parametro("@IdBinarioExportacion", SqlDbType.Int, IdBinarioExportacion));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "BinariosExportaciones.cs");
                return false;
            }
        }

        public static bool EliminarBinarioExportacion(int IdLicencia, int IdUsuario, string NombreArchivo)
        {
            try
            {
                // Prefix delete: the pattern is the given name followed by '%', so 'Reporte'
                // removes both 'Reporte.xlsx' and 'Reporte2.pdf'. Any '%' or '_' inside
                // NombreArchivo also acts as a wildcard, and an empty name matches every row.
                Sql.EjecutarQuery(IdLicencia, "DELETE FROM BinariosExportaciones WHERE NombreArchivo Like @NombreArchivo + '%'",
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, NombreArchivo));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "BinariosExportaciones.cs");
                return false;
            }
        }

        /// <summary>
        /// Reads one export row by id from BinariosExportaciones, not from the conceptos view.
        /// </summary>
        public static DataTable ObtenerBinarioConcepto(int idLicencia, int idUsuario, int IdBinarioExportacion)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosExportaciones WHERE IdBinarioExportacion = @IdBinarioExportacion",
                    new Sql.Parametro("@IdBinarioExportacion", SqlDbType.Int, IdBinarioExportacion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosExportaciones.cs");
            }

            return dt;
        }

        public static DataTable ObtenerExportacionPorNombre(int idLicencia, int idUsuario, string NombreArchivo)
        {
            DataTable dt = new DataTable();

            try
            {
                // Uses the same prefix pattern as the name-based delete, so calling both with the
                // same name reads exactly the rows that delete would remove.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosExportaciones WHERE NombreArchivo Like @NombreArchivo + '%'",
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, NombreArchivo));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosExportaciones.cs");
            }

            return dt;
        }

    }
}
