/*
 * Reads and updates the per-license settings kept in the Configuraciones table, and fetches single
 * values (banners and a license string) through stored procedures. Every method goes through the
 * Sql helper keyed by idLicencia. Any exception is logged through Sql.RegistrarError with this
 * file name, and the method returns false, an empty string or a DataTable instead of throwing. The
 * table queries share one SELECT that adds a computed Pagina column, so callers can group settings
 * by the part of Referencia before its first '|'.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Security.Cryptography;


namespace IxdeRex
{
    public static class Configuracion
    {
        #region ACTUALIZACION DE CONFIGURACION
        /// <summary>
        /// Updates one setting by name. When the name is exactly "ConexionCONTPAQi" (an ordinal,
        /// case-sensitive comparison), the value is also passed to
        /// Licencias.ModificarConexionCONTPAQi after the setting procedure has run. If that second
        /// call throws, the method returns false even though the setting update has already been
        /// applied.
        /// </summary>
        public static bool ModificarConfiguracion(int idLicencia, int idUsuario, string Configuracion, string Valor)
        {
            try
            {
                Sql.EjecutarSP(idLicencia,
                               "ModificarConfiguracion",
                               new Sql.Parametro("@Configuracion", SqlDbType.NVarChar, Configuracion),
                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                               new Sql.Parametro("@Valor", SqlDbType.NVarChar, Valor));

                if (Configuracion == "ConexionCONTPAQi")
                    Licencias.ModificarConexionCONTPAQi(idLicencia, idUsuario, Valor);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Configuracion.cs");
                return false;
            }
            return true;
        }
        #endregion   
     
        #region CONSULTAS
        /// <summary>
        /// Returns an empty string when the procedure yields null or fails; otherwise the scalar is
        /// converted with ToString. The first call only tests for null, and the value comes from a
        /// second call to the same procedure.
        /// </summary>
        public static string ObtenerBanner(int idLicencia)
        {
            string Resultado = string.Empty;
            try
            {
                if ((object)Sql.ObtenerEscalar(idLicencia, "ObtenerBanner", CommandType.StoredProcedure) != null)
                    Resultado = (string)Sql.ObtenerEscalar(idLicencia, "ObtenerBanner", CommandType.StoredProcedure).ToString();
            }
            catch (Exception ex)
            {                
                // No user id is passed to this method, so null goes to the error log.
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
            }
            return Resultado;
        }
        /// <summary>
        /// This method has no null test, unlike ObtenerBanner. A null scalar makes ToString throw;
        /// the catch logs it and returns an empty string.
        /// </summary>
        public static string ObtenerBannerApp(int idLicencia)
        {
            try
            {
                return (string)Sql.ObtenerEscalar(idLicencia, "ObtenerBannerApp", CommandType.StoredProcedure).ToString();
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
                return string.Empty;
            }
        }        
        public static string ObtenerLicenciaIdeaTransfer(int idLicencia)
        {
            try
            {
                // The helper is called with 0 as its first argument instead of idLicencia.
                // idLicencia goes only into the @IdLicencia parameter and the error log.
                // ObtenerLicenciaIdeaTransferPorIdEmpresa calls the same procedure under the
                // caller's license, with @IdEmpresa instead.
                return Sql.ObtenerEscalar(0, 
                                          "ObtenerLicenciaIdeaTransfer", 
                                          CommandType.StoredProcedure,
                                          new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia)).ToString();
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
                return string.Empty;
            }
        }
        public static DataTable ObtenerConfiguraciones(int idLicencia)
        {
            DataTable dt = new DataTable();
            try
            {
                // Pagina is Referencia cut at its first '|'. For 'Ventas|Caja', CHARINDEX gives 7,
                // and SUBSTRING from position 0 with length 7 yields the six characters 'Ventas'.
                // A Referencia with no '|' is returned whole.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, 
                                             @"select *, CASE WHEN CHARINDEX('|',Referencia) > 0 THEN SUBSTRING(Referencia,0,CHARINDEX('|',Referencia)) ELSE Referencia END Pagina from Configuraciones");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
            }
            return dt;
        }
        /// <summary>
        /// Uses the same projection as ObtenerConfiguraciones, limited to rows whose Configuracion
        /// equals the given name. Zero rows means that setting is not present.
        /// </summary>
        public static DataTable Obtener(int idLicencia, int IdUsuario, string Configuracion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                             @"select *, CASE WHEN CHARINDEX('|',Referencia) > 0 THEN SUBSTRING(Referencia,0,CHARINDEX('|',Referencia)) ELSE Referencia END Pagina 
                                                            from Configuraciones WHERE Configuracion = @Configuracion",
                                             new Sql.Parametro("@Configuracion", SqlDbType.NVarChar, Configuracion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "Configuracion.cs");
            }
            return dt;
        }
        /// <summary>
        /// Keeps only the rows flagged Visible = 1, with the same Pagina column as the other
        /// queries.
        /// </summary>
        public static DataTable ObtenerConfiguracionesVisibles(int idLicencia)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                             @"select *, CASE WHEN CHARINDEX('|',Referencia) > 0 THEN SUBSTRING(Referencia,0,CHARINDEX('|',Referencia)) ELSE Referencia END Pagina from Configuraciones WHERE Visible = 1",
                                             new Sql.Parametro[]{});
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
            }
            return dt;
        }
        public static DataTable ObtenerConfiguracionesVisiblesPorReferencia(int idLicencia, string Referencia)
        {
            DataTable dt = new DataTable();
            try
            {
                // Matches Referencia anywhere in the text, not only its Pagina prefix, so 'Caja'
                // finds 'Ventas|Caja'. An empty Referencia turns the pattern into '%%', which
                // matches every visible row with a non-null Referencia. Any % or _ in the input
                // acts as a LIKE wildcard.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                             @"select *, CASE WHEN CHARINDEX('|',Referencia) > 0 THEN SUBSTRING(Referencia,0,CHARINDEX('|',Referencia)) ELSE Referencia END Pagina from Configuraciones WHERE Visible = 1 AND Referencia like '%' + @Referencia + '%'",
                                             new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
            }
            return dt;
        }
        public static bool ExistenConfiguracionesPorPagina(int idLicencia, string pagina)
        {
            try
            {
                // Convert.ToBoolean gives false for a null scalar, and a logged failure also gives
                // false. So false cannot separate "no settings for that page" from an error.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExistenConfiguracionesPorPagina", CommandType.StoredProcedure,
                                                            new Sql.Parametro("@Pagina", SqlDbType.NVarChar, pagina)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
                return false;
            }
        }
        public static DataTable ObtenerDistintasPaginasConfiguraciones(int idLicencia)
        {
            DataTable dt = new DataTable();
            try
            {
                // The procedure returns the pages as its own result set. If it fails, the empty
                // table created above is returned.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerDistintasPaginasConfiguraciones");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
            }
            return dt;
        }
        public static string ObtenerLicenciaIdeaTransferPorIdEmpresa(int idLicencia, int idEmpresa)
        {
            try
            {
                // Like ObtenerBannerApp, a null scalar makes ToString throw; the catch logs it and
                // returns an empty string.
                return Sql.ObtenerEscalar(idLicencia,
                                          "ObtenerLicenciaIdeaTransfer",
                                          CommandType.StoredProcedure,
                                          new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)).ToString();
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Configuracion.cs");
                return string.Empty;
            }
        }
        #endregion
    }
}
