/*
 * Static data-access helpers for barcode-type records, read directly from the TiposCodigosBarras
 * table. Each method runs one stored procedure or query through Sql and catches any exception. The
 * exception is logged with RegistrarError under the license and user, and the method returns
 * false, 0, or the empty DataTable it created instead of throwing. The three Agregar variants
 * share one procedure call and differ only in what they return.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class TiposCodigosBarras
    {
        /// <summary>
        /// True only when a non-null table with at least one row comes back. No rows, a null table
        /// and a caught exception all give false.
        /// </summary>
        public static bool AgregarTipoCodigoBarras(int idLicencia, int IdUsuario, int TipoCodigoBarras, string RegexCodigoBarras)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoCodigoBarras", new Sql.Parametro("@TipoCodigoBarras", SqlDbType.NVarChar, TipoCodigoBarras), new Sql.Parametro("@RegexCodigoBarras", SqlDbType.NVarChar, RegexCodigoBarras), new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));

                if (dtr != null && dtr.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCodigosBarras.cs");
                return false;
            }

        }

        /// <summary>
        /// IdTipoCodigoBarras starts at 0 and stays 0 unless the first returned row parses as an
        /// int. Going through ToString and TryParse means a DBNull value gives an empty string,
        /// which fails to parse and leaves 0 without throwing. A missing column still throws; it is
        /// caught and logged, and 0 is returned.
        /// </summary>
        public static int AgregarTipoCodigoBarrasRetId(int idLicencia, int IdUsuario, int TipoCodigoBarras, string RegexCodigoBarras)
        {
            DataTable dtr = new DataTable();
            int IdTipoCodigoBarras = 0;
            try
            {
                dtr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoCodigoBarras", new Sql.Parametro("@TipoCodigoBarras", SqlDbType.NVarChar, TipoCodigoBarras), new Sql.Parametro("@RegexCodigoBarras", SqlDbType.NVarChar, RegexCodigoBarras), new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));

                if (dtr != null && dtr.Rows.Count > 0)
                    Int32.TryParse(dtr.Rows[0]["IdTipoCodigoBarras"].ToString(), out IdTipoCodigoBarras);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCodigosBarras.cs");
            }

            return IdTipoCodigoBarras;
        }

        /// <summary>
        /// Returns the procedure's table as-is. On an exception the empty DataTable created above
        /// is returned, so callers must check rows before indexing.
        /// </summary>
        public static DataTable AgregarTipoCodigoBarrasRetDt(int idLicencia, int IdUsuario, int TipoCodigoBarras, string RegexCodigoBarras)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarTipoCodigoBarras", new Sql.Parametro("@TipoCodigoBarras", SqlDbType.NVarChar, TipoCodigoBarras), new Sql.Parametro("@RegexCodigoBarras", SqlDbType.NVarChar, RegexCodigoBarras), new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCodigosBarras.cs");
            }
            return dtr;
        }

        /// <summary>
        /// True just means EjecutarSP did not throw; a nonexistent IdTipoCodigoBarras still yields
        /// true.
        /// </summary>
        public static bool ModificarTipoCodigoBarras(int idLicencia, int IdUsuario, int IdTipoCodigoBarras, int TipoCodigoBarras, string RegexCodigoBarras)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarTipoCodigoBarras", new Sql.Parametro("@IdTipoCodigoBarras", SqlDbType.Int, IdTipoCodigoBarras), new Sql.Parametro("@TipoCodigoBarras", SqlDbType.NVarChar, TipoCodigoBarras), new Sql.Parametro("@RegexCodigoBarras", SqlDbType.NVarChar, RegexCodigoBarras), new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCodigosBarras.cs");
                return false;
            }
        }

        /// <summary>
        /// Same contract as the modify method: success is only the absence of an exception.
        /// </summary>
        public static bool BajaTipoCodigoBarras(int idLicencia, int IdUsuario, int IdTipoCodigoBarras)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaTipoCodigoBarras", new Sql.Parametro("@IdTipoCodigoBarras", SqlDbType.Int, IdTipoCodigoBarras), new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCodigosBarras.cs");
                return false;
            }
        }

        /// <summary>
        /// Only rows with Baja = 0 are listed, and there is no company filter.
        /// </summary>
        public static DataTable ObtenerTiposCodigosBarras(int idLicencia, int IdUsuario)
        {
            DataTable dtr = new DataTable();

            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposCodigosBarras WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCodigosBarras.cs");
            }
            return dtr;
        }

        /// <summary>
        /// No Baja filter, so removed barcode types are still returned by id.
        /// </summary>
        public static DataTable ObtenerTipoCodigoBarras(int idLicencia, int IdUsuario, int IdTipoCodigoBarras)
        {
            DataTable dtr = new DataTable();
            try
            {
                dtr = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposCodigosBarras WHERE IdTipoCodigoBarras = @IdTipoCodigoBarras" ,
                    new Sql.Parametro("@IdTipoCodigoBarras", SqlDbType.Int, IdTipoCodigoBarras));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "TiposCodigosBarras.cs");
            }
            return dtr;
        }
    }
}
