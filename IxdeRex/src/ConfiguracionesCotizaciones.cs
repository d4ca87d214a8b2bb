/*
 * Manages quote configurations tied to a vendor: adding, modifying, changing series and folio,
 * deactivating, checking existence, reading them and looking up folios. Several methods come as
 * overload pairs. The version taking IdEmpresa either calls a procedure whose name ends in
 * ConEmpresa or adds an IdEmpresa condition to inline SQL, leaving the other parameters the same.
 * Writes return true when the database call does not throw, while scalar and table reads fall back
 * to 0, false or an empty DataTable. Every catch block hands the exception to Sql.RegistrarError,
 * and most reads skip rows whose Baja is not 0.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ConfiguracionesCotizaciones
    {
        /// <summary>
        /// IdAlmacen, IdClienteDefault and IdOpcionBuscarProductoDefault are nullable and passed
        /// through unchanged, while IdVendedor and IdConceptoDoctoCONTPAQ are plain ints; the two
        /// strings go as NVarChar and Pedido as Bit. No id comes back, so a caller that needs the
        /// new record's id must use AgregarConfiguracionCotizacionRetornaId.
        /// </summary>
        public static bool AgregarConfiguracionCotizacion(int idLicencia, int idUsuario, int? IdAlmacen, int IdVendedor, int? IdClienteDefault,
            int? IdOpcionBuscarProductoDefault, bool UsaDoctoCONTPAQ, int IdConceptoDoctoCONTPAQ, string CodigoConceptoDoctoCONTPAQ, string Serie, int Folio, bool Pedido)
        {
            try
            {
                // llama a sp
                Sql.EjecutarSP(idLicencia, "AgregarConfiguracionCotizacion", new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor), new Sql.Parametro("@IdClienteDefault", SqlDbType.Int, IdClienteDefault),
                    new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, IdOpcionBuscarProductoDefault),
                    new Sql.Parametro("@UsaDoctoCONTPAQ", SqlDbType.Bit, UsaDoctoCONTPAQ), new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQ),
                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQ), new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Pedido", SqlDbType.Bit, Pedido)
                );

                // True only means EjecutarSP returned without throwing; the procedure's outcome is
                // not read.
                return true;
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
                return false;
            }
        }
        /// <summary>
        /// Differs from the overload above only by the extra IdEmpresa argument and by calling
        /// AgregarConfiguracionCotizacionConEmpresa, so choosing an overload chooses which
        /// procedure runs.
        /// </summary>
        public static bool AgregarConfiguracionCotizacion(int idLicencia, int idUsuario, int? IdAlmacen, int IdVendedor, int? IdClienteDefault,
           int? IdOpcionBuscarProductoDefault, bool UsaDoctoCONTPAQ, int IdConceptoDoctoCONTPAQ, string CodigoConceptoDoctoCONTPAQ, string Serie, int Folio, bool Pedido
           , int IdEmpresa)
        {
            try
            {
                // llama a sp
                Sql.EjecutarSP(idLicencia, "AgregarConfiguracionCotizacionConEmpresa", new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor), new Sql.Parametro("@IdClienteDefault", SqlDbType.Int, IdClienteDefault),
                    new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, IdOpcionBuscarProductoDefault),
                    new Sql.Parametro("@UsaDoctoCONTPAQ", SqlDbType.Bit, UsaDoctoCONTPAQ), new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQ),
                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQ), new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Pedido", SqlDbType.Bit, Pedido), new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                );

                return true;
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
                return false;
            }
        }
        /// <summary>
        /// The new id is read as a scalar and converted with Convert.ToInt32. A null scalar
        /// converts to 0, and a DBNull or non-numeric value throws, is logged and also leaves 0, so
        /// 0 is the only failure signal callers get.
        /// </summary>
        public static int AgregarConfiguracionCotizacionRetornaId(int idLicencia, int idUsuario, int? IdAlmacen, int IdVendedor, int? IdClienteDefault, int? IdOpcionBuscarProductoDefault,
            bool UsaDoctoCONTPAQ, int IdConceptoDoctoCONTPAQ, string CodigoConceptoDoctoCONTPAQ, string Serie, int Folio, bool Pedido)
        {
            int resultado = 0;

            try
            {
                // llama a sp que retorna el nuevo id
                resultado = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarConfiguracionCotizacionRetornaId", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen), new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdClienteDefault", SqlDbType.Int, IdClienteDefault), new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, IdOpcionBuscarProductoDefault),
                    new Sql.Parametro("@UsaDoctoCONTPAQ", SqlDbType.Bit, UsaDoctoCONTPAQ), new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQ),
                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQ), new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Pedido", SqlDbType.Bit, Pedido)
                ));
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return resultado;
        }
        /// <summary>
        /// Identifies the record by IdConfiguracionCotizacion and resends the full field set used
        /// when adding, so every field is sent on each update, not just the changed ones.
        /// </summary>
        public static bool ModificarConfiguracionCotizacion(int idLicencia, int idUsuario, int IdConfiguracionCotizacion, int? IdAlmacen, int IdVendedor, int? IdClienteDefault,
            int? IdOpcionBuscarProductoDefault, bool UsaDoctoCONTPAQ, int IdConceptoDoctoCONTPAQ, string CodigoConceptoDoctoCONTPAQ, string Serie, int Folio, bool Pedido)
        {
            try
            {
                // llama a sp
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionCotizacion", new Sql.Parametro("@IdConfiguracionCotizacion", SqlDbType.Int, IdConfiguracionCotizacion),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen), new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdClienteDefault", SqlDbType.Int, IdClienteDefault), new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, IdOpcionBuscarProductoDefault),
                    new Sql.Parametro("@UsaDoctoCONTPAQ", SqlDbType.Bit, UsaDoctoCONTPAQ), new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQ),
                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQ), new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Pedido", SqlDbType.Bit, Pedido)
                );

                return true;
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
                return false;
            }
        }
        public static bool ModificarConfiguracionCotizacion(int idLicencia, int idUsuario, int IdConfiguracionCotizacion, int? IdAlmacen, int IdVendedor, int? IdClienteDefault,
          int? IdOpcionBuscarProductoDefault, bool UsaDoctoCONTPAQ, int IdConceptoDoctoCONTPAQ, string CodigoConceptoDoctoCONTPAQ, string Serie, int Folio, bool Pedido
           , int IdEmpresa)
        {
            try
            {
                // llama a sp
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionCotizacionConEmpresa", new Sql.Parametro("@IdConfiguracionCotizacion", SqlDbType.Int, IdConfiguracionCotizacion),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen), new Sql.Parametro("@IdVendedor", SqlDbType.Int, IdVendedor),
                    new Sql.Parametro("@IdClienteDefault", SqlDbType.Int, IdClienteDefault), new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, IdOpcionBuscarProductoDefault),
                    new Sql.Parametro("@UsaDoctoCONTPAQ", SqlDbType.Bit, UsaDoctoCONTPAQ), new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQ),
                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQ), new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, Folio), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Pedido", SqlDbType.Bit, Pedido), new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                );

                return true;
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
                return false;
            }
        }
        /// <summary>
        /// Sends only the record id, user, series and folio, so the numbering can be changed
        /// without supplying the other settings.
        /// </summary>
        public static bool ModificarSerieyFolioConfiguracionCotizacion(int idLicencia, int idUsuario, int IdConfiguracionCotizacion, string serie, int folio)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarSerieyFolioConfiguracionCotizacion",
                    new Sql.Parametro("@IdConfiguracionCotizacion", SqlDbType.Int, IdConfiguracionCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                    new Sql.Parametro("@Folio", SqlDbType.Int, folio)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
                return false;
            }
        }
        /// <summary>
        /// Only the record id and user are sent. The reads in this class filter on Baja = 0, except
        /// ObtenerConfiguracionCotizacion, which looks up by id without that filter.
        /// </summary>
        public static bool BajaConfiguracionCotizacion(int idLicencia, int idUsuario, int IdConfiguracionCotizacion)
        {
            try
            {
                // llama a sp
                Sql.EjecutarSP(idLicencia, "BajaConfiguracionCotizacion",
                    new Sql.Parametro("@IdConfiguracionCotizacion", SqlDbType.Int, IdConfiguracionCotizacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
                return false;
            }
        }
        /// <summary>
        /// The procedure's scalar goes through Convert.ToBoolean, so 1 becomes true and 0 becomes
        /// false. If the call throws, false is returned as well, the same answer as when no
        /// configuration exists.
        /// </summary>
        public static bool ExisteConfiguracionCotizacionPorVendedor(int idLicencia, int idUsuario, int idVendedor)
        {
            bool resultado = false;

            try
            {
                resultado = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteConfiguracionCotizacionPorVendedor", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor)
                ));
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return resultado;
        }
        /// <summary>
        /// Unlike the overload above, this runs inline SQL that always yields 1 or 0 and counts
        /// only rows with Baja = 0 in the given company. For example, a vendor whose only Baja = 0
        /// configuration is in company 2 gives true for IdEmpresa 2 and false for IdEmpresa 3.
        /// </summary>
        public static bool ExisteConfiguracionCotizacionPorVendedor(int idLicencia, int idUsuario, int idVendedor, int IdEmpresa)
        {
            bool resultado = false;

            try
            {
                resultado = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "IF EXISTS(SELECT * FROM vwConfiguracionesCotizaciones WHERE IdVendedor = @IdVendedor and Baja = 0 and IdEmpresa = @IdEmpresa) SELECT 1  ELSE SELECT 0", CommandType.Text,
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor), new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                ));
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return resultado;
        }
        /// <summary>
        /// Uses the same conversion and fallback as ExisteConfiguracionCotizacionPorVendedor, with
        /// the Pedido flag sent as Bit; what the procedure matches on is decided in the database.
        /// </summary>
        public static bool ExisteConfiguracionCotizacionPorVendedorPorPedido(int idLicencia, int idUsuario, int idVendedor, bool Pedido)
        {
            bool resultado = false;

            try
            {
                resultado = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteConfiguracionCotizacionPorVendedorPorPedido", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor), new Sql.Parametro("@Pedido", SqlDbType.Bit, Pedido)
                ));
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return resultado;
        }
        /// <summary>
        /// This inline SQL must match vendor, Pedido, company and Baja = 0 all at once. For
        /// instance, a Baja = 0 row for vendor 7 with Pedido = 1 in company 1 makes a call with
        /// Pedido false return false.
        /// </summary>
        public static bool ExisteConfiguracionCotizacionPorVendedorPorPedido(int idLicencia, int idUsuario, int idVendedor, bool Pedido, int IdEmpresa)
        {
            bool resultado = false;

            try
            {
                resultado = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "IF EXISTS(SELECT * FROM vwConfiguracionesCotizaciones WHERE IdVendedor = @IdVendedor and Pedido = @Pedido and Baja = 0 and IdEmpresa = @IdEmpresa) SELECT 1  ELSE SELECT 0", CommandType.Text,
                    new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor), new Sql.Parametro("@Pedido", SqlDbType.Bit, Pedido),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                ));
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return resultado;
        }
        /// <summary>
        /// Looks up a single id in the view without a Baja condition, so a row whose Baja is not 0
        /// is still returned here; an unknown id gives a table with no rows.
        /// </summary>
        public static DataTable ObtenerConfiguracionCotizacion(int idLicencia, int idUsuario, int IdConfiguracionCotizacion)
        {
            DataTable dtResultado = new DataTable();

            try
            {
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCotizaciones WHERE IdConfiguracionCotizacion = @IdConfiguracionCotizacion",
                    new Sql.Parametro("@IdConfiguracionCotizacion", SqlDbType.Int, IdConfiguracionCotizacion)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return dtResultado;
        }
        /// <summary>
        /// Returns the Baja = 0 configurations, scoped to one company unless the role holds the
        /// ConsultarInfoTodasEmpresasWeb permission.
        /// </summary>
        public static DataTable ObtenerConfiguracionesCotizaciones(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dtResultado = new DataTable();

            try
            {
                // The permission check sits inside the try block, so if it throws, nothing is
                // queried and an empty table is returned after logging.
                bool ConsultarInfoTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                // Setting IdEmpresa to 0 turns off the company filter in the query below; a caller
                // passing 0 directly gets the same unfiltered result without the permission.
                if (ConsultarInfoTodasEmpresas) //Si es superadmin consulta todas las empresas, por lo tanto no filtra
                    IdEmpresa = 0;

                // When @IdEmpresa is 0, the CASE yields ISNULL(IdEmpresa,0), which always equals
                // itself, so every Baja = 0 row passes. Otherwise only rows whose IdEmpresa equals
                // the value pass, and rows with a null IdEmpresa, read as 0, are left out. For
                // example, IdEmpresa 4 without the permission returns only company 4's rows, while
                // with it every company's Baja = 0 rows return, ordered by IdAlmacen descending.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCotizaciones WHERE Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END ORDER BY IdAlmacen DESC",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return dtResultado;
        }
        /// <summary>
        /// idUsuario is used both as the vendor's user id in the filter and as the user for error
        /// logging.
        /// </summary>
        public static DataTable ObtenerConfiguracionCotizacionPorUsuarioVendedor(int idLicencia, int idUsuario)
        {
            DataTable dtResultado = new DataTable();

            try
            {
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCotizaciones WHERE IdUsuarioVendedor = @IdUsuarioVendedor AND Baja = 0",
                    new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuario)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return dtResultado;
        }
        public static DataTable ObtenerConfiguracionCotizacionPorUsuarioVendedor(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dtResultado = new DataTable();

            try
            {
                // The LEFT JOIN to Usuarios adds EsGerente while keeping configuration rows that
                // have no matching user, in which case EsGerente is null. The plain equality on
                // cc.IdEmpresa means rows with a null IdEmpresa never match here, unlike
                // ObtenerConfiguracionesCotizaciones.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT cc.*, u.EsGerente FROM vwConfiguracionesCotizaciones cc 
                                                            LEFT JOIN Usuarios u ON cc.IdUsuarioVendedor = u.IdUsuario
                                                            WHERE cc.IdUsuarioVendedor = @IdUsuarioVendedor AND cc.Baja = 0 AND cc.IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuario), new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return dtResultado;
        }
        /// <summary>
        /// The next folio comes from the procedure as a scalar for the given configuration, series
        /// and concept. A failure or a null scalar both give 0, so 0 signals that no folio was
        /// obtained.
        /// </summary>
        public static int ObtenerNuevoFolioConfiguracionCotizacion(int idLicencia, int idUsuario, int IdConfiguracionCotizacion, string Serie, int IdConceptoDoctoCONTPAQ)
        {
            int resultado = 0;

            try
            {
                resultado = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerNuevoFolioConfiguracionCotizacion", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdConfiguracionCotizacion", SqlDbType.Int, IdConfiguracionCotizacion), new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                    new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQ)
                ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return resultado;
        }
        /// <summary>
        /// Reads the table ConfiguracionesCotizaciones directly instead of the view and returns the
        /// highest Folio among Baja = 0 rows of that series; ISNULL turns the empty case into 0.
        /// For example, Baja = 0 rows with folios 10 and 25 in series A give 25, while a series
        /// with no rows gives 0, the same value returned on an exception.
        /// </summary>
        public static int ObtenerFolioConfiguracionesCotizacionesPorSerie(int idLicencia, int idUsuario, string Serie)
        {
            int resultado = 0;

            try
            {
                resultado = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT ISNULL(MAX(Folio), 0) AS Folio FROM ConfiguracionesCotizaciones WHERE Serie = @Serie AND Baja = 0",
                    CommandType.Text, new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie)
                ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesCotizaciones.cs");
            }

            return resultado;
        }
    }
}
