#region Using

using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using static IdeaTransferContPAQi.Query;

#endregion Using

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public class Productos : IProducto
    {
        private const int TipoProductoComercial = 1;
        private const int TipoPaqueteComercial = 2;
        private const int TipoServicioComercial = 3;
        private const int CategoriaProducto = 1;
        private const int CategoriaServicio = 2;

        public CancellationTokenSource TokenCancelacion { get; set; }

        public Productos()
        {
            TokenCancelacion = new CancellationTokenSource();
        }


        public void Importar(EToken Token, ESesion Sesion, DataTable ProductosSeleccionados, Progreso ReportarProgreso, bool AsumirIVA, bool afectarExistencias = false, string MotivoAjuste = "", string ReferenciaAjuste = "")
        {
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : "Sesión");


                EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector resCon = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);
                
                if (resCon.Exito && string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                {

                    bool todosLosProductosEnCONTPAQiTienenIVA = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "TodosLosProductosEnCONTPAQiTienenIVA");
                    bool  importarUnidadMedProductosComercialComoUnidadXML = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ImportarUnidadMedProductosComercialComoUnidadXML");

                    if (ProductosSeleccionados == null)
                        ProductosSeleccionados = Productos.ObtenerProductosYServiciosTodos(Token, Sesion, null, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA);

                    if (ProductosSeleccionados != null && ProductosSeleccionados.Rows.Count > 0)
                    {
                        ReportarProgreso.TotalRegistros = ProductosSeleccionados.Rows.Count;

                        ILookup<int, DataRow> lkupRenglonesCTIPO = ProductosSeleccionados.AsEnumerable().Where(c => c["CTIPOPRODUCTO"] != System.DBNull.Value).ToLookup(c => System.Convert.ToInt32(c["CTIPOPRODUCTO"]));
                        IEnumerable<DataRow> productosYServicios = lkupRenglonesCTIPO[TipoProductoComercial].Concat(lkupRenglonesCTIPO[TipoServicioComercial]);
                        IEnumerable<DataRow> productosCompuestos = lkupRenglonesCTIPO[TipoPaqueteComercial];

                        DataTable dtClaveUnidadSat = SAT.ObtenerClavesUnidad(Token.IdLicencia, Token.IdUsuario);
                        DataTable dtClaveProdServSat = SAT.ObtenerClavesProdServ(Token.IdLicencia, Token.IdUsuario);

                        int idCategoria, idProducto = 0;
                        int NuevosRegistros = 0;
                        int RegistrosActualizados = 0;

                        LicenciaIdeaTransfer LicenciaIdeaTransferAlmacen = LicenciaIdeaTransferEmpresa;
                        DataTable dtTipoCambio = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, "Select CNOMBREIMPUESTO1, CNOMBREIMPUESTO2, CNOMBREIMPUESTO3, CNOMBRERETENCION1, CNOMBRERETENCION2 from admParametros");
                        List<EAsociacionImpuesto> lstImpInternos = LNAsociacionesImpuestos.Obtener(Token, Sesion);

                        CapasyCaracteristicas importadorCyC = new CapasyCaracteristicas(LicenciaIdeaTransferEmpresa, Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        Conector conPOS = new Conector("Comercial");
                        conPOS.UnidadesMedida.Importar(Token, Sesion, null, new Entidades.Progreso());
                        conPOS.ConversionesUnidadesMedida.Importar(Token, Sesion, null, new Entidades.Progreso());

                        bool DESGLOSARIVAPRODUCTOS = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "DesglosarIVAProductos");

                        DataTable dtCategoriasProductos = Categorias.ObtenerCategorias(Token.IdLicencia, Token.IdUsuario);
                        DataTable dtProdActy = IxdeRex.Productos.ObtenerProductosCualquierEstatusParaImportar(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                        foreach (DataRow ProductoSeleccionado in productosYServicios)
                        {
                            try
                            {
                                List<string> camposConCaracteresInvalidos;
                                if (!Utilerias.ContieneCaracteresUnicode(ProductoSeleccionado, out camposConCaracteresInvalidos))
                                {
                                    ProcesarDatosProductos(Token, AsumirIVA, todosLosProductosEnCONTPAQiTienenIVA, importarUnidadMedProductosComercialComoUnidadXML, dtClaveUnidadSat,
                                    dtClaveProdServSat, out idCategoria, dtTipoCambio, lstImpInternos, DESGLOSARIVAPRODUCTOS, dtCategoriasProductos, ProductoSeleccionado,
                                    out decimal preciounitario1, out decimal preciounitario2, out decimal preciounitario3, out decimal preciounitario4, out decimal preciounitario5, out decimal preciounitario6, out decimal preciounitario7, out decimal preciounitario8,
                                    out decimal preciounitario9, out decimal preciounitario10, out DataRow drCategoria, out bool DesglosarImpuestos, out decimal CantidadFiscal, out string descripcionProdServSat, out string ClaveUnidadBase, out string ClaveUnidadVenta,
                                    out string ClaveUnidadCompra, out string ClaveUnidadSAT, out string NombreUnidadSAT, out bool usaUnidades, out bool esPaquete);

                                    if (ProductoSeleccionado["MelriVik"]?.ToString().Equals("Si") ?? false)
                                    {
                                        DataRow dRProdExiste = dtProdActy.AsEnumerable().FirstOrDefault(PW => System.Convert.ToInt32(PW["IdProductoCONTPAQi"]) == System.Convert.ToInt32(ProductoSeleccionado["idproducto"]));
                                        if (!(dRProdExiste is null))
                                        {
                                            idProducto = System.Convert.ToInt32(dRProdExiste["IdProducto"]);

                                            bool modificarProducto = false;

                                            if (ProductoSeleccionado["Estado"].ToString().Equals("Actualizado"))
                                            {
                                                modificarProducto = IxdeRex.Productos.ModificarProductoExtendidoConPrecios(
                                                    Token.IdLicencia, Token.IdUsuario, idProducto, idCategoria,
                                                    ProductoSeleccionado["descripcion"]?.ToString(), ProductoSeleccionado["descripcion"]?.ToString(),
                                                    preciounitario1, System.Convert.ToDecimal(ProductoSeleccionado["preciocosto"] == System.DBNull.Value ? 0 : ProductoSeleccionado["preciocosto"]),
                                                    System.Convert.ToDecimal(ProductoSeleccionado["porcentajedescuento"] == System.DBNull.Value ? 0 : ProductoSeleccionado["porcentajedescuento"]), ClaveUnidadBase,
                                                    ProductoSeleccionado["codigoproducto"]?.ToString().Trim(), preciounitario2, preciounitario3, preciounitario4, preciounitario5,
                                                    preciounitario6, preciounitario7, preciounitario8, preciounitario9, preciounitario10, decimal.Zero,
                                                    System.Convert.ToBoolean(dRProdExiste["Presentaciones"]), ProductoSeleccionado["CCODALTERN"]?.ToString(), ProductoSeleccionado["CCLAVESAT"]?.ToString(), descripcionProdServSat,
                                                    ClaveUnidadSAT, NombreUnidadSAT, System.Convert.ToDecimal(ProductoSeleccionado["CMARGENUTILIDAD"] == System.DBNull.Value ? 0 : ProductoSeleccionado["CMARGENUTILIDAD"]),
                                                    System.Convert.ToDecimal(ProductoSeleccionado["CPORCENTAJEDESCUENTO"] == System.DBNull.Value ? 0 : ProductoSeleccionado["CPORCENTAJEDESCUENTO"]),
                                                    System.Convert.ToInt32(ProductoSeleccionado["idproducto"]), ProductoSeleccionado["codigoproducto"]?.ToString().Trim(), Sesion.IdEmpresa, DesglosarImpuestos,
                                                    CantidadFiscal, usaUnidades, ClaveUnidadVenta, ClaveUnidadCompra, dRProdExiste["ClaveObjetoImp"].ToString());


                                                IxdeRex.Productos.ModificarControlExistenciaProducto(Token.IdLicencia, Token.IdUsuario, idProducto, System.Convert.ToInt32(ProductoSeleccionado["ccontrolexistencia"].ToString()));
                                            }

                                            //Modificar estatus producto//
                                            if (ProductoSeleccionado["CSTATUSPRODUCTO"]?.ToString().Equals("0") ?? false)
                                                IxdeRex.Productos.CambiarEstatusProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                                            else
                                                IxdeRex.Productos.CambiarEstatusProducto(Token.IdLicencia, Token.IdUsuario, idProducto, 1);

                                            ProductosImpuestos.BajaProductoImpuestoPorIdProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                                            AgregarImpuestos(Token, LicenciaIdeaTransferEmpresa, ProductoSeleccionado, idProducto, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA, dtTipoCambio, lstImpInternos);

                                            importadorCyC.AgregarCapasyCaracteristicas(ProductoSeleccionado, dRProdExiste, idProducto, false);

                                            if (modificarProducto || ProductoSeleccionado["Estado"].ToString().Equals("Importado"))
                                            {
                                                ReportarProgreso.RegistrosExito++;
                                                RegistrosActualizados++;
                                                ReportarProgreso.Add(new PasoProgreso(@"Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Productos.", EEstatusProgreso.Progreso));
                                            }
                                            else
                                            {
                                                ReportarProgreso.RegistrosError++;
                                                ReportarProgreso.BitacoraError += "Error| Error al importar el producto: " + ProductoSeleccionado["descripcion"] + " : Revisar la Bitácora de Errores ||";
                                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Producto " + ProductoSeleccionado["descripcion"], "Revise un registro anterior para los detalles.", "Sincronizaciones.Comercial.Productos.Importar.cs");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        idProducto = 0;

                                        idProducto = IxdeRex.Productos.AgregarProductoExtendidoConPreciosRetId(Token.IdLicencia, Token.IdUsuario, idCategoria,
                                            ProductoSeleccionado["codigoproducto"]?.ToString().Trim(), ProductoSeleccionado["descripcion"]?.ToString(), ProductoSeleccionado["descripcion"]?.ToString(),
                                            preciounitario1, System.Convert.ToDecimal(ProductoSeleccionado["preciocosto"] == System.DBNull.Value ? 0 : ProductoSeleccionado["preciocosto"]),
                                            System.Convert.ToDecimal(ProductoSeleccionado["porcentajedescuento"] == System.DBNull.Value ? 0 : ProductoSeleccionado["porcentajedescuento"]), ClaveUnidadBase,
                                            ProductoSeleccionado["codigoproducto"]?.ToString().Trim(), preciounitario2, preciounitario3, preciounitario4, preciounitario5, preciounitario6, preciounitario7, preciounitario8, preciounitario9, preciounitario10,
                                            decimal.Zero, false, ProductoSeleccionado["CCODALTERN"]?.ToString(), ProductoSeleccionado["CCLAVESAT"]?.ToString(), descripcionProdServSat,
                                            ClaveUnidadSAT, NombreUnidadSAT, System.Convert.ToDecimal(ProductoSeleccionado["CMARGENUTILIDAD"] == System.DBNull.Value ? 0 : ProductoSeleccionado["CMARGENUTILIDAD"]),
                                            System.Convert.ToDecimal(ProductoSeleccionado["CPORCENTAJEDESCUENTO"] == System.DBNull.Value ? 0 : ProductoSeleccionado["CPORCENTAJEDESCUENTO"]), System.Convert.ToInt32(ProductoSeleccionado["idproducto"]),
                                            Sesion.IdEmpresa, DesglosarImpuestos, CantidadFiscal, usaUnidades, ClaveUnidadVenta, ClaveUnidadCompra, "");

                                        if (idProducto > 0)
                                        {
                                            if (ProductoSeleccionado["CSTATUSPRODUCTO"]?.ToString().Equals("0") ?? false)
                                                IxdeRex.Productos.CambiarEstatusProducto(Token.IdLicencia, Token.IdUsuario, idProducto);

                                            AgregarImpuestos(Token, LicenciaIdeaTransferEmpresa, ProductoSeleccionado, idProducto, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA, dtTipoCambio, lstImpInternos);

                                            DataTable dtProdAdd = IxdeRex.Productos.ObtenerProducto(Token.IdLicencia, Token.IdUsuario, idProducto);

                                            #region Manejo de Existencias
                                            IxdeRex.Productos.ModificarControlExistenciaProducto(Token.IdLicencia, Token.IdUsuario, idProducto, System.Convert.ToInt32(ProductoSeleccionado["ccontrolexistencia"].ToString()));
                                            #endregion Manejo de Existencias

                                            importadorCyC.AgregarCapasyCaracteristicas(ProductoSeleccionado, dtProdAdd.Rows[0], idProducto, true);

                                            ReportarProgreso.RegistrosExito++;
                                            NuevosRegistros++;
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError++;
                                            ReportarProgreso.BitacoraError += "Error| Error al importar el producto: " + ProductoSeleccionado["descripcion"] + " : Revisar la Bitácora de Errores ||";
                                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Producto " + ProductoSeleccionado["descripcion"], "Revise un registro anterior para los detalles.", "Sincronizaciones.Comercial.Productos.Importar.cs");
                                        }
                                    }
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| No se importó el producto: " + ProductoSeleccionado["descripcion"] + ", ya que los campos [" + string.Join(",", camposConCaracteresInvalidos) + "] contienen caracteres inválidos.||";
                                }
                            }
                            catch (System.Exception exc)
                            {
                                ReportarProgreso.RegistrosError++;
                                ReportarProgreso.BitacoraError += "Error| Error al importar el producto: " + ProductoSeleccionado["descripcion"] + " : Revisar la Bitácora de Errores ||";
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Producto " + ProductoSeleccionado["descripcion"], exc.ToString(), "Sincronizaciones.Comercial.Productos.Importar.cs");
                            }

                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso(@"Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Productos.", EEstatusProgreso.Progreso));
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                        }


                        #region Paquetes
                        DataTable dtProdsYaImportadosPres = IxdeRex.Productos.ObtenerProductos(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        string idProductos = string.Join(",", dtProdsYaImportadosPres.AsEnumerable().Select(p => p["IdProductoCONTPAQi"].ToString()));
                        DataTable dtcomponentepaq = ObtenerDTDesdeQuery(LicenciaIdeaTransferAlmacen, @"DECLARE @sql NVARCHAR(MAX)
                                                            SET @sql = '
                                                            SELECT CIDPAQUETE, CIDPRODUCTO, CCANTIDADPRODUCTO FROM admComponentesPaquete WHERE CIDPRODUCTO in ('+@paquetes+')'
                                                            EXEC sp_executesql @sql",

                                                            new Parametro("@paquetes", SqlDbType.NVarChar, idProductos));

                        DataTable drClienteMaster = LNCliente.ObtenerClientes(Token, Sesion, Sesion.IdEmpresa, false);

                        foreach (DataRow paqueteSeleccionado in productosCompuestos)
                        {
                            List<string> camposConCaracteresInvalidos;
                            if (!Utilerias.ContieneCaracteresUnicode(paqueteSeleccionado, out camposConCaracteresInvalidos))
                            {
                                IEnumerable<DataRow> drsComponentes = dtcomponentepaq.AsEnumerable().Where(p => System.Convert.ToInt32(p["CIDPAQUETE"]) == System.Convert.ToInt32(paqueteSeleccionado["idProducto"]));

                                if (!drsComponentes.Any())
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| No se logró importar el paquete con Id:" + paqueteSeleccionado["idProducto"] + " el paquete no contiene ningún componente";

                                    ReportarProgreso.RegistrosProcesados++;
                                    ReportarProgreso.Add(new PasoProgreso(@"Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Productos.", EEstatusProgreso.Progreso));
                                    continue;
                                }

                                IEnumerable<DataRow> drsComponentePaqueteExisten = drsComponentes.Where(p => idProductos.Split(',').Any(idP => idP == p["CIDPRODUCTO"].ToString()));

                                if (drsComponentes.Count() > drsComponentePaqueteExisten.Count())
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| No se logró importar el paquete con Id:" + paqueteSeleccionado["idProducto"] + " no todos los productos que contiene el paquete se encuentran importados en MelriVik";

                                    ReportarProgreso.RegistrosProcesados++;
                                    ReportarProgreso.Add(new PasoProgreso(@"Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Productos.", EEstatusProgreso.Progreso));
                                    continue;
                                }

                                int IdProductoPaqCONTPAQi = System.Convert.ToInt32(paqueteSeleccionado["idProducto"]);

                                ProcesarDatosProductos(Token, AsumirIVA, todosLosProductosEnCONTPAQiTienenIVA, importarUnidadMedProductosComercialComoUnidadXML, dtClaveUnidadSat,
                                dtClaveProdServSat, out idCategoria, dtTipoCambio, lstImpInternos, DESGLOSARIVAPRODUCTOS, dtCategoriasProductos, paqueteSeleccionado,
                                out decimal preciounitario1, out decimal preciounitario2, out decimal preciounitario3, out decimal preciounitario4, out decimal preciounitario5, out decimal preciounitario6, out decimal preciounitario7, out decimal preciounitario8,
                                out decimal preciounitario9, out decimal preciounitario10, out _, out bool DesglosarImpuestos, out decimal CantidadFiscal, out string descripcionProdServSat, out string ClaveUnidadBase, out string ClaveUnidadVenta,
                                out string ClaveUnidadCompra, out string ClaveUnidadSAT, out string NombreUnidadSAT, out bool usaUnidades, out _);


                                if (paqueteSeleccionado["MelriVik"]?.ToString().Equals("Si") ?? false)
                                {
                                    bool modificarProducto = false;

                                    if (paqueteSeleccionado["Estado"].ToString().Equals("Actualizado"))
                                    {
                                        DataTable drProductoCont = Paquetes.ObtenerPaquetePorIdPaqueteCONTPAQi(Token.IdLicencia, Token.IdUsuario, IdProductoPaqCONTPAQi);
                                        if (drProductoCont != null && drProductoCont.Rows.Count > 0)
                                        {
                                            modificarProducto = Paquetes.ModificarPaquete(Token.IdLicencia, Token.IdUsuario, System.Convert.ToInt32(drProductoCont.Rows[0][0]),
                                                paqueteSeleccionado["codigoproducto"]?.ToString().Trim(), preciounitario1, System.Convert.ToInt32(drClienteMaster.Rows[0]["IdCliente"]), decimal.Zero, paqueteSeleccionado["descripcion"]?.ToString(),
                                                decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, drsComponentes.Count(), true);

                                            modificarProducto = Paquetes.ModificarDatosExtraPaquete(Token.IdLicencia, Token.IdUsuario, System.Convert.ToInt32(drProductoCont.Rows[0][0]),
                                                System.Convert.ToDecimal(paqueteSeleccionado["CPORCENTAJEDESCUENTO"] == System.DBNull.Value ? 0 : paqueteSeleccionado["CPORCENTAJEDESCUENTO"]),
                                                ClaveUnidadBase, paqueteSeleccionado["codigoproducto"]?.ToString().Trim(), preciounitario2, preciounitario3,
                                                preciounitario4, preciounitario5, preciounitario6, preciounitario7, preciounitario8, preciounitario9, preciounitario10, paqueteSeleccionado["CCLAVESAT"]?.ToString(),
                                                descripcionProdServSat, ClaveUnidadSAT, NombreUnidadSAT, IdProductoPaqCONTPAQi, DesglosarImpuestos, CantidadFiscal, usaUnidades,
                                                ClaveUnidadVenta, drProductoCont.Rows[0]["ClaveObjetoImp"].ToString(), true).Rows.Count > 0;

                                            if (DetallePaquete.EliminarDetallesPaqueteContPAQi(Token.IdLicencia, Token.IdUsuario, System.Convert.ToInt32(drProductoCont.Rows[0][0])))
                                            {
                                                foreach (DataRow componente in drsComponentes)
                                                {
                                                    DataRow drProdExiste = dtProdActy.AsEnumerable().Where(PW => System.Convert.ToInt32(PW["IdProductoCONTPAQi"]) == System.Convert.ToInt32(componente["CIDPRODUCTO"])).FirstOrDefault();
                                                    idProducto = System.Convert.ToInt32(drProdExiste["IdProducto"]);
                                                    decimal cantidadComponente = System.Convert.ToDecimal(componente["CCANTIDADPRODUCTO"]);

                                                    EDetallePaqueteAgregar detallePaquete = new EDetallePaqueteAgregar()
                                                    {
                                                        IdPaquete = System.Convert.ToInt32(drProductoCont.Rows[0][0]),
                                                        IdProducto = idProducto,
                                                        Cantidad = cantidadComponente,
                                                        PrecioUnitario = decimal.Zero,
                                                        PorcDescuento = decimal.Zero,
                                                        PorcDescuentoCliente = decimal.Zero,
                                                        ClaveUnidad = "",
                                                        ClaveUnidadBase = "",
                                                        CantidadBase = cantidadComponente
                                                    };

                                                    modificarProducto = LNDetallePaquete.AgregarDetallePaquete(Token, Sesion, detallePaquete, true, true).Exito;
                                                }
                                            }

                                            Paquetes.BajaPaqueteImpuestoPorIdPaquete(Token.IdLicencia, Token.IdUsuario, System.Convert.ToInt32(drProductoCont.Rows[0][0]));
                                            AgregarImpuestos(Token, LicenciaIdeaTransferEmpresa, paqueteSeleccionado, System.Convert.ToInt32(drProductoCont.Rows[0][0]), todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA, dtTipoCambio, lstImpInternos, true);
                                        }

                                    }

                                    if (modificarProducto || paqueteSeleccionado["Estado"].ToString().Equals("Importado"))
                                    {
                                        ReportarProgreso.RegistrosExito++;
                                        RegistrosActualizados++;
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al importar el paquete: " + paqueteSeleccionado["descripcion"] + " : Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el paquete " + paqueteSeleccionado["descripcion"], "Revise un registro anterior para los detalles.", "Sincronizaciones.Comercial.Productos.Importar.cs");
                                    }
                                }
                                else
                                {
                                    if (Paquetes.ExistePaquete(Token.IdLicencia, Token.IdUsuario, paqueteSeleccionado["codigoproducto"].ToString(), System.Convert.ToInt32(drClienteMaster.Rows[0]["IdCliente"])))
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| No se logró importar el paquete con Id:" + paqueteSeleccionado["idProducto"] + " el codigo del paquete ya existe en un producto o paquete existente";

                                        ReportarProgreso.RegistrosProcesados++;
                                        ReportarProgreso.Add(new PasoProgreso(@"Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Paquetes.", EEstatusProgreso.Progreso));
                                        continue;
                                    }

                                    DataTable drProductoNew = Paquetes.AgregarPaqueteRetDT(Token.IdLicencia, Token.IdUsuario, paqueteSeleccionado["codigoproducto"]?.ToString().Trim(), preciounitario1, System.Convert.ToInt32(drClienteMaster.Rows[0]["IdCliente"]), decimal.Zero,
                                            paqueteSeleccionado["descripcion"]?.ToString(), decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero,
                                            decimal.Zero, true);

                                    if (drProductoNew.Rows.Count > 0)
                                    {
                                        int idPaquete = System.Convert.ToInt32(drProductoNew.Rows[0][0]);
                                        Paquetes.ModificarDatosExtraPaquete(Token.IdLicencia, Token.IdUsuario, idPaquete,
                                            System.Convert.ToDecimal(paqueteSeleccionado["CPORCENTAJEDESCUENTO"] == System.DBNull.Value ? 0 : paqueteSeleccionado["CPORCENTAJEDESCUENTO"]), ClaveUnidadBase,
                                            paqueteSeleccionado["codigoproducto"]?.ToString().Trim(), preciounitario2, preciounitario3, preciounitario4, preciounitario5, preciounitario6,
                                            preciounitario7, preciounitario8, preciounitario9, preciounitario10, paqueteSeleccionado["CCLAVESAT"]?.ToString(), descripcionProdServSat, ClaveUnidadSAT, NombreUnidadSAT, IdProductoPaqCONTPAQi, DesglosarImpuestos, CantidadFiscal, usaUnidades, ClaveUnidadVenta, "", true);

                                        bool modificarProducto = false;
                                        foreach (DataRow componente in drsComponentes)
                                        {
                                            decimal cantidadComponente = System.Convert.ToDecimal(componente["CCANTIDADPRODUCTO"]);
                                            DataRow drProdExiste = dtProdActy.AsEnumerable().Where(PW => System.Convert.ToInt32(PW["IdProductoCONTPAQi"]) == System.Convert.ToInt32(componente["CIDPRODUCTO"])).FirstOrDefault();
                                            idProducto = System.Convert.ToInt32(drProdExiste["IdProducto"]);

                                            EDetallePaqueteAgregar detallePaquete = new EDetallePaqueteAgregar()
                                            {
                                                IdPaquete = idPaquete,
                                                IdProducto = idProducto,
                                                Cantidad = cantidadComponente,
                                                PrecioUnitario = decimal.Zero,
                                                PorcDescuento = decimal.Zero,
                                                PorcDescuentoCliente = decimal.Zero,
                                                ClaveUnidad = "",
                                                ClaveUnidadBase = "",
                                                CantidadBase = cantidadComponente
                                            };

                                            modificarProducto = LNDetallePaquete.AgregarDetallePaquete(Token, Sesion, detallePaquete, true, true).Exito;

                                            if (!modificarProducto)
                                                break;
                                        }

                                        AgregarImpuestos(Token, LicenciaIdeaTransferEmpresa, paqueteSeleccionado, idPaquete, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA, dtTipoCambio, lstImpInternos, true);

                                        if (modificarProducto && idPaquete > 0)
                                        {
                                            ReportarProgreso.RegistrosExito++;
                                            NuevosRegistros++;
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError++;
                                            ReportarProgreso.BitacoraError += "Error| Error al importar los detalles del paquete: " + paqueteSeleccionado["descripcion"] + " : Revisar la Bitácora de Errores ||";
                                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar los detalles del paquete " + paqueteSeleccionado["descripcion"], "Revise un registro anterior para los detalles.", "Sincronizaciones.Comercial.Productos.Importar.cs");
                                        }
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al importar el paquete: " + paqueteSeleccionado["descripcion"] + " : Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el paquete " + paqueteSeleccionado["descripcion"], "Revise un registro anterior para los detalles.", "Sincronizaciones.Comercial.Productos.Importar.cs");
                                    }
                                }
                            }
                            else
                            {
                                ReportarProgreso.RegistrosError++;
                                ReportarProgreso.BitacoraError += "Error| No se importó el paquete: " + paqueteSeleccionado["descripcion"] + ", ya que los campos [" + string.Join(",", camposConCaracteresInvalidos) + "] contienen caracteres inválidos.||";
                            }

                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso(@"Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Paquetes.", EEstatusProgreso.Progreso));
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                        }

                        #endregion Paquetes

                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + NuevosRegistros + " Producto(s)/Paquete(s) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + RegistrosActualizados + " Producto(s)/Paquete(s) ||";

                        ReportarProgreso.Add(new PasoProgreso("Productos/Paquetes Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                        drClienteMaster.Dispose();

                    }
                    else
                        ReportarProgreso.Add(new PasoProgreso("No se encontraron productos/paquetes para importar", EEstatusProgreso.Terminado));
                }
                else if (!string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                    ReportarProgreso.Add(new PasoProgreso(resCon.MensajeVersionMinima, EEstatusProgreso.Terminado));
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de productos por problemas con el conector: " + resCon.MensajePruebaConexión, EEstatusProgreso.Terminado));
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception("No se pudo sincronizar información de productos por problemas con el conector: " + resCon.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
                }
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (System.OperationCanceledException)
            { }
            catch (System.Exception exc)
            {
                ReportarProgreso?.Add(new PasoProgreso("Ocurrio un error al importar un producto, se aborto la operación: ", EEstatusProgreso.Terminado));
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Productos.ImportarDesdeComercial.cs");
            }
            finally
            {
                ProductosSeleccionados?.Dispose();
            }
        }

        public static DataTable ObtenerProductosYServiciosTodos(EToken Token, ESesion Sesion, Dictionary<int, int> dcProductosRepetidos, bool todosLosProductosEnCONTPAQiTienenIVA, bool AsumirIVA)
        {
            DataTable dt = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : "Sesión");

                EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector resCon = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);

                if (resCon.Exito && string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                {
                    DataTable dtCantidad = ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, QuerysComercial.IndicesSelectProductos + @"SELECT COUNT(idproducto) AS Cantidad FROM (" + QuerysComercial.SelectProductos + ") R", 10000);
                    if (dtCantidad != null && dtCantidad.TableName != "Error" && !(dtCantidad.Columns.Count > 0 && dtCantidad.Columns[0].ColumnName.ToUpperInvariant() == "ERROR"))
                    {
                        int CantidadTotalDeProductos = System.Convert.ToInt32(dtCantidad.Rows[0]["Cantidad"]);
                        if (CantidadTotalDeProductos > 0)
                        {
                            CapasyCaracteristicas importadorCyC = new CapasyCaracteristicas(LicenciaIdeaTransferEmpresa, Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                            importadorCyC.PrepararCapasyCaracteristicas();

                            List<Task> lstTk = new List<Task>();

                            int TamanioPagina = 20000;
                            int StartRecord = 0;
                            List<int> lstStartRecords = new List<int>();
                            while (CantidadTotalDeProductos > 0)
                            {
                                lstStartRecords.Add(StartRecord);
                                StartRecord = StartRecord + TamanioPagina;
                                CantidadTotalDeProductos -= TamanioPagina;
                            }

                            LNProductos.EliminarTemporalesComercial(Token, Sesion, Sesion.IdEmpresa);

                            foreach (int inicio in lstStartRecords)
                            {
                                Task tk = new Task(() =>
                                {
                                    DataTable dtRend = ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, $@"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY idproducto) AS rownumber, * FROM ({QuerysComercial.SelectProductos}) O) AS R
                                            WHERE rownumber >= {inicio + 1} AND rownumber <= {inicio + TamanioPagina}", 1200000);

                                    if (dtRend != null && dtRend.TableName != "Error" && !(dtRend.Columns.Count > 0 && dtRend.Columns[0].ColumnName.ToUpperInvariant() == "ERROR"))
                                    {
                                        dtRend.Columns.Remove("rownumber");

                                        if (inicio == 0)
                                            dt = dtRend.Clone();

                                        if (dcProductosRepetidos != null && dcProductosRepetidos.Count > 0)
                                            dtRend.AsEnumerable().Where(r => dcProductosRepetidos.ContainsKey(System.Convert.ToInt32(r["idproducto"]))).ToList().ForEach(x => x["Orden"] = 0);

                                        dtRend = ProcesarEstadoyEnPOS(Token, Sesion, LicenciaIdeaTransferEmpresa, dtRend, importadorCyC.DicCaracticasProducto, importadorCyC.DicCapas, importadorCyC.DicCaracteristicasProductoPOS, importadorCyC.DicCapasProductoPOS, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA);

                                        EResultado resTemp =  LNProductos.AgregarTemporalDesdeComercial(Token, Sesion, dtRend, false);

                                        lock (dt)
                                        {
                                            dt.Merge(dtRend);
                                        }
                                    }
                                });

                                tk.Start();
                                lstTk.Add(tk);
                            }

                            Task.WaitAll(lstTk.ToArray());
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception(resCon.MensajeVersionMinima), "Sincronizaciones.Comercial.Productos.ObtenerProductosYServicios");
                else
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception("No se pudo sincronizar información de productos por problemas con el conector: " + resCon.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
            }
            catch (System.Exception exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Productos.ObtenerProductosYServicios");
            }
            return dt;
        }

        public static DataTable ObtenerProductosYServicios(EToken Token, ESesion Sesion, Dictionary<int, int> dcProductosRepetidos, bool todosLosProductosEnCONTPAQiTienenIVA, bool AsumirIVA, string Filtro, int StartRecord, int MaxRecords, string SortColumn)
        {
            DataTable dt = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : "Sesión");

                if (MaxRecords > 0)
                {
                    EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    EResultadoConector resCon = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);

                    if (resCon.Exito && string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                    {
                        Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + IxdeRex.Sql.FiltroValido(Filtro).Replace("%", "%25");
                        dt = ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa,
                            $@"{QuerysComercial.IndicesSelectProductos} SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY {SortColumn}) AS rownumber, * FROM ({QuerysComercial.SelectProductos}) O 
                                {Filtro}) R WHERE rownumber >= {StartRecord + 1} AND rownumber <= {StartRecord + MaxRecords}", 1200000);

                        if (dt != null && dt.TableName != "Error" && !(dt.Columns.Count > 0 && dt.Columns[0].ColumnName.ToUpperInvariant() == "ERROR"))
                        {
                            if (dcProductosRepetidos != null && dcProductosRepetidos.Count > 0)
                                dt.AsEnumerable().Where(r => dcProductosRepetidos.ContainsKey(System.Convert.ToInt32(r["idproducto"]))).ToList().ForEach(x => x["Orden"] = 0);

                            CapasyCaracteristicas importadorCyC = new CapasyCaracteristicas(LicenciaIdeaTransferEmpresa, Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                            importadorCyC.PrepararCapasyCaracteristicas();

                            dt = ProcesarEstadoyEnPOS(Token, Sesion, LicenciaIdeaTransferEmpresa, dt, importadorCyC.DicCaracticasProducto, importadorCyC.DicCapas, importadorCyC.DicCaracteristicasProductoPOS, importadorCyC.DicCapasProductoPOS, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA);
                        }
                    }
                    else if (!string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                        LNBitacoras.RegistrarError(Token, Sesion, new System.Exception(resCon.MensajeVersionMinima), "Sincronizaciones.Comercial.Productos.ObtenerProductosYServicios");
                    else
                        LNBitacoras.RegistrarError(Token, Sesion, new System.Exception("No se pudo sincronizar información de productos por problemas con el conector: " + resCon.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
                }
            }
            catch (System.Exception exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Productos.ObtenerProductosYServicios");
            }
            return dt;
        }

        public static int ObtenerCantidadProductosYServicios(EToken Token, ESesion Sesion, string Filtro)
        {
            int cantidad = 0;

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : "Sesión");

                EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector resCon = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);

                if (resCon.Exito && string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                {
                    Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + IxdeRex.Sql.FiltroValido(Filtro).Replace("%", "%25");

                    DataTable dt = ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, QuerysComercial.IndicesSelectProductos + @"SELECT COUNT(idproducto) AS Cantidad FROM (" + QuerysComercial.SelectProductos + ") R", 10000);
                    if (dt != null && dt.TableName != "Error" && !(dt.Columns.Count > 0 && dt.Columns[0].ColumnName.ToUpperInvariant() == "ERROR"))
                        cantidad = System.Convert.ToInt32(dt.Rows[0]["Cantidad"]);
                }
                else if (!string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception(resCon.MensajeVersionMinima), "Sincronizaciones.Comercial.Productos.ObtenerCantidadProductosYServicios");
                else
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception("No se pudo sincronizar información de productos por problemas con el conector: " + resCon.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
            }
            catch (System.Exception exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Productos.ObtenerCantidadProductosYServicios");
            }

            return cantidad;
        }

        private static void AgregarImpuestos(EToken Token, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, DataRow dr, int IdProducto, bool todoIVA, bool AsumirIVA, DataTable dtTipoCambio, List<EAsociacionImpuesto> lstImpInt, bool esPaquete = false)
        {
            if (dr["CESEXENTO"].ToString().Equals("0"))
            {
                string Impuesto1 = "";
                string Impuesto2 = "";
                string Impuesto3 = "";
                string Retencion1 = "";
                string Retencion2 = "";

                decimal montoImpuesto = 0;

                EAsociacionImpuesto asIImpuesto = new EAsociacionImpuesto();

                if (dtTipoCambio != null && dtTipoCambio.TableName != "Error" && !(dtTipoCambio.Columns.Count > 0 && dtTipoCambio.Columns[0].ColumnName.ToUpperInvariant() == "ERROR"))
                {
                    if (dtTipoCambio.Rows.Count > 0)
                    {
                        Impuesto1 = dtTipoCambio.Rows[0]["CNOMBREIMPUESTO1"].ToString();
                        Impuesto2 = dtTipoCambio.Rows[0]["CNOMBREIMPUESTO2"].ToString();
                        Impuesto3 = dtTipoCambio.Rows[0]["CNOMBREIMPUESTO3"].ToString();
                        Retencion1 = dtTipoCambio.Rows[0]["CNOMBRERETENCION1"].ToString();
                        Retencion2 = dtTipoCambio.Rows[0]["CNOMBRERETENCION2"].ToString();
                    }
                }

                if (lstImpInt.Count > 0 && (dtTipoCambio != null && dtTipoCambio.Rows?.Count > 0))
                {
                    EAsociacionImpuesto A_impuesto1 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Impuesto1);

                    if (todoIVA && AsumirIVA)
                    {
                        if (A_impuesto1 != null)
                        {
                            if (!esPaquete)
                                ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, "Trasladado", "IVA", "Tasa", System.Convert.ToDecimal(0.16), A_impuesto1.Desglosar, A_impuesto1.AplicarEn, "Impuesto1");
                            else
                                Paquetes.AgregarPaqueteImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, "Trasladado", "IVA", "Tasa", System.Convert.ToDecimal(0.16), A_impuesto1.Desglosar, A_impuesto1.AplicarEn, "Impuesto1");
                        }
                    }
                    else
                    {
                        if (A_impuesto1 != null)
                        {
                            if (!string.IsNullOrWhiteSpace(A_impuesto1.NombreInterno))
                            {
                                montoImpuesto = System.Convert.ToDecimal(dr["porcentajeimpuestos"].ToString().Trim()) / 100;
                                if (montoImpuesto > 0 || A_impuesto1.NombreInterno == "IVA") {
                                    if (!esPaquete)
                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_impuesto1.Tipo, A_impuesto1.NombreInterno, "Tasa", montoImpuesto, A_impuesto1.Desglosar, A_impuesto1.AplicarEn, "Impuesto1");
                                    else
                                        Paquetes.AgregarPaqueteImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_impuesto1.Tipo, A_impuesto1.NombreInterno, "Tasa", montoImpuesto, A_impuesto1.Desglosar, A_impuesto1.AplicarEn, "Impuesto1");
                                }
                            }
                        }

                        EAsociacionImpuesto A_impuesto2 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Impuesto2);

                        if (A_impuesto2 != null)
                        {
                            if (!string.IsNullOrWhiteSpace(A_impuesto2.NombreInterno))
                            {
                                bool Cuota = dr["CESCUOTAI2"].ToString().Equals("1") ? true : false;
                                montoImpuesto = System.Convert.ToDecimal(dr["porcentajeimpuestosespeciales"].ToString().Trim()) / (Cuota ? 1 : 100);
                                if (montoImpuesto > 0 || A_impuesto2.NombreInterno == "IVA")
                                {
                                    if (Cuota)
                                    {
                                        decimal.TryParse(dr.Table.Columns.Contains("CCANTIDADFISCAL") ? dr["CCANTIDADFISCAL"].ToString() : "0", out decimal cantidadfiscalProd);

                                        if (cantidadfiscalProd > decimal.Zero)
                                            montoImpuesto = montoImpuesto / cantidadfiscalProd;
                                    }

                                    if (!esPaquete)
                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_impuesto2.Tipo, A_impuesto2.NombreInterno, Cuota ? "Cuota" : "Tasa", montoImpuesto, A_impuesto2.Desglosar, A_impuesto2.AplicarEn, "Impuesto2");
                                    else
                                        Paquetes.AgregarPaqueteImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_impuesto2.Tipo, A_impuesto2.NombreInterno, Cuota ? "Cuota" : "Tasa", montoImpuesto, A_impuesto2.Desglosar, A_impuesto2.AplicarEn, "Impuesto2");
                                }
                            }
                        }

                        EAsociacionImpuesto A_impuesto3 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Impuesto3);

                        if (A_impuesto3 != null)
                        {
                            if (!string.IsNullOrWhiteSpace(A_impuesto3.NombreInterno))
                            {
                                bool Cuota = dr["CESCUOTAI3"].ToString().Equals("1") ? true : false;
                                montoImpuesto = System.Convert.ToDecimal(dr["CIMPUESTO3"].ToString().Trim()) / (Cuota ? 1 : 100);
                                if (montoImpuesto > 0 || A_impuesto3.NombreInterno == "IVA")
                                {
                                    if (Cuota)
                                    {
                                        decimal.TryParse(dr.Table.Columns.Contains("CCANTIDADFISCAL") ? dr["CCANTIDADFISCAL"].ToString() : "0", out decimal cantidadfiscalProd);

                                        if (cantidadfiscalProd > decimal.Zero)
                                            montoImpuesto = montoImpuesto / cantidadfiscalProd;
                                    }

                                    if (!esPaquete)
                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_impuesto3.Tipo, A_impuesto3.NombreInterno, Cuota ? "Cuota" : "Tasa", montoImpuesto, A_impuesto3.Desglosar, A_impuesto3.AplicarEn, "Impuesto3");
                                    else
                                        Paquetes.AgregarPaqueteImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_impuesto3.Tipo, A_impuesto3.NombreInterno, Cuota ? "Cuota" : "Tasa", montoImpuesto, A_impuesto3.Desglosar, A_impuesto3.AplicarEn, "Impuesto3");
                                }
                            }
                        }

                        EAsociacionImpuesto A_retencion1 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Retencion1);

                        if (A_retencion1 != null)
                        {
                            if (!string.IsNullOrWhiteSpace(A_retencion1.NombreInterno))
                            {
                                bool Cuota = A_retencion1.NombreInterno == "IEPS" ? true : false;
                                montoImpuesto = System.Convert.ToDecimal(dr["CRETENCION1"].ToString().Trim()) / (Cuota ? 1 : 100);
                                if (montoImpuesto > 0)
                                {
                                    if (!esPaquete)
                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_retencion1.Tipo, A_retencion1.NombreInterno, Cuota ? "Cuota" : "Tasa", montoImpuesto, A_retencion1.Desglosar, A_retencion1.AplicarEn, "Retencion1");
                                    else
                                        Paquetes.AgregarPaqueteImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_retencion1.Tipo, A_retencion1.NombreInterno, Cuota ? "Cuota" : "Tasa", montoImpuesto, A_retencion1.Desglosar, A_retencion1.AplicarEn, "Retencion1");
                                }
                            }
                        }

                        EAsociacionImpuesto A_retencion2 = lstImpInt.FirstOrDefault(imp => imp.NombreExterno == Retencion2);

                        if (A_retencion2 != null)
                        {
                            if (!string.IsNullOrWhiteSpace(A_retencion2.NombreInterno))
                            {
                                bool Cuota = A_retencion2.NombreInterno == "IEPS" ? true : false;
                                montoImpuesto = System.Convert.ToDecimal(dr["CRETENCION2"].ToString().Trim()) / (Cuota ? 1 : 100);
                                if (montoImpuesto > 0)
                                {
                                    if (!esPaquete)
                                        ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_retencion2.Tipo, A_retencion2.NombreInterno, Cuota ? "Cuota" : "Tasa", montoImpuesto, A_retencion2.Desglosar, A_retencion2.AplicarEn, "Retencion2");
                                    else
                                        Paquetes.AgregarPaqueteImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, A_retencion2.Tipo, A_retencion2.NombreInterno, Cuota ? "Cuota" : "Tasa", montoImpuesto, A_retencion2.Desglosar, A_retencion2.AplicarEn, "Retencion2");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (!esPaquete)
                    ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, "Trasladado", "IVA", "Exento", System.Convert.ToDecimal(0), "No Desglosar", "No Afecta SubTotal", "Impuesto1");
                else
                    Paquetes.AgregarPaqueteImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, IdProducto, "Trasladado", "IVA", "Exento", System.Convert.ToDecimal(0), "No Desglosar", "No Afecta SubTotal", "Impuesto1");
            }
        }

        public static DataTable ProcesarEstadoyEnPOS(EToken Token, ESesion Sesion, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, DataTable dtProductosAdmin,
            Dictionary<string, List<DataRow>> dicCaracticasProducto, Dictionary<string, List<DataRow>> dicCapas,
            Dictionary<string, List<DataRow>> dicCaracteristicasProductoPOS, Dictionary<string, List<DataRow>> dicCapasProductoPOS, bool todosLosProductosEnCONTPAQiTienenIVA, bool AsumirIVA)
        {
            if (Token != null && Sesion != null && dtProductosAdmin != null)
            {
                var dtProductosPOS = IxdeRex.Productos.ObtenerProductosCualquierEstatusParaComparar(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                var dtPaquetesPOS = IxdeRex.Paquetes.ObtenerPaquetesParaComparar(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                var esPaqueteCol = new DataColumn("esPaquete", typeof(bool))
                { DefaultValue = false };
                if (!dtProductosPOS.Columns.Contains("esPaquete"))
                    dtProductosPOS.Columns.Add(esPaqueteCol);

                foreach (DataRow dr in dtPaquetesPOS.Rows)
                {
                    dtProductosPOS.Rows.Add(ProcesarPaqueteParaTablaProductos(dr, dtProductosPOS.NewRow()));
                }

                var MelriVikCol = new DataColumn("MelriVik", typeof(string));
                var EstadoCol = new DataColumn("Estado", typeof(string));
                var EstatusPOSCol = new DataColumn("EstatusPOS", typeof(string));
                if (!dtProductosAdmin.Columns.Contains("MelriVik"))
                    dtProductosAdmin.Columns.Add(MelriVikCol);
                if (!dtProductosAdmin.Columns.Contains("Estado"))
                    dtProductosAdmin.Columns.Add(EstadoCol);
                if (!dtProductosAdmin.Columns.Contains("EstatusPOS"))
                    dtProductosAdmin.Columns.Add(EstatusPOSCol);

                dtProductosAdmin = dtProductosAdmin.AsEnumerable().Where(dr => System.Convert.ToInt32(dr["idproducto"]) > 0).CopyToDataTable();

                bool importarUnidadMedProductosComercialComoUnidadXML = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ImportarUnidadMedProductosComercialComoUnidadXML");
                bool DESGLOSARIVAPRODUCTOS = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "DesglosarIVAProductos");

                DataTable dtClaveUnidadSat = SAT.ObtenerClavesUnidad(Token.IdLicencia, Token.IdUsuario);
                List<EAsociacionImpuesto> nlstImpInternos = LNAsociacionesImpuestos.Obtener(Token, Sesion);
                DataTable dtTipoCambio = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, "Select CNOMBREIMPUESTO1, CNOMBREIMPUESTO2, CNOMBREIMPUESTO3, CNOMBRERETENCION1, CNOMBRERETENCION2 from admParametros");

                List<DataRow> drRows = dtProductosAdmin.AsEnumerable().ToList();
                drRows.ForEach(row =>
                {
                    DataRow[] rowsBusq = dtProductosPOS.Select("IdProductoCONTPAQi = '" + row["idproducto"].ToString().Trim() + "'");

                    if (rowsBusq.Length > 0)
                    {
                        decimal decPrecuUnitario = System.Math.Round(System.Convert.ToDecimal(row["preciounitario"].ToString()), 4);
                        decimal decPrecuUnitario2 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario2"].ToString()), 4);
                        decimal decPrecuUnitario3 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario3"].ToString()), 4);
                        decimal decPrecuUnitario4 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario4"].ToString()), 4);
                        decimal decPrecuUnitario5 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario5"].ToString()), 4);
                        decimal decPrecuUnitario6 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario6"].ToString()), 4);
                        decimal decPrecuUnitario7 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario7"].ToString()), 4);
                        decimal decPrecuUnitario8 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario8"].ToString()), 4);
                        decimal decPrecuUnitario9 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario9"].ToString()), 4);
                        decimal decPrecuUnitario10 = System.Math.Round(System.Convert.ToDecimal(row["preciounitario10"].ToString()), 4);

                        row["MelriVik"] = "Si";
                        row["EstatusPOS"] = rowsBusq[0]["EstatusProducto"].ToString();

                        if (row["codigoproducto"].ToString().Trim() != rowsBusq[0]["NumeroProducto"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["categoriaproducto"].ToString() != rowsBusq[0]["Categoria"].ToString() && !System.Convert.ToBoolean(rowsBusq[0]["esPaquete"]))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["codigoproducto"].ToString().Trim() != rowsBusq[0]["NoIdentificacion"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["descripcion"].ToString() != rowsBusq[0]["Producto"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (System.Convert.ToDouble(row["porcentajedescuento"] == System.DBNull.Value ? "0" : row["porcentajedescuento"].ToString()) != System.Convert.ToDouble(rowsBusq[0]["PorcentajeDescuento"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (System.Convert.ToDouble(System.Math.Round(System.Convert.ToDouble(row["preciocosto"] == System.DBNull.Value ? "0" : row["preciocosto"].ToString()), 4)) != System.Convert.ToDouble(rowsBusq[0]["PrecioCosto"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario != System.Convert.ToDecimal(rowsBusq[0]["PrecioUnitario"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario2 != System.Convert.ToDecimal(rowsBusq[0]["Precio2"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario3 != System.Convert.ToDecimal(rowsBusq[0]["Precio3"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario4 != System.Convert.ToDecimal(rowsBusq[0]["Precio4"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario5 != System.Convert.ToDecimal(rowsBusq[0]["Precio5"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario6 != System.Convert.ToDecimal(rowsBusq[0]["Precio6"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario7 != System.Convert.ToDecimal(rowsBusq[0]["Precio7"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario8 != System.Convert.ToDecimal(rowsBusq[0]["Precio8"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario9 != System.Convert.ToDecimal(rowsBusq[0]["Precio9"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (decPrecuUnitario10 != System.Convert.ToDecimal(rowsBusq[0]["Precio10"].ToString())) //Comparar con 4 decimales pues en Comercial el Costo de los productos tiene 6 decimales
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["CCODALTERN"].ToString() != rowsBusq[0]["CodigoProducto"].ToString() && !System.Convert.ToBoolean(rowsBusq[0]["esPaquete"]))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (System.Convert.ToDouble(row["CMARGENUTILIDAD"] == System.DBNull.Value ? "0" : row["CMARGENUTILIDAD"].ToString()) != System.Convert.ToDouble(rowsBusq[0]["MargenUtilidad"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (System.Convert.ToDouble(row["CPORCENTAJEDESCUENTO"] == System.DBNull.Value ? "0" : row["CPORCENTAJEDESCUENTO"].ToString()) != System.Convert.ToDouble(rowsBusq[0]["PorcDescPromocion"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (System.Convert.ToInt32(row["CSTATUSPRODUCTO"] == System.DBNull.Value ? "0" : row["CSTATUSPRODUCTO"].ToString()) != (System.Convert.ToInt32(rowsBusq[0]["IdEstatusProducto"].ToString()) == 3 ? 0 : 1))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (row["CCLAVESAT"].ToString().Trim() != rowsBusq[0]["ClaveProdServSAT"].ToString())
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (!System.Convert.ToBoolean(row["CDESGLOSAIEPS"].ToString().Trim() == "1") == System.Convert.ToBoolean(rowsBusq[0]["DesglosarImpuestos"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else if (System.Convert.ToDecimal(row["CCANTIDADFISCAL"] == System.DBNull.Value ? "0" : row["CCANTIDADFISCAL"].ToString().Trim()) != System.Convert.ToDecimal(rowsBusq[0]["CantidadFiscal"].ToString()))
                        {
                            row["Estado"] = "Actualizado";
                        }
                        else
                        {
                            string ClaveUnidadBase = "";
                            string ClaveUnidadVenta = "";
                            string ClaveUnidadCompra = "";
                            string sUnidadMedida1 = row["CABREVIATURAUnidadBase"].ToString().Trim();
                            string sUnidadMedida2Xml = row["CABREVIATURAUnidadXML"].ToString().Trim();
                            string sUnidadMedida1Vta = row["CABREVIATURAUnidadVenta"].ToString().Trim();
                            string sUnidadMedida1Compra = row["CABREVIATURAUnidadCompra"].ToString().Trim();

                            bool usaUnidades = !string.IsNullOrWhiteSpace(sUnidadMedida1) && sUnidadMedida1 != "(Ninguno)" && sUnidadMedida1 != "(N)";
                            bool usaUnidadesXML = !string.IsNullOrWhiteSpace(sUnidadMedida2Xml) && sUnidadMedida2Xml != "(Ninguno)" && sUnidadMedida2Xml != "(N)";
                            bool usaUnidadesVta = !string.IsNullOrWhiteSpace(sUnidadMedida1Vta) && sUnidadMedida1Vta != "(Ninguno)" && sUnidadMedida1Vta != "(N)";
                            bool usaUnidadesCompra = !string.IsNullOrWhiteSpace(sUnidadMedida1Compra) && sUnidadMedida1Compra != "(Ninguno)" && sUnidadMedida1Compra != "(N)";

                            ClaveUnidadBase = (usaUnidades && !importarUnidadMedProductosComercialComoUnidadXML) ? sUnidadMedida1 : (usaUnidadesXML && importarUnidadMedProductosComercialComoUnidadXML) ? sUnidadMedida2Xml : "";

                            string ClaveUnidadSAT = (usaUnidades && !importarUnidadMedProductosComercialComoUnidadXML) ? row["CCLAVEINTUnidadBase"].ToString().Trim() : (usaUnidadesXML && importarUnidadMedProductosComercialComoUnidadXML) ? row["CCLAVEINTUnidadXML"].ToString().Trim() : "";

                            ClaveUnidadVenta = usaUnidadesVta ? sUnidadMedida1Vta : usaUnidades ? ClaveUnidadBase : "";
                            ClaveUnidadCompra = usaUnidadesCompra ? sUnidadMedida1Compra : usaUnidades ? ClaveUnidadBase : "";

                            if (usaUnidades != System.Convert.ToBoolean(rowsBusq[0]["UsaUnidades"]))
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else if (ClaveUnidadBase.ToLowerInvariant() != (rowsBusq[0]["Unidad"].ToString() != "(Ninguno)" ? rowsBusq[0]["Unidad"].ToString().Trim().ToLowerInvariant() : ""))
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else if (ClaveUnidadSAT.ToLowerInvariant() != rowsBusq[0]["ClaveUnidadSAT"].ToString().Trim().ToLowerInvariant())
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else if (ClaveUnidadVenta.ToLowerInvariant() != rowsBusq[0]["ClaveUnidadVenta"].ToString().Trim().ToLowerInvariant())
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else if (ClaveUnidadCompra.ToLowerInvariant() != rowsBusq[0]["ClaveUnidadCompra"].ToString().Trim().ToLowerInvariant())
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else if (row["ccontrolexistencia"].ToString() != rowsBusq[0]["ControlExistencia"].ToString())
                            {
                                row["Estado"] = "Actualizado";
                            }
                            else
                            {
                                #region Caracteristicas
                                if (dicCaracticasProducto.ContainsKey(row["idproducto"].ToString()))
                                {
                                    List<DataRow> rowsCaracteristicas = dicCaracticasProducto[row["idproducto"].ToString()];

                                    if (!dicCaracteristicasProductoPOS.TryGetValue(rowsBusq[0]["IdProducto"].ToString(), out List<DataRow> rowsCaracteristicasPOS))
                                    {
                                        row["diferenciacaracteristicas"] = "1";
                                        row["Estado"] = "Actualizado";
                                        return;
                                    }

                                    if ((rowsCaracteristicas?.Count ?? 0) > (rowsCaracteristicasPOS?.Count ?? 0))
                                    {
                                        row["diferenciacaracteristicas"] = "1";
                                        row["Estado"] = "Actualizado";
                                        return;
                                    }

                                    bool flagNoExisten = false;

                                    if (rowsCaracteristicas != null && rowsCaracteristicasPOS != null)
                                    {
                                        foreach (var rowCaract in rowsCaracteristicas)
                                        {
                                            DataRow rowPOS = rowsCaracteristicasPOS.Where(r => (r["IdCaracteristicaCONTPAQ1"] == System.DBNull.Value ? "0" : r["IdCaracteristicaCONTPAQ1"].ToString()) == rowCaract["CIDVALORCARACTERISTICA1"].ToString() &&
                                    (r["IdCaracteristicaCONTPAQ2"] == System.DBNull.Value ? "0" : r["IdCaracteristicaCONTPAQ2"].ToString()) == rowCaract["CIDVALORCARACTERISTICA2"].ToString() &&
                                    (r["IdCaracteristicaCONTPAQ3"] == System.DBNull.Value ? "0" : r["IdCaracteristicaCONTPAQ3"].ToString()) == rowCaract["CIDVALORCARACTERISTICA3"].ToString()).FirstOrDefault();

                                            if (rowPOS == null)
                                            {
                                                flagNoExisten = true;
                                                break;
                                            }
                                        }

                                        if (flagNoExisten)
                                        {
                                            row["diferenciacaracteristicas"] = "1";
                                            row["Estado"] = "Actualizado";
                                            return;
                                        }
                                    }
                                }
                                #endregion Caracteristicas

                                #region Capas
                                if (dicCapas.ContainsKey(row["idproducto"].ToString()))
                                {
                                    List<DataRow> rowsCapas = dicCapas[row["idproducto"].ToString()];

                                    if (!dicCapasProductoPOS.TryGetValue(rowsBusq[0]["IdProducto"].ToString(), out List<DataRow> rowsCapasPOS))
                                    {
                                        row["diferenciacapas"] = "1";
                                        row["Estado"] = "Actualizado";
                                        return;
                                    }

                                    if ((rowsCapas?.Count ?? 0) > (rowsCapasPOS?.Count ?? 0))
                                    {
                                        row["diferenciacapas"] = "1";
                                        row["Estado"] = "Actualizado";
                                        return;
                                    }

                                    bool flagNoExisten = false;

                                    if (rowsCapas != null && rowsCapasPOS != null)
                                    {
                                        foreach (var rowCapa in rowsCapas)
                                        {
                                            DataRow rowPOS = rowsCapasPOS.Where(r => r["IdCapaCONTPAQ"] != System.DBNull.Value && r["IdCapaCONTPAQ"].ToString() == (System.Convert.ToInt32(rowCapa["CIDSERIE"]) != 0 ? rowCapa["CIDSERIE"] : rowCapa["CIDCAPA"]).ToString()).FirstOrDefault();

                                            if (rowPOS == null)
                                            {
                                                flagNoExisten = true;
                                                break;
                                            }
                                        }

                                        if (flagNoExisten)
                                        {
                                            row["diferenciacapas"] = "1";
                                            row["Estado"] = "Actualizado";
                                            return;
                                        }
                                    }
                                }
                                #endregion Capas

                                int IdTipoCategoriaProducto = System.Convert.ToInt32(row["CTIPOPRODUCTO"]) == TipoServicioComercial ? CategoriaServicio : CategoriaProducto;

                                if (IdTipoCategoriaProducto != System.Convert.ToInt32(rowsBusq[0]["IdTipoCategoriaProducto"].ToString()))
                                {
                                    row["Estado"] = "Actualizado";
                                }
                                else
                                {
                                    if (System.Convert.ToBoolean(rowsBusq[0]["esPaquete"]))
                                    {
                                        DataTable dtProdsYaImportadosPres = IxdeRex.Productos.ObtenerProductos(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                                        string idProductos = string.Join(",", dtProdsYaImportadosPres.AsEnumerable().Select(p => p["IdProductoCONTPAQi"].ToString()));
                                        DataTable dtcomponentepaq = ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, @"DECLARE @sql NVARCHAR(MAX)
                                                            SET @sql = '
                                                            SELECT CIDPAQUETE, CIDPRODUCTO, CCANTIDADPRODUCTO FROM admComponentesPaquete WHERE CIDPRODUCTO in ('+@paquetes+')'
                                                            EXEC sp_executesql @sql",

                                                                                            new Parametro("@paquetes", SqlDbType.NVarChar, idProductos));

                                        var drsComponentes = dtcomponentepaq.AsEnumerable().Where(p => System.Convert.ToInt32(p["CIDPAQUETE"]) == System.Convert.ToInt32(rowsBusq[0]["IdProductoCONTPAQi"]));

                                        DataTable dtDetallePaquetesPOS = DetallePaquete.ObtenerDetallePaquete(Token.IdLicencia, Token.IdUsuario, System.Convert.ToInt32(rowsBusq[0]["IdProducto"]));

                                        if (drsComponentes.Count() != dtDetallePaquetesPOS.Rows.Count)
                                        {
                                            row["Estado"] = "Actualizado";
                                            return;
                                        }
                                    }

                                    row["Estado"] = "Importado";
                                }
                            }
                        }
                    }
                    else
                    {
                        row["MelriVik"] = "No";
                        row["Estado"] = "-";
                    }
                });

                return dtProductosAdmin;
            }
            return null;
        }

        public static DataRow ProcesarPaqueteParaTablaProductos(DataRow paquete, DataRow baseProducto)
        {
            if (baseProducto != null && paquete != null)
            {
                baseProducto["IdProducto"] = paquete["IdPaquete"];
                baseProducto["IdProductoCONTPAQi"] = paquete["IdPaqueteCONTPAQi"];
                baseProducto["IdEstatusProducto"] = 1;
                baseProducto["EstatusProducto"] = "Activo";
                baseProducto["NumeroProducto"] = paquete["Codigo"].ToString();
                baseProducto["Categoria"] = "";
                baseProducto["NoIdentificacion"] = paquete["NoIdentificacion"];
                baseProducto["Producto"] = paquete["Descripcion"].ToString();
                baseProducto["PorcentajeDescuento"] = paquete["PorcentajeDescuento"];
                baseProducto["PrecioCosto"] = paquete["PrecioCosto"];
                baseProducto["PrecioUnitario"] = paquete["PrecioUnitario"];
                baseProducto["Precio2"] = paquete["Precio2"];
                baseProducto["Precio3"] = paquete["Precio3"];
                baseProducto["Precio4"] = paquete["Precio4"];
                baseProducto["Precio5"] = paquete["Precio5"];
                baseProducto["Precio6"] = paquete["Precio6"];
                baseProducto["Precio7"] = paquete["Precio7"];
                baseProducto["Precio8"] = paquete["Precio8"];
                baseProducto["Precio9"] = paquete["Precio9"];
                baseProducto["Precio10"] = paquete["Precio10"];
                baseProducto["CodigoProducto"] = paquete["Codigo"].ToString();
                baseProducto["MargenUtilidad"] = 0;
                baseProducto["PorcDescPromocion"] = 0;
                baseProducto["ClaveProdServSAT"] = paquete["ClaveProdServSAT"];
                baseProducto["DesglosarImpuestos"] = paquete["DesglosarImpuestos"];
                baseProducto["CantidadFiscal"] = paquete["CantidadFiscal"];

                baseProducto["UsaUnidades"] = paquete["UsaUnidades"];
                baseProducto["Unidad"] = paquete["Unidad"];
                baseProducto["ClaveUnidadSAT"] = paquete["ClaveUnidadSAT"];
                baseProducto["ClaveUnidadVenta"] = paquete["ClaveUnidadVenta"];
                baseProducto["ClaveUnidadCompra"] = "";

                baseProducto["ControlExistencia"] = 1;
                baseProducto["IdTipoCategoriaProducto"] = CategoriaProducto;
                baseProducto["esPaquete"] = true;
            }
            return baseProducto;
        }

        private static void ProcesarDatosProductos(EToken Token, bool AsumirIVA, bool todosLosProductosEnCONTPAQiTienenIVA, bool importarUnidadMedProductosComercialComoUnidadXML, DataTable dtClaveUnidadSat,
            DataTable dtClaveProdServSat, out int idCategoria, DataTable dtTipoCambio, List<EAsociacionImpuesto> nlstImpInternos, bool DESGLOSARIVAPRODUCTOS, DataTable dtCategoriasProductos, DataRow ProductoSeleccionado,
            out decimal preciounitario1, out decimal preciounitario2, out decimal preciounitario3, out decimal preciounitario4, out decimal preciounitario5, out decimal preciounitario6,
            out decimal preciounitario7, out decimal preciounitario8, out decimal preciounitario9, out decimal preciounitario10, out DataRow drCategoria, out bool DesglosarImpuestos,
            out decimal CantidadFiscal, out string descripcionProdServSat, out string ClaveUnidadBase, out string ClaveUnidadVenta, out string ClaveUnidadCompra, out string ClaveUnidadSAT,
            out string NombreUnidadSAT, out bool usaUnidades, out bool esPaquete)
        {
            preciounitario1 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario"].ToString()), 4);
            preciounitario2 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario2"].ToString()), 4);
            preciounitario3 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario3"].ToString()), 4);
            preciounitario4 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario4"].ToString()), 4);
            preciounitario5 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario5"].ToString()), 4);
            preciounitario6 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario6"].ToString()), 4);
            preciounitario7 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario7"].ToString()), 4);
            preciounitario8 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario8"].ToString()), 4);
            preciounitario9 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario9"].ToString()), 4);
            preciounitario10 = System.Math.Round(System.Convert.ToDecimal(ProductoSeleccionado["preciounitario10"].ToString()), 4);

            int IdTipoCategoriaProducto = System.Convert.ToInt32(ProductoSeleccionado["CTIPOPRODUCTO"]) == TipoServicioComercial ? CategoriaServicio : CategoriaProducto;

            drCategoria = dtCategoriasProductos.AsEnumerable().Where(C => (C["Categoria"].ToString() == (ProductoSeleccionado["categoriaproducto"]?.ToString()) && System.Convert.ToInt32(C["IdTipoCategoriaProducto"]) == IdTipoCategoriaProducto)).FirstOrDefault();

            idCategoria = (drCategoria != null) ? System.Convert.ToInt32(drCategoria["IdCategoria"]) : 0;
            if (idCategoria == 0)
            {
                DataTable drCategoriaAgregar = Categorias.AgregarCategoriasRetDT(Token.IdLicencia, Token.IdUsuario, ProductoSeleccionado["categoriaproducto"]?.ToString(), ProductoSeleccionado["categoriaproducto"]?.ToString(), IdTipoCategoriaProducto, "", "");
                if (drCategoriaAgregar.Rows.Count > 0)
                {
                    dtCategoriasProductos.Merge(drCategoriaAgregar);
                    idCategoria = System.Convert.ToInt32(drCategoriaAgregar.Rows[0]["IdCategoria"]);
                }
            }

            DesglosarImpuestos = (!ProductoSeleccionado.Table.Columns.Contains("CDESGLOSAIEPS") || ProductoSeleccionado["CDESGLOSAIEPS"].ToString().Equals("1"));
            decimal.TryParse(ProductoSeleccionado.Table.Columns.Contains("CCANTIDADFISCAL") ? ProductoSeleccionado["CCANTIDADFISCAL"].ToString() : "0", out CantidadFiscal);

            descripcionProdServSat = "";
            ClaveUnidadBase = "";
            ClaveUnidadVenta = "";
            ClaveUnidadCompra = "";
            ClaveUnidadSAT = "";
            NombreUnidadSAT = "";

            esPaquete = System.Convert.ToInt32(ProductoSeleccionado["CTIPOPRODUCTO"]) == TipoPaqueteComercial;

            string sUnidadMedida1 = ProductoSeleccionado["CABREVIATURAUnidadBase"].ToString().Trim();
            string sUnidadMedida2Xml = ProductoSeleccionado["CABREVIATURAUnidadXML"].ToString().Trim();
            string sUnidadMedida1Vta = ProductoSeleccionado["CABREVIATURAUnidadVenta"].ToString().Trim();
            string sUnidadMedida1Compra = ProductoSeleccionado["CABREVIATURAUnidadCompra"].ToString().Trim();

            usaUnidades = !string.IsNullOrWhiteSpace(sUnidadMedida1) && sUnidadMedida1 != "(Ninguno)" && sUnidadMedida1 != "(N)";
            bool usaUnidadesXML = !string.IsNullOrWhiteSpace(sUnidadMedida2Xml) && sUnidadMedida2Xml != "(Ninguno)" && sUnidadMedida2Xml != "(N)";
            bool usaUnidadesVta = !string.IsNullOrWhiteSpace(sUnidadMedida1Vta) && sUnidadMedida1Vta != "(Ninguno)" && sUnidadMedida1Vta != "(N)";
            bool usaUnidadesCompra = !string.IsNullOrWhiteSpace(sUnidadMedida1Compra) && sUnidadMedida1Compra != "(Ninguno)" && sUnidadMedida1Compra != "(N)";

            ClaveUnidadBase = (usaUnidades && !importarUnidadMedProductosComercialComoUnidadXML) ? sUnidadMedida1 : (usaUnidadesXML && importarUnidadMedProductosComercialComoUnidadXML) ? sUnidadMedida2Xml : "";

            ClaveUnidadSAT = (usaUnidades && !importarUnidadMedProductosComercialComoUnidadXML) ? ProductoSeleccionado["CCLAVEINTUnidadBase"].ToString().Trim() : (usaUnidadesXML && importarUnidadMedProductosComercialComoUnidadXML) ? ProductoSeleccionado["CCLAVEINTUnidadXML"].ToString().Trim() : "";

            if (!string.IsNullOrWhiteSpace(ProductoSeleccionado["CCLAVESAT"]?.ToString()))
            {
                DataRow c_ClaveProdServ = dtClaveProdServSat.Select("c_ClaveProdServ = '" + ProductoSeleccionado["CCLAVESAT"]?.ToString().Trim().Replace("'", "''") + "'").FirstOrDefault();
                if (c_ClaveProdServ != null)
                    descripcionProdServSat = c_ClaveProdServ["Descripcion"]?.ToString().Trim();
            }

            ClaveUnidadVenta = usaUnidadesVta ? sUnidadMedida1Vta : usaUnidades ? ClaveUnidadBase : "";
            ClaveUnidadCompra = usaUnidadesCompra ? sUnidadMedida1Compra : usaUnidades ? ClaveUnidadBase : "";

            if (!string.IsNullOrWhiteSpace(ClaveUnidadSAT))
            {
                string cUnidadSAT = ClaveUnidadSAT;
                DataRow cUnidadSATRow = dtClaveUnidadSat.AsEnumerable().Where(r => r["c_ClaveUnidad"].ToString() == cUnidadSAT)
                    .FirstOrDefault();
                NombreUnidadSAT = cUnidadSATRow != null ? cUnidadSATRow["Nombre"].ToString() : "";
            }
        }

        public static HashSet<int> ObtenerIDsProductos(EToken Token, ESesion Sesion)
        {
            HashSet<int> ProductosAdmin = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : "Sesión");

                EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector resCon = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);

                string cadenaId = "|";

                if (resCon.Exito && string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                {
                    DataTable dtResultados = ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa,
                        "SELECT IDS, DATALENGTH(IDS) LONGITUD FROM " +
                        "(SELECT CAST(STUFF(( " +
                           "SELECT '" + cadenaId +
                           "' + CAST(CIDPRODUCTO AS NVARCHAR(4000)) " +
                           "FROM admProductos WHERE  CTIPOPRODUCTO in(1,2,3) FOR XML PATH('')" +
                                ")" +
                                ", 1, 1, '') AS TEXT) IDS) R", 10000);

                    if (dtResultados != null && dtResultados.TableName != "Error" && !(dtResultados.Columns.Count > 0 && dtResultados.Columns[0].ColumnName.ToLower().Equals("error")))
                    {
                        if (dtResultados.Rows.Count > 0)
                        {
                            var longitud = System.Convert.ToInt64(dtResultados.Rows[0]["LONGITUD"]);
                            string cadenaRealId = dtResultados.Rows[0]["IDS"].ToString().Replace(System.Environment.NewLine, "").Replace("[", "").Replace("]", "");

                            if (cadenaRealId.Length == longitud)
                                ProductosAdmin = new HashSet<int>(cadenaRealId.Split(new[] { cadenaId }, System.StringSplitOptions.RemoveEmptyEntries)
                                                          .Select(int.Parse));
                            else
                            {
                                var separador = cadenaRealId.Split(new[] { ","}, System.StringSplitOptions.RemoveEmptyEntries);
                                var quitarInvisibles = string.Join(",", separador.Select(ASCII => System.Convert.ToChar(System.Convert.ToInt32(ASCII.Trim())))).Replace(",", "");
                                ProductosAdmin = new HashSet<int>(quitarInvisibles.Split(new[] { cadenaId }, System.StringSplitOptions.RemoveEmptyEntries)
                                                          .Select(int.Parse));
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception(resCon.MensajeVersionMinima), "Sincronizaciones.Comercial.Productos.Importar");
                else
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception("No se pudo sincronizar información de productos por problemas con el conector: " + resCon.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");

            }
            catch (System.Exception exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Productos.ObtenerIDsProductos");
            }
            return ProductosAdmin;
        }

        public static DataTable ValidarProductosEliminadosCONTPAQ(EToken Token, ESesion Sesion)
        {
            if (Token == null || Sesion == null)
                return null;

            HashSet<int> ProductosAdmin = ObtenerIDsProductos(Token, Sesion);
            if (ProductosAdmin == null)
                return null;

            DataTable dtProductosPOS = IxdeRex.Productos.ObtenerProductosCualquierEstatusParaValidarExisteComercial(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

            var qProductosPOSQueYaNoExisten = dtProductosPOS.AsEnumerable().Where(p => (!ProductosAdmin.Contains((int)p["IdProductoCONTPAQi"]) || p["Inconsistencia"].ToString().Contains("Duplicado")));

            DataTable dtRespuesta = dtProductosPOS.Clone();

            if (qProductosPOSQueYaNoExisten.Any())
                dtRespuesta = qProductosPOSQueYaNoExisten.CopyToDataTable();

            return dtRespuesta;
        }


        public static decimal ObtenerExistenciaProductoPorAlmacen(EToken Token, ESesion Sesion, EEmpresa Empresa, int IdAlmacenAdminPAQ, int IdProductoCONTPAQi, string NumeroProducto, string CodigoProducto)
        {
            decimal existencia = -1;

            try
            {
                if (Token == null || Sesion == null || NumeroProducto == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : Sesion == null ? "Sesión" : "NumeroProducto");

                EResultadoConector resCon = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);

                if (resCon.Exito)
                {
                    DataTable dtSincronizar = new DataTable();

                    if (IdProductoCONTPAQi > 0)
                        dtSincronizar = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(LicenciaIdeaTransferEmpresa, IdProductoCONTPAQi, IdAlmacenAdminPAQ);
                    if (dtSincronizar.Rows.Count == 0 && !string.IsNullOrWhiteSpace(NumeroProducto))
                        dtSincronizar = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(LicenciaIdeaTransferEmpresa, null, IdAlmacenAdminPAQ, NumeroProducto.Replace("/", "$$"));
                    if (dtSincronizar.Rows.Count == 0 && !string.IsNullOrWhiteSpace(CodigoProducto))
                        dtSincronizar = IdeaTransferContPAQi.Inventario.ObtenerExistenciaProducto(LicenciaIdeaTransferEmpresa, null, IdAlmacenAdminPAQ, "", CodigoProducto.Replace("/", "$$"));

                    if (!(dtSincronizar != null && dtSincronizar.TableName != "Error" && !(dtSincronizar.Columns.Count > 0 && dtSincronizar.Columns[0].ColumnName.ToUpperInvariant() == "ERROR")))
                    {
                        if (dtSincronizar != null)
                        {
                            if (Utilerias.ValidaColumna(dtSincronizar.Rows[0], "Error"))
                                throw new System.Exception("Error en Idea Sync: " + dtSincronizar.Rows[0]["Error"] + ".");

                            throw new System.Exception("Error en Idea Sync.");
                        }
                        else
                        {
                            throw new System.Exception("Error en Idea Sync.");
                        }
                    }

                    if (dtSincronizar.Rows.Count > 0)
                        existencia = System.Convert.ToDecimal(dtSincronizar.Rows[0]["Exitencia"] == System.DBNull.Value ? 0 : dtSincronizar.Rows[0]["Exitencia"]);

                    dtSincronizar.Dispose();
                }
                else if (!string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception(resCon.MensajeVersionMinima), "Sincronizaciones.Comercial.Productos.ObtenerExistenciaProductoPorAlmacen");
                else
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception("No se pudo obtener existencias de productos por problemas con el conector: " + resCon.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
            }
            catch (System.Exception exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Productos.ObtenerExistenciaProductoPorAlmacen");
                throw;
            }
            return existencia;
        }

        public static DataTable ObtenerExistenciasPaquetePorAlmacen(EToken Token, ESesion Sesion, EEmpresa Empresa, int IdAlmacenAdminPAQ, int IdProducto)
        {
            DataTable dtSincronizar = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : "Sesión");

                EResultadoConector resCon = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);

                if (resCon.Exito)
                {
                    dtSincronizar = IdeaTransferContPAQi.Inventario.ObtenerExistenciaPaquete(LicenciaIdeaTransferEmpresa, IdProducto, IdAlmacenAdminPAQ);

                    if (!(dtSincronizar != null && dtSincronizar.TableName != "Error" && !(dtSincronizar.Columns.Count > 0 && dtSincronizar.Columns[0].ColumnName.ToUpperInvariant() == "ERROR")))
                    {
                        if (dtSincronizar != null)
                        {
                            if (Utilerias.ValidaColumna(dtSincronizar.Rows[0], "Error"))
                                throw new System.Exception("Error en Idea Sync: " + dtSincronizar.Rows[0]["Error"] + ".");

                            throw new System.Exception("Error en Idea Sync.");
                        }
                        else
                        {
                            throw new System.Exception("Error en Idea Sync.");
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(resCon.MensajeVersionMinima))
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception(resCon.MensajeVersionMinima), "Sincronizaciones.Comercial.Productos.ObtenerExistenciasPaquetePorAlmacen");
                else
                    LNBitacoras.RegistrarError(Token, Sesion, new System.Exception("No se pudo obtener existencias de productos por problemas con el conector: " + resCon.MensajePruebaConexión), "Sincronizaciones.Comercial.Productos.Importar");
            }
            catch (System.Exception exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Productos.ObtenerExistenciasPaquetePorAlmacen");
                throw;
            }

            return dtSincronizar;
        }



    }
}
