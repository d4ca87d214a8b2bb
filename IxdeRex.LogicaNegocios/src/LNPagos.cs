using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Every method catches exceptions, logs them through LNBitacoras and returns a default instead
    /// of throwing. The default is an empty list, an empty table, 0, false or a failed EResultado,
    /// so callers must check the result.
    /// </summary>
    public static class LNPagos
    {

        public static List<EPagoMaestro> ObtenerPagosMaestrosPorUsuario(EToken Token, ESesion Sesion, int idUsuario)
        {
            List<EPagoMaestro> pagos = new List<EPagoMaestro>();

            try
            {

                // This throw is inside the try, so it is caught and logged below, and the caller
                // gets an empty list rather than an exception.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = IxdeRex.PagosMaestros.ObtenerPagosMaestrosPorUsuario(Token.IdLicencia, idUsuario);

                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {

                        pagos.Add(new EPagoMaestro(dr));

                    }

                }

            }
            catch (Exception ex)
            {

                // Clearing the list ensures a failure partway through the rows never returns a
                // partial result.
                pagos.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.ObtenerPagosMaestrosPorUsuario");


            }

            return pagos;

        }

        /// <summary>
        /// Obtiene la información del pago por el id de referencia
        /// </summary>
        /// <param name="IdReferencia">Id de referencia del pago -- 0 para obtener todos</param>
        /// <returns></returns>
        public static List<EPago> Obtener(EToken Token, ESesion Sesion, int IdReferencia)
        {

            List<EPago> pagos = new List<EPago>();

            try
            {

                // A null Token or Sesion lands in the empty ArgumentNullException handler below,
                // so the caller gets an empty list and nothing is logged.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = IxdeRex.Pagos.ObtenerPagosPorReferencia(Token.IdLicencia, Token.IdUsuario, IdReferencia);

                if (dt != null && dt.Rows.Count > 0)
                {

                    // The list is only replaced once the whole projection succeeds, so a failure
                    // leaves the empty list in place.
                    pagos = dt.AsEnumerable().Select(dr => new EPago(dr)).ToList();


                }

            }
            catch (ArgumentNullException aEx)
            {

            }
            catch (Exception ex)
            {

                pagos.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.Obtener");


            }

            return pagos;

        }

        public static List<EPago> ObtenerPagosPoFechas(EToken Token, ESesion Sesion, DateTime FechaInicial, DateTime FechaFinal)
        {

            List<EPago> pagos = new List<EPago>();

            try
            {

                // There is no null check here. A null Token throws on this line and is logged by
                // the handler.
                DataTable dt = IxdeRex.Pagos.ObtenerPagosPorFechas(Token.IdLicencia, Token.IdUsuario, FechaInicial, FechaFinal);

                if (dt != null && dt.Rows.Count > 0)
                {

                    foreach (DataRow dr in dt.Rows)
                    {

                        pagos.Add(new EPago(dr));

                    }

                }

            }
            catch (Exception ex)
            {

                pagos.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.ObtenerPagosPoFechas");

            }

            return pagos;

        }

        /// <summary>
        /// Obtiene los pagos de un pedido en un DataTable con todas las columnas
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Datos Sesión</param>
        /// <param name="IdReferencia"> Dejar en 0 para obtener todos los pagos, de lo contrario, se debe capturar un valor para la referencia </param>
        /// <returns>Datatable con los datos de todas las columnas de pagos</returns>
        public static DataTable ObtenerPagosPorReferencia(EToken Token, ESesion Sesion, int IdReferencia)
        {
          
            // On failure this returns a DataTable with no columns, so callers that read columns by
            // name must check Rows.Count first.
            DataTable tabla = new DataTable();

            try
            {
                tabla = IxdeRex.Pagos.ObtenerPagosPorReferencia(Token.IdLicencia, Token.IdUsuario, IdReferencia);

            }
            catch (Exception ex)
            {

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.ObtenerPagosPorReferencia");

            }

            return tabla;
        }

        /// <summary>
        /// Regrea un DataTable con los pagos agrupados y separados por forma de pago
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Datos Sesión</param>
        /// <param name="IdReferencia">IdReferencia es la clave para identificar a la tabla correspondiente</param>
        /// <returns></returns>
        public static DataTable ObtenerPagosPorIdReferenciaAgrupadosPorFormaPago(EToken Token, ESesion Sesion, int IdReferencia)
        {
            DataTable tabla = new DataTable();
            try
            {
                tabla = IxdeRex.Pagos.ObtenerPagosPorIdReferenciaAgrupadosPorFormaPago(Token.IdLicencia, Token.IdUsuario, IdReferencia);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.ObtenerPagosPorIdReferenciaAgrupadosPorFormaPago");
            }
            return tabla;
        }

        public static List<EPagoImprimir> ObtenerImprimir(EToken Token, ESesion Sesion, int IdReferencia)
        {

            List<EPagoImprimir> pagos = new List<EPagoImprimir>();
            DataTable dt;

            try
            {

                // This uses the same grouped-by-payment-method query as
                // ObtenerPagosPorIdReferenciaAgrupadosPorFormaPago, mapped to print entities.
                dt = IxdeRex.Pagos.ObtenerPagosPorIdReferenciaAgrupadosPorFormaPago(Token.IdLicencia, Token.IdUsuario, IdReferencia);
                if (dt != null && dt.Rows.Count > 0)
                {

                    // The list is only assigned after every row maps, so an exception leaves it
                    // empty.
                    pagos = dt.AsEnumerable().Select(dr => new EPagoImprimir(dr)).ToList();

                }

            }
            catch (Exception ex)
            {

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.ObtenerImprimir");

            }

            return pagos;

        }

        /// <summary>
        /// Agrega un pago maestro
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Datos Sesión</param>
        /// <param name="pago">Pago maestro a agregar</param>
        /// <returns>Regresa exito=true o exito=false con el mensaje configurado</returns>
        public static EResultado AgregarPagoMaestro(EToken Token, ESesion Sesion, EPagoMaestroAgregar pago)
        {
            EResultado res = new EResultado();
            string Errores = "";

            int IdPagoMaestro = 0;
            DataTable dt = new DataTable();
            try
            {


                Type objectType = pago.GetType();

                PropertyInfo[] properties = typeof(EPagoMaestro).GetProperties();

                foreach (PropertyInfo prop in properties)
                {
                    // This turns a property name into spaced words for the message. For example,
                    // "IdFormaPago" becomes "Id Forma Pago". The 500 ms timeout bounds the regex
                    // run.
                    string spacedCase = Regex.Replace(prop.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();

                    Regex r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));

                    if ((prop.GetType() == typeof(Int32) || prop.GetType() == typeof(decimal)) && !r.IsMatch(prop.GetValue(objectType).ToString()))
                    {
                        Errores += "El campo " + spacedCase + " solamente admite valores numéricos";
                    }

                }

                // Messages accumulate in Errores. An empty string is the only state that lets the
                // insert run.
                if (pago.IdFormaPago == 0) { Errores += "El campo idFormaPago es obligatorio\n"; };

                if (pago.FechaHoraPago == null) { Errores += "El campo FechaHoraPago es obligatorio\n"; };

                if (pago.TipoReferencia == null) { Errores += "El campo TipoReferencia es obligatorio\n"; };

                // FechaHoraPago is round-tripped through its string form before being sent.
                pago.FechaHoraPago = DateTime.Parse(pago.FechaHoraPago.ToString());

                if (Errores == "")
                {
                    /// se mandan los datos

                    IdPagoMaestro = IxdeRex.PagosMaestros.AgregarPagoMaestroRetId(Token.IdLicencia, Token.IdUsuario, pago.IdFormaPago, pago.ReferenciaPago, pago.FechaHoraPago, pago.Importe, pago.IdReferencia, pago.TipoReferencia);

                    if (IdPagoMaestro > 0)
                    {
                        res.Exito = true;
                        res.Info.Estado = EstadoEntidad.Correcto;
                        // On success Mensaje carries the new IdPagoMaestro as text, and callers
                        // read the id from it.
                        res.Info.Mensaje = IdPagoMaestro.ToString();
                    }
                    else
                    {
                        res.Exito = false;
                        res.Info.Estado = EstadoEntidad.Error;
                        res.Info.Mensaje = Errores;
                    }
                }
                else
                {
                    res.Exito = false;
                    res.Info.Estado = EstadoEntidad.Error;
                    res.Info.Mensaje = Errores;
                }


                return res;
            }
            catch (Exception ex)
            {
                res.Exito = false;
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
                // The log location is the file name rather than the method name, as in most
                // methods below.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return res;
        }

        /// <summary>
        /// Agrega un pago a un pedido
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="pago">Estructura de Pago a insertar</param>
        /// <returns>Regresa exito=true o exito=false con el mensaje configurado</returns>
        public static EResultado AgregarPago(EToken Token, ESesion Sesion, EPagoAgregar pago)
        {
            EResultado res = new EResultado();
            string Errores = "";

            int idPago = 0;
            DataTable dt = new DataTable();
            try
            {


                Type objectType = pago.GetType();

                /*  Validar obtenidos del objeto EPagoAgregar */
                PropertyInfo[] properties = typeof(EPagoAgregar).GetProperties();

                foreach (PropertyInfo prop in properties)
                {
                    string spacedCase = Regex.Replace(prop.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();

                    Regex r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));

                    if ((prop.GetType() == typeof(Int32) || prop.GetType() == typeof(decimal)) && !r.IsMatch(prop.GetValue(objectType).ToString()))
                    {
                        Errores += "El campo " + spacedCase + " solamente admite valores numéricos";
                    }

                }


                /*  Validar campos vacios */
                if (pago.IdFormaPago == 0) { Errores += "El campo idFormaPago es obligatorio\n"; };

                // IdPedido, IdCliente and IdFormaPago use 0 to mean "not captured".
                if (pago.IdPedido == 0) { Errores += "El campo IdPedido es obligatorio\n"; };

                if (pago.FechaHora == null) { Errores += "El campo FechaHora es obligatorio\n"; };

                if (pago.IdCliente == 0) { Errores += "El campo IdCliente es obligatorio\n"; };

                pago.FechaHora = DateTime.Parse(pago.FechaHora.ToString());

                // The order must exist. Its IdAlmacen is used for the insert, and any IdAlmacen in
                // the payload is ignored.
                DataTable dtPedido = IxdeRex.Pedidos.ObtenerPedido(Token.IdLicencia, Token.IdUsuario, pago.IdPedido);

                /// Obteniendo idAlmacen
                if (dtPedido.Rows.Count > 0) //Se verifica que exista el idPedido
                {
                    /// Se obtiene el IdAlmacen a partir de idPedido, no se necesita consultar caja
                    int idAlmacen = Convert.ToInt32(dtPedido.Rows[0]["IdAlmacen"]);

                    // The order and client existence checks run before Errores is examined, so "El
                    // idPedido no existe" and "El Cliente no existe" take precedence over field
                    // validation messages.
                    DataTable dtc = IxdeRex.Clientes.ObtenerCliente(Token.IdLicencia, Token.IdUsuario, pago.IdCliente);
                    if(dtc.Rows.Count > 0)
                    {
                        if (Errores == "")
                        {                            
                            /// se mandan los datos

                            idPago = IxdeRex.Pagos.AgregarPagoRetId(Token.IdLicencia, Token.IdUsuario, pago.IdPedido, pago.IdFormaPago, pago.Importe, pago.ReferenciaPago, idAlmacen, pago.IdCliente, pago.FechaHora, pago.Cambio, pago.IdPagoMaestro, pago.TipoCambio <= 0 ? 1 : pago.TipoCambio, pago.ClaveMoneda, "", 0);

                            if (idPago > 0)
                            {
                                res.Exito = true;
                                res.Info.Estado = EstadoEntidad.Correcto;
                                // On success Mensaje carries the new idPago as text.
                                res.Info.Mensaje = idPago.ToString();
                            }
                            else
                            {
                                res.Exito = false;
                                res.Info.Estado = EstadoEntidad.Error;
                                res.Info.Mensaje = Errores;
                            }

                        }
                        else
                        {
                            res.Exito = false;
                            res.Info.Estado = EstadoEntidad.Error;
                            res.Info.Mensaje = Errores;
                        }
                    }
                    else
                    {
                        res.Exito = false;
                        res.Info.Estado = EstadoEntidad.Error;
                        res.Info.Mensaje = "El Cliente no existe";
                    }

                    
                }
                else //No existe
                {

                    res.Exito = false;
                    res.Info.Estado = EstadoEntidad.Error;
                    res.Info.Mensaje = "El idPedido no existe";

                }
            }
            catch (Exception ex)
            {
                res.Exito = false;
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return res;
        }

        /// <summary>
        /// Función para agregar Pago y que regrese su Id
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="Pago">Estructura de Pago a insertar</param>
        /// <returns></returns>
        public static int AgregarPagoRetId(EToken Token, ESesion Sesion, EPagoAgregar Pago)
        {
            int IdPago = 0;
            try
            {
                // The exception is caught below and logged, and the method returns 0. A return of
                // 0 always means nothing was inserted.
                if (Token == null || Sesion == null || Pago == null) throw new ArgumentNullException(Token == null ? "Token" : Pago == null ? "Pago" : "Sesión");
                
                // The register configuration decides whether a CONTPAQi series and folio are
                // attached. If no register row is found, serie stays "" and folio stays 0.
                DataTable dtCaja = LNCaja.ObtenerDTCaja(Token, Sesion, Pago.IdCaja);
                int folio = 0;
                string serie = "";
                if(dtCaja.Rows.Count > 0)
                {
                    if (Convert.ToBoolean(dtCaja.Rows[0]["EnviarPagosCONTPAQ"]))
                    {
                        serie = dtCaja.Rows[0]["SeriePago"].ToString();
                        // The folio is obtained from the register before the payment row is
                        // inserted, using the register's SeriePago and its
                        // IdConceptoDoctoPagoCONTPAQ.
                        folio = IxdeRex.LogicaNegocios.LNCaja.ObtenerNuevoFolioCajaPagoParaCONTPAQi(Token, Sesion,
                            Pago.IdCaja, serie, Convert.ToInt32(dtCaja.Rows[0]["IdConceptoDoctoPagoCONTPAQ"]));
                    }
                }
                                
                // A TipoCambio of zero or less is sent as 1, the same as in AgregarPago.
                IdPago = IxdeRex.Pagos.AgregarPagoRetId(Token.IdLicencia, Token.IdUsuario, Pago.IdPedido, Pago.IdFormaPago, Pago.Importe, Pago.ReferenciaPago, Pago.IdAlmacen, Pago.IdCliente, Pago.FechaHora, Pago.Cambio, Pago.IdPagoMaestro, Pago.TipoCambio <= 0 ? 1: Pago.TipoCambio, Pago.ClaveMoneda, serie, folio);
                dtCaja.Dispose();

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return IdPago;
        }

        /// <summary>
        /// Actualiza la caja del pago
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdPago">Id de pago a guardar caja</param>
        /// <param name="IdCaja">Id de caja para el pago</param>
        /// <returns>Si es exitoso o no</returns>
        public static bool ActualizarCajaEnPagos(EToken Token, ESesion Sesion, int IdPago, int IdCaja)
        {
            bool exito = false;
            try
            {

                // Returns false both when the data layer reports failure and when an exception was
                // logged.
                exito = IxdeRex.Pagos.ActualizarCajaEnPagos(Token.IdLicencia, Token.IdUsuario, IdPago, IdCaja);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return exito;
        }

        /// <summary>
        /// Actualiza el corte de caja del pago
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdPago">Id de pago a guardar caja</param>
        /// <param name="IdCorteCaja">Id de corte de caja para el pago</param>
        /// <returns>Si es exitoso o no</returns>
        public static bool ActualizarCorteCajaEnPagos(EToken Token, ESesion Sesion, int IdPago, int IdCorteCaja)
        {
            bool exito = false;
            try
            {

                exito = IxdeRex.Pagos.ActualizarCorteCajaEnPagos(Token.IdLicencia, Token.IdUsuario, IdPago, IdCorteCaja);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return exito;
        }

        /// <summary>
        /// Regresa el monto total de los pagos de la caja
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdCaja">IdCaja para obtener el total de pagos</param>
        /// <returns>Total de los pagos de la caja</returns>
        public static decimal ActualizarCorteCajaEnPagos(EToken Token, ESesion Sesion, int IdCaja)
        {
            decimal saldo = 0;
            try
            {
                saldo = IxdeRex.Pagos.ObtenerTotalPagosPorCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return saldo;
        }

        /// <summary>
        /// Desvincula los pagos de la caja
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdPago">IdPago de la caja</param>
        /// <returns>Si es exitoso o no</returns>
        public static bool DesvincularCajaEnPagos(EToken Token, ESesion Sesion, int IdPago)
        {
            bool exito = false;
            try
            {

                // Detaches the payment from its register. Returns false on failure or exception.
                exito = IxdeRex.Pagos.DesvincularCajaEnPagos(Token.IdLicencia, Token.IdUsuario, IdPago);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return exito;
        }

        /// <summary>
        /// Regresa el monto total de los pagos por corte de caja
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdCorteCaja">Id del corte de caja</param>
        /// <returns>Total de los pagos del corte de caja</returns>
        public static decimal ObtenerTotalPagosPorCorteCaja(EToken Token, ESesion Sesion, int IdCorteCaja)
        {
            // A total of 0 is returned both for a closing with no payments and after a logged
            // exception.
            decimal Total = 0;
            try
            {

                Total = IxdeRex.Pagos.ObtenerTotalPagosPorCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return Total;
        }

        /// <summary>
        /// Regresa el monto total del cambio de los pagos por corte de caja
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdCorteCaja">Id del corte de caja</param>
        /// <returns>Total del cambio de los pagos del corte de caja</returns>
        public static decimal ObtenerTotalCambioPorCorteCaja(EToken Token, ESesion Sesion, int IdCorteCaja)
        {
            // This is the sum of change given (Cambio) for the closing, kept separate from the
            // payment total.
            decimal Total = 0;
            try
            {

                Total = IxdeRex.Pagos.ObtenerTotalCambioPagosPorCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return Total;
        }

        /// <summary>
        /// Regresa la respuesta de todos los pagos vinculados NO vinculados a corte de caja
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdCaja">Id de caja de corte de caja a actualizar</param>
        /// <returns>Tabla con los pagos</returns>
        public static DataTable ObtenerPagosParaCorteCaja(EToken Token, ESesion Sesion, int IdCaja)
        {
            // The local variable named Datos shadows the data namespace, so the fully qualified
            // IxdeRex.Datos is needed below.
            DataTable Datos = new DataTable();
            try
            {

                Datos = IxdeRex.Pagos.ObtenerPagosParaCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);

            }
            catch (Exception ex)
            {
                IxdeRex.LogicaNegocios.LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return Datos;
        }

        /// <summary>
        /// Regresa la respuesta de pagos por corte de caja
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdCorteCaja">Id de corte caja para obtener los pagos</param>
        /// <returns>Tabla con los pagos</returns>
        public static DataTable ObtenerPagosPorCorteCaja(EToken Token, ESesion Sesion, int IdCorteCaja)
        {
            DataTable Datos = new DataTable();
            try
            {

                Datos = IxdeRex.Pagos.ObtenerPagosPorCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return Datos;
        }

        /// <summary>
        /// Regresa el pago configurado con los parametros para envío por medio de API de Comercial
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdPago">Id del pago a obtener</param>
        /// <returns>Entidad de pago para enviar por medio de API</returns>
        public static EPago ObtenerPagoParaEnvioComercial(EToken Token, ESesion Sesion, int IdPago)
        {
            // The caller receives an empty EPago when no row is found or an error occurs.
            EPago Pago = new EPago();            
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");

                DataTable tabla = IxdeRex.Pagos.ObtenerPagoParaEnvioComercial(Token.IdLicencia, Token.IdUsuario, IdPago);

                if (tabla != null && tabla.Rows.Count > 0)
                {
                    // Only the first returned row is used.
                    Pago = new EPago(tabla.Rows[0]);
                    // The currency is looked up by the row's ClaveMoneda within the session's
                    // company. If it is not found, Pago keeps the currency EPago built from the
                    // row.
                    EMoneda Moneda = LNMonedas.Obtener(Token, Sesion, Sesion.IdEmpresa, tabla.Rows[0]["ClaveMoneda"].ToString());
                    if(Moneda != null)
                        Pago.Moneda = Moneda;
                }

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return Pago;
        }

        /// <summary>
        /// Regresa la lista de todos los Pagos que no han sido enviados por medio de API de Comercial
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdPedido">Id referencia del Pedido</param>
        /// <returns>Lista de Pagos</returns>
        public static List<EPago> ObtenerPagosNoEnviadosPorPedido(EToken Token, ESesion Sesion, int IdPedido)
        {
            List<EPago> ListaPago = new List<EPago>();
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");

                DataTable tabla = IxdeRex.Pagos.ObtenerPagosNoEnviadosPorPedido(Token.IdLicencia, Token.IdUsuario, IdPedido);

                // A null table throws here and is caught, and the method returns an empty list.
                foreach (DataRow dr in tabla.Rows)
                {
                    EPago Pago = new EPago(dr);
                    // One currency lookup is made per row.
                    EMoneda Moneda = LNMonedas.Obtener(Token, Sesion, Sesion.IdEmpresa, dr["ClaveMoneda"].ToString());
                    if (Moneda != null)
                        Pago.Moneda = Moneda;
                    ListaPago.Add(Pago);
                }

            }
            catch (Exception ex)
            {
                ListaPago.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return ListaPago;
        }

        /// <summary>
        /// Regresa la lista de todos los Pagos que no han sido enviados por medio de API de Comercial
        /// </summary>
        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <returns>Lista de Pagos</returns>
        public static List<EPago> ObtenerPagosNoEnviados(EToken Token, ESesion Sesion, DateTime FechaIni, DateTime FechaFin, int IdEmpresa, bool IncluirEnviados, string lstIdDoctosCONTPAQi)
        {
            List<EPago> ListaPago = new List<EPago>();
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");

                // IncluirEnviados and lstIdDoctosCONTPAQi are passed through unchanged to the data
                // layer.
                DataTable tabla = IxdeRex.Pagos.ObtenerPagosNoEnviados(Token.IdLicencia, Token.IdUsuario, FechaIni, FechaFin, IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);

                foreach (DataRow dr in tabla.Rows)
                {
                    EPago Pago = new EPago(dr);
                    // The currency is looked up in Sesion.IdEmpresa, not in the IdEmpresa argument
                    // used to filter the payments.
                    EMoneda Moneda = LNMonedas.Obtener(Token, Sesion, Sesion.IdEmpresa, dr["ClaveMoneda"].ToString());
                    if (Moneda != null)
                        Pago.Moneda = Moneda;
                    ListaPago.Add(Pago);

                }

            }
            catch (Exception ex)
            {
                // Clearing the list prevents a partially built list from being returned after a
                // failure.
                ListaPago.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return ListaPago;
        }

        /// <param name="Token">El objeto de Token, contiene los datos de acceso</param>
        /// <param name="Sesion">El objeto de Sesion, contiene los datos de la sesion actual</param>
        /// <param name="IdPago">Id del pago</param>
        /// <returns>Respuesta del pago a desmarcar</returns>
        public static bool DesmarcarPagoComoEnviadoComercial(EToken Token, ESesion Sesion, int IdPago)
        {
            bool Resultado = false;
            try
            {

                // Returns false on failure or exception.
                Resultado = IxdeRex.Pagos.DesmarcarPagoComoEnviadoComercial(Token.IdLicencia, Token.IdUsuario, IdPago);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.cs");
            }

            return Resultado;
        }
        /// <summary>
        ///  Obtiene un pago por id
        /// </summary>
        /// <param name="IdPago">   IdPago a obtener   </param>
        /// <returns>Un EPago</returns>

        public static EPago ObtenerPorId(EToken Token, ESesion Sesion, int IdPago)
        {

            // An empty EPago is returned when the id does not exist or an error occurs.
            EPago pago = new EPago();

            try
            {

                // A null Token or Sesion falls into the empty ArgumentNullException handler below,
                // so the caller gets an empty EPago and nothing is logged.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = IxdeRex.Pagos.ObtenerPagoPorId(Token.IdLicencia, Token.IdUsuario, IdPago);

                if (dt != null && dt.Rows.Count > 0)
                {
                    pago = new EPago(dt.Rows[0]);
                }

            }

            catch (ArgumentNullException aEx)
            {

            }
            catch (Exception ex)
            {
                 // This is logged under the label "LNPagos.Obtener", the same label used by
                 // Obtener.
                 LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPagos.Obtener");
            }

            return pago;

        }
    }
}
