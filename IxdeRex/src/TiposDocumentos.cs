/*
 * Document types are read from the TiposDocumentos table in four ways: the full list, only rows
 * flagged Visible = 1, one row by id, or rows whose Descripcion equals a given text. Each method
 * runs one parameterized query through Sql.ObtenerDTDesdeQuery. On an exception it logs the error
 * and returns the empty DataTable it created on entry, so an empty result can mean either no match
 * or a failed query.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposDocumentos
    {
        
        public static DataTable ObtenerTiposDocumentos(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposDocumentos");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "TiposDocumentos.cs");
            }

            return dt;
        }

        public static DataTable ObtenerTiposDocumentosVisibles(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // Visible is compared with 1, so rows where it holds 0 or NULL are left out.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposDocumentos WHERE Visible = 1");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "TiposDocumentos.cs");
            }

            return dt;
        }

        public static DataTable ObtenerTipoDocumento(int idLicencia, int idUsuario, int idTipoDocumento)
        {
            DataTable dt = new DataTable();
            try
            {
                // An unknown id yields a table with no rows rather than an exception.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM TiposDocumentos WHERE  IdTipoDocumento = @idTipoDocumento", new Sql.Parametro("@idTipoDocumento", System.Data.SqlDbType.Int, idTipoDocumento));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposDocumentos.cs");
            }

            return dt;
        }


        public static DataTable ObtenerTipoDocumentoPorDescripcion(int idLicencia, int idUsuario, string Descripcion)
        {
            DataTable dt = new DataTable();
            try
            {
                // This is an exact equality match. Case sensitivity follows the column's
                // collation, and more than one row comes back if descriptions repeat.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM TiposDocumentos WHERE  Descripcion = @Descripcion", new Sql.Parametro("@Descripcion", System.Data.SqlDbType.NVarChar, Descripcion));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "TiposDocumentos.cs");
            }

            return dt;
        }
    }
}
