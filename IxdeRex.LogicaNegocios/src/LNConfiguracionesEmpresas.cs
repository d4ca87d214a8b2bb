/*
 * Reads and writes per-company settings through the IxdeRex.ConfiguracionesEmpresas data layer,
 * passing the token's license and user ids. The list methods share one path: fetch the rows, load
 * the company with LNEmpresa.ObtenerEmpresa, keep only rows whose TipoLicenciaFlag covers the
 * company's TipoLicencia, and convert the rest to EConfiguracionEmpresa. ObtenerValorConfiguracion
 * instead returns one setting as a typed dynamic value. All methods catch exceptions and return an
 * empty default. Where a method checks its own arguments, the ArgumentNullException from that
 * check is caught separately and not logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConfiguracionesEmpresas
    {
        /// <summary>
        /// Being const, each string is copied into every assembly that uses it at compile time, so
        /// a changed value only reaches callers that are rebuilt.
        /// </summary>
        public const string
            CAMBIOPRECIOPRODUCTOUNITARIO = "CambioPrecioProductoUnitario",
            VALIDAREXISTENCIA = "ValidarExistencia",
            CONSULTAREXISTENCIASADMINPAQ = "ConsultarExistenciasAdminPAQ",
            ENVIARPEDIDOSADMINPAQCUALQUIERESTATUS = "EnviarPedidosAdminPAQCualquierEstatus",
            SELECCIONDATOSENVIOPEDIDOSADMINPAQ = "SeleccionDatosEnvioPedidosAdminPAQ",
            MONEDAEXTRANJERA = "MonedaExtranjera",
            CLAVEMONEDAEXTRANJERA = "ClaveMonedaExtranjera",
            BANNER = "Banner",
            CONEXIONCONTPAQI = "ConexionCONTPAQi",
            DOCUMENTODEVOLUCION = "DocumentoDevolucion",
            DEVOLUCIONGENERANCENCONTPAQI = "DevolucionGeneraNCenCONTPAQi",
            IDCONCEPTODOCTOCONTPAQDEVNC = "IdConceptoDoctoCONTPAQDevNC",
            SERIEDOCTOCONTPAQDEVNC = "SerieDoctoCONTPAQDevNC",
            DESGLOSARIVAPRODUCTOS = "DesglosarIVAProductos",
            ENVIARDOCTOCOMERCIALDESDEVENTA = "EnviarDoctoComercialDesdeVenta",
            USAMODOSUPERVISOR = "UsaModoSupervisor",
            MASPORCENTAJECOSTOPRODUCTOPARAVENTA = "MasPorcentajeCostoProductoParaVenta",
            VALIDACIONCOSTOPRODUCTOPARAVENTA = "ValidacionCostoProductoParaVenta",
            TIPODOCUMENTOVENTAADMINPAQ = "TipoDocumentoVentaAdminPAQ",
            BANNERAPP = "BannerApp",
            MOSTRARMSJCUANDONOHAYEXISTENCIA = "MostrarMsjCuandoNoHayExistencia",
            VALIDARCREDITOCLIENTEENCONTPAQI = "ValidarCreditoClienteEnCONTPAQi",
            TODOSLOSPRODUCTOSENCONTPAQITIENENIVA = "TodosLosProductosEnCONTPAQiTienenIVA",
            PERMITIRCAMBIARMODALIDADPAGOENVENTA = "PermitirCambiarModalidadPagoEnVenta",
            PRECIOSCAPTURADOSCONIVAINCLUIDOENCONTPAQI = "PreciosCapturadosConIVAIncluidoEnCONTPAQi",
            CODIGOALMACENCONSIGNACIONENCONTPAQI = "CodigoAlmacenConsignacionEnCONTPAQi",
            CANCELARDOCTOENCOMERCIAL = "CancelarDoctoEnComercial",
            CORTECAJAWEB = "CorteCajaWeb",
            MOSTRARVENTASPORCLIENTEABIERTAS = "MostrarVentasPorClienteAbiertas",
            GENERARTXTPREFACTURA = "GenerarTXTPrefactura",
            CONSULTAEXISTENVENTATODOSALMACENES = "ConsultaExistEnVentaTodosAlmacenes",
            IMPORTARCOMERCIALDATOSFACTURACIONCTE = "ImportarComercialDatosFacturacionCte",
            CLAVEUSOCFDICTEDEFAULTIMPORTARCOMERCIAL = "ClaveUsoCFDiCteDefaultImportarComercial",
            CLAVEFORMAPAGOCTEDEFAULTIMPORTARCOMERCIAL = "ClaveFormaPagoCteDefaultImportarComercial",
            VALIDACIONCOSTOPRODUCTOPORMARGENUTILIDAD = "ValidacionCostoProductoPorMargenUtilidad",
            URLFTPMELRIVIKINTERNO = "UrlFTPMelriVikInterno",
            USUARIOFTPMELRIVIK = "UsuarioFTPMelriVik",
            CLAVEFTPMELRIVIK = "ClaveFTPMelriVik",
            GENERARFACTURADESDEVENTA = "GenerarFacturaDesdeVenta",
            URLFTPMELRIVIKEXTERNO = "UrlFTPMelriVikExterno",
            ENVIARDOCTOCOMERCIALDESDECOT = "EnviarDoctoComercialDesdeCot",
            MASPORCENTAJECOSTOPRODUCTOPARACOT = "MasPorcentajeCostoProductoParaCot",
            VALIDACIONCOSTOPRODUCTOPARACOT = "ValidacionCostoProductoParaCot",
            MOSTRARCOTIZACIONESPORCLIENTEABIERTAS = "MostrarCotizacionesPorClienteAbiertas",
            ENVIARCOTADMINPAQCUALQUIERESTATUS = "EnviarCotAdminPAQCualquierEstatus",
            SELECCIONDATOSENVIOCOTADMINPAQ = "SeleccionDatosEnvioCotAdminPAQ",
            TIPODOCUMENTOCOTADMINPAQ = "TipoDocumentoCotAdminPAQ",
            CONVERTIRCOTENVENTACONALMENOSUNPRODUCTOCONEXIST = "ConvertirCotEnVentaConAlMenosUnProductoConExist",
            MOSTRARLINKCOTIZACIONESENVENTAS = "MostrarLinkCotizacionesEnVentas",
            CERRARCOTALCONVERTIRENVENTA = "CerrarCotAlConvertirEnVenta",
            ALCONVERTIRCOTENVENTAREENVIARAPAGVENTAS = "AlConvertirCotEnVentaReenviarAPagVentas",
            GENERARTXTCOTIZACION = "GenerarTXTCotizacion",
            CONSULTAEXISTENCOTTODOSALMACENES = "ConsultaExistEnCotTodosAlmacenes",
            CONSULTAEXISTENCOMPRASTODOSALMACENES = "ConsultaExistEnComprasTodosAlmacenes",
            PERMITIRPAGARVENTACONDETALLEEN0 = "PermitirPagarVentaConDetalleEn0",
            PERMITIRCERRARCOTIZACIONCONDETALLEEN0 = "PermitirCerrarCotizacionConDetalleEn0",
            TODOSPRODUCTOSTIENENIMPUESTOSVENTAS = "TodosProductosTienenImpuestosVentas",
            GENERARCORTECAJASIHAYVENTASABIERTAS = "GenerarCorteCajaSiHayVentasAbiertas",
            PERMITIRRETOMARVENTASENUSO = "PermitirRetomarVentasEnUso",
            IMPORTARUNIDADMEDPRODUCTOSCOMERCIALCOMOUNIDADXML = "ImportarUnidadMedProductosComercialComoUnidadXML",
            CAPTURAPRODUCTOSCONAUTOCOMPLETARENPAQUETES = "CapturaProductosConAutocompletarEnPaquetes",
            CAPTURAPRODUCTOSCONAUTOCOMPLETARENVENTAS = "CapturaProductosConAutocompletarEnVentas",
            CAPTURAPRODUCTOSCONAUTOCOMPLETARENCOTIZACIONES = "CapturaProductosConAutocompletarEnCotizaciones",
            CAPTURAPRODUCTOSCONAUTOCOMPLETARENCOMPRAS = "CapturaProductosConAutocompletarEnCompras",
            TAMANOMAXIMOMBARCHIVOSCARGADESDEAPPVR = "TamanoMaximoMBArchivosCargaDesdeAppVR",
            SOLICITARAUTORIZACIONELIMINARPRODUCTODEVENTA = "SolicitarAutorizacionEliminarProductoDeVenta",
            SOLICITARAUTORIZACIONCANCELARVENTA = "SolicitarAutorizacionCancelarVenta",
            PERMITIRTRANSFERIRSINEXISTENCIA = "PermitirTransferirSinExistencia",
            SOLICITARAUTORIZACIONRETIROSDEPOSITOS = "SolicitarAutorizacionRetirosDepositos",
            IMPORTEMAXIMOATENERENCAJA = "ImporteMaximoATenerEnCaja",
            MENSAJERETIROSMAXIMOENCAJA = "MensajeRetirosMaximoEnCaja",
            TAMANOMAXIMOMBARCHIVOSCARGADESDEWEB = "TamanoMaximoMBArchivosCargaDesdeWeb",
            VALIDAREXISTENCIAAPPVR = "ValidarExistenciaAppVR",
            ASUMIR16PORCIVAALIPORTARPRODUCTOS = "Asumir16PorcIVAAlIportarProductos",
            GENERARCFDIALENVIARACOMERCIAL = "GenerarCFDiAlEnviarAComercial",
            ENVIOAUTOMATICODEDOCUMENTOSPORCORREO = "EnvioAutomaticoDeDocumentosPorCorreo",
            ENVIARPEDIDOALGUARDAR = "EnviarPedidoAlGuardar",
            SOLICITARAUTORIZACIONGENERARCORTE = "SolicitarAutorizacionGenerarCorte";


        public static Boolean AgregarConfiguracionEmpresa(EToken Token, ESesion Sesion, Int32 IdEmpresa, Int32 IdConfiguracion, String Valor)
        {
            // The data layer's Boolean is returned as is; it stays false when Token or Sesion is
            // null, which is not logged, or when the call throws, which is logged.
            Boolean Agregada = false;
            try
            {
                // The check comes first because the next line reads Token's ids; when both are
                // null the exception names Token.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Agregada = IxdeRex.ConfiguracionesEmpresas.AgregarConfiguracionEmpresa(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdConfiguracion, Valor);
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                // Only failures other than ArgumentNullException reach here; an
                // ArgumentNullException raised inside the data layer call also lands in the silent
                // catch above and is not logged.
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesEmpresas.AgregarConfiguracionEmpresa");
            }
            return Agregada;
        }

        public static EConfiguracionEmpresa ObtenerConfiguracionEmpresa(EToken Token, ESesion Sesion, Int32 IdConfiguracionEmpresa)
        {
            // Stays default-constructed when no row comes back or the query fails, so callers
            // always get an object.
            EConfiguracionEmpresa Configuracion = new EConfiguracionEmpresa();
            try
            {
                DataTable TablaDatos = IxdeRex.ConfiguracionesEmpresas.ObtenerConfiguracionEmpresa(Token.IdLicencia, Token.IdUsuario, IdConfiguracionEmpresa);
                // Every row is converted, but each replaces the previous one, so with several rows
                // the last row is the one returned.
                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                    foreach (DataRow Fila in TablaDatos.Rows)
                        Configuracion = new EConfiguracionEmpresa(Fila);
            }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesEmpresas.ObtenerConfiguracionEmpresa");
            }
            return Configuracion;
        }

        /// <summary>
        /// Reads one setting and types it by its TipoDato column. The result is a dynamic Int32,
        /// String, Decimal or Boolean, or null when there is no row, when the type is not one of
        /// the four, or when an error occurs.
        /// </summary>
        public static dynamic ObtenerValorConfiguracion(EToken Token, ESesion Sesion, Int32 IdEmpresa, String Configuracion)
        {
            // Starts as null, so every path that doesn't reach a known type, including no row and
            // any exception, returns null.
            Object Valor = null;
            try
            {
                DataTable TablaDatos = IxdeRex.ConfiguracionesEmpresas.ObtenerValorConfiguracion(Token.IdLicencia, Token.IdUsuario, IdEmpresa, Configuracion);
                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                {
                    String TipoDato = TablaDatos?.Rows[0]["TipoDato"].ToString();
                    // The type name is compared in lower case, so "INT" and "Int" both select the
                    // Int32 branch; an unknown name leaves Valor null.
                    switch (TipoDato.ToLower())
                    {
                        case "int":
                            // Convert.ToInt32 parses numeric text such as "15"; text like "1.5" or
                            // a DBNull value throws, which is caught and logged, and null is
                            // returned.
                            Valor = Convert.ToInt32(TablaDatos?.Rows[0]["Valor"]);
                            break;
                        case "string":
                            Valor = TablaDatos?.Rows[0]["Valor"].ToString();
                            break;
                        case "decimal":
                            // When the value is stored as text, Convert.ToDecimal parses it with
                            // the current culture, so the decimal separator follows that culture.
                            Valor = Convert.ToDecimal(TablaDatos?.Rows[0]["Valor"]);
                            break;
                        case "bool":
                            // Only the exact text "1" gives true; "0", "true", "True" or an empty
                            // value all give false.
                            Valor = TablaDatos?.Rows[0]["Valor"].ToString() == "1";
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesEmpresas.ObtenerValorConfiguracion");
            }
            // The boxed Object goes out as dynamic, so conversions on the result are bound at run
            // time; assigning a null result to a non-nullable value type fails at the call site.
            return Valor;
        }

        /// <summary>
        /// Follows the same path as the overload below, except that IdRol goes to the data layer
        /// together with the session's company; the role plays no part in the license filter.
        /// </summary>
        public static List<EConfiguracionEmpresa> ObtenerConfiguracionesEmpresas(EToken Token, ESesion Sesion, int IdRol)
        {
            List<EConfiguracionEmpresa> Lista = new List<EConfiguracionEmpresa>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The company id comes from Sesion.IdEmpresa rather than a parameter, so the
                // session decides whose settings are read.
                DataTable TablaDatos = IxdeRex.ConfiguracionesEmpresas.ObtenerConfiguracionesEmpresas(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa);

                // The company is loaded only for its TipoLicencia, which the filter below compares
                // with each row; if loading throws, the whole call returns an empty list.
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                {
                    // HasFlag keeps a row when every bit of the company's license value is also
                    // set in the row's flag. For example, a row flag of 3 (bits 1 and 2) passes
                    // for a license value of 2 but not for 4, and a license value of 0 passes
                    // every row. A DBNull flag can't be cast and throws, which empties the list.
                    var Obtenerempresasfiltradas =
                       from DataRow dr in TablaDatos.AsEnumerable()
                       where ((ETipoLicencia)dr["TipoLicenciaFlag"]).HasFlag(Empresa.TipoLicencia)
                       select dr;

                    // CopyToDataTable throws on an empty sequence, so this check guards it; when
                    // no row passes, the list stays empty.
                    if (Obtenerempresasfiltradas.Any())
                    {
                        // The surviving rows are copied into a new table that replaces the local
                        // reference; the table returned by the data layer is not modified.
                        TablaDatos = Obtenerempresasfiltradas.CopyToDataTable();
                        foreach (DataRow Fila in TablaDatos.Rows)
                        {
                            Lista.Add(new EConfiguracionEmpresa(Fila));
                        }
                    }
                }
            }
            catch (ArgumentNullException) { Lista.Clear(); }
            catch (Exception e)
            {
                // Clearing discards rows added before the failure, so a caller never gets a
                // partially filtered list.
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesEmpresas.ObtenerConfiguracionesEmpresas");
            }
            return Lista;
        }

        /// <summary>
        /// Without a role, the data layer receives only the license, the user and the session's
        /// company; filtering and error handling are the same as in the role overload.
        /// </summary>
        public static List<EConfiguracionEmpresa> ObtenerConfiguracionesEmpresas(EToken Token, ESesion Sesion)
        {
            List<EConfiguracionEmpresa> Lista = new List<EConfiguracionEmpresa>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable TablaDatos = IxdeRex.ConfiguracionesEmpresas.ObtenerConfiguracionesEmpresas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                {

                    var Obtenerempresasfiltradas =
                        from DataRow dr in TablaDatos.AsEnumerable()
                        where ((ETipoLicencia)dr["TipoLicenciaFlag"]).HasFlag(Empresa.TipoLicencia)
                        select dr;

                    if (Obtenerempresasfiltradas.Any())
                    {
                        TablaDatos = Obtenerempresasfiltradas.CopyToDataTable();
                        foreach (DataRow Fila in TablaDatos.Rows)
                        {
                            Lista.Add(new EConfiguracionEmpresa(Fila));
                        }
                    }
                }
            }
            catch (ArgumentNullException) { Lista.Clear(); }
            catch (Exception e)
            {
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesEmpresas.ObtenerConfiguracionesEmpresas");
            }
            return Lista;
        }

        /// <summary>
        /// Referencia must contain non-whitespace text; null, empty or blank text is handled like a
        /// missing Token and returns an empty list without logging.
        /// </summary>
        public static List<EConfiguracionEmpresa> ObtenerConfiguracionesEmpresasVisiblesPorReferencia(EToken Token, ESesion Sesion, String Referencia)
        {
            List<EConfiguracionEmpresa> Lista = new List<EConfiguracionEmpresa>();
            try
            {
                if (Token == null || Sesion == null || String.IsNullOrWhiteSpace(Referencia))
                    throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesión" : "Referencia");

                DataTable TablaDatos = IxdeRex.ConfiguracionesEmpresas.ObtenerConfiguracionesEmpresasVisiblesPorReferencia(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, Referencia);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                {
                    var Obtenerempresasfiltradas =
                        from DataRow dr in TablaDatos.AsEnumerable()
                        where ((ETipoLicencia)dr["TipoLicenciaFlag"]).HasFlag(Empresa.TipoLicencia)
                        select dr;

                    if (Obtenerempresasfiltradas.Any())
                    {
                        TablaDatos = Obtenerempresasfiltradas.CopyToDataTable();
                        foreach (DataRow Fila in TablaDatos.Rows)
                            Lista.Add(new EConfiguracionEmpresa(Fila));
                    }
                }
            }
            catch (ArgumentNullException) { Lista.Clear(); }
            catch (Exception e)
            {
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesEmpresas.ObtenerConfiguracionesEmpresasVisiblesPorReferencia");
            }
            return Lista;
        }

        /// <summary>
        /// Applies the same license filter, here to the data layer's visible-settings query for the
        /// session's company.
        /// </summary>
        public static List<EConfiguracionEmpresa> ObtenerConfiguracionesEmpresasVisibles(EToken Token, ESesion Sesion)
        {
            List<EConfiguracionEmpresa> Lista = new List<EConfiguracionEmpresa>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable TablaDatos = IxdeRex.ConfiguracionesEmpresas.ObtenerConfiguracionesEmpresasVisibles(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);

                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                {
                    var Obtenerempresasfiltradas =
                        from DataRow dr in TablaDatos.AsEnumerable()
                        where ((ETipoLicencia)dr["TipoLicenciaFlag"]).HasFlag(Empresa.TipoLicencia)
                        select dr;

                    if (Obtenerempresasfiltradas.Any())
                    {
                        TablaDatos = Obtenerempresasfiltradas.CopyToDataTable();
                        foreach (DataRow Fila in TablaDatos.Rows)
                            Lista.Add(new EConfiguracionEmpresa(Fila));
                    }
                }
            }
            catch (ArgumentNullException) { Lista.Clear(); }
            catch (Exception e)
            {
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesEmpresas.ObtenerConfiguracionesEmpresasVisiblesPorReferencia");
            }
            return Lista;
        }
        
        /// <summary>
        /// Gathers settings for every company linked to the user's AppVR vendors rather than only
        /// the session's company, so the list can mix several companies.
        /// </summary>
        public static List<EConfiguracionEmpresa> ObtenerConfiguracionesEmpresasAppVR(EToken Token, ESesion Sesion)
        {
            List<EConfiguracionEmpresa> Lista = new List<EConfiguracionEmpresa>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
               
                List<EVendedor> Vendedores = LNVendedor.ObtenerVendedoresAppVR(Token, Sesion, Token.IdUsuario);
                // Duplicate company ids are not removed, so a company shared by two vendor records
                // has its settings added twice. If the vendor list is null, Select throws
                // ArgumentNullException, and the silent catch returns an empty list without
                // logging.
                var Elementos = Vendedores.Select(V => V.IdEmpresa);

                foreach (Int32 IdEmpresa in Elementos)
                {
                    // Each company is queried without a role, as in the two-argument overload, and
                    // filtered against that company's own license type loaded on the next line.
                    DataTable TablaDatos = IxdeRex.ConfiguracionesEmpresas.ObtenerConfiguracionesEmpresas(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, IdEmpresa);

                    if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                    {
                        var Obtenerempresasfiltradas =
                            from DataRow dr in TablaDatos.AsEnumerable()
                            where ((ETipoLicencia)dr["TipoLicenciaFlag"]).HasFlag(Empresa.TipoLicencia)
                            select dr;

                        if (Obtenerempresasfiltradas.Any())
                        {
                            TablaDatos = Obtenerempresasfiltradas.CopyToDataTable();
                            foreach (DataRow Fila in TablaDatos.Rows)
                            {
                                Lista.Add(new EConfiguracionEmpresa(Fila));
                            }
                        }
                    }
                }
               
            }
            catch (ArgumentNullException) { Lista.Clear(); }
            catch (Exception e)
            {
                // One failing company clears the whole list, so settings already gathered for
                // earlier companies are lost too.
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionesEmpresas.ObtenerConfiguracionesEmpresas");
            }
            return Lista;
        }


    }
}
