using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public class Clientes : ICliente
    {
        public CancellationTokenSource TokenCancelacion { get; set; }
        public Clientes()
        {
            TokenCancelacion = new CancellationTokenSource();
        }
        public void Importar(EToken Token, ESesion Sesion, DataTable ClientesSeleccionados, Progreso ReportarProgreso)
        {
            try
            {
                /*Validaciones*/
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                /*Finalización de Validaciones*/
                IxdeRex.Entidades.EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                IxdeRex.Entidades.EResultadoConector ResultadoConexionEmpresa = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);
                if (ResultadoConexionEmpresa.Exito && string.IsNullOrEmpty(ResultadoConexionEmpresa.MensajeVersionMinima))
                {
                    bool ImportarDatosFacturacion = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ImportarComercialDatosFacturacionCte");
                    /*Si no llega la lista de clientes por id, se consultan todos los clientes del admin para importar*/
                    if (ClientesSeleccionados == null)
                    {
                        DataTable dtClientesAdmin = IdeaTransferContPAQi.Clientes.ObtenerClientes(LicenciaIdeaTransferEmpresa, 1200000);

                        if (dtClientesAdmin != null && dtClientesAdmin.TableName != "Error" && (dtClientesAdmin.Columns.Count <= 0 || dtClientesAdmin.Columns[0].ColumnName.ToUpperInvariant() != "ERROR"))
                        {
                            dtClientesAdmin = dtClientesAdmin.AsEnumerable().Where(dr => Convert.ToInt32(dr["idcliente"]) > 0).CopyToDataTable();
                            ClientesSeleccionados = ProcesarEstadoyEnPOS(Token, Sesion, LicenciaIdeaTransferEmpresa, dtClientesAdmin, ImportarDatosFacturacion);
                        }
                    }

                    if (ClientesSeleccionados != null && ClientesSeleccionados.Rows.Count > 0)
                    {
                        string ClaveFormaPago = "", FormaPago = "", ClaveUsoCFDI = "";
                        int AgregadosExitoso = 0, ModificadosExitoso = 0, SinCambios = 0;
                        DataTable MonedasAdmin = SAT.ObtenerMoneda(Token.IdLicencia, Token.IdUsuario), 
                            RegimenesFiscales = SAT.ObtenerRegimenesFiscales(Token.IdLicencia, Token.IdUsuario);

                        if(!ClientesSeleccionados.Columns.Contains("CREGIMFISC"))
                        {
                            DataColumn CREGIMFISC = new DataColumn("CREGIMFISC", typeof(string));
                            CREGIMFISC.DefaultValue = "";
                            ClientesSeleccionados.Columns.Add(CREGIMFISC);
                        }

                        ReportarProgreso.TotalRegistros = ClientesSeleccionados.Rows.Count;
                        string ClaveFormaPagoDefault = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ClaveFormaPagoCteDefaultImportarComercial");
                        string ClaveUsoCFDIDefault = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ClaveUsoCFDiCteDefaultImportarComercial");
                        Conector dt = new Conector("Comercial");
                        dt.Monedas.Importar(Token, Sesion, null, new IxdeRex.Entidades.Progreso());

                        foreach (DataRow ClienteSeleccionado in ClientesSeleccionados.Rows)
                        {
                            try
                            {
                                string ClaveID = ClienteSeleccionado["ClaveMoneda"].ToString(), ClaveID2 = ClienteSeleccionado["ClaveMoneda2"].ToString();
                                DataRow drMoneda = MonedasAdmin.Select("c_Moneda = '" + ClaveID + "'").FirstOrDefault();
                                string DecimalesMoneda = drMoneda != null ? drMoneda?["Decimales"].ToString() : "";
                                IxdeRex.Entidades.EMoneda MonedaEmpresa = LNMonedas.Obtener(Token, Sesion, Empresa.Moneda.IdMoneda);
                                
                                if (DecimalesMoneda == "2" && MonedaEmpresa.Clave == ClaveID2)
                                {
                                    int IdZona = 0, IdCategoriaCliente = 0, IdCategoriaPrecio = 0, IdCiudad = 0, idPais = 0, idEstado = 0;
                                    IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, "General");

                                    if (IdZona == 0)
                                    {
                                        Zonas.AgregarZona(Token.IdLicencia, Token.IdUsuario, "General");
                                        IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, "General");
                                    }

                                    IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoríacliente2"].ToString());

                                    if (IdCategoriaCliente == 0)
                                    {
                                        CategoriasClientes.AgregarCategoriaCliente(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoríacliente2"].ToString());
                                        IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoríacliente2"].ToString());
                                    }

                                    DataTable dtCategoriaPrecio = CategoriasPrecios.ObtenerCategoriaPrecioPorPorcDescuento(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoriaprecio"].ToString() + "-" + ClienteSeleccionado["CDESCUENTOMOVTO"].ToString(), Convert.ToDecimal(ClienteSeleccionado["CDESCUENTOMOVTO"]));

                                    if (dtCategoriaPrecio.Rows.Count > 0)
                                        IdCategoriaPrecio = Convert.ToInt32(dtCategoriaPrecio.Rows[0]["IdCategoriaPrecio"]);
                                    else
                                        IdCategoriaPrecio = CategoriasPrecios.AgregarCategoriaPrecioRetornaId(Token.IdLicencia, Token.IdUsuario,ClienteSeleccionado["categoriaprecio"].ToString() + "-" + ClienteSeleccionado["CDESCUENTOMOVTO"].ToString(), Convert.ToDecimal(ClienteSeleccionado["CDESCUENTOMOVTO"]));

                                        /*Validando que no sea vacio ciudad, cuando es vacio, es porque tiene configurado la igualdad a la ciudad del cliente*/
                                        if (!string.IsNullOrEmpty(ClienteSeleccionado["ciudad"].ToString().Trim()))
                                    {
                                        idPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["pais"].ToString().Trim());
                                        idEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, idPais, ClienteSeleccionado["estado"].ToString().Trim());

                                        DataTable dtCiudad = Ciudades.ObtenerCiudadPorNombrePorEstadoPorPais(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["ciudad"].ToString().Trim(), idEstado, idPais);
                                        if (dtCiudad.Rows.Count > 0)
                                            IdCiudad = Convert.ToInt32(dtCiudad.Rows[0]["IdCiudad"].ToString());
                                        else
                                        {
                                            if (idPais == 0)
                                            {
                                                Paises.AgregarPais(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["pais"].ToString().Trim());
                                                idPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["pais"].ToString().Trim());
                                            }

                                            if (idEstado == 0)
                                            {
                                                Estados.AgregarEstado(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["estado"].ToString().Trim(), idPais);
                                                idEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, idPais, ClienteSeleccionado["estado"].ToString().Trim());
                                            }

                                            IdCiudad = Ciudades.AgregarCiudadRetornaId(Token.IdLicencia, Token.IdUsuario,ClienteSeleccionado["ciudad"].ToString().Trim(), idEstado);
                                        }
                                    }
                                    else
                                        IdCiudad = Empresa.Ciudad.IdCiudad;

                                    string IdMonedaCONTPAQ = ClienteSeleccionado["CIDMONEDA"].ToString();
                                    IxdeRex.Entidades.EMoneda MonedaCliente = new IxdeRex.Entidades.EMoneda()
                                    {
                                        IdEmpresa = Sesion.IdEmpresa,
                                        Clave = ClaveID,
                                        ParaCobro = true,
                                        ParaCambio = true,
                                        IdMonedaCONTPAQi = Convert.ToInt32(IdMonedaCONTPAQ)
                                    };

                                    IxdeRex.Entidades.EMoneda MonedaRegistrada = LNMonedas.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, MonedaCliente.IdMonedaCONTPAQi);
                                    IxdeRex.Entidades.EResultado ResultadoMoneda;
                                    if (MonedaRegistrada != null && !LNMonedas.IgualA(MonedaCliente, MonedaRegistrada))
                                    {
                                        MonedaCliente.IdMoneda = MonedaRegistrada.IdMoneda;
                                        MonedaCliente.DescripcionPlural = MonedaRegistrada.DescripcionPlural;
                                        MonedaCliente.Descripcion = MonedaRegistrada.Descripcion;
                                        ResultadoMoneda = LNMonedas.Modificar(Token, Sesion, MonedaCliente);
                                    }
                                    else if (MonedaRegistrada != null)
                                        MonedaCliente.IdMoneda = MonedaRegistrada.IdMoneda;
                                    else
                                    {
                                        MonedaCliente.DescripcionPlural = drMoneda?["Descripcion"]?.ToString() ?? "";
                                        MonedaCliente.Descripcion = drMoneda?["Descripcion"]?.ToString() ?? "";
                                        ResultadoMoneda = LNMonedas.Agregar(Token, Sesion, MonedaCliente);
                                    }
                                    bool Resultado = true;
                                    bool Desglosar = ClienteSeleccionado.Table.Columns.Contains("CDESGLOSAIEPS") ? ClienteSeleccionado["CDESGLOSAIEPS"].ToString() == "1" : true;
                                    string DescripcionRegimenFiscal = !string.IsNullOrEmpty(ClienteSeleccionado["CREGIMFISC"].ToString()) ? RegimenesFiscales.AsEnumerable().Where(dr => dr["c_RegimenFiscal"].ToString().Trim() == ClienteSeleccionado["CREGIMFISC"].ToString().Trim()).FirstOrDefault()?["DescripcionCorta"]?.ToString() ?? "" : "";
                                    
                                    if(ClienteSeleccionado["MelriVik"].ToString() == "Si")
                                    {
                                        if (ClienteSeleccionado["Estado"].ToString() == "Actualizado")
                                        {
                                            DataTable dtCliente = IxdeRex.Clientes.ObtenerClientePorIdClienteCONTPAQi(Token.IdLicencia, Token.IdUsuario,Convert.ToInt32(ClienteSeleccionado["idcliente"]), Sesion.IdEmpresa);

                                            if (dtCliente.Rows.Count == 1 && !Convert.ToBoolean(dtCliente.Rows[0]["ClienteAgrupadoCONTPAQi"]))
                                            {
                                                Resultado = IxdeRex.Clientes.ModificarCliente(Token.IdLicencia, Token.IdUsuario,Convert.ToInt32(dtCliente.Rows[0]["IdCliente"].ToString()), ClienteSeleccionado["numerocliente"].ToString(), IdZona, ClienteSeleccionado["razonsocial"].ToString(),ClienteSeleccionado["rfc"].ToString(),Convert.ToInt32(dtCliente.Rows[0]["IdEstatusCliente"].ToString()), IdCiudad,ClienteSeleccionado["calle"].ToString(), ClienteSeleccionado["noext"].ToString(), ClienteSeleccionado["noint"].ToString(), ClienteSeleccionado["colonia"].ToString(), ClienteSeleccionado["municipio"].ToString(),ClienteSeleccionado["cp"].ToString(), ClienteSeleccionado["telefono1"].ToString(),ClienteSeleccionado["telefono2"].ToString(), ClienteSeleccionado["telefono3"].ToString(), ClienteSeleccionado["nombrecontacto"].ToString(), ClienteSeleccionado["CEMAIL1"].ToString(), IdCategoriaCliente, IdCategoriaPrecio, "", ClienteSeleccionado["aliascliente"].ToString(),ClienteSeleccionado["referenciadomicilio"].ToString(), Convert.ToInt32(ClienteSeleccionado["categoriaprecio"].ToString()),Convert.ToInt32(dtCliente.Rows[0]["FrecuenciaVisita"]), Convert.ToInt32(ClienteSeleccionado["idcliente"]), 0, 0, Sesion.IdEmpresa, MonedaCliente.IdMoneda, Desglosar, ClienteSeleccionado["CREGIMFISC"].ToString(), DescripcionRegimenFiscal);

                                                ClaveFormaPago = ClaveFormaPagoDefault;
                                                FormaPago = "";
                                                ClaveUsoCFDI = ClaveUsoCFDIDefault;

                                                if (ImportarDatosFacturacion)
                                                {
                                                    if(!string.IsNullOrWhiteSpace(ClienteSeleccionado["CMETODOPAG"].ToString().Trim()))
                                                    {
                                                        DataTable dtFp = ObtenerFormaPago(Token, ClienteSeleccionado["CMETODOPAG"].ToString().Trim());
                                                        if (dtFp.Rows.Count == 1)
                                                        {
                                                            ClaveFormaPago = dtFp.Rows[0]["ClaveSAT"].ToString();
                                                            FormaPago = dtFp.Rows[0]["FormaPago"].ToString();
                                                        }
                                                    }
                                                    
                                                    if (ClienteSeleccionado["CUSOCFDI"].ToString().Trim().Length == 3)
                                                        ClaveUsoCFDI = ClienteSeleccionado["CUSOCFDI"].ToString().Trim().Substring(0, 3).ToUpperInvariant();
                                                    
                                                    IxdeRex.Clientes.ModificarDatosFacturacion(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtCliente.Rows[0]["IdCliente"].ToString()), ClienteSeleccionado["metodopago"].ToString(), ClienteSeleccionado["referenciapago"].ToString(), ClaveFormaPago, FormaPago, "", "", ClaveUsoCFDI, "");
                                                }

                                                if (Resultado)
                                                    ModificadosExitoso += 1;
                                            }
                                            else
                                                SinCambios += 1;
                                        }
                                        else
                                            SinCambios += 1;
                                    }
                                    else if(ClienteSeleccionado["MelriVik"].ToString() == "No")
                                    {
                                        Resultado = IxdeRex.Clientes.AgregarCliente(Token.IdLicencia, Token.IdUsuario,ClienteSeleccionado["numerocliente"].ToString(), IdZona, ClienteSeleccionado["razonsocial"].ToString(), ClienteSeleccionado["rfc"].ToString(), 1, IdCiudad, ClienteSeleccionado["calle"].ToString(), ClienteSeleccionado["noext"].ToString(), ClienteSeleccionado["noint"].ToString(), ClienteSeleccionado["colonia"].ToString(), ClienteSeleccionado["municipio"].ToString(),ClienteSeleccionado["cp"].ToString(), ClienteSeleccionado["telefono1"].ToString(),ClienteSeleccionado["telefono2"].ToString(), ClienteSeleccionado["telefono3"].ToString(), ClienteSeleccionado["nombrecontacto"].ToString(), ClienteSeleccionado["CEMAIL1"].ToString(), IdCategoriaCliente, IdCategoriaPrecio, "", ClienteSeleccionado["aliascliente"].ToString(), ClienteSeleccionado["referenciadomicilio"].ToString(), Convert.ToInt32(ClienteSeleccionado["categoriaprecio"].ToString()), 0, Convert.ToInt32(ClienteSeleccionado["idcliente"]), 0, 0, Sesion.IdEmpresa, MonedaCliente.IdMoneda, Desglosar, ClienteSeleccionado["CREGIMFISC"].ToString(), DescripcionRegimenFiscal) > 0;

                                        ClaveFormaPago = ClaveFormaPagoDefault;
                                        FormaPago = "";
                                        ClaveUsoCFDI = ClaveUsoCFDIDefault;

                                        if (ImportarDatosFacturacion)
                                        {
                                            DataTable dtCliente = IxdeRex.Clientes.ObtenerClientePorIdClienteCONTPAQi(Token.IdLicencia, Token.IdUsuario,Convert.ToInt32(ClienteSeleccionado["idcliente"]), Sesion.IdEmpresa);
                                            
                                            if (dtCliente.Rows.Count == 1)
                                            {
                                                if (!string.IsNullOrWhiteSpace(ClienteSeleccionado["CMETODOPAG"].ToString().Trim()))
                                                {
                                                    DataTable dtFp = ObtenerFormaPago(Token, ClienteSeleccionado["CMETODOPAG"].ToString().Trim());
                                                    if (dtFp.Rows.Count == 1)
                                                    {
                                                        ClaveFormaPago = dtFp.Rows[0]["ClaveSAT"].ToString();
                                                        FormaPago = dtFp.Rows[0]["FormaPago"].ToString();
                                                    }
                                                }
                                               
                                                if(ClienteSeleccionado["CUSOCFDI"].ToString().Trim().Length == 3)
                                                    ClaveUsoCFDI = ClienteSeleccionado["CUSOCFDI"].ToString().Trim().Substring(0, 3).ToUpperInvariant();

                                                IxdeRex.Clientes.ModificarDatosFacturacion(Token.IdLicencia, Token.IdUsuario,Convert.ToInt32(dtCliente.Rows[0]["IdCliente"].ToString()), ClienteSeleccionado["metodopago"].ToString(), ClienteSeleccionado["referenciapago"].ToString(), ClaveFormaPago, FormaPago, "", "", ClaveUsoCFDI, "");
                                            }
                                        }

                                        if (Resultado)
                                            AgregadosExitoso += 1;
                                    }

                                    if (Resultado)
                                    {
                                        ReportarProgreso.RegistrosExito += 1;
                                        ReportarProgreso.Add(new IxdeRex.Entidades.PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Clientes.", IxdeRex.Entidades.EEstatusProgreso.Progreso));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError += 1;
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar el Cliente: " + ClienteSeleccionado["razonsocial"].ToString() + ", Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Cliente " + ClienteSeleccionado["razonsocial"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Clientes.Importar.cs");
                                    }

                                }
                                else
                                {
                                    if (DecimalesMoneda != "2")
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| No se importó el Cliente: " + ClienteSeleccionado["razonsocial"].ToString() + ", la moneda del cliente debe tener 2 decimales y Clave SAT ||";
                                    else
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| No se importó el Cliente: " + ClienteSeleccionado["razonsocial"].ToString() + ", la moneda en doctos. del cliente debe ser igual a la moneda base de la empresa ||";

                                    ReportarProgreso.RegistrosError += 1;
                                }
                            }
                            catch(Exception exC)
                            {
                                ReportarProgreso.RegistrosError += 1;
                                ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar el Cliente: " + ClienteSeleccionado["razonsocial"].ToString() + ", Revisar la Bitácora de Errores ||";
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Cliente " + ClienteSeleccionado["razonsocial"].ToString(), exC.ToString(), "Sincronizaciones.Clientes.Importar.cs");
                            }  

                            ReportarProgreso.RegistrosProcesados += 1;
                            ReportarProgreso.Add(new IxdeRex.Entidades.PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Clientes.", IxdeRex.Entidades.EEstatusProgreso.Progreso));
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                        }

                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + AgregadosExitoso + " Cliente(s) ||";
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se actualizaron: " + ModificadosExitoso + " Cliente(s) ||";
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Sin cambios: " + SinCambios + " Cliente(s) ||";
                        ReportarProgreso.Add(new IxdeRex.Entidades.PasoProgreso("Clientes Procesados " + ReportarProgreso.TotalRegistros, IxdeRex.Entidades.EEstatusProgreso.Terminado));

                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }
                    else
                        ReportarProgreso.Add(new IxdeRex.Entidades.PasoProgreso("No se encontraron clientes para importar", IxdeRex.Entidades.EEstatusProgreso.Terminado));
                }
                else
                {
                    if (!string.IsNullOrEmpty(ResultadoConexionEmpresa.MensajeVersionMinima))
                        ReportarProgreso.Add(new IxdeRex.Entidades.PasoProgreso(ResultadoConexionEmpresa.MensajeVersionMinima, IxdeRex.Entidades.EEstatusProgreso.Terminado));
                    else
                    {
                        ReportarProgreso.Add(new IxdeRex.Entidades.PasoProgreso("No se pudo sincronizar información de clientes por problemas con el conector: " + ResultadoConexionEmpresa.MensajePruebaConexión, IxdeRex.Entidades.EEstatusProgreso.Terminado));
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de clientes por problemas con el conector: " + ResultadoConexionEmpresa.MensajePruebaConexión), "Sincronizaciones.Clientes.Importar");
                    }
                }
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Clientes.Importar.cs");
            }
        }

        public static DataTable ProcesarEstadoyEnPOS(EToken Token, ESesion Sesion,
            IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, DataTable dtClientesAdmin,
            bool ImportarDatosFacturacion)
        {
            if (Token == null || Sesion == null || dtClientesAdmin == null)
                return null;
            DataTable dtClientes = IxdeRex.Clientes.ObtenerClientes(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
            DataColumn drEstado = new DataColumn("MelriVik", typeof(string));
            DataColumn drEstado2 = new DataColumn("Estado", typeof(string));
            DataColumn drClaveMoneda = new DataColumn("ClaveMoneda", typeof(string));
            DataColumn drClaveMoneda2 = new DataColumn("ClaveMoneda2", typeof(string));
            dtClientesAdmin.Columns.Add(drEstado);
            dtClientesAdmin.Columns.Add(drEstado2);
            dtClientesAdmin.Columns.Add(drClaveMoneda);
            dtClientesAdmin.Columns.Add(drClaveMoneda2);

            DataTable dtMonedaAdmin = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, "SELECT * FROM admMonedas where CIDMONEDA > 0");

            if (!dtClientesAdmin.Columns.Contains("CREGIMFISC"))
            {
                DataColumn CREGIMFISC = new DataColumn("CREGIMFISC", typeof(string));
                CREGIMFISC.DefaultValue = "";
                dtClientesAdmin.Columns.Add(CREGIMFISC);
            }

            bool Actualizar;
            foreach (DataRow dr in dtClientesAdmin.Rows)
            {
                    Actualizar = false;

                    /*se quitan caracteres invisibles*/
                    dr["rfc"] = dr["rfc"].ToString().Trim().Replace("-", "").Replace(" ", "");

                    /*Claves de Monedas*/
                    string IdMoneda = dr["CIDMONEDA"].ToString();
                    string IdMoneda2 = dr["CIDMONEDA2"].ToString();

                    dr["ClaveMoneda"] = IdMoneda != "0" ? dtMonedaAdmin.Select("CIDMONEDA = " + IdMoneda).FirstOrDefault()?["CCLAVESAT"]?.ToString()?.Trim() ?? "" : "";
                    dr["ClaveMoneda2"] = IdMoneda2 != "0" ? dtMonedaAdmin.Select("CIDMONEDA = " + IdMoneda2).FirstOrDefault()?["CCLAVESAT"]?.ToString()?.Trim() ?? "" : "";

                    /*Identificando el estado actual con los datos*/
                    DataRow[] row = dtClientes.Select("IdClienteCONTPAQi = " +dr["idcliente"].ToString());
                    if (row.Length > 0)
                    {
                        dr["MelriVik"] = "Si";
                        /*Comparar Clientes para ver si tiene cambios*/
                        if (dr["razonsocial"].ToString() != row[0]["RazonSocial"].ToString() || dr["calle"].ToString() != row[0]["Calle"].ToString() || 
                            dr["noext"].ToString() != row[0]["NoExt"].ToString() || dr["noint"].ToString() != row[0]["NoInt"].ToString() || 
                            dr["municipio"].ToString() != row[0]["Municipio"].ToString() || dr["aliascliente"].ToString() != row[0]["AliasCliente"].ToString() || 
                            dr["categoriaprecio"].ToString() != row[0]["PrecioProducto"].ToString() || dr["numerocliente"].ToString() != row[0]["NumeroCliente"].ToString() || 
                            dr["rfc"].ToString() != row[0]["RFC"].ToString() || dr["colonia"].ToString() != row[0]["Colonia"].ToString() ||
                            dr["municipio"].ToString() != row[0]["Municipio"].ToString() || dr["cp"].ToString() != row[0]["CP"].ToString() || 
                            dr["telefono1"].ToString() != row[0]["Telefono1"].ToString() || dr["telefono2"].ToString() != row[0]["Telefono2"].ToString() || 
                            dr["telefono3"].ToString() != row[0]["Telefono3"].ToString() || dr["nombrecontacto"].ToString() != row[0]["NombreContacto"].ToString() ||
                            dr["CEMAIL1"].ToString() != row[0]["CorreoContacto"].ToString() ||  dr["categoríacliente2"].ToString() != row[0]["CategoriaCliente"].ToString() || 
                            dr["categoriaprecio"].ToString() + "-" + dr["CDESCUENTOMOVTO"].ToString() != row[0]["CategoriaPrecio"].ToString() || dr["referenciadomicilio"].ToString() != row[0]["ReferenciaDomicilio"].ToString() ||
                            (dr["ClaveMoneda"].ToString() != row[0]["ClaveMoneda"].ToString() && LNMonedas.Valida(Token,Sesion, dr["ClaveMoneda"].ToString())) ||
                            dr["CDESGLOSAIEPS"].ToString() != (Convert.ToBoolean(row[0]["DesglosarImpuestos"]) ? "1" : "0") || dr["CREGIMFISC"].ToString() != row[0]["ClaveRegimenFiscal"].ToString())
                            Actualizar = true;

                    if (ImportarDatosFacturacion)
                        Actualizar = !(!Actualizar && !(dr["metodopago"].ToString() != row[0]["MetodoPago"].ToString() || dr["referenciapago"].ToString() != row[0]["ReferenciaPago"].ToString()))
                            || dr["CUSOCFDI"].ToString() != row[0]["ClaveUsoCFDI"].ToString();

                    dr["Estado"] = Actualizar ? "Actualizado" : "Importado";
                    }
                else
                    {
                        dr["MelriVik"] = "No";
                        dr["Estado"] = "-";
                    }
            }

            return dtClientesAdmin;
        }

        public static DataTable ObtenerFormaPago(EToken Token, string formaPagoComercial)
        {
            DataTable dtFormaPago = FormasPago.ObtenerFormaPagoPorClaveSAT(Token.IdLicencia, 
                    Token.IdUsuario, formaPagoComercial.Substring(0, 2));

            if (dtFormaPago.Rows.Count == 0)
                dtFormaPago = FormasPago.ObtenerFormasPagoPorDescripcionLIKE(Token.IdLicencia, 
                    Token.IdUsuario, formaPagoComercial);

            return dtFormaPago;
        }

        public static DataTable ObtenerClientes(EToken Token, ESesion Sesion, bool ImportarDatosFacturacion, string Filtro, int StartRecord, int MaxRecords, string SortColumn)
        {
            DataTable dt = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                if (MaxRecords > 0)
                {
                    IxdeRex.Entidades.EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    IxdeRex.Entidades.EResultadoConector ResultadoConexionEmpresa = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);
                    if (ResultadoConexionEmpresa.Exito && string.IsNullOrEmpty(ResultadoConexionEmpresa.MensajeVersionMinima))
                    {
                        Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + IxdeRex.Sql.FiltroValido(Filtro).Replace("%", "%25");
                        dt = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, string.Format(
                            @"
                            SELECT * FROM (
                            SELECT ROW_NUMBER() OVER (ORDER BY {0}) AS rownumber, * FROM (
                            SELECT 
                                CDENCOMErcial aliascliente, cidclienteproveedor  idcliente,  MGW10011.CNOMBREcalle calle,  cat1.CVALORCLASIFICACION categoríacliente1,  cat2.CVALORCLASIFICACION categoríacliente2,  cat3.CVALORCLASIFICACION categoríacliente3, 
                                CLISTAPReciocliente categoriaprecio, CCIUDAD ciudad, CCOLONIA colonia, CEMAIL correocontacto, CCODIGOPostal cp, CCURP curp, CESTATUS estatus, CMETODOPAG metodopago, CMUNICIPIO municipio, CESTADO estado, CPAIS pais, CNUMEROExterior noext, 
                                CNUMEROInterior noint, CREPLEGAL nombrecontacto, CCODIGOCliente numerocliente, MGW10002.CTEXTOEXtra1 observaciones, crazonsocial razonsocial, MGW10011.CTEXTOEXtra referenciadomicilio, CNumCtaPag referenciapago, crfc rfc, 
                                CTELEFONO1 telefono1, CTELEFONO2 telefono2, CTELEFONO3 telefono3,  CDESCUENTODOCTO, CDESCUENTOMOVTO,  cat4.CVALORCLASIFICACION categoríacliente4,  cat5.CVALORCLASIFICACION categoríacliente5,  cat6.CVALORCLASIFICACION categoríacliente6,
                                mgw10002.CIDVALORclasifcliente1, mgw10002.CIDVALORclasifcliente2, mgw10002.CIDVALORclasifcliente3, mgw10002.CIDVALORclasifcliente4, mgw10002.CIDVALORclasifcliente5, mgw10002.CIDVALORclasifcliente6, admAgentes.CIDAGENTE, 
                                admAgentes.CCODIGOAGENTE, admAgentes.CNOMBREAGENTE, mgw10002.CIDMONEDA, mgw10002.CIDMONEDA2, mgw10002.CLISTAPRECIOCLIENTE Lista, mgw10002.CDIASCREDITOCLIENTE, mgw10002.CLIMITECREDITOCLIENTE, mgw10002.CEMAIL1, mgw10002.CEMAIL2, 
                                mgw10002.CEMAIL3, mgw10002.CMETODOPAG, mgw10002.CUSOCFDI, CDESGLOSAI2 CDESGLOSAIEPS, CREGIMFISC 
                            FROM admclientes mgw10002  
                            LEFT JOIN admAgentes  on (admAgentes.CIDAGENTE = mgw10002.CIDAGENTEVENTA) 
                            LEFT JOIN admClasificacionesValores  cat1 on (cat1.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente1) 
                            LEFT JOIN admClasificacionesValores  cat2 on (cat2.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente2)  
                            LEFT JOIN admClasificacionesValores  cat3 on (cat3.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente3) 
                            LEFT JOIN admClasificacionesValores  cat4 on (cat4.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente4) 
                            LEFT JOIN admClasificacionesValores  cat5 on (cat5.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente5)  
                            LEFT JOIN admClasificacionesValores  cat6 on (cat6.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente6) 
                            LEFT JOIN admdomicilios MGW10011 on (CIDCATALogo = mgw10002.CIDCLIENteproveedor and CTIPOCATalogo = 1 and CTIPODIReccion = 0)  
                            WHERE mgw10002.CTIPOCLIENTE in (1,2) AND cidclienteproveedor > 0 AND CESTATUS = 1
                            ) AS Ordenada
                            {1}
                            ) AS RESULTADO
                            WHERE rownumber >= {2} AND rownumber <= {3}"
                            , SortColumn, Filtro, (StartRecord + 1), (StartRecord + MaxRecords)),1200000);

                        if (dt != null && dt.TableName != "Error" && (dt.Columns.Count <= 0 || dt.Columns[0].ColumnName.ToUpperInvariant() != "ERROR"))
                        {
                            dt = ProcesarEstadoyEnPOS(Token, Sesion, LicenciaIdeaTransferEmpresa, dt, ImportarDatosFacturacion);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ResultadoConexionEmpresa.MensajeVersionMinima))
                            LNBitacoras.RegistrarError(Token, Sesion, new Exception(ResultadoConexionEmpresa.MensajeVersionMinima), "Sincronizaciones.Comercial.Clientes.ObtenerClientes");
                        else
                            LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de clientes por problemas con el conector: " + ResultadoConexionEmpresa.MensajePruebaConexión), "Sincronizaciones.Comercial.Clientes.Importar");
                    }
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Comercial.Clientes.ObtenerClientes");
            }
            return dt;
        }

        public static int ObtenerCantidadClientes(EToken Token, ESesion Sesion, string Filtro)
        {
            int Cantidad = 0;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + IxdeRex.Sql.FiltroValido(Filtro).Replace("%", "%25");
                IxdeRex.Entidades.EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                IxdeRex.Entidades.EResultadoConector ResultadoConexionEmpresa = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);
                if (ResultadoConexionEmpresa.Exito && string.IsNullOrEmpty(ResultadoConexionEmpresa.MensajeVersionMinima))
                {
                    DataTable dt = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, 
                        @"SELECT COUNT(idcliente) Cantidad FROM (
                            SELECT 
                                CDENCOMErcial aliascliente, cidclienteproveedor  idcliente,  MGW10011.CNOMBREcalle calle,  cat1.CVALORCLASIFICACION categoríacliente1,  cat2.CVALORCLASIFICACION categoríacliente2,  cat3.CVALORCLASIFICACION categoríacliente3, 
                                CLISTAPReciocliente categoriaprecio, CCIUDAD ciudad, CCOLONIA colonia, CEMAIL correocontacto, CCODIGOPostal cp, CCURP curp, CESTATUS estatus, CMETODOPAG metodopago, CMUNICIPIO municipio, CESTADO estado, CPAIS pais, CNUMEROExterior noext, 
                                CNUMEROInterior noint, CREPLEGAL nombrecontacto, CCODIGOCliente numerocliente, MGW10002.CTEXTOEXtra1 observaciones, crazonsocial razonsocial, MGW10011.CTEXTOEXtra referenciadomicilio, CNumCtaPag referenciapago, crfc rfc, 
                                CTELEFONO1 telefono1, CTELEFONO2 telefono2, CTELEFONO3 telefono3,  CDESCUENTODOCTO, CDESCUENTOMOVTO,  cat4.CVALORCLASIFICACION categoríacliente4,  cat5.CVALORCLASIFICACION categoríacliente5,  cat6.CVALORCLASIFICACION categoríacliente6,
                                mgw10002.CIDVALORclasifcliente1, mgw10002.CIDVALORclasifcliente2, mgw10002.CIDVALORclasifcliente3, mgw10002.CIDVALORclasifcliente4, mgw10002.CIDVALORclasifcliente5, mgw10002.CIDVALORclasifcliente6, admAgentes.CIDAGENTE, 
                                admAgentes.CCODIGOAGENTE, admAgentes.CNOMBREAGENTE, mgw10002.CIDMONEDA, mgw10002.CIDMONEDA2, mgw10002.CLISTAPRECIOCLIENTE Lista, mgw10002.CDIASCREDITOCLIENTE, mgw10002.CLIMITECREDITOCLIENTE, mgw10002.CEMAIL1, mgw10002.CEMAIL2, 
                                mgw10002.CEMAIL3, mgw10002.CMETODOPAG, mgw10002.CUSOCFDI, CDESGLOSAI2 CDESGLOSAIEPS, CREGIMFISC 
                            FROM admclientes mgw10002  
                            LEFT JOIN admAgentes  on (admAgentes.CIDAGENTE = mgw10002.CIDAGENTEVENTA) 
                            LEFT JOIN admClasificacionesValores  cat1 on (cat1.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente1) 
                            LEFT JOIN admClasificacionesValores  cat2 on (cat2.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente2)  
                            LEFT JOIN admClasificacionesValores  cat3 on (cat3.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente3) 
                            LEFT JOIN admClasificacionesValores  cat4 on (cat4.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente4) 
                            LEFT JOIN admClasificacionesValores  cat5 on (cat5.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente5)  
                            LEFT JOIN admClasificacionesValores  cat6 on (cat6.CIDVALORCLASIFICACION = mgw10002.CIDVALORclasifcliente6) 
                            LEFT JOIN admdomicilios MGW10011 on (CIDCATALogo = mgw10002.CIDCLIENteproveedor and CTIPOCATalogo = 1 and CTIPODIReccion = 0)  
                            WHERE mgw10002.CTIPOCLIENTE in (1,2) AND cidclienteproveedor > 0 AND CESTATUS = 1
                            ) AS Ordenada
                            " + Filtro, 10000);
                    
                    if (dt != null && dt.TableName != "Error" && (dt.Columns.Count <= 0 || dt.Columns[0].ColumnName.ToUpperInvariant() != "ERROR"))
                        Cantidad = Convert.ToInt32(dt.Rows[0]["Cantidad"]);
                }
                else
                {
                    if (!string.IsNullOrEmpty(ResultadoConexionEmpresa.MensajeVersionMinima))
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception(ResultadoConexionEmpresa.MensajeVersionMinima), "Sincronizaciones.Comercial.Clientes.ObtenerCantidadClientes");
                    else
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de clientes por problemas con el conector: " + ResultadoConexionEmpresa.MensajePruebaConexión), "Sincronizaciones.Comercial.Clientes.Importar");

                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Comercial.Clientes.ObtenerCantidadClientes");
            }
            return Cantidad;
        }

        public static HashSet<int> ObtenerIDsClientes(EToken Token, ESesion Sesion)
        {
            HashSet<int> ids = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                IxdeRex.Entidades.EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                IxdeRex.Entidades.EResultadoConector ResultadoConexionEmpresa = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa);
                string separador = "|";
                if (ResultadoConexionEmpresa.Exito && string.IsNullOrEmpty(ResultadoConexionEmpresa.MensajeVersionMinima))
                {

                    DataTable dt = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa,
                        @"SELECT IDS, DATALENGTH(IDS) LONGITUD FROM (SELECT CAST(STUFF(( SELECT '" + separador + "' + CAST(CIDCLIENTEPROVEEDOR AS NVARCHAR(4000)) FROM admClientes WHERE CTIPOCLIENTE in (1,2) " +
                        " FOR XML PATH('')), 1, 1, '') AS TEXT) IDS) R", 10000);
                    if (dt != null && dt.TableName != "Error" && (dt.Columns.Count <= 0 || dt.Columns[0].ColumnName.ToLower() != "error")
                        && dt.Rows.Count > 0)
                    {
                        long Longitud = Convert.ToInt64(dt.Rows[0]["LONGITUD"]);
                        string cadena = (dt.Rows[0]["IDS"].ToString().Replace(Environment.NewLine, "")).Replace("[", "").Replace("]", "");

                        if (cadena.Length != Longitud)
                        {
                            string[] separadas = cadena.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            string aceptado = string.Join(",", separadas.Select(ASCII => Convert.ToChar(Convert.ToInt32(ASCII.Trim()))))
                                .Replace(",", "");

                            ids = new HashSet<int>(aceptado.Split(new string[] { separador }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
                        }
                        else
                            ids = new HashSet<int>(cadena.Split(new string[] { separador }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(ResultadoConexionEmpresa.MensajeVersionMinima))
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception(ResultadoConexionEmpresa.MensajeVersionMinima), "Sincronizaciones.Comercial.Clientes.Importar");
                    else
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de productos por problemas con el conector: " + ResultadoConexionEmpresa.MensajePruebaConexión), "Sincronizaciones.Comercial.Clientes.Importar");
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Comercial.Clientes.ObtenerIDsClientes");
            }
            return ids;
        }

        public static DataTable ValidarClientesEliminadosCONTPAQ(EToken Token, ESesion Sesion)
        {

            /*Validaciones*/ 
            if (Token == null || Sesion == null)
                return null;
            /*Finalización de Validaciones*/

            /*se obtienen los ID de admin (admClientes)*/
            HashSet<int> ClientesAdmin = ObtenerIDsClientes(Token, Sesion);
            if (ClientesAdmin == null)
                return null;
            DataTable dtClientes = IxdeRex.Clientes.ObtenerClientesNoBaja(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
            var NoExistentesCONTPAQ = dtClientes.AsEnumerable().Where(p => !ClientesAdmin.Contains((int)p["IdClienteCONTPAQi"]));
            DataTable dtRetorno = dtClientes.Clone();

            if (NoExistentesCONTPAQ.Any())
                dtRetorno = NoExistentesCONTPAQ.CopyToDataTable();

            return dtRetorno;
        }
    }
}
