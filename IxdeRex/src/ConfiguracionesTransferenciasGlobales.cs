/*
 * Manages global transfer configurations (ConfiguracionesTransferenciasGlobales). Each one ties an
 * IdAlmacenista and an IdEmpresa to two sets of concept id, concept code, Serie and Folio: one for
 * the Salida side and one for the Entrada side. Writes go through stored procedures via
 * Sql.ObtenerDTDesdeSP or Sql.EjecutarSP. Reads use inline queries on the
 * vwConfiguracionesTransferenciasGlobales view or the base table, plus procedures for new folios
 * and the existence check. Every method catches any exception, logs it with Sql.RegistrarError
 * under this file name, and returns false, 0 or an empty DataTable. The folio methods only read
 * numbers; storing a series and folio is done through the modify methods.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ConfiguracionesTransferenciasGlobales
    {
        #region Agregar
        public static bool AgregarConfiguracionTransferenciaGlobal(int idLicencia, int idUsuario, int IdAlmacenista, int IdEmpresa, int? IdOpcionBuscarProductoDefault,
                            bool UsaDoctoCONTPAQ, int IdConceptoDoctoCONTPAQSalida, string CodigoConceptoDoctoCONTPAQSalida, string SerieSalida, int FolioSalida,
                            int IdConceptoDoctoCONTPAQEntrada, string CodigoConceptoDoctoCONTPAQEntrada, string SerieEntrada, int FolioEntrada)
        {
            try
            {
                DataTable dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionTransferenciasGlobales",
                        new[]   {
                                    new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, IdAlmacenista),
                                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                    new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, IdOpcionBuscarProductoDefault),
                                    new Sql.Parametro("@UsaDoctoCONTPAQ", SqlDbType.Bit, UsaDoctoCONTPAQ),
                                    new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQSalida),
                                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQSalida),
                                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, SerieSalida),
                                    new Sql.Parametro("@Folio", SqlDbType.Int, FolioSalida),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                    new Sql.Parametro("@IdConceptoDoctoCONTPAQEntrada", SqlDbType.Int, IdConceptoDoctoCONTPAQEntrada),
                                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQEntrada", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQEntrada),
                                    new Sql.Parametro("@SerieEntrada", SqlDbType.NVarChar, SerieEntrada),
                                    new Sql.Parametro("@FolioEntrada", SqlDbType.Int, FolioEntrada)
                        }
                        );

                if (dtResultado != null && dtResultado.Rows.Count > 0)
                    return true;

                return false;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// Calls the same procedure with the same parameter mapping as
        /// AgregarConfiguracionTransferenciaGlobal. It returns the
        /// IdConfiguracionTransferenciaGlobal from the first result row, or 0 when nothing comes
        /// back.
        /// </summary>
        public static int AgregarConfiguracionTransferenciaGlobalRetornaId(int idLicencia, int idUsuario, int IdAlmacenista, int IdEmpresa, int? IdOpcionBuscarProductoDefault,
                            bool UsaDoctoCONTPAQ, int IdConceptoDoctoCONTPAQSalida, string CodigoConceptoDoctoCONTPAQSalida, string SerieSalida, int FolioSalida,
                            int IdConceptoDoctoCONTPAQEntrada, string CodigoConceptoDoctoCONTPAQEntrada, string SerieEntrada, int FolioEntrada)
        {
            int idRetorno = 0;
            try
            {
                DataTable dtResultado = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionTransferenciasGlobales",
                        new[]   {
                                    new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, IdAlmacenista),
                                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                    new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, IdOpcionBuscarProductoDefault),
                                    new Sql.Parametro("@UsaDoctoCONTPAQ", SqlDbType.Bit, UsaDoctoCONTPAQ),
                                    new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQSalida),
                                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQSalida),
                                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, SerieSalida),
                                    new Sql.Parametro("@Folio", SqlDbType.Int, FolioSalida),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                    new Sql.Parametro("@IdConceptoDoctoCONTPAQEntrada", SqlDbType.Int, IdConceptoDoctoCONTPAQEntrada),
                                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQEntrada", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQEntrada),
                                    new Sql.Parametro("@SerieEntrada", SqlDbType.NVarChar, SerieEntrada),
                                    new Sql.Parametro("@FolioEntrada", SqlDbType.Int, FolioEntrada)
                        }
                        );

                // Convert.ToInt32 throws on a DBNull or non-numeric cell. That exception lands in
                // the catch below, is logged and leaves idRetorno at 0. This differs from the
                // int.TryParse used for scale configurations, which returns 0 there without
                // logging.
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                    idRetorno = Convert.ToInt32(dtResultado.Rows[0]["IdConfiguracionTransferenciaGlobal"]);
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }
            return idRetorno;
        }

        #endregion Agregar

        #region Modificar

        /// <summary>
        /// Updates an existing record keyed by IdConfiguracionTransferenciaGlobal, using the same
        /// Salida and Entrada parameter mapping as the insert. No IdEmpresa is sent, so the caller
        /// cannot change the company through this method. True means only that EjecutarSP did not
        /// throw.
        /// </summary>
        public static bool ModificarConfiguracionTransferenciaGlobal(int idLicencia, int idUsuario, int IdConfiguracionTransferenciaGlobal, int IdAlmacenista, int? IdOpcionBuscarProductoDefault,
                            bool UsaDoctoCONTPAQ, int IdConceptoDoctoCONTPAQSalida, string CodigoConceptoDoctoCONTPAQSalida, string SerieSalida, int FolioSalida,
                            int IdConceptoDoctoCONTPAQEntrada, string CodigoConceptoDoctoCONTPAQEntrada, string SerieEntrada, int FolioEntrada)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionTransferenciasGlobales",
                        new[]   {
                                    new Sql.Parametro("@IdConfiguracionTransferenciaGlobal", SqlDbType.Int, IdConfiguracionTransferenciaGlobal),
                                    new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, IdAlmacenista),
                                    new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, IdOpcionBuscarProductoDefault),
                                    new Sql.Parametro("@UsaDoctoCONTPAQ", SqlDbType.Bit, UsaDoctoCONTPAQ),
                                    new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQSalida),
                                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQSalida),
                                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, SerieSalida),
                                    new Sql.Parametro("@Folio", SqlDbType.Int, FolioSalida),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                    new Sql.Parametro("@IdConceptoDoctoCONTPAQEntrada", SqlDbType.Int, IdConceptoDoctoCONTPAQEntrada),
                                    new Sql.Parametro("@CodigoConceptoDoctoCONTPAQEntrada", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQEntrada),
                                    new Sql.Parametro("@SerieEntrada", SqlDbType.NVarChar, SerieEntrada),
                                    new Sql.Parametro("@FolioEntrada", SqlDbType.Int, FolioEntrada)
                        }
                        );
                
                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
                return false;
            }
        }

        public static bool ModificarSerieyFolioConfiguracionTransferenciaGlobal(int idLicencia, int idUsuario, int IdConfiguracionTransferenciaGlobal, string serie, int folio)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarSerieyFolioConfiguracionTransferenciasGlobales",
                        new[]   {
                                    new Sql.Parametro("@IdConfiguracionTransferenciaGlobal", SqlDbType.Int, IdConfiguracionTransferenciaGlobal),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                    new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                                    new Sql.Parametro("@Folio", SqlDbType.Int, folio)
                        }
                        );

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
                return false;
            }
        }
        #endregion Modificar

        #region Baja
        /// <summary>
        /// Calls BajaConfiguracionTransferenciasGlobales with the record id and the acting user,
        /// and returns true unless the call throws. The list and folio queries below keep only Baja
        /// = 0 rows, while ObtenerConfiguracionTransferenciaGlobal by id has no such filter.
        /// </summary>
        public static bool BajaConfiguracionTransferenciaGlobal(int idLicencia, int idUsuario, int IdConfiguracionTransferenciaGlobal)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaConfiguracionTransferenciasGlobales",
                        new[]   {
                                    new Sql.Parametro("@IdConfiguracionTransferenciaGlobal", SqlDbType.Int, IdConfiguracionTransferenciaGlobal),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                        }
                        );

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
                return false;
            }
        }
        #endregion Baja
        #region Consultas

        /// <summary>
        /// Asks the ExisteConfiguracionTransferenciaGlobalPorAlmacenista procedure for a scalar and
        /// converts it with Convert.ToBoolean, so a nonzero number gives true and a null object
        /// gives false. An exception is logged and also gives false.
        /// </summary>
        public static bool ExisteConfiguracionTransferenciaGlobalPorAlmacenista(int idLicencia, int idUsuario, int idAlmacenista)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteConfiguracionTransferenciaGlobalPorAlmacenista", CommandType.StoredProcedure,
                        new[] { new Sql.Parametro("@IdAlmacenista", SqlDbType.Int, idAlmacenista) }));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
                return false;
            }
        }

        /// <summary>
        /// Fetches a single configuration by id from the view without a Baja condition. An unknown
        /// id or an error yields an empty table.
        /// </summary>
        public static DataTable ObtenerConfiguracionTransferenciaGlobal(int idLicencia, int idUsuario,
            int IdConfiguracionTransferenciaGlobal)
        {
            DataTable dtResultados = new DataTable();

            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesTransferenciasGlobales " +
                    "WHERE IdConfiguracionTransferenciaGlobal = @IdConfiguracionTransferenciaGlobal",
                    new[] { new Sql.Parametro("@IdConfiguracionTransferenciaGlobal", SqlDbType.Int, IdConfiguracionTransferenciaGlobal) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }

            return dtResultados;
        }

        public static DataTable ObtenerConfiguracionesTransferenciasGlobales(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dtResultados = new DataTable();

            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesTransferenciasGlobales WHERE Baja = 0 " +
                    "AND IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN IdEmpresa ELSE @IdEmpresa END", new[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Role-aware listing. If ValidaPermisoWeb grants ConsultarInfoTodasEmpresasWeb, the
        /// company is forced to 0 and every Baja = 0 row is returned, including rows with a null
        /// IdEmpresa, because ISNULL maps null to 0 in the comparison. If the permission check
        /// throws, the query is skipped and the empty table is returned.
        /// </summary>
        public static DataTable ObtenerConfiguracionesTransferenciasGlobales(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dtConfiguracionesTransferenciasGlobales = new DataTable();
            try
            {
                bool bPermisoWeb = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);

                if (bPermisoWeb)
                    IdEmpresa = 0;

                dtConfiguracionesTransferenciasGlobales = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesTransferenciasGlobales WHERE Baja = 0 " +
                    "AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                    new[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }
            return dtConfiguracionesTransferenciasGlobales;
        }

        /// <summary>
        /// Finds Baja = 0 configurations whose IdUsuarioAlmacenista equals idUsuario for an exact
        /// company. idUsuario serves both as the filter and as the user recorded if an error is
        /// logged. idEmpresa = 0 is not a wildcard here; it only matches rows stored with IdEmpresa
        /// 0.
        /// </summary>
        public static DataTable ObtenerConfiguracionTransferenciaGlobalPorUsuarioAlmacenista(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dtResultados = new DataTable();

            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesTransferenciasGlobales WHERE IdUsuarioAlmacenista = @IdUsuarioAlmacenista AND IdEmpresa = @IdEmpresa AND Baja = 0",
                new[]{ new Sql.Parametro("@IdUsuarioAlmacenista", SqlDbType.Int, idUsuario),
                       new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Returns the folio computed by the ObtenerNuevoFolioConfiguracionTransferenciasGlobales
        /// procedure for a configuration, Salida series and concept. Convert.ToInt32 turns a null
        /// scalar into 0, and an error also leaves 0, so callers get 0 in both cases.
        /// </summary>
        public static int ObtenerNuevoFolioConfiguracionTransferenciasGlobales(int idLicencia, int idUsuario, int IdConfiguracionTransferenciaGlobal, string Serie, int IdConceptoDoctoCONTPAQ)
        {
            int Folio = 0;

            try
            {
                Folio = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerNuevoFolioConfiguracionTransferenciasGlobales", CommandType.StoredProcedure,
                    new[] { new Sql.Parametro("@IdConfiguracionTransferenciaGlobal", SqlDbType.Int, IdConfiguracionTransferenciaGlobal),
                            new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                            new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQ) }));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }

            return Folio;
        }


        /// <summary>
        /// Returns the highest Folio among Baja = 0 rows whose Serie matches, not the next free
        /// one. ISNULL makes the result 0 when no row matches. Example: rows with Serie A and
        /// folios 3 and 7 give 7, and a series with no rows gives 0. Only Serie and Baja are
        /// filtered, so the search spans all companies and concepts.
        /// </summary>
        public static int ObtenerFolioConfiguracionesTransferenciasGlobalesPorSerie(int idLicencia, int idUsuario, string Serie)
        {
            int Folio = 0;

            try
            {
                Folio = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT ISNULL(MAX(Folio), 0) AS Folio FROM ConfiguracionesTransferenciasGlobales WHERE Serie = @Serie AND Baja = 0",
                            CommandType.Text, new[] { new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie) }));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }

            return Folio;
        }

        public static int ObtenerFolioEntradaConfiguracionesTransferenciasGlobalesPorSerie(int idLicencia, int idUsuario, string SerieEntrada)
        {
            int Folio = 0;

            try
            {
                Folio = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT ISNULL(MAX(FolioEntrada), 0) AS Folio FROM ConfiguracionesTransferenciasGlobales WHERE SerieEntrada = @Serie AND Baja = 0",
                            CommandType.Text, new[] { new Sql.Parametro("@Serie", SqlDbType.NVarChar, SerieEntrada) }));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }

            return Folio;
        }


        /// <summary>
        /// Entrada counterpart of ObtenerNuevoFolioConfiguracionTransferenciasGlobales. The
        /// ObtenerNuevoFolioEntradaConfiguracionTransferenciasGlobales procedure computes the folio
        /// from the configuration, SerieEntrada and IdConceptoDoctoCONTPAQEntrada. A null scalar or
        /// an error gives 0.
        /// </summary>
        public static int ObtenerNuevoFolioEntradaConfiguracionTransferenciasGlobales(int idLicencia, int idUsuario, int IdConfiguracionTransferenciaGlobal, string SerieEntrada, int IdConceptoDoctoCONTPAQEntrada)
        {
            int Folio = 0;

            try
            {
                Folio = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerNuevoFolioEntradaConfiguracionTransferenciasGlobales", CommandType.StoredProcedure,
                    new[] { new Sql.Parametro("@IdConfiguracionTransferenciaGlobal", SqlDbType.Int, IdConfiguracionTransferenciaGlobal),
                            new Sql.Parametro("@SerieEntrada", SqlDbType.NVarChar, SerieEntrada),
                            new Sql.Parametro("@IdConceptoDoctoCONTPAQEntrada", SqlDbType.Int, IdConceptoDoctoCONTPAQEntrada) }));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "ConfiguracionesTransferenciasGlobales.cs");
            }

            return Folio;
        }
        #endregion Consultas
    }
}
