/*
 * Business logic for order lines: each method takes the license and user ids from the EToken,
 * calls the DetallePedido data layer, maps the returned DataTable rows into entities and records
 * operations or errors through LNBitacoras. There are two write paths. The full path
 * (EDetallePedido) re-reads the order and product through LNPedido and LNProductos. The lighter
 * path (EPedidoAgil) takes the order header from the caller and gets a refreshed header table and
 * line table back through ref parameters, which are then copied into the caller's Pedido. Most
 * methods end a missing token or session silently with an empty or false result, while other
 * exceptions are logged and turned into that same result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using IxdeRex.Entidades;
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// The class has no fields, so each method depends only on its arguments and the data layer,
    /// and calls don't need to follow any order.
    /// </summary>
    public static class LNDetallePedido
    {
        /// <summary>
        /// Returns the raw line rows of one order from the same query that
        /// ObtenerDetallesPedidoPorIdPedido maps to entities; ModificarDetallePedidoPromocion uses
        /// it to read one line back for its log entry. A null Token or Sesion, or any failure,
        /// gives an empty table rather than null.
        /// </summary>
        public static DataTable ObtenerDTDetallePedido(EToken Token, ESesion Sesion, int idPedido)
        {
            DataTable Resultado = new DataTable();
            try
            {
                // The throw only jumps to the empty ArgumentNullException handler, so a missing
                // token or session leaves no log entry, while other exceptions are logged under
                // this method's name.
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // If this call throws, Resultado keeps the empty table created above.
                Resultado = DetallePedido.ObtenerDetallePedido(Token.IdLicencia, Token.IdUsuario, idPedido);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.ObtenerDTDetallePedido");
            }
            return Resultado;
        }
        /// <summary>
        /// Loads the order's lines in the lighter EDetallePedidoAgil shape, one entity per row, in
        /// the order the data layer returns them.
        /// </summary>
        public static List<EDetallePedidoAgil> Obtener(EToken Token, ESesion Sesion, int idPedido)
        {
            List<EDetallePedidoAgil> Resultado = new List<EDetallePedidoAgil>();
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable dtResultado = DetallePedido.ObtenerDetallePedidoAgil(Token.IdLicencia, Token.IdUsuario,  idPedido);
                // A null or empty table leaves the empty list, so callers can iterate the result
                // without a null check.
                if ((dtResultado != null) && (dtResultado.Rows.Count > 0))
                    Resultado = dtResultado.AsEnumerable().Select(dr => new EDetallePedidoAgil(dr)).ToList();
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // Any error returns an empty list rather than a partial one.
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.Obtener.cs");
            }
            return Resultado;
        }
        /// <summary>
        /// Maps the same rows as ObtenerDTDetallePedido into full EDetallePedido entities;
        /// EliminarDetallePedido searches this list for one line by id.
        /// </summary>
        public static List<EDetallePedido> ObtenerDetallesPedidoPorIdPedido(EToken Token, ESesion Sesion, int idPedido)
        {
            List<EDetallePedido> Resultado = new List<EDetallePedido>();
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable dtResultado = DetallePedido.ObtenerDetallePedido(Token.IdLicencia, Token.IdUsuario, idPedido);
                if ((dtResultado != null) && (dtResultado.Rows.Count > 0))
                {
                    foreach (DataRow dr in dtResultado.Rows)
                        Resultado.Add(new EDetallePedido(dr));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.cs");
            }
            return Resultado;
        }
        /// <summary>
        /// Uses a separate data query but follows the same mapping and error rules as
        /// ObtenerDetallesPedidoPorIdPedido.
        /// </summary>
        public static List<EDetallePedido> ObtenerDetallePedidoParaEnvioComercial(EToken Token, ESesion Sesion, int idPedido)
        {
            List<EDetallePedido> Resultado = new List<EDetallePedido>();
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtResultado = DetallePedido.ObtenerDetallePedidoParaEnvioComercial(Token.IdLicencia, Token.IdUsuario, idPedido);
                if ((dtResultado != null) && (dtResultado.Rows.Count > 0))
                {
                    foreach (DataRow dr in dtResultado.Rows)
                        Resultado.Add(new EDetallePedido(dr));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.cs");
            }
            return Resultado;
        }
        /// <summary>
        /// Passes every filter unchanged to the data layer: line id, date range, status text,
        /// company, the ConIdClienteCONTPAQiCero flag and whether lines already sent are included.
        /// It differs from ObtenerDetallePedidosNoEnviados only in that flag and in the query it
        /// calls.
        /// </summary>
        public static List<EDetallePedido> ObtenerDetalleVentasNoEnviados(EToken Token, ESesion Sesion, int IdDetallePedido, DateTime FechaIni, DateTime FechaFin, string EstatusPedido, bool ConIdClienteCONTPAQiCero, int IdEmpresa, bool IncluirEnviados)
        {
            List<EDetallePedido> Resultado = new List<EDetallePedido>();
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable dtResultado = DetallePedido.ObtenerDetalleVentasNoEnviados(Token.IdLicencia, Token.IdUsuario, IdDetallePedido, FechaIni, FechaFin, EstatusPedido, ConIdClienteCONTPAQiCero, IdEmpresa, IncluirEnviados);
                if ((dtResultado != null) && (dtResultado.Rows.Count > 0))
                {
                    foreach (DataRow dr in dtResultado.Rows)
                        Resultado.Add(new EDetallePedido(dr));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.cs");
            }
            return Resultado;
        }
        /// <summary>
        /// Same mapping and error handling as the method above, with no ConIdClienteCONTPAQiCero
        /// filter.
        /// </summary>
        public static List<EDetallePedido> ObtenerDetallePedidosNoEnviados(EToken Token, ESesion Sesion, int IdDetallePedido, DateTime FechaIni, DateTime FechaFin, string EstatusPedido, int IdEmpresa, bool IncluirEnviados)
        {
            List<EDetallePedido> Resultado = new List<EDetallePedido>();
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable dtResultado = DetallePedido.ObtenerDetallePedidosNoEnviados(Token.IdLicencia, Token.IdUsuario, IdDetallePedido, FechaIni, FechaFin, EstatusPedido, IdEmpresa, IncluirEnviados);
                if ((dtResultado != null) && (dtResultado.Rows.Count > 0))
                {
                    foreach (DataRow dr in dtResultado.Rows)
                        Resultado.Add(new EDetallePedido(dr));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.cs");
            }
            return Resultado;
        }
        /// <summary>
        /// Returns a new, empty EDetallePedido instead of null when the token or session is
        /// missing, no row matches or the query fails, so callers must inspect its fields;
        /// AgregarMovtosDetallesPaquetesDesconectado does this with IdDetallePedido.
        /// </summary>
        public static EDetallePedido ObtenerDetallePedidoPorIdDetalle(EToken Token, ESesion Sesion, int idDetallePedido)
        {
            EDetallePedido Resultado = new EDetallePedido();
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable dtResultado = DetallePedido.ObtenerDetallePedidoPorIdDetalle(Token.IdLicencia, Token.IdUsuario, idDetallePedido);
                if ((dtResultado != null) && (dtResultado.Rows.Count > 0))
                {
                    // If the query returns more than one row, only the first is used.
                    Resultado = new EDetallePedido(dtResultado.Rows[0]);
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.cs");
            }
            return Resultado;
        }
        /// <summary>
        /// Adds one line through the full path. It validates the required fields, re-reads the
        /// order and the product to get discounts, tax flags, exchange rate, client RFC and product
        /// category, and then inserts through the data layer, which returns the new line id. On
        /// success that id is written into DetalleNuevo and also returned as text in Info.Mensaje;
        /// on failure Info.Mensaje holds the accumulated validation or lookup text.
        /// </summary>
        public static EResultado AgregarDetallePedido(EToken Token, ESesion Sesion,
            EDetallePedidoAgregar DetalleNuevo, bool AgregarImpuestos, decimal CantidadProductosGratis = 0, DataTable dtProductosPaquete = null, bool definirCamposExtraPaquete = false)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = "";

            string Mensaje = "";
            DataTable prmDTResultado = new DataTable();

            try
            {
                // Sesion is not part of this check; a null Token or DetalleNuevo returns the
                // default EResultado with no log entry.
                if (Token == null || DetalleNuevo == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "DetalleNuevo");

                Type compType = DetalleNuevo.GetType();
                PropertyInfo[] props = typeof(EPedido).GetProperties(BindingFlags.Public);
                foreach (var prop in props)
                {
                    string propertyName = Regex.Replace(prop.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    Regex rgx = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if (prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal))
                    {
                        if (!rgx.IsMatch(prop.GetValue(compType).ToString()))
                        {
                            Mensaje = Mensaje + "El campo " + propertyName + " solamente admite valores numéricos";
                        }
                    }
                }
                // Each missing field appends its own line, so several problems are reported
                // together; for example, an IdPedido of 0 and a Cantidad of 0 yield two lines.
                // IdProducto may be 0 only when definirCamposExtraPaquete is true.
                if (DetalleNuevo.IdPedido == 0)
                    Mensaje += "El campo Pedido es obligatorio\n";
                if (DetalleNuevo.IdAlmacen == 0)
                    Mensaje += "El campo Almacen es obligatorio\n";
                if (DetalleNuevo.IdProducto == 0  && definirCamposExtraPaquete == false)
                    Mensaje += "El campo Producto es obligatorio\n";
                if (DetalleNuevo.Cantidad == 0)
                    Mensaje += "El campo Cantidad es obligatorio\n";

                // Mensaje is still empty only when every check passed, so the database is reached
                // only for input that passed these checks.
                if (string.IsNullOrWhiteSpace(Mensaje))
                {
                    //Obtenemos los datos.
                    EPedido PedidoActual = LNPedido.ObtenerPedido(Token, Sesion, DetalleNuevo.IdPedido);
                    // The product supplies the category type id, its tax-breakdown flag and its
                    // fiscal quantity for the insert.
                    EProducto Producto = LNProductos.ObtenerProducto(Token, Sesion, DetalleNuevo.IdProducto);

                    //Guardamos los cambios del detalle del pedido.
                    int Resultado_Int = 0;
                    // If the order can't be loaded, no insert is attempted and Resultado_Int stays
                    // 0, so control reaches the failure branch carrying the lookup message.
                    if (PedidoActual != null)
                    {
                        // Each discount percentage is capped at 100 before the insert: a line
                        // discount of 120 is sent as 100, while 15 passes unchanged. The same cap
                        // applies to the client discount and the order discount taken from
                        // PedidoActual.
                        Resultado_Int = DetallePedido.AgregarDetallePedidoRetId(Token.IdLicencia, Token.IdUsuario,
                            DetalleNuevo.IdPedido, DetalleNuevo.IdAlmacen, DetalleNuevo.IdProducto, DetalleNuevo.Cantidad,
                            DetalleNuevo.PrecioUnitario, DetalleNuevo.PorcDescuento > 100 ? 100 : DetalleNuevo.PorcDescuento,
                            PedidoActual.PorcDescuentoCliente > 100 ? 100 : PedidoActual.PorcDescuentoCliente,
                            PedidoActual.PorcDescuento > 100 ? 100 : PedidoActual.PorcDescuento, DetalleNuevo.IEPS, DetalleNuevo.Observaciones,
                            DetalleNuevo.IdPaquete, Producto.Categoria.TipoCategoriaProducto.IdTipoCategoriaProducto, PedidoActual.EsPedido,
                            DetalleNuevo.IdProductoCapa, DetalleNuevo.IdProductoCaracteristica, AgregarImpuestos, PedidoActual.Cliente.DesglosarImpuestos,
                            Producto.DesglosarImpuestos, Producto.CantidadFiscal, PedidoActual.ValorTipoCambio,
                            DetalleNuevo.CantidadBase, DetalleNuevo.FactorConversion, DetalleNuevo.ClaveUnidad, DetalleNuevo.ClaveUnidadBase,
                            DetalleNuevo.ValorTipoCambioPrecioProducto, PedidoActual.Cliente.RFC,
                            DetalleNuevo.DiferenciaPrecioNeto, DetalleNuevo.PromocionesAplicadas, DetalleNuevo.CantidadActual,
                            DetalleNuevo.CantidadInicial, DetalleNuevo.CantidadCambios, CantidadProductosGratis,
                            dtProductosPaquete, definirCamposExtraPaquete
                            );
                    }
                    else if (PedidoActual == null)
                    {
                        Mensaje += "Error al obtener el pedido";
                    }

                    // Only a positive returned id counts as success; 0 or a negative value takes
                    // the failure branch.
                    if (Resultado_Int > 0)
                    {
                        // The serialized DetalleNuevo is taken here, before its IdDetallePedido is
                        // assigned at the end of this block, so the logged JSON does not yet carry
                        // the new id.
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedido.AgregarDetallePedido",
                            "El detalle del pedido: " + DetalleNuevo.IdPedido.ToString() + " se agregó correctamente.\n\n " + JsonConvert.SerializeObject(DetalleNuevo));

                        Resultado.Exito = true;
                        Resultado.Info.Estado = EstadoEntidad.Correcto;
                        // Callers read the new line id from Info.Mensaje as text; an id of 57
                        // comes back as "57".
                        Resultado.Info.Mensaje = Resultado_Int.ToString();

                        // The caller's DetalleNuevo object is updated, so the caller can use the
                        // new id without parsing Info.Mensaje.
                        DetalleNuevo.IdDetallePedido = Resultado_Int;
                    }
                    else
                    {
                        Resultado.Exito = false;
                        Resultado.Info.Estado = EstadoEntidad.Error;
                        Resultado.Info.Mensaje = Mensaje;
                        LNBitacoras.RegistrarError(Token, Sesion, new InvalidDataException(Mensaje), "LNDetallePedido.AgregarDetallePedido");
                    }
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Estado = EstadoEntidad.Error;
                    Resultado.Info.Mensaje = Mensaje;
                    LNBitacoras.RegistrarError(Token, Sesion, new InvalidDataException(Mensaje), "LNDetallePedido.AgregarDetallePedido");
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // Unexpected exceptions, including those raised by the order and product lookups,
                // produce a failed result carrying the exception message.
                Resultado.Exito = false;
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.cs");
            }

            prmDTResultado.Dispose();
            return Resultado;
        }
        /// <summary>
        /// Lighter variant of AgregarDetallePedido. The caller supplies the header as EPedidoAgil,
        /// and the line carries its own tax flags, fiscal quantity and category type, so nothing is
        /// re-read. The data layer fills two tables through ref parameters, the refreshed header
        /// and the full line list, and both are copied into Pedido so the caller sees updated
        /// totals without another query.
        /// </summary>
        public static EResultado Agregar(EToken Token, ESesion Sesion,
           EDetallePedidoAgilAgregar DetalleNuevo,EPedidoAgil Pedido, bool AgregarImpuestos, decimal CantidadProductosGratis = 0, DataTable dtProductosPaquete = null, bool definirCamposExtraPaquete = false)
        {
            EResultado Resultado = new EResultado();

            Resultado.Info.Mensaje = "";
            string Mensaje = "";

            DataTable prmDTResultado = new DataTable();
            DataTable prmDTResultadoDetalles = new DataTable();
            try
            {
                // Pedido is checked here but Sesion is not; any of the three nulls ends silently
                // through the empty ArgumentNullException handler.
                if ((Token == null || DetalleNuevo == null)|| Pedido == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Pedido == null ? "Pedido" : "DetalleNuevo");

                if (DetalleNuevo.IdPedido == 0)
                    Mensaje += "El campo Pedido es obligatorio\n";
                if (DetalleNuevo.IdAlmacen == 0)
                    Mensaje += "El campo Almacen es obligatorio\n";
                if (DetalleNuevo.IdProducto == 0 && definirCamposExtraPaquete == false)
                    Mensaje += "El campo Producto es obligatorio\n";
                if (DetalleNuevo.Cantidad == 0)
                    Mensaje += "El campo Cantidad es obligatorio\n";

                // Validation and insert failures are thrown as InvalidDataException, so the one
                // general handler below builds the failed result and logs it, using the
                // accumulated text as the message.
                if (string.IsNullOrWhiteSpace(Mensaje))
                {
                    //Guardamos los cambios del detalle del pedido.
                    int Resultado_Int = 0;
                    if (Pedido!=null)
                    {
                        // IEPS is sent as 0, and the three values that AgregarDetallePedido takes
                        // from CantidadActual, CantidadInicial and CantidadCambios are sent as
                        // null. The discounts are capped at 100 as in AgregarDetallePedido.
                        Resultado_Int = DetallePedido.AgregarDetallePedidoAgil(Token.IdLicencia, Token.IdUsuario,
                            DetalleNuevo.IdPedido, DetalleNuevo.IdAlmacen, DetalleNuevo.IdProducto, DetalleNuevo.Cantidad,
                            DetalleNuevo.PrecioUnitario, DetalleNuevo.PorcDescuento > 100 ? 100 : DetalleNuevo.PorcDescuento,
                            Pedido.PorcDescuentoCliente > 100 ? 100 : Pedido.PorcDescuentoCliente,
                            Pedido.PorcDescuento > 100 ? 100 : Pedido.PorcDescuento, 0, DetalleNuevo.Observaciones,
                            DetalleNuevo.IdPaquete, DetalleNuevo.IdTipoCategoriaProducto, Pedido.EsPedido, DetalleNuevo.IdProductoCapa,
                            DetalleNuevo.IdProductoCaracteristica, AgregarImpuestos, DetalleNuevo.DesglosarImpuestosCliente, DetalleNuevo.DesglosarImpuestosProducto,
                            DetalleNuevo.CantidadFiscalProducto, Pedido.ValorTipoCambio,
                            DetalleNuevo.CantidadBase, DetalleNuevo.FactorConversion, DetalleNuevo.ClaveUnidad, DetalleNuevo.ClaveUnidadBase,
                            DetalleNuevo.ValorTipoCambioPrecioProducto, ref prmDTResultado, ref prmDTResultadoDetalles, Pedido.RFCCliente,
                            DetalleNuevo.DiferenciaPrecioNeto, DetalleNuevo.PromocionesAplicadas, null,
                            null, null, CantidadProductosGratis,
                            dtProductosPaquete, definirCamposExtraPaquete
                            );

                    }
                   

                    if (Resultado_Int > 0)
                    {
                        // The header and lines are refreshed only when the data layer returned a
                        // header row; otherwise Pedido keeps its earlier values even though the
                        // insert succeeded.
                        if (prmDTResultado.Rows.Count > 0)
                        {
                            LNPedido.AsignarDesdeDataTable(Pedido, prmDTResultado.Rows[0]);
                            // ToList builds the entities right away, before the finally block
                            // disposes the source table.
                            if(prmDTResultadoDetalles!=null)
                                Pedido.Detalle = prmDTResultadoDetalles.AsEnumerable().Select(dr => new EDetallePedidoAgil(dr)).ToList();
                        }

                        Resultado.Exito = true;
                        Resultado.Info.Estado = EstadoEntidad.Correcto;
                        Resultado.Info.Mensaje = Resultado_Int.ToString();

                        // The id is set before the background log call is queued, so the
                        // serialized line includes it.
                        DetalleNuevo.IdDetallePedido = Resultado_Int;

                        // The log entry is written on a thread-pool task that is not awaited: the
                        // method returns without waiting, and exceptions inside that task never
                        // reach the catch below.
                        Task.Run(() => LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedido.AgregarDetallePedido",
                            "El detalle del pedido: " + DetalleNuevo.IdPedido.ToString() + " se agregó correctamente.\n\n " + JsonConvert.SerializeObject(DetalleNuevo)));
                    }
                    else
                        throw new InvalidDataException("Ocurrió un error al agregar el detalle");
                }
                else
                    throw new InvalidDataException(Mensaje);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Resultado.Exito = false;
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.Agregar");
            }
            finally
            { prmDTResultado.Dispose(); prmDTResultadoDetalles.Dispose(); }

            return Resultado;
        }
        /// <summary>
        /// Updates one line through the lighter path and, like Agregar, copies the refreshed header
        /// and line list from the two ref tables into Pedido. It returns the data layer's boolean.
        /// A null Token, Sesion, DetalleActualizado or Pedido returns false at once without
        /// logging, and any exception is logged and yields false.
        /// </summary>
        public static bool ActualizarAgil(EToken Token, ESesion Sesion,
            EDetallePedidoAgilAgregar DetalleActualizado, EPedidoAgil Pedido)
        {
            if ((Token == null) ||(Sesion == null)|| (DetalleActualizado == null)||Pedido== null)
                return false;

            bool Resultado = false;
            DataTable prmDTResultado = new DataTable();
            DataTable prmDTResultadoDetalles = new DataTable();
            try
            {
                // Warehouse, package, layer and characteristic are not passed. Only quantities,
                // price, discounts (capped at 100), tax flags, fiscal quantity, exchange rates and
                // the client RFC go to the data layer.
                Resultado = DetallePedido.ActualizarDetallePedido(Token.IdLicencia, Token.IdUsuario, DetalleActualizado.IdDetallePedido,
                    DetalleActualizado.IdPedido, DetalleActualizado.IdProducto, DetalleActualizado.Cantidad,
                    DetalleActualizado.PrecioUnitario, DetalleActualizado.PorcDescuento > 100 ? 100 : DetalleActualizado.PorcDescuento,
                    Pedido.PorcDescuentoCliente > 100 ? 100 : Pedido.PorcDescuentoCliente,
                    Pedido.PorcDescuento > 100 ? 100 : Pedido.PorcDescuento, DetalleActualizado.Observaciones,
                     DetalleActualizado.DesglosarImpuestosCliente
                    , DetalleActualizado.DesglosarImpuestosProducto, DetalleActualizado.CantidadFiscalProducto,
                    Pedido.ValorTipoCambio, DetalleActualizado.CantidadBase, DetalleActualizado.ValorTipoCambioPrecioProducto, Pedido.RFCCliente, ref prmDTResultado,ref prmDTResultadoDetalles);

                // The refresh depends only on the header table having rows and not on Resultado,
                // so Pedido can change even when the call returns false.
                if (prmDTResultado.Rows.Count > 0)
                {
                    LNPedido.AsignarDesdeDataTable(Pedido, prmDTResultado.Rows[0]);
                    if (prmDTResultadoDetalles != null)
                        Pedido.Detalle = prmDTResultadoDetalles.AsEnumerable().Select(dr => new EDetallePedidoAgil(dr)).ToList();
                }

                // As in Agregar, the log entry is written on a task that is not awaited, and only
                // when the update reported success.
                if (Resultado)
                    Task.Run(() => LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedido.Actualizar",
                        "El detalle : " + Resultado.ToString() + " , del pedido: " + Pedido.Serie + Pedido.Folio.ToString() + " se modificó correctamente.\n\n" + (DetalleActualizado?.ToString() != null ? JsonConvert.SerializeObject(DetalleActualizado) : "")));

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.Actualizar");
            }
            finally
            {
                prmDTResultado.Dispose();prmDTResultadoDetalles.Dispose();
            }
            prmDTResultado.Dispose();
            prmDTResultadoDetalles.Dispose();
            return Resultado;
        }

        /// <summary>
        /// Rewrites the quantity, price, discount, observations and applied promotions of an
        /// existing line. With RecalcularImpuestos false, the tax inputs (client and product tax
        /// flags, order and client discounts, exchange rates, fiscal quantity and product id) are
        /// sent as false or 0. With it true, they are first read from the stored order, line and
        /// product. A missing row surfaces as an exception from Rows[0], which is logged, and the
        /// method returns false.
        /// </summary>
        public static bool ModificarDetallePedidoPromocion(EToken Token, ESesion Sesion, int idDetallePedido, int idPedido, decimal cantidad, decimal precioUnitario, decimal porcDescuento, string Observaciones, string PromocionesAplicadas = "", bool RecalcularImpuestos = false, decimal CantidadAplicaImpuestos = 0, decimal CantidadBaseAplicaImpuestos = 0, decimal ValorTipoCambioPrecioPrecioProducto = 0)
        {
            bool Resultado = false;
            try
            {
                bool ClienteAplicaIEPS = false;
                bool ProductoAplicaIEPS = false;
                decimal porcDescuentoPedido = 0;
                decimal ValorTipoCambioPedido = 0;
                decimal porcDescuentoCliente = 0;
                decimal cantidadFiscal = 0;
                int IdProducto = 0;

                // The order row is read in both modes because its RFCCliente is always passed to
                // the update.
                DataRow drPedido = LNPedido.ObtenerDTPedido(Token, Sesion, idPedido).Rows[0];

                if (RecalcularImpuestos == true)
                {
                    DataRow drDetallePedido = DetallePedido.ObtenerDetallePedidoPorIdDetalle(Token.IdLicencia, Token.IdUsuario, idDetallePedido).Rows[0];
                    DataRow drProducto = LNProductos.ObtenerDTProducto(Token, Sesion, Convert.ToInt32(drDetallePedido["IdProducto"])).Rows[0];
                    
                    // A positive product-price exchange rate is first saved on the line, and a 0
                    // keeps the stored one, which is read back below. Passing 18.5 stores and uses
                    // 18.5; passing 0 uses whatever rate the line already holds.
                    if(ValorTipoCambioPrecioPrecioProducto > 0)
                        DetallePedido.ActualizarTipoCambioPrecio(Token.IdLicencia, Token.IdUsuario, idDetallePedido, ValorTipoCambioPrecioPrecioProducto);

                    IdProducto = Convert.ToInt32(drDetallePedido["IdProducto"]);
                    ClienteAplicaIEPS = Convert.ToBoolean(drPedido["DesglosarImpuestos"]);
                    ProductoAplicaIEPS = Convert.ToBoolean(drProducto["DesglosarImpuestos"]);
                    porcDescuentoPedido = Convert.ToDecimal(drPedido["PorcDescuento"]);
                    // The client discount comes from the stored line, not from the order row.
                    porcDescuentoCliente = Convert.ToDecimal(drDetallePedido["PorcDescuentoCliente"]);
                    ValorTipoCambioPedido = Convert.ToDecimal(drPedido["ValorTipoCambio"]);
                    ValorTipoCambioPrecioPrecioProducto = ValorTipoCambioPrecioPrecioProducto == 0 ? Convert.ToDecimal(drDetallePedido["ValorTipoCambioPrecio"]) : ValorTipoCambioPrecioPrecioProducto;
                    cantidadFiscal = Convert.ToDecimal(drProducto["CantidadFiscal"]);
                }

                Resultado = DetallePedido.ModificarDetallePedidoPromocion(Token.IdLicencia, Token.IdUsuario, idDetallePedido, idPedido,
                                               cantidad, precioUnitario, porcDescuento, porcDescuentoCliente, Observaciones, porcDescuentoPedido,
                                               ClienteAplicaIEPS, ProductoAplicaIEPS, cantidadFiscal,
                                               ValorTipoCambioPedido, ValorTipoCambioPrecioPrecioProducto, IdProducto, drPedido["RFCCliente"].ToString(), PromocionesAplicadas, RecalcularImpuestos, CantidadAplicaImpuestos, CantidadBaseAplicaImpuestos);

                if (Resultado)
                {
                    // After a successful change, all lines of the order are re-read and the one
                    // with this id is picked, only so it can be serialized into the log entry.
                    EDetallePedido Detalle = new EDetallePedido(ObtenerDTDetallePedido(Token, Sesion, idPedido)?.AsEnumerable()?.FirstOrDefault(D => Convert.ToInt32(D["IdDetallePedido"]) == idDetallePedido));

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedido.ModificarDetallePedido",
                        "El detalle : " + Resultado.ToString() + " , del pedido: " + idPedido.ToString() + " se modificó correctamente.\n\n" + (Detalle != null ? JsonConvert.SerializeObject(Detalle) : ""));
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.ModificarDetallePedido");
            }

            return Resultado;
        }
    
        /// <summary>
        /// Removes one order line through the full path. When dtDetallePaquete has rows, the delete
        /// call runs once per component row, using that component's product, CantidadBase and unit
        /// conversion factor. Otherwise it runs once with the given product and quantity and with
        /// the stored line's units and factor. Resultado holds the value from the last call made.
        /// </summary>
        public static bool EliminarDetallePedido(EToken Token, ESesion Sesion,
            int IdAlmacen, int IdPedido, int IdDetallePedido, int IdProducto, decimal Cantidad, bool EliminarImpuestos,DataTable dtDetallePaquete = null)
        {
            bool Resultado = false;
            try
            {
                // The stored line is found by loading every line of the order and matching
                // IdDetallePedido; FirstOrDefault gives null when none matches.
                EDetallePedido Detalle = ObtenerDetallesPedidoPorIdPedido(Token, Sesion, IdPedido).FirstOrDefault(D => D.IdDetallePedido == IdDetallePedido);

                // When the stored line has no product loaded and no package table was given, the
                // product is loaded by IdProducto so its category type can be sent with the
                // delete.
                if ((Detalle?.Producto?.IdProducto ?? 0) <= 0 && dtDetallePaquete == null)
                    Detalle.Producto = LNProductos.ObtenerProducto(Token, Sesion, IdProducto);

                // The order supplies EsPedido for every delete call below.
                EPedido pedidoActual = LNPedido.ObtenerPedido(Token, Sesion, IdPedido);
                if (dtDetallePaquete != null && dtDetallePaquete.Rows.Count > 0)
                {
                    foreach (DataRow drDetallePaquete in dtDetallePaquete.Rows)
                    {
                        // Each component replaces Detalle, so the log entry after the loop shows
                        // only the last component built.
                        Detalle = new EDetallePedido();
                        Detalle.Producto = LNProductos.ObtenerProducto(Token, Sesion, Convert.ToInt32(drDetallePaquete["IdProducto"]));
                        Detalle.ClaveUnidad = drDetallePaquete["ClaveUnidad"].ToString();
                        Detalle.ClaveUnidadBase = drDetallePaquete["ClaveUnidadBase"].ToString();
                        // The unit key falls back to ClaveUnidadBase when ClaveUnidad is empty:
                        // with ClaveUnidad "" and ClaveUnidadBase "KGM", the factor is requested
                        // from KGM to KGM for the session's company.
                        string claveUnidad = !string.IsNullOrEmpty(drDetallePaquete["ClaveUnidad"].ToString()) ? drDetallePaquete["ClaveUnidad"].ToString() : drDetallePaquete["ClaveUnidadBase"].ToString();
                        decimal factorConversion = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, claveUnidad, drDetallePaquete["ClaveUnidadBase"].ToString(), Sesion.IdEmpresa);
                        Detalle.FactorConversion = factorConversion;
                        Resultado = DetallePedido.EliminarDetallePedido(Token.IdLicencia, Token.IdUsuario,
                            IdAlmacen, IdPedido, IdDetallePedido, Convert.ToInt32(drDetallePaquete["IdProducto"]), Detalle.Producto.Categoria.TipoCategoriaProducto.IdTipoCategoriaProducto,
                            Convert.ToDecimal(drDetallePaquete["CantidadBase"]), Detalle.FactorConversion,
                            Detalle.ClaveUnidad, Detalle.ClaveUnidadBase,
                            pedidoActual.EsPedido, EliminarImpuestos);
                    }
                }
                else
                {
                    // Cantidad comes from the caller, while FactorConversion and both unit keys
                    // come from the stored line found above.
                    Resultado = DetallePedido.EliminarDetallePedido(Token.IdLicencia, Token.IdUsuario,
                            IdAlmacen, IdPedido, IdDetallePedido, IdProducto, Detalle.Producto.Categoria.TipoCategoriaProducto.IdTipoCategoriaProducto,
                            Cantidad, Detalle.FactorConversion,
                            Detalle.ClaveUnidad, Detalle.ClaveUnidadBase,
                            pedidoActual.EsPedido, EliminarImpuestos);
                }


                if (Resultado)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedido.EliminarDetallePedido",
                        "El detalle : " + IdDetallePedido.ToString() + " , del pedido: " + IdPedido.ToString() + " se eliminó correctamente.\n\n" + (Detalle != null ? JsonConvert.SerializeObject(Detalle) : ""));
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.EliminarDetallePedido");
            }

            return Resultado;
        }

        /// <summary>
        /// Lighter delete: the data layer removes the line and returns refreshed header and line
        /// tables through ref parameters, which are copied into Pedido as in Agregar. Warehouse,
        /// order id and EsPedido come from Pedido; defineCamposExtra and dtDetallePaquete are
        /// forwarded unchanged.
        /// </summary>
        public static bool Eliminar(EToken Token, ESesion Sesion,
           EPedidoAgil Pedido, int IdDetallePedido, int IdProducto, decimal Cantidad, bool defineCamposExtra=false, DataTable dtDetallePaquete = null)
        {
            bool Resultado = false;
            DataTable prmDTResultado = new DataTable();
            DataTable prmDTResultadoDetalles = new DataTable();
            try
            {
                if ((Token == null || Sesion == null)||Pedido==null)
                    throw new ArgumentNullException(Token == null ? "Token" : Pedido == null?"Pedido":"Sesión");

                Resultado = DetallePedido.EliminarDetallePedidoAgil(Token.IdLicencia, Token.IdUsuario,
                            Pedido.IdAlmacen, Pedido.IdPedido, IdDetallePedido,
                            IdProducto, Cantidad, ref prmDTResultado,ref prmDTResultadoDetalles, Pedido.EsPedido,
                            null, null, defineCamposExtra, dtDetallePaquete);

                if(Resultado)
                {
                    // Pedido is refreshed only when the delete succeeded and a header row came
                    // back.
                    if (prmDTResultado.Rows.Count > 0)
                    {
                        LNPedido.AsignarDesdeDataTable(Pedido, prmDTResultado.Rows[0]);
                        if(prmDTResultadoDetalles!=null) Pedido.Detalle = prmDTResultadoDetalles.AsEnumerable().Select(dr => new EDetallePedidoAgil(dr)).ToList();
                    }

                    // Logged on a task that is not awaited; the JSON is whatever the refreshed
                    // Pedido.Detalle holds for the removed id, or an empty string when that list
                    // is empty.
                    Task.Run(() => LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedido.EliminarDetallePedido",
                        "El detalle : " + IdDetallePedido.ToString() + " , del pedido: " + Pedido.IdPedido.ToString() + " se eliminó correctamente.\n\n" + (Pedido?.Detalle?.Count>0? JsonConvert.SerializeObject(Pedido.Detalle.FirstOrDefault(D => D.IdDetallePedido == IdDetallePedido)):"")));
                }
               
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.EliminarDetallePedido");
            }
            finally
            { prmDTResultado.Dispose(); prmDTResultadoDetalles.Dispose(); }
            return Resultado;
        }

        /// <summary>
        /// Stores the IdDetalleDocumentoCONTPAQ link for one line and logs it on success. It
        /// returns false on a missing token or session, or on any failure.
        /// </summary>
        public static bool ActualizarIdDetalleDocumentoCONTPAQ(EToken Token, ESesion Sesion, int IdDetallePedido, int IdDetalleDocumentoCONTPAQ)
        {
            bool Resultado = false;
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Resultado = DetallePedido.ActualizarIdDetalleDocumentoCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdDetallePedido, IdDetalleDocumentoCONTPAQ);

                if (Resultado)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedido.ActualizarIdDetalleDocumentoCONTPAQ",
                        "El detalle : " + IdDetallePedido.ToString() + " se ligó al IdDetalleDocumento de Comercial: " + IdDetalleDocumentoCONTPAQ.ToString() + " correctamente.\n\n");
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.ActualizarIdDetalleDocumentoCONTPAQ");
            }
            return Resultado;
        }

        /// <summary>
        /// Stores which line this one originated from; only errors are logged, with no operation
        /// entry on success.
        /// </summary>
        public static bool ActualizarDetallePedidoOrigen(EToken Token, ESesion Sesion, int IdDetallePedido, int IdDetallePedidoOrigen)
        {
            bool Resultado = false;
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Resultado = DetallePedido.ActualizarDetallePedidoOrigen(Token.IdLicencia, Token.IdUsuario, IdDetallePedido, IdDetallePedidoOrigen);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.ActualizarDetallePedidoOrigen");
            }
            return Resultado;
        }

        /// <summary>
        /// Returns 0 when the token or session is missing or the query fails, so a failure can't be
        /// told apart from a stored 0.
        /// </summary>
        public static int ObtenerIdDetalleOrigenCONTPAQ(EToken Token, ESesion Sesion, int IdDetallePedido)
        {
            int Resultado = 0;
            try
            {
                if ((Token == null) || (Sesion == null))
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Resultado = DetallePedido.ObtenerIdDetalleOrigenCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdDetallePedido);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.ObtenerIdDetalleOrigenCONTPAQ");
            }
            return Resultado;
        }
        /// <summary>
        /// Treats a line as promotional when it has any observations text, belongs to a package
        /// (IdPaquete greater than 0) or has a unit price different from the client's price for the
        /// product. For example, a client price of 100 and a line price of 90 gives true. Only
        /// ArgumentNullException is caught, so errors from loading the order or the price propagate
        /// to the caller.
        /// </summary>
        public static bool ValidarDetalleConPromocion(EToken Token, ESesion Sesion, EDetallePedido detallePedido)
        {
            bool Resultado = false;
            try
            {
                if (Token == null || detallePedido == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "detallePedido");

                EPedido pedidoActual = LNPedido.ObtenerPedido(Token, Sesion, detallePedido.IdPedido);
                // The comparison uses decimal equality, which ignores scale, so a line price of
                // 100.00 matches a client price of 100.
                decimal precioProducto = LNProductos.ObtenerPrecioProductoPorCliente(Token, Sesion, detallePedido.Producto.IdProducto, pedidoActual.Cliente.IdCliente);
                if (!string.IsNullOrEmpty(detallePedido.Observaciones) || detallePedido.IdPaquete > 0 || detallePedido.PrecioUnitario != precioProducto)
                {
                    Resultado = true; //Significa que si tiene promoción
                }
            }
            catch (ArgumentNullException)
            { }
            return Resultado;
        }

        /// <summary>
        /// Requires only Token, and Sesion may be null. A null Token returns 0, and any other
        /// exception propagates because no general handler exists here.
        /// </summary>
        public static int ObtenertTotalDetallesPedido(EToken Token, ESesion Sesion, int idPedido)
        {
            int Resultado = 0;
            try
            {
                if (Token == null)
                    throw new ArgumentNullException("Token");
                Resultado = DetallePedido.ObtenertTotalDetallesPedido(Token.IdLicencia, Token.IdUsuario, idPedido);
            }
            catch (ArgumentNullException)
            { }
            return Resultado;
        }

        /// <summary>
        /// Same rules as the count above: only Token is required, a null Token returns an empty
        /// table, and other exceptions propagate.
        /// </summary>
        public static DataTable ObtenerDesgloseCantidadProductos(EToken Token, ESesion Sesion, int idPedido)
        {
            DataTable Resultado = new DataTable();
            try
            {
                if (Token == null)
                    throw new ArgumentNullException("Token");
                Resultado = DetallePedido.ObtenerDesgloseCantidadProductos(Token.IdLicencia, Token.IdUsuario, idPedido);
            }
            catch (ArgumentNullException)
            { }
            return Resultado;
        }

        /// <summary>
        /// Maps print-ready rows into EDetallePedidoImprimir. There is no separate
        /// ArgumentNullException handler here, so a null Token is caught by the general handler,
        /// logged and answered with an empty list.
        /// </summary>
        public static List<EDetallePedidoImprimir> ObtenerDetallePedidoParaImprimir(EToken Token, ESesion Sesion, int IdPedido)
        {
            List<EDetallePedidoImprimir> Resultado = new List<EDetallePedidoImprimir>();
            try
            {
                if (Token == null)
                    throw new ArgumentNullException("Token");

                DataTable dtResultado = DetallePedido.ObtenerDetallePedidoParaImprimir(Token.IdLicencia, Token.IdUsuario, IdPedido);
                if ((dtResultado != null) && (dtResultado.Rows.Count > 0))
                {
                    foreach (DataRow dr in dtResultado.Rows)
                        Resultado.Add(new EDetallePedidoImprimir(dr));
                }

            }
            catch (Exception ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.ObtenerDetallePedidoParaImprimir");
            }
            return Resultado;
        }

        /// <summary>
        /// Records inventory movements for one package component of an existing line. It requires
        /// order, warehouse, product and a non-zero base quantity. It looks up the order, the
        /// stored line and the product, then calls the data layer with the line's unit keys and
        /// conversion factor and the product's category type. Info.Mensaje is "Éxito" on success or
        /// the accumulated error text otherwise.
        /// </summary>
        public static EResultado AgregarMovtosDetallesPaquetesDesconectado(EToken Token, ESesion Sesion, int idPedido, int idDetallePedido, int IdProductoCapa, int IdProductoCaracteristica, int idAlmacen, int idProducto, decimal CantidadBase)
        {

            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = "";

            string msj = "";

            try
            {
                // Only Token is checked; a null Token returns the default result with no log
                // entry.
                if (Token == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "AgregarMovtosDetallesPaquetesDesconectado");

                if (idPedido == 0)
                    msj += "El campo Pedido es obligatorio\n";
                if (idAlmacen == 0)
                    msj += "El campo Almacen es obligatorio\n";
                if (idProducto == 0)
                    msj += "El campo Producto es obligatorio\n";
                if (CantidadBase == 0)
                    msj += "El campo Cantidad es obligatorio\n";

                if (string.IsNullOrWhiteSpace(msj))
                {
                    //Obtenemos los datos.
                    EPedido PedidoActual = LNPedido.ObtenerPedido(Token, Sesion, idPedido);
                    EDetallePedido Detalle = ObtenerDetallePedidoPorIdDetalle(Token, Sesion, idDetallePedido);
                    // ObtenerDetallePedidoPorIdDetalle returns an empty entity instead of null on
                    // a miss, so a non-positive id is turned into null here for the checks below.
                    if (Detalle != null && Detalle.IdDetallePedido <= 0)
                        Detalle = null;
                    EProducto Producto = LNProductos.ObtenerProducto(Token, Sesion, idProducto);

                    //Guardamos los cambios del detalle del pedido.
                    bool _Cambiado = false;
                    // Movements are recorded only when both the order and the line exist. A
                    // missing order is reported before a missing line, so only one of those two
                    // messages appears.
                    if (PedidoActual != null && Detalle != null)
                    {
                        _Cambiado = DetallePedido.AgregarMovtosDetallesPaquetesDesconectado(Token.IdLicencia, Token.IdUsuario,
                            idPedido, idAlmacen, idProducto, IdProductoCapa, IdProductoCaracteristica, CantidadBase,
                            Detalle.FactorConversion, Detalle.ClaveUnidad, Detalle.ClaveUnidadBase, idDetallePedido, Producto.Categoria.TipoCategoriaProducto.IdTipoCategoriaProducto);

                        if(!_Cambiado)
                            msj += "Ocurrió un error al agregar el movimiento";
                    }
                    else if (PedidoActual == null)
                        msj += "Error al obtener el pedido";
                    else if (Detalle == null)
                        msj += "Error al obtener el detalle del pedido";



                    // Success depends only on the data layer's boolean, and the log entry records
                    // the order id but not the line id.
                    if (_Cambiado == true)
                    {
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedido.AgregarMovtosDetallesPaquetesDesconectado", "El movimiento detalle del pedido: " + idPedido.ToString() + " se agregó correctamente.");

                        Resultado.Exito = true;
                        Resultado.Info.Estado = EstadoEntidad.Correcto;
                        Resultado.Info.Mensaje = "Éxito";
                    }
                    else
                    { 
                        Resultado.Exito = false;
                        Resultado.Info.Estado = EstadoEntidad.Error;
                        Resultado.Info.Mensaje = msj;
                        LNBitacoras.RegistrarError(Token, Sesion, new InvalidDataException(msj), "LNDetallePedido.AgregarMovtosDetallesPaquetesDesconectado");
                    }
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Estado = EstadoEntidad.Error;
                    Resultado.Info.Mensaje = msj;

                    LNBitacoras.RegistrarError(Token, Sesion, new InvalidDataException(msj), "LNDetallePedido.AgregarMovtosDetallesPaquetesDesconectado");
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Resultado.Exito = false;
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedido.cs");
            }

            return Resultado;
        }
    }
}
