using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Interfaces;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Stateless static holder: no fields are shown, so every method depends only on its arguments
    /// and on the data layer it calls, and concurrent calls share nothing through this class.
    /// </summary>
    public static class LNPedido
    {
        /// <summary>
        /// Metodo para obtener los datos de un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <returns></returns> 
        public static EPedido ObtenerPedido(EToken Token, ESesion Sesion, int idPedido)
        {
            // Starts as an empty EPedido so that every failure path returns a non-null object: a
            // null token or session, a query with no rows, or an exception in the data layer.
            // Clonar and ReimprimirTicket detect a missing document by testing IdPedido against
            // zero, not by testing for null, and depend on this default.
            var pedido = new EPedido();

            try
            {
                // The exception names the token when it is null and otherwise uses the session
                // text. It is caught by the empty handler just below, so it only jumps to the
                // return of the empty entity without writing anything to the error log.
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dtPedido = Pedidos.ObtenerPedido(Token.IdLicencia, Token.IdUsuario, idPedido);
                // Only the first row is mapped. Any further rows returned by the data layer are
                // ignored, and a null or empty table leaves the empty entity created above in
                // place.
                if (dtPedido != null && dtPedido.Rows.Count > 0)
                {
                    var row = dtPedido.Rows[0];
                    pedido = new EPedido(row);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. The caller still receives an EPedido and
                // can tell that the lookup failed only because IdPedido is zero.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerPedido");
            }

            return pedido;
        }
        /// <summary>
        /// Metodo para obtener un pedido en formato DataTable
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        public static DataTable ObtenerDTPedido(EToken Token, ESesion Sesion, int idPedido)
        {
            // Runs the same data-layer query as ObtenerPedido but returns the table as it comes
            // back, with every row and column, instead of mapping the first row. A missing token
            // or session, or an exception, leaves the empty column-less table created here, unless
            // the data layer itself handed back null.
            var dtPedido = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                dtPedido = Pedidos.ObtenerPedido(Token.IdLicencia, Token.IdUsuario, idPedido);

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // The error log entry uses the ObtenerPedido label, so failures of this method and
                // of ObtenerPedido are recorded under one name.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerPedido");
            }

            return dtPedido;
        }

        /// <summary>
        /// Metodo para obtener los pedidos y pagos de un corte de caja
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="FechaAlta"></param>
        /// <param name="IdCaja"></param>
        /// <returns></returns>
        public static DataTable ObtenerPedidosConPagosParaCorteCaja(EToken Token, ESesion Sesion, DateTime FechaAlta, int IdCaja, bool IncluirVentasCredito)
        {
            // Pass-through for the till cut report. FechaAlta, IdCaja and IncluirVentasCredito
            // reach the data layer unchanged, and how the date is matched and how credit sales are
            // included or left out is decided there, not in this method.
            var dtPedidos = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                dtPedidos = Pedidos.ObtenerPedidosConPagosParaCorteCaja(Token.IdLicencia, Token.IdUsuario, FechaAlta, IdCaja, IncluirVentasCredito);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerPedidosConPagosParaCorteCaja");
            }

            return dtPedidos;
        }

        /// <summary>
        /// Metodo para obtener los pedidos para reimpresion
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdCaja"></param>
        /// <param name="Serie"></param>
        /// <param name="Folio"></param>
        /// <param name="fechaIni"></param>
        /// <param name="fechaFin"></param>
        /// <returns></returns>
        public static DataTable ObtenerPedidosParaReimpresion(EToken Token, ESesion Sesion, int IdCaja, string Serie, int? Folio, DateTime fechaIni, DateTime fechaFin)
        {
            // Serie and Folio go to the data layer as given. Folio is nullable, so a caller can
            // search by date range and till without a folio, and the null is passed through for
            // the data layer to interpret.
            var dtPedidos = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                dtPedidos = Pedidos.ObtenerPedidosParaReimpresion(Token.IdLicencia, Token.IdUsuario, IdCaja, Serie, Folio, fechaIni, fechaFin);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerPedidosParaReimpresion");
            }

            return dtPedidos;
        }

        /// <summary>
        /// Metodo para obtener las formas de pago de un pedido con el tipo de cambio
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdsPedidos"></param>
        /// <returns></returns>
        public static DataTable ObtenerFormasPagoConTipoCambioPorPedido(EToken Token, ESesion Sesion, List<int> IdsPedidos)
        {
            // The id list is forwarded without checks here: a null or empty list reaches the data
            // layer as is, and whatever table it returns is handed back unchanged. The error log
            // label reads ObtenerFormasPagoPorPedido.
            var dt = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                dt = Pedidos.ObtenerFormasPagoConTipoCambioPorPedido(Token.IdLicencia, Token.IdUsuario, IdsPedidos);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerFormasPagoPorPedido");
            }

            return dt;
        }

        /// <summary>
        /// Metodo para obtener el saldo de un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        public static decimal SaldoPedido(EToken Token, ESesion Sesion, int idPedido)
        {
            // Zero is the starting value and also what a missing token or session and any
            // exception return, so a failed read cannot be told apart from a settled order.
            decimal saldo = 0;

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                // The balance is computed in the data layer with exchange rates applied to each
                // payment. This method only adjusts the sign of the result.
                saldo = Pedidos.SaldoPedidoPorTipoCambio(Token.IdLicencia, Token.IdUsuario, idPedido);
                // Negative balances are clamped, so a computed -12.50 is reported as 0 and callers
                // never see a negative saldo.
                if (saldo < 0) saldo = 0;

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.SaldoPedido");
            }

            return saldo;
        }

        /// <summary>
        /// Metodo para cancelar un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        public static bool CancelarPedido(EToken Token, ESesion Sesion, int idPedido)
        {
            // Cancels by id alone. The operation log entry is written synchronously and only when
            // the data layer reports success, so a false return leaves neither an operation entry
            // nor an error entry behind.
            var result = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                result = Pedidos.CancelarPedido(Token.IdLicencia, Token.IdUsuario, idPedido);
                if (result)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.CancelarPedido", "El pedido: " + idPedido + " se cancel+o correctamente por el usuario: " + Token.IdUsuario);

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.CancelarPedido");
            }

            return result;
        }


        /// <summary>
        /// Overload that works on an EPedidoAgil. After a successful cancel the data layer returns
        /// the updated header and detail as tables, and they are copied into the same instance the
        /// caller passed in. The caller therefore sees the new status and lines without running a
        /// second query.
        /// </summary>
        public static bool CancelarPedido(EToken Token, ESesion Sesion, EPedidoAgil Pedido)
        {
            var result = false;
            DataTable dtPedido = new DataTable();
            DataTable dtDetallePedido = new DataTable();

            try
            {
                // Pedido is part of the null check, but when only Pedido is null the exception
                // name still falls back to the session text. The exception is swallowed in every
                // case and false is returned.
                if (Token == null || Sesion == null || Pedido == null)

                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");


                // Both out parameters replace the empty tables created above. The finally block
                // disposes whatever these variables hold when the method leaves.
                result = Pedidos.CancelarPedidoAgil(Token.IdLicencia, Token.IdUsuario, Pedido.IdPedido, out dtPedido, out dtDetallePedido);
                if (result)
                {
                    // When no header row comes back, the passed instance keeps its old values, yet
                    // the method still returns true and writes the log entry.
                    if (dtPedido.Rows.Count > 0)
                    {
                        Pedido.AsignarDesdeDataTable(dtPedido.Rows[0]);
                        // The detail list is replaced as a whole, not merged: each returned row
                        // becomes a new EDetallePedidoAgil, and lines the caller held before are
                        // dropped.
                        if (dtDetallePedido != null)
                            Pedido.Detalle = dtDetallePedido.AsEnumerable().Select(dr => new EDetallePedidoAgil(dr)).ToList();
                    }

                    // The log call runs on a thread-pool task whose result is discarded, so a slow
                    // or failing log write does not change the return value. The message reads
                    // Serie and Folio after the refresh above.
                    _ = Task.Run(() => LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.CancelarPedido", "El pedido: " + Pedido.Serie + Pedido.Folio + " se cancel+o correctamente por el usuario: " + Token.IdUsuario));
                }

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.CancelarPedido");
            }
            finally
            {
                // Runs on every path, including failures. By this point the values have already
                // been copied into Pedido and its detail entities.
                dtPedido?.Dispose();
                dtDetallePedido?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Metodo para eliminar los movimientos de capas y caracteristicas de un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        public static bool EliminarMovimientosCapasyCaracteriticasPorIdPedido(EToken Token, ESesion Sesion, int idPedido)
        {
            // Removes the layer (capas) and characteristic movements that reference this order as
            // a sale document. The sale document type id is looked up each time by its description
            // "VENTA" rather than being stored.
            var result = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //se busca en la capa de datos el id del tipo de documento venta
                var dtTipoDocumento = TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(Token.IdLicencia, Token.IdUsuario, "VENTA");
                // When no document type has that description, the id falls back to 0, and both
                // lookups below run with that 0.
                var idTipoDocumento = dtTipoDocumento.Rows.Count > 0 ? Convert.ToInt32(dtTipoDocumento.Rows[0]["IdTipoDocumento"]) : 0;

                // Both tables are fetched before any deletion, so the loops below work on the rows
                // as they existed at this moment.
                var dtMovCapas = MovtosProductosCapas.ObtenerMovtosProductosCapasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, idTipoDocumento, idPedido);
                var dtMovCaracteristicas = MovtosProductosCaracteristicas.ObtenerMovtosProductosCaracteristicasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, idTipoDocumento, idPedido);

                if (dtMovCapas.Rows.Count > 0)
                {
                    // Each row is deleted with its own data-layer call and there is no transaction
                    // in this method. An exception partway through leaves the earlier deletions in
                    // place, logs the error and returns false.
                    foreach (DataRow dataRow in dtMovCapas.Rows)
                        MovtosProductosCapas.EliminarMovtoProductoCapa(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dataRow["IdMovtoProductoCapa"]));
                }


                if (dtMovCaracteristicas.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dtMovCaracteristicas.Rows)
                        MovtosProductosCaracteristicas.EliminarMovtoProductoCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dataRow["IdMovtoProductoCaracteristica"]));
                }


                // Reached only when both lookups and every delete call finished without throwing.
                // A document with no layer or characteristic rows also gives true.
                result = true;

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.EliminarMovimientosCapasyCaracteriticasPorIdPedido");
            }

            return result;
        }

        /// <summary>
        /// Metodo para actualizar el estatus de un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <param name="Estatus"></param>
        /// <returns></returns>
        public static bool ActualizarEstatusPedido(EToken Token, ESesion Sesion, int idPedido, string Estatus)
        {
            // Estatus is passed to the data layer as text without checks. Which values it accepts
            // is decided there, and the log message embeds the text exactly as it arrived.
            var result = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                result = Pedidos.ActualizarEstatusPedido(Token.IdLicencia, Token.IdUsuario, idPedido, Estatus);
                if (result)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.ActualizarEstatusPedido", "se actualizo el estatus del pedido: " + idPedido + " a : " + Estatus);

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarEstatusPedido");
            }

            return result;
        }

        /// <summary>
        /// Metodo para actualizar el porc descuento de un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <param name="PorcDescuento"></param>
        /// <returns></returns>
        public static bool ActualizarPorcDescuento(EToken Token, ESesion Sesion, int idPedido, decimal PorcDescuento)
        {
            // Loads the whole order first because the discount update needs EsPedido, whether the
            // client breaks out taxes, and the client's RFC. These values come from the stored
            // order, not from the caller.
            var result = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var pedido = ObtenerPedido(Token, Sesion, idPedido);
                // The second out table is discarded with a discard variable. The first one,
                // dtVenta, is disposed below once the update and its log entry are done.
                result = Pedidos.ActualizarPorcDescuentoAgil(Token.IdLicencia, Token.IdUsuario, idPedido, pedido.EsPedido, PorcDescuento, pedido.Cliente.DesglosarImpuestos, pedido.Cliente.RFC, out var dtVenta, out var _);
                if (result)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.ActualizarPorcDescuento", "se actualizo el descuento del pedido: " + idPedido + " a : " + PorcDescuento);

                dtVenta.Dispose();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarPorcDescuento");
            }

            return result;
        }

        /// <summary>
        /// Metodo para actualizar el porc descuento de un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="Pedido"></param>
        /// <param name="PorcDescuento"></param>
        /// <returns></returns>
        public static bool ActualizarPorcDescuento(EToken Token, ESesion Sesion, EPedidoAgil Pedido, decimal PorcDescuento)
        {
            // Variant that takes the tax flag and RFC already carried by the EPedidoAgil, so it
            // skips the order lookup that the int overload needs. It also refreshes that instance
            // from the tables the update returns.
            var result = false;
            var dtPedido = new DataTable();
            var dtPedidoDetalle = new DataTable();

            try
            {

                // Here the exception name tells a missing Pedido ("Venta") apart from a missing
                // session. The name is never surfaced, because the exception is swallowed and
                // false is returned.
                if (Token == null || Sesion == null || Pedido == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Pedido == null ? "Venta" : "Sesión");

                result = Pedidos.ActualizarPorcDescuentoAgil(Token.IdLicencia, Token.IdUsuario, Pedido.IdPedido, Pedido.EsPedido, PorcDescuento, Pedido.DesglosarImpuestosCliente, Pedido.RFCCliente, out dtPedido, out dtPedidoDetalle);
                if (result)
                {
                    if (dtPedido.Rows.Count > 0)
                    {
                        // AsignarDesdeDataTable rounds the returned total, taxes, discount amount
                        // and subtotal to the company's number of decimals, so the caller sees the
                        // rounded figures.
                        Pedido.AsignarDesdeDataTable(dtPedido.Rows[0]);
                        if (dtPedidoDetalle != null)
                            Pedido.Detalle = dtPedidoDetalle.AsEnumerable().Select(dr => new EDetallePedidoAgil(dr)).ToList();
                    }

                    // Logged on a background task whose result is discarded. The message uses the
                    // percentage that was requested, not a value read back from the data layer.
                    _ = Task.Run(() => LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.ActualizarPorcDescuento", "se actualizo el descuento del pedido: " + Pedido.IdPedido + " a : " + PorcDescuento));
                }

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarPorcDescuento");
            }
            finally
            {
                dtPedido?.Dispose();
                dtPedidoDetalle?.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Metodo para actualizar las observaciones de un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <param name="Observaciones"></param>
        /// <returns></returns>
        public static bool ActualizarObservaciones(EToken Token, ESesion Sesion, int idPedido, string Observaciones)
        {
            // Observations are stored exactly as given, null or empty included. On success the
            // whole text is copied into the operation log message.
            var result = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                result = Pedidos.ActualizarObservaciones(Token.IdLicencia, Token.IdUsuario, idPedido, Observaciones);
                if (result)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.ActualizarObservaciones", "se actualizaron las observaciones del pedido: " + idPedido + " a : " + Observaciones);

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarObservaciones");
            }

            return result;
        }

        /// <summary>
        /// Metodo para verificar si el pedido y sus detalles se estan enviando
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        public static bool EnviandoPedido(EToken Token, ESesion Sesion, int idPedido)
        {
            // Combines two reads: the order header and its detail lines. A missing order yields
            // the empty EPedido from ObtenerPedido, and its default Enviando value then decides
            // the header part of the test.
            var result = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var pedido = ObtenerPedido(Token, Sesion, idPedido);
                // LNDetallePedido handles its own errors. Its result is treated here as a sequence
                // of lines that each carry an Enviando flag.
                var detallesPedido = LNDetallePedido.ObtenerDetallesPedidoPorIdPedido(Token, Sesion, idPedido);


                // Any() stops at the first line being sent. With no detail lines, only the header
                // flag decides the result.
                if (pedido.Enviando || detallesPedido.AsEnumerable().Where(d => d.Enviando).Any())
                    result = true;


            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.EnviandoPedido");
            }

            return result;
        }


        /// <summary>
        /// Returns the stored observations text. A missing token or session, or a failed read,
        /// leaves the empty string, while a null coming from the data layer is passed through as
        /// null.
        /// </summary>
        public static string ObtenerObservaciones(EToken Token, ESesion Sesion, int idPedido)
        {
            var observaciones = "";

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                observaciones = Pedidos.ObtenerObservaciones(Token.IdLicencia, Token.IdUsuario, idPedido);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerObservaciones");
            }

            return observaciones;
        }


        /// <summary>
        /// Zero serves both as "no till" and as the failure value, so callers should treat 0 as the
        /// absence of a till.
        /// </summary>
        public static int ObtenerIdCaja(EToken Token, ESesion Sesion, int idPedido)
        {
            var idCaja = 0;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                idCaja = Pedidos.ObtenerIdCaja(Token.IdLicencia, Token.IdUsuario, idPedido);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerIdCaja");
            }

            return idCaja;
        }

        /// <summary>
        /// The data layer stamps the print time and returns it. DateTime.MinValue marks failure,
        /// both for a failed update and for a missing token or session, and no operation log entry
        /// is written in that case.
        /// </summary>
        public static DateTime ActualizarFechaHoraImpresion(EToken Token, ESesion Sesion, int idPedido)
        {
            DateTime fechaHoraImp = DateTime.MinValue;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                fechaHoraImp = Pedidos.ActualizarFechaHoraImpresion(Token.IdLicencia, Token.IdUsuario, idPedido);
                // ToLongDateString drops the time of day, so the log records only the date part of
                // the print stamp.
                if (fechaHoraImp != DateTime.MinValue)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.ActualizarFechaHoraImpresion", "se actualizo la fecha hora de impresion del ticket del pedido: " + idPedido + " a : " + fechaHoraImp.ToLongDateString());
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarFechaHoraImpresion");
            }

            return fechaHoraImp;
        }

        /// <summary>
        /// Reassigns the till that received the payment for an order. The argument order is till
        /// first, then order, the reverse of most methods in this class.
        /// </summary>
        public static bool ActualizarCajaPago(EToken Token, ESesion Sesion, int IdCajaPago, int IdPedido)
        {
            var result = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                result = Pedidos.ActualizarCajaPago(Token.IdLicencia, Token.IdUsuario, IdCajaPago, IdPedido);
                if (result)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.ActualizarCajaPago", "se actualizo la caja de pago del pedido: " + IdPedido + " a : " + IdCajaPago);

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarCajaPago");
            }

            return result;
        }

        /// <summary>
        /// Copies a document into a new one, as an order or as a sale. The steps are: load the
        /// source, fill a missing warehouse, till and reference from it, obtain series and folio
        /// from the till, refuse a second sale from an order with layered products, check stock per
        /// line, then clone, leaving out lines without stock. On success Info.Mensaje carries the
        /// new id as text.
        /// </summary>
        public static EResultado Clonar(EToken Token, ESesion Sesion, int IdDocumento, int IdAlmacen, int IdCaja, string Referencia, bool ClonarComoPedido)
        {
            var result = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                // Exito starts true, so a source id that does not exist ends with success and an
                // untouched message, and no clone is attempted.
                var pedidoOrigen = ObtenerPedido(Token, Sesion, IdDocumento);
                result.Exito = true;
                if (pedidoOrigen.IdPedido > 0)
                {
                    // Zero or blank means the caller did not choose a value, and the source's
                    // warehouse, till and reference are reused. For example, IdAlmacen 0 with a
                    // source stored in warehouse 4 clones into warehouse 4.
                    if (IdAlmacen == 0)
                        IdAlmacen = pedidoOrigen.Almacen.IdAlmacen;

                    if (IdCaja == 0)
                        IdCaja = pedidoOrigen.Caja.IdCaja;

                    if (string.IsNullOrWhiteSpace(Referencia))
                        Referencia = pedidoOrigen.Referencia;

                    // The till row is read by column name below. An empty table makes those
                    // Rows[0] reads throw, and the outer catch turns that into the generic clone
                    // error.
                    var dtCaja = LNCaja.ObtenerDTCaja(Token, Sesion, IdCaja);

                    // The company comes from the source's warehouse even when IdAlmacen was
                    // overridden above. It is passed to each per-line stock check.
                    var empresaAlmacen = LNEmpresa.ObtenerEmpresa(Token, Sesion, pedidoOrigen.Almacen.Empresa.IdEmpresa);

                    string serieFolio = "", seriePedido = "";
                    int folioCaja = 0, folioPedido = 0;


                    // Converts the target warehouse into the external inventory warehouse id that
                    // the per-line stock check needs.
                    var idAlmacenAdminPAQ = LNAlmacen.ObtenerIdAlmacenAdminPAQ(Token, Sesion, IdAlmacen);


                    //Si se Clonará como un pedido, se hace una serie pendiente aparente de la caja como Serie y Folio y se le asigna al Pedido
                    if (ClonarComoPedido)
                    {
                        // In this branch both pairs of variables get the same value. The clone
                        // therefore carries the till's order series and the newly obtained order
                        // folio both as its series and folio and as its order series and folio.
                        seriePedido = serieFolio = dtCaja.Rows[0]["SeriePedido"].ToString();

                        // The folio is requested with the till's order concept id before the stock
                        // check and before the insert further down.
                        folioPedido = folioCaja = LNCaja.ObtenerNuevoFolioCajaPedidoParaCONTPAQi(Token, Sesion, IdCaja, serieFolio, Convert.ToInt32(dtCaja.Rows[0]["IdConceptoDoctoPedidoCONTPAQ"]));
                    }
                    else //Si se clona como una venta, segun al forma de pago se maneja el folio y la serie
                    {
                        // When the till does not use series and folio, serieFolio stays empty and
                        // folioCaja stays 0, and the data layer receives those values.
                        bool usaSerieFolio = Convert.ToBoolean(dtCaja.Rows[0]["UsaSerieFolio"]);
                        if (usaSerieFolio)
                        {
                            // The flag is true only when the till links series to payment modality
                            // and the source is on credit. It selects which of the till's series
                            // and folio LNCaja returns for the two calls below.
                            bool esVentaContado = Convert.ToBoolean(dtCaja.Rows[0]["AsociarModalidadPago"]) && pedidoOrigen.ModalidadPago == ModalidadPago.CREDITO;
                            serieFolio = LNCaja.ObtenerSerieCaja(Token, Sesion, Convert.ToInt32(dtCaja.Rows[0]["IdCaja"]), esVentaContado);
                            folioCaja = LNCaja.ObtenerFolioCaja(Token, Sesion, Convert.ToInt32(dtCaja.Rows[0]["IdCaja"]), serieFolio, esVentaContado);

                            // A source that was an order passes its own order series and folio on
                            // to the new sale, so the sale keeps the order's numbering alongside
                            // its own.
                            if (pedidoOrigen.EsPedido)
                            {
                                seriePedido = pedidoOrigen.SeriePedido;
                                folioPedido = pedidoOrigen.FolioPedido;
                            }
                        }
                    }



                    // Detail lines are read for the source document. The stock loop below walks
                    // them in the order returned.
                    var detalles = LNDetallePedido.Obtener(Token, Sesion, IdDocumento);
                    var strDetallesSinExistencia = "";
                    var lstDetallesSinExistencia = new List<string>();

                    // Only an order being turned into a sale goes through this check. Cloning an
                    // order as an order, or cloning a sale, skips it.
                    if (pedidoOrigen.EsPedido && !ClonarComoPedido)
                    {
                        // Counts the source's lines whose movements use layers (capas).
                        var countProductosConCapas = Pedidos.ObtenerCountMovimientoConCapas(Token.IdLicencia, Token.IdUsuario, IdDocumento);

                        // Ventas holds the sales already made from this order. Layered lines
                        // together with a non-empty Ventas stop the method with Exito false and
                        // the Spanish message, before any clone is made.
                        if (countProductosConCapas > 0 && !string.IsNullOrWhiteSpace(pedidoOrigen.Ventas))
                        {
                            result.Exito = false;
                            result.Info.Mensaje = "Los pedidos con productos con capas, solo se pueden convertir a venta una vez.";
                            return result;
                        }

                    }


                    // Each line is checked inside its own try/catch, so one failing line does not
                    // abort the loop. The exception thrown below only serves to log the stock
                    // message for that line.
                    detalles.ForEach(detalleOrigen =>
                    {
                        try
                        {
                            // campos is false in every iteration, so the stock check is always
                            // told that the package defines no extra fields.
                            var campos = false;

                            // The check runs against the target warehouse with the line's
                            // CantidadBase, together with both the local and the external product
                            // and warehouse ids.
                            var prodValidar = new EProductoValidarExistencia
                            {
                                IdProducto = detalleOrigen.IdProducto,
                                IdProductoCONTPAQi = detalleOrigen.IdProductoCONTPAQi,
                                IdAlmacen = IdAlmacen,
                                IdAlmacenAdminPAQ = idAlmacenAdminPAQ,
                                IdTipoCategoriaProd = detalleOrigen.IdTipoCategoriaProducto,
                                CodigoProducto = detalleOrigen.CodigoProducto,
                                NumeroProducto = detalleOrigen.NumeroProducto,
                                PaqueteDefineCamposExtras = campos,
                                Producto = detalleOrigen.Producto,
                                CantidadMovimiento = detalleOrigen.CantidadBase
                            };

                            var existenciaValidarResult = LNProductos.ExistenciasDisponibles(Token, Sesion, empresaAlmacen, prodValidar);
                            // Only category 1 lines being cloned as a sale are excluded when stock
                            // is short. Lines of other categories, and every line when cloning as
                            // an order, are carried over whatever the check says.
                            if (detalleOrigen.IdTipoCategoriaProducto == 1 && !ClonarComoPedido && !existenciaValidarResult.Exito)
                            {
                                // The line id is recorded before the throw, so the exclusion list
                                // grows even though the exception is caught right after.
                                lstDetallesSinExistencia.Add(detalleOrigen.IdDetallePedido.ToString());
                                // The strong tags are removed from the stock message, so the error
                                // log stores plain text.
                                throw new Exception("Clonar: " + existenciaValidarResult?.Info?.Mensaje?.ToString().Replace("<strong>", "").Replace("</strong>", ""));
                            }
                        }
                        catch (Exception ex)
                        {
                            LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.cs.Clonar");
                        }
                    });

                    strDetallesSinExistencia = string.Join(",", lstDetallesSinExistencia);



                    // The data layer returns the new document's id, and the excluded line ids,
                    // series, folios, warehouse, till and reference all travel in this one call. A
                    // value above zero counts as success.
                    var idPedidoClon = Pedidos.ClonarPedido(Token.IdLicencia, Token.IdUsuario, pedidoOrigen.IdPedido, strDetallesSinExistencia, serieFolio, folioCaja, seriePedido, folioPedido, IdAlmacen, IdCaja, Referencia, ClonarComoPedido);

                    if (idPedidoClon > 0)
                    {
                        // On success the message field carries the new id as text, which the
                        // caller can use to open the clone.
                        result.Info.Mensaje = idPedidoClon.ToString();
                    }
                    else
                    {
                        result.Exito = false;
                        result.Info.Mensaje = "Ocurrió un error al clonar el documento.";
                    }

                    dtCaja.Dispose();
                }


            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Any unexpected error gives Exito false, a warning state and a generic message,
                // while the details go only to the error log.
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = "Ocurrió un error al clonar el documento";
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.Clonar");
            }

            return result;

        }

        /// <summary>
        /// Metodo para obtener los pedidos con saldo por fechas (para cuenta cobrar)
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="fechaInicial"></param>
        /// <param name="fechaFinal"></param>
        /// <returns></returns>
        public static List<EPedidoExtra> ObtenerPedidosConSaldoPorFechas(EToken Token, ESesion Sesion, DateTime fechaInicial, DateTime fechaFinal)
        {
            // Each row from the date-range query becomes one EPedidoExtra. When building any row
            // throws, the catch clears the list, so callers get either every row or none.
            var clientes = new List<EPedidoExtra>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dtCuentasCobrar = Pedidos.ObtenerPedidosExtrasConSaldoPorFechas(Token.IdLicencia, Token.IdUsuario, fechaInicial, fechaFinal);

                if (dtCuentasCobrar != null && dtCuentasCobrar.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dtCuentasCobrar.Rows)
                        clientes.Add(new EPedidoExtra(dataRow));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                clientes.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerPedidosConSaldoPorFechas");
            }
            return clientes;
        }

        public static DataTable ObtenerPedidosAbiertosPorClientePorAlmacen(EToken Token, ESesion Sesion, int IdCliente, int IdAlmacen)
        {
            // Returns the data layer's table of open orders for one client and warehouse as it
            // comes back. An empty table stands both for "none found" and for a failure.
            var dt = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                dt = Pedidos.ObtenerPedidosAbiertosPorClientePorAlmacen(Token.IdLicencia, Token.IdUsuario, IdCliente, IdAlmacen);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerPedidosAbiertosPorClientePorAlmacen");
            }

            return dt;
        }

        public static List<EPedido> ObtenerVentasNoEnviadas(EToken Token, ESesion Sesion, DateTime FechaInicial, DateTime FechaFinal, int IdPedido, string EstatusDocumento, bool ConIdClienteCONTPAQiCero, int IdEmpresa, bool IncluirEnviados, string lstIdDoctosCONTPAQi)
        {
            // The filters go straight to the data layer. Note that the data call takes IdPedido
            // before the date range, unlike this method's own parameter order. lstIdDoctosCONTPAQi
            // is a single string passed unchanged.
            var ventas = new List<EPedido>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dtVentas = Pedidos.ObtenerVentasNoEnviados(Token.IdLicencia, Token.IdUsuario, IdPedido, FechaInicial, FechaFinal, EstatusDocumento, ConIdClienteCONTPAQiCero, IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);

                if (dtVentas != null && dtVentas.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dtVentas.Rows)
                        ventas.Add(new EPedido(dataRow));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Clearing means that a failure while converting rows returns an empty list
                // instead of a partial one.
                ventas.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerVentasNoEnviados");
            }
            return ventas;
        }

        /// <summary>
        /// Same shape as ObtenerVentasNoEnviadas but without the zero-client filter. A failure
        /// clears the list so no partial result escapes.
        /// </summary>
        public static List<EPedido> ObtenerPedidosNoEnviados(EToken Token, ESesion Sesion, DateTime FechaInicial, DateTime FechaFinal, int IdPedido, string EstatusDocumento, int IdEmpresa, bool IncluirEnviados, string lstIdDoctosCONTPAQi)
        {
            var ventas = new List<EPedido>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dtPedidos = Pedidos.ObtenerPedidosNoEnviados(Token.IdLicencia, Token.IdUsuario, IdPedido, FechaInicial, FechaFinal, EstatusDocumento, IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);

                if (dtPedidos != null && dtPedidos.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dtPedidos.Rows)
                        ventas.Add(new EPedido(dataRow));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                ventas.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerPedidosNoEnviados");
            }
            return ventas;
        }

        public static int ObtenerNumeroVentasNoFacturadas(EToken Token, ESesion Sesion, DateTime FechaIni, DateTime FechaFin, int IdEmpresa)
        {
            // Zero is both a real count and the failure value, so a caller cannot tell "no
            // unbilled sales" apart from an error.
            int cantidadNoEnviadas = 0;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                cantidadNoEnviadas = Pedidos.ObtenerNumeroVentasNoFacturadas(Token.IdLicencia, Token.IdUsuario, FechaIni, FechaFin, IdEmpresa);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerNumeroVentasNoFacturadas");
            }


            return cantidadNoEnviadas;

        }

        public static bool ActualizarPedidoOrigen(EToken Token, ESesion Sesion, int idPedido, int idPedidoOrigen)
        {
            // result starts true, so a missing token or session, or an exception, also returns
            // true. Only a false returned by the data layer gives false.
            var result = true;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                result = Pedidos.ActualizarPedidoOrigen(Token.IdLicencia, Token.IdUsuario, idPedido, idPedidoOrigen);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarPedidoOrigen");
            }

            return result;
        }

        /// <summary>
        /// CantidadRegistros defaults to 0 and is passed through for the data layer to interpret.
        /// Errors are logged under the label ObtenerVentasAbiertasConSaldoPendiente, and the list
        /// is cleared so no partial result is returned.
        /// </summary>
        public static List<EPedidoAgil> ObtenerAgil(EToken Token, ESesion Sesion, int IdEmpresa, int IdCaja, DateTime FechaInicial, DateTime FechaFinal, string EstatusDocumento, bool EsPedido, bool ConSaldoPendiente, int CantidadRegistros = 0)
        {
            var ventas = new List<EPedidoAgil>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dtVentas = Pedidos.ObtenerPedidosAgil(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdCaja, FechaInicial, FechaFinal, EstatusDocumento, EsPedido, ConSaldoPendiente, CantidadRegistros);

                if (dtVentas != null && dtVentas.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dtVentas.Rows)
                        ventas.Add(new EPedidoAgil(dataRow));
                }
            }

            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                ventas.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerVentasAbiertasConSaldoPendiente");
            }
            return ventas;
        }
        /// <summary>
        /// Reads the header and the detail in one data-layer call. The detail comes back as an out
        /// table and is converted to entities before the finally block disposes it. A missing order
        /// returns a new EPedidoAgil with Detalle left as its constructor sets it.
        /// </summary>
        public static EPedidoAgil ObtenerAgil(EToken Token, ESesion Sesion, int IdPedido)
        {
            var venta = new EPedidoAgil();

            var dtDetallePedido = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                // The out parameter replaces the empty table created above, and the finally block
                // disposes whichever table the variable holds at the end.
                var dtVentas = Pedidos.ObtenerPedidoAgil(Token.IdLicencia, Token.IdUsuario, IdPedido, out dtDetallePedido);

                if (dtVentas != null && dtVentas.Rows.Count > 0)
                {
                    venta = new EPedidoAgil(dtVentas.Rows[0]);

                    if (dtDetallePedido != null)
                        venta.Detalle = dtDetallePedido.AsEnumerable().Select(dr => new EDetallePedidoAgil(dr)).ToList();
                }
            }

            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerVentasAbiertasConSaldoPendiente");
            }
            finally
            {
                dtDetallePedido?.Dispose();
            }

            return venta;
        }
        /// <summary>
        /// Marks an order as in use by the current user. On success Info.Mensaje holds the boolean
        /// true and on failure the number 0, so callers read the message as a mixed-type value
        /// rather than as text.
        /// </summary>
        public static EResultado MarcarPedidoEnUso(EToken Token, ESesion Sesion, int IdPedido)
        {
            var result = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var marcado = Pedidos.MarcarPedidoEnUso(Token.IdLicencia, Token.IdUsuario, IdPedido);

                if (marcado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = marcado;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.MarcarPedidoEnUso", "El pedido: " + IdPedido + " esta siendo utilizado por el usuario: " + Token.IdUsuario);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = 0;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = 0;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.MarcarPedidoEnUso");
            }

            return result;
        }

        /// <summary>
        /// Single-payment path: the modality, warehouse, client, amount, exchange rate and currency
        /// go to the data layer, with null as the last argument. The result uses the same true / 0
        /// message convention as MarcarPedidoEnUso.
        /// </summary>
        public static EResultado MarcarPedidoComoPagado(EToken Token, ESesion Sesion, int IdPedido, string ModalidadPago, int IdAlmacen, int IdCliente, decimal Importe, decimal TipoCambio, string ClaveMoneda)
        {
            var result = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var marcado = Pedidos.MarcarPedidoComoPagado(Token.IdLicencia, Token.IdUsuario, IdPedido, ModalidadPago, IdAlmacen, IdCliente, Importe, TipoCambio, ClaveMoneda, null);

                if (marcado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = marcado;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.MarcarPedidoComoPagado", "El pedido: " + IdPedido + " se marcó como pagado por el usuario: " + Token.IdUsuario);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = 0;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = 0;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.MarcarPedidoComoPagado");
            }

            return result;
        }

        public static EResultado PagarVenta(EToken Token, ESesion Sesion, EPedidoAgil Pedido, ECajaVenta Caja, List<EPagoAgregar> Pagos)
        {
            // Info.Mensaje starts as empty text so the reference check below can test it. Any
            // message present after that check means nothing is stored.
            var result = new EResultado { Info = { Mensaje = "" } };

            try
            {
                // The exception name is chosen in this order: token, sale, payments, till, then
                // session. The first null found wins, and the exception is swallowed either way.
                if (Token == null || Sesion == null || Pedido == null || Pagos == null || Caja == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Pedido == null ? "Venta" : Pagos == null ? "Pago" : Caja == null ? "Caja" : "Sesión");


                // Collects payments whose method needs a reference but whose ReferenciaPago is
                // blank. For example, two such payments described "A" and "B" give "La referencia
                // de los pagos: A, B es obligatoria."
                var ReferenciasRequeridas = Pagos.Where(P => P.UsaReferencia && string.IsNullOrWhiteSpace(P.ReferenciaPago));

                // With missing references, Exito keeps its default and Estado is not set; only the
                // message reports the problem.
                if (ReferenciasRequeridas.Any())
                    result.Info.Mensaje = "La referencia de los pagos: " + string.Join(", ", ReferenciasRequeridas.Select(P => P.Descripcion)) + " es obligatoria.";

                if (string.IsNullOrWhiteSpace(result.Info.Mensaje.ToString()))
                {
                    if (Caja.EnviarPagosCONTPAQ)
                    {
                        // When the till sends payments to CONTPAQ, each payment gets the till's
                        // payment series and its own folio, with one LNCaja call per payment in
                        // list order, before anything is stored.
                        Pagos.ForEach(pago =>
                       {
                           pago.SeriePago = Caja.SeriePago;
                           pago.FolioPago = LNCaja.ObtenerNuevoFolioCajaPagoParaCONTPAQi(Token, Sesion, Caja.IdCaja, Caja.SeriePago, Caja.IdConceptoDoctoPagoCONTPAQ);
                       });
                    }


                    // This overload receives the whole sale and the payment list, and its boolean
                    // result becomes Exito directly.
                    result.Exito = Pedidos.MarcarPedidoComoPagado(Token.IdLicencia, Token.IdUsuario, Pedido, Pagos);

                    if (result.Exito)
                    {
                        result.Info.Estado = EstadoEntidad.Correcto;
                        // Only the in-memory status of the caller's object changes here. The
                        // stored status is whatever the data layer wrote.
                        Pedido.Estatus = "PAGADO";
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.PagarVenta", "La Venta: " + Pedido.Serie + Pedido.Folio + " se pagó por el usuario: " + Token.IdUsuario);
                    }
                    else
                    {
                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                        result.Info.Mensaje = "Error al pagar la venta, para mas información revisar la bitácora de errores.";
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // This catch does not touch Exito, so an exception raised after the payment was
                // stored, such as while writing the log, leaves Exito true next to the error
                // message.
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = "Error al pagar la venta, para mas información revisar la bitácora de errores.";
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.PagarVenta");
            }

            return result;
        }

        public static EResultado MarcarComoEnviadoCONTPAQ(EToken Token, ESesion Sesion, int IdPedido, int IdDocumentoCONTPAQ, bool EsPedido)
        {
            // EsPedido chooses between the order and the sale version of the data-layer call, and
            // both store IdDocumentoCONTPAQ against the local id. The log entry records both ids.
            var result = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                bool envio = false;

                if (EsPedido)
                {
                    envio = Pedidos.MarcarComoEnviadoPedidoCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdPedido, IdDocumentoCONTPAQ);
                }
                else
                {
                    envio = Pedidos.MarcarComoEnviadoCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdPedido, IdDocumentoCONTPAQ);
                }

                if (envio)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = envio;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.MarcarComoEnviadoCONTPAQ", "El pedido: " + IdPedido + " se envió a Comercial por el usuario: " + Token.IdUsuario + ", IdDocumento de Comercial: " + IdDocumentoCONTPAQ);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = 0;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = 0;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.MarcarComoEnviadoCONTPAQ");
            }

            return result;
        }

        public static EResultado RegistrarPagoPedido(EToken Token, ESesion Sesion, int IdPedido, int IdFormaPago, decimal Importe, string ReferenciaPago, string ModalidadPago, int IdAlmacen, int IdCliente, decimal ImportePedido, DateTime FechaPago, decimal cambio, decimal TipoCambio, string ClaveMoneda, int IdCaja, decimal DiferenciaRedondeoTipoCambio)
        {
            // Registers one payment. When the till has EnviarPagosCONTPAQ set, a payment series
            // and a new folio are obtained first; otherwise the series stays empty and the folio
            // stays 0.
            var result = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                bool result1 = false;
                var folioPaqueteria = 0;
                string seriePaqueteria = "";

                var dtCaja = LNCaja.ObtenerDTCaja(Token, Sesion, IdCaja);

                // An empty till table skips the series and folio lookup without failing the
                // payment.
                if (dtCaja.Rows.Count > 0)
                {
                    if (Convert.ToBoolean(dtCaja.Rows[0]["EnviarPagosCONTPAQ"]))
                    {
                        seriePaqueteria = dtCaja.Rows[0]["SeriePago"].ToString();
                        folioPaqueteria = LNCaja.ObtenerNuevoFolioCajaPagoParaCONTPAQi(Token, Sesion, IdCaja, seriePaqueteria, Convert.ToInt32(dtCaja.Rows[0]["IdConceptoDoctoPagoCONTPAQ"]));
                    }
                }




                // An exchange rate of zero or below is sent as 1. For example, a payment with
                // TipoCambio 0 is stored at rate 1, while 17.25 passes unchanged.
                result1 = Pedidos.RegistrarPagoPedido(Token.IdLicencia, Token.IdUsuario, IdPedido, IdFormaPago, Importe, ReferenciaPago, ModalidadPago, IdAlmacen, IdCliente, ImportePedido, FechaPago, cambio, TipoCambio <= 0 ? 1 : TipoCambio, ClaveMoneda, seriePaqueteria, folioPaqueteria, DiferenciaRedondeoTipoCambio);

                if (result1)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = result1;


                    // Importe is formatted with "$ 0.00", so 1234.5 is written as "$ 1234.50" with
                    // no thousands separator, using the current culture's decimal mark.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.RegistrarPagoPedido", "Se agregó el pago por la cantidad de : " + Importe.ToString("$ 0.00") + " del pedido: " + IdPedido + " por el usuario: " + Token.IdUsuario);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = 0;
                }
                dtCaja.Dispose();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = 0;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.RegistrarPagoPedido");
            }

            return result;
        }

        public static EResultado ActualizarModalidadPago(EToken Token, ESesion Sesion, int IdPedido, string ModalidadPago)
        {
            // ModalidadPago is passed as text and not checked here, unlike the integrated creation
            // methods, which accept only "1" or "2".
            var result = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var actualizado = Pedidos.ActualizarModalidadPago(Token.IdLicencia, Token.IdUsuario, IdPedido, ModalidadPago);

                if (actualizado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = actualizado;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.ActualizarModalidadPago", "Se actualizó la modalidad de pago del pedido: " + IdPedido + " modalidad de pago nueva : " + ModalidadPago);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = 0;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = 0;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarModalidadPago");
            }

            return result;
        }

        public static EResultado DesMarcarPedidosEnUsoPorUsuario(EToken Token, ESesion Sesion)
        {
            // Releases every order the current user has marked as in use, identified only by the
            // token's license and user id. It is the counterpart of MarcarPedidoEnUso, and a false
            // from the data layer becomes a warning result.
            var result = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var DesMarcar = Pedidos.DesMarcarPedidosEnUsoPorUsuario(Token.IdLicencia, Token.IdUsuario);

                if (DesMarcar)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = DesMarcar;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedido.DesMarcarPedidosEnUsoPorUsuario", "Se liberaron todos los pedidos en uso del usuario: " + Token.IdUsuario);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = 0;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = 0;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.DesMarcarPedidosEnUsoPorUsuario");
            }

            return result;
        }

        public static EResultado AgregarPedido(EToken Token, ESesion Sesion, EPedidoAgregar pedido)
        {
            // Creates an order in two steps: insert, then store the observations against the new
            // id. That id is read from the first column of the first returned row and reported as
            // text in Info.Mensaje on success.
            var result = new EResultado();
            var mensaje = "";
            var dt = new DataTable();
            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null || pedido == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : pedido == null ? nameof(pedido) : "Sesión");

                var tipoEvento = pedido.GetType();

                var fields = typeof(EPedidoAgregar).GetProperties(BindingFlags.Public);
                foreach (var t in fields)
                {
                    // Splits a PascalCase property name into words for the message, for example
                    // "IdAlmacen" becomes "Id Almacen".
                    var name = Regex.Replace(t.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    var r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((t.GetType() == typeof(int) || t.GetType() == typeof(decimal)) && !r.IsMatch(t.GetValue(tipoEvento).ToString()))
                    {
                        mensaje = mensaje + "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                // Each missing id adds its own line, so several gaps are reported together. For
                // example, client and till both 0 produce two lines, and the insert is not
                // attempted.
                if (pedido.IdAlmacen == 0)
                    mensaje += "El campo Almacén es obligatorio\n";

                if (pedido.IdCliente == 0)
                    mensaje += "El campo Cliente es obligatorio\n";

                if (pedido.IdEstatusPedido == 0)
                    mensaje += "El campo Estatus Pedido es obligatorio\n";

                if (pedido.IdVendedor == 0)
                    mensaje += "El campo Vendedor es obligatorio\n";

                if (pedido.IdCaja == 0)
                    mensaje += "El campo Caja es obligatorio\n";

                if (pedido.Folio == 0)
                    mensaje += "El campo Folio es obligatorio\n";



                // Only an empty message lets the insert run.
                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    dt = Pedidos.AgregarPedido(Token.IdLicencia, Token.IdUsuario, pedido.IdAlmacen, pedido.IdCliente, pedido.IdEstatusPedido, pedido.Referencia, pedido.IdVendedor, pedido.ClaveMonedaExtranjera, pedido.ValorTipoCambio, pedido.IdCaja, pedido.CorteCaja, pedido.Serie, pedido.Folio);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // When the observations update fails, the order is already inserted, and
                        // the result reports failure with the observations message.
                        var actualizado = Pedidos.ActualizarObservaciones(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dt.Rows[0][0]), pedido.Observaciones);

                        if (actualizado)
                        {
                            result.Exito = true;
                            result.Info.Estado = EstadoEntidad.Correcto;
                            result.Info.Mensaje = dt.Rows[0][0].ToString();
                        }
                        else
                        {
                            result.Exito = false;
                            result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                            result.Info.Mensaje = "Error al actualizar las observaciones del pedido";
                        }

                    }
                    else
                    {
                        // When the insert returns no rows, mensaje is still empty here, so this
                        // failure carries an empty message.
                        result.Exito = false;
                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                        result.Info.Mensaje = mensaje;
                    }
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = mensaje;
                }
            }
            catch (Exception ex)
            {
                // This method has no separate handler for ArgumentNullException. A null token,
                // session or pedido therefore lands here, giving Exito false, the exception text
                // as the message and an error log call.
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.AgregarPedido");
            }

            // Disposed after the new id has been copied out as text, so the result does not depend
            // on the table.
            dt?.Dispose();

            return result;
        }

        public static DataTable AgregarPedidoRetDT(EToken Token, ESesion Sesion, EPedidoAgregar pedido)
        {
            // Same insert as AgregarPedido, but it returns the raw table and does not require a
            // folio. Validation failures are logged as InvalidDataException and give back the
            // empty table.
            var mensaje = "";
            var dt = new DataTable();

            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null || pedido == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Sesion == null ? "Sesión" : "Pedido");

                if (pedido.IdAlmacen == 0)
                    mensaje += "El campo Almacén es obligatorio\n";

                if (pedido.IdCliente == 0)
                    mensaje += "El campo Cliente es obligatorio\n";

                if (pedido.IdEstatusPedido == 0)
                    mensaje += "El campo Estatus Pedido es obligatorio\n";

                if (pedido.IdVendedor == 0)
                    mensaje += "El campo Vendedor es obligatorio\n";

                if (pedido.IdCaja == 0)
                    mensaje += "El campo Caja es obligatorio\n";



                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    dt = Pedidos.AgregarPedido(Token.IdLicencia, Token.IdUsuario, pedido.IdAlmacen, pedido.IdCliente, pedido.IdEstatusPedido, pedido.Referencia, pedido.IdVendedor, pedido.ClaveMonedaExtranjera, pedido.ValorTipoCambio, pedido.IdCaja, pedido.CorteCaja, pedido.Serie, pedido.Folio);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Written right after a successful insert and before the observations
                        // update. JsonConvert serializes the whole input object, observations
                        // included, into the log text.
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedidos.AgregarPedidoRetDT", "El pedido se agregó con éxito :\n\n" + JsonConvert.SerializeObject(pedido));
                        // The observations result only decides whether a second log entry is
                        // written. The table is returned in both cases.
                        var actualizado = Pedidos.ActualizarObservaciones(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dt.Rows[0][0]), pedido.Observaciones);

                        if (actualizado)
                            LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedidos.AgregarPedidoRetDT", "Las observaciones del pedido: " + dt.Rows[0][0] + " se actualizaron correctamente.");
                    }
                }
                else
                    LNBitacoras.RegistrarError(Token, Sesion, new InvalidDataException(mensaje), "LNPedidos.AgregarPedidoRetDT");

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.AgregarPedido");
            }




            return dt;
        }

        public static EPedidoAgil Agregar(EToken Token, ESesion Sesion, EPedidoAgregar PedidoAgregar)
        {
            // Variant that inserts the order together with its observations in one data-layer call
            // and maps the returned row to an EPedidoAgil. It returns null after failed
            // validation, missing inputs, an empty result or an exception, so callers must check
            // for null.
            var mensaje = "";
            EPedidoAgil Pedido = null;
            DataTable dt;

            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null || PedidoAgregar == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Sesion == null ? "Sesión" : Pedido == null ? "Venta" : "Pedido");

                if (PedidoAgregar.IdAlmacen == 0)
                    mensaje += "El campo Almacén es obligatorio\n";

                if (PedidoAgregar.IdCliente == 0)
                    mensaje += "El campo Cliente es obligatorio\n";

                if (PedidoAgregar.IdEstatusPedido == 0)
                    mensaje += "El campo Estatus Pedido es obligatorio\n";

                if (PedidoAgregar.IdVendedor == 0)
                    mensaje += "El campo Vendedor es obligatorio\n";

                if (PedidoAgregar.IdCaja == 0)
                    mensaje += "El campo Caja es obligatorio\n";




                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    // The observations travel with the insert here, so the second update used by
                    // AgregarPedido is not needed.
                    dt = Pedidos.AgregarPedidoAgil(Token.IdLicencia, Token.IdUsuario, PedidoAgregar.IdAlmacen, PedidoAgregar.IdCliente, PedidoAgregar.IdEstatusPedido, PedidoAgregar.Referencia, PedidoAgregar.IdVendedor, PedidoAgregar.ClaveMonedaExtranjera, PedidoAgregar.ValorTipoCambio, PedidoAgregar.IdCaja, PedidoAgregar.CorteCaja, PedidoAgregar.Serie, PedidoAgregar.Folio, PedidoAgregar.Observaciones);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        Pedido = new EPedidoAgil(dt.Rows[0]);
                        // Logged on a discarded background task, under the same label that
                        // AgregarPedidoRetDT uses.
                        _ = Task.Run(() => LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNPedidos.AgregarPedidoRetDT", "El pedido se agregó con éxito :\n\n" + JsonConvert.SerializeObject(PedidoAgregar)));
                    }
                }
                else
                    LNBitacoras.RegistrarError(Token, Sesion, new InvalidDataException(mensaje), "LNPedidos.AgregarPedidoRetDT");

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.AgregarPedido");
            }

            return Pedido;
        }

        public static EResultado AgregarPedidoConDatosExtra(EToken Token, ESesion Sesion, EPedidoExtraAgregar pedidoExtra)
        {
            // Creates an order on behalf of the signed-in user acting as a seller, with photo,
            // signature, two coordinate pairs and start and end times. The warehouse and seller
            // come from the seller record linked to the user, not from the input, and the status
            // sent to the insert is fixed at 2.
            var result = new EResultado();
            var mensaje = "";

            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null || pedidoExtra == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : pedidoExtra == null ? nameof(pedidoExtra) : "Sesión");

                #region VALIDACION BACKEND

                var tipoEvento = pedidoExtra.GetType();

                var fields = typeof(EPedidoExtraAgregar).GetProperties(BindingFlags.Public);
                foreach (var t in fields)
                {
                    var name = Regex.Replace(t.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    var r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((t.GetType() == typeof(int) || t.GetType() == typeof(decimal)) && !r.IsMatch(t.GetValue(tipoEvento).ToString()))
                    {
                        mensaje = mensaje + "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                // Only client, till and folio are required from the input, because the warehouse
                // and seller are looked up below.
                if (pedidoExtra.IdCliente == 0)
                    mensaje += "El campo Cliente es obligatorio\n";

                if (pedidoExtra.IdCaja == 0)
                    mensaje += "El campo Caja es obligatorio\n";

                if (pedidoExtra.Folio == 0)
                    mensaje += "El campo Folio es obligatorio\n";



                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    // The user id is passed twice: once as the acting user and once as the user
                    // whose seller record is read.
                    var dtVendedor = Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario);
                    if (dtVendedor != null && dtVendedor.Rows.Count > 0)
                    {
                        var row = dtVendedor.Rows[0];
                        var idAlmacen = Convert.ToInt32(row["IdAlmacen"]);

                        // A seller whose warehouse is 0 or below is rejected before any image work
                        // is done.
                        if (idAlmacen > 0)
                        {
                            var idVendedor = Convert.ToInt32(row["IdVendedor"]);

                            var fotoString = pedidoExtra.FotoA;
                            var firmaString = pedidoExtra.FotoD;

                            // A data URL such as "data:image/png;base64,AAAA" is cut to the text
                            // after its first comma, "AAAA", while plain base64 passes through
                            // unchanged. A null FotoA or FotoD throws at Contains and ends in the
                            // generic catch.
                            if (fotoString.Contains("data:image/"))
                                fotoString = Regex.Match(fotoString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                            if (firmaString.Contains("data:image/"))
                                firmaString = Regex.Match(firmaString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                            byte[] fotoBase64 = null!;
                            byte[] firmaBase64 = null!;
                            // Empty strings leave the arrays null, so the insert receives null for
                            // a missing image. Otherwise the decoded bytes go through
                            // Utilerias.BinarizarImg with the "jpg" format, and invalid base64
                            // throws FormatException, which the catch below handles.
                            if (!string.IsNullOrEmpty(fotoString))
                                fotoBase64 = Utilerias.BinarizarImg(Convert.FromBase64String(fotoString), "jpg");

                            if (!string.IsNullOrEmpty(firmaString))
                                firmaBase64 = Utilerias.BinarizarImg(Convert.FromBase64String(firmaString), "jpg");


                            // Returns the new order id, and a value of 0 or less is treated as
                            // failure. The currency code, exchange rate and base currency come
                            // from the input.
                            var idPedido = Pedidos.AgregarPedidoConDatosExtra(Token.IdLicencia, Token.IdUsuario, idAlmacen, pedidoExtra.IdCliente, 2, pedidoExtra.Referencia, idVendedor, fotoBase64, firmaBase64, pedidoExtra.LatA, pedidoExtra.LonA, pedidoExtra.LatD, pedidoExtra.LonD, pedidoExtra.FechaHora, pedidoExtra.FechaHoraTermino, pedidoExtra.Serie, pedidoExtra.Folio, pedidoExtra.IdCaja, pedidoExtra.CorteCaja, "", "", "", "", pedidoExtra.ClaveMoneda, pedidoExtra.ValorTipoCambio, pedidoExtra.ClaveMonedaBase);
                            if (idPedido > 0)
                            {
                                // The observations are written in a second call. When it fails,
                                // the order stays inserted and the result reports the observations
                                // error.
                                var actualizado = Pedidos.ActualizarObservaciones(Token.IdLicencia, Token.IdUsuario, idPedido, pedidoExtra.Observaciones);

                                if (actualizado)
                                {
                                    result.Exito = true;
                                    result.Info.Estado = EstadoEntidad.Correcto;
                                    result.Info.Mensaje = idPedido.ToString();
                                }
                                else
                                {
                                    result.Exito = false;
                                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                    result.Info.Mensaje = "Error al actualizar las observaciones del pedido";
                                }
                            }
                            else
                            {
                                result.Exito = false;
                                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                result.Info.Mensaje = "Error al agregar el pedido";
                            }
                        }
                        else
                        {
                            result.Exito = false;
                            result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                            result.Info.Mensaje = "El Usuario Vendedor no tiene un Almacén asignado";
                        }
                    }
                    else
                    {
                        result.Exito = false;
                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                        result.Info.Mensaje = "El Usuario no está registrado como Vendedor";
                    }
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = mensaje;
                }


                #endregion

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.AgregarPedidoConDatosExtra");
            }

            return result;
        }

        public static EResultado AgregarPedidoIntegrado(EToken Token, ESesion Sesion, EPedidoIntegradoAgregar pedidoExtra)
        {
            // Integrated variant. It creates the order as AgregarPedidoConDatosExtra does, then
            // marks it paid, then moves the till's series and folio, then writes the observations,
            // each step running only when the previous one succeeded. ModalidadPago must be the
            // text "1" or "2".
            var result = new EResultado();
            var mensaje = "";

            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null || pedidoExtra == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : pedidoExtra == null ? nameof(pedidoExtra) : "Sesión");

                #region VALIDACION BACKEND

                var tipoEvento = pedidoExtra.GetType();

                var fields = typeof(EPedidoExtraAgregar).GetProperties(BindingFlags.Public);
                foreach (var t in fields)
                {
                    var name = Regex.Replace(t.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    var r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((t.GetType() == typeof(int) || t.GetType() == typeof(decimal)) && !r.IsMatch(t.GetValue(tipoEvento).ToString()))
                    {
                        mensaje = mensaje + "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                if (pedidoExtra.IdCliente == 0)
                    mensaje += "El campo Cliente es obligatorio\n";

                if (pedidoExtra.IdCaja == 0)
                    mensaje += "El campo Caja es obligatorio\n";

                if (pedidoExtra.Folio == 0)
                    mensaje += "El campo Folio es obligatorio\n";

                // A null or blank modality adds two lines, because the next test also fails for
                // null or blank text.
                if (pedidoExtra.ModalidadPago == null || string.IsNullOrWhiteSpace(pedidoExtra.ModalidadPago))
                    mensaje += "El campo Modalidad Pago es obligatorio\n";

                if (pedidoExtra.ModalidadPago != "1" && pedidoExtra.ModalidadPago != "2")
                    mensaje += "El valor del campo Modalidad Pago solamente puede ser 1 o 2\n";



                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    var dtVendedor = Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario);
                    if (dtVendedor != null && dtVendedor.Rows.Count > 0)
                    {
                        var row = dtVendedor.Rows[0];
                        var idAlmacen = Convert.ToInt32(row["IdAlmacen"]);

                        if (idAlmacen > 0)
                        {
                            var idVendedor = Convert.ToInt32(row["IdVendedor"]);

                            var fotoString = pedidoExtra.FotoA;
                            var firmaString = pedidoExtra.FotoD;

                            if (fotoString.Contains("data:image/"))
                                fotoString = Regex.Match(fotoString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                            if (firmaString.Contains("data:image/"))
                                firmaString = Regex.Match(firmaString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;



                            byte[] fotoBase64 = null!;
                            byte[] firmaBase64 = null!;
                            if (!string.IsNullOrEmpty(fotoString))
                                fotoBase64 = Utilerias.BinarizarImg(Convert.FromBase64String(fotoString), "jpg");

                            if (!string.IsNullOrEmpty(firmaString))
                                firmaBase64 = Utilerias.BinarizarImg(Convert.FromBase64String(firmaString), "jpg");




                            var idPedido = Pedidos.AgregarPedidoConDatosExtra(Token.IdLicencia, Token.IdUsuario, idAlmacen, pedidoExtra.IdCliente, 2, pedidoExtra.Referencia, idVendedor, fotoBase64, firmaBase64, pedidoExtra.LatA, pedidoExtra.LonA, pedidoExtra.LatD, pedidoExtra.LonD, pedidoExtra.FechaHora, pedidoExtra.FechaHoraTermino, pedidoExtra.Serie, pedidoExtra.Folio, pedidoExtra.IdCaja, pedidoExtra.CorteCaja, "", "", "", "", pedidoExtra.ClaveMoneda, pedidoExtra.ValorTipoCambio, pedidoExtra.ClaveMonedaBase);
                            if (idPedido > 0)
                            {

                                // Payment uses the seller's warehouse and the input's amount, rate
                                // and currency. The order is already stored at this point, so a
                                // failed payment leaves an unpaid order behind and reports
                                // failure.
                                var pagado = Pedidos.MarcarPedidoComoPagado(Token.IdLicencia, Token.IdUsuario, idPedido, pedidoExtra.ModalidadPago, idAlmacen, pedidoExtra.IdCliente, pedidoExtra.Importe, pedidoExtra.ValorTipoCambio, pedidoExtra.ClaveMoneda, null);
                                if (pagado)
                                {
                                    var modificado = false;

                                    // "1" updates the till's credit series and folio and "2"
                                    // updates the regular ones, both with the input Serie and
                                    // Folio.
                                    if (pedidoExtra.ModalidadPago == "1")
                                        modificado = Cajas.ModificarSerieyFolioCajaCredito(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdCaja, pedidoExtra.Serie, pedidoExtra.Folio);

                                    if (pedidoExtra.ModalidadPago == "2")
                                        modificado = Cajas.ModificarSerieyFolioCaja(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdCaja, pedidoExtra.Serie, pedidoExtra.Folio);


                                    // Validation above rejects every value other than "1" and "2",
                                    // so one of the two updates has run by this point.
                                    if (modificado)
                                    {
                                        var actualizado = Pedidos.ActualizarObservaciones(Token.IdLicencia, Token.IdUsuario, idPedido, pedidoExtra.Observaciones);

                                        if (actualizado)
                                        {
                                            result.Exito = true;
                                            result.Info.Estado = EstadoEntidad.Correcto;
                                            result.Info.Mensaje = idPedido.ToString();
                                        }
                                        else
                                        {
                                            result.Exito = false;
                                            result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                            result.Info.Mensaje = "Error al actualizar las observaciones del pedido";
                                        }
                                    }
                                    else
                                    {
                                        result.Exito = false;
                                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                        result.Info.Mensaje = "Error al actualizar la serie y el folio de la caja";
                                    }
                                }
                                else
                                {
                                    result.Exito = false;
                                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                    result.Info.Mensaje = "Error al marcar el pedido como pagado";
                                }




                            }
                            else
                            {
                                result.Exito = false;
                                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                result.Info.Mensaje = "Error al agregar el pedido";
                            }
                        }
                        else
                        {
                            result.Exito = false;
                            result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                            result.Info.Mensaje = "El Usuario Vendedor no tiene un Almacén asignado";
                        }
                    }
                    else
                    {
                        result.Exito = false;
                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                        result.Info.Mensaje = "El Usuario no está registrado como Vendedor";
                    }
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = mensaje;
                }


                #endregion

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.AgregarPedidoIntegrado");
            }

            return result;
        }


        public static EResultado AgregarPedidoIntegradoAbierto(EToken Token, ESesion Sesion, EPedidoIntegradoAbiertoAgregar pedidoExtra)
        {
            // Like AgregarPedidoIntegrado, but no payment is recorded, and the status comes from
            // the input's IdEstatusPedido instead of the fixed 2. The order is inserted, then the
            // till's series and folio are updated, then the observations are written.
            var result = new EResultado();
            var mensaje = "";

            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null || pedidoExtra == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : pedidoExtra == null ? nameof(pedidoExtra) : "Sesión");

                #region VALIDACION BACKEND

                var tipoEvento = pedidoExtra.GetType();

                var fields = typeof(EPedidoExtraAgregar).GetProperties(BindingFlags.Public);
                foreach (var t in fields)
                {
                    var name = Regex.Replace(t.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    var r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((t.GetType() == typeof(int) || t.GetType() == typeof(decimal)) && !r.IsMatch(t.GetValue(tipoEvento).ToString()))
                    {
                        mensaje = mensaje + "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                if (pedidoExtra.IdCliente == 0)
                    mensaje += "El campo Cliente es obligatorio\n";

                if (pedidoExtra.IdCaja == 0)
                    mensaje += "El campo Caja es obligatorio\n";

                if (pedidoExtra.Folio == 0)
                    mensaje += "El campo Folio es obligatorio\n";

                if (pedidoExtra.ModalidadPago == null || string.IsNullOrWhiteSpace(pedidoExtra.ModalidadPago))
                    mensaje += "El campo Modalidad Pago es obligatorio\n";

                if (pedidoExtra.ModalidadPago != "1" && pedidoExtra.ModalidadPago != "2")
                    mensaje += "El valor del campo Modalidad Pago solamente puede ser 1 o 2\n";



                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    var dtVendedor = Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario);
                    if (dtVendedor != null && dtVendedor.Rows.Count > 0)
                    {
                        var row = dtVendedor.Rows[0];
                        var idAlmacen = Convert.ToInt32(row["IdAlmacen"]);

                        if (idAlmacen > 0)
                        {
                            var idVendedor = Convert.ToInt32(row["IdVendedor"]);

                            var fotoString = pedidoExtra.FotoA;
                            var firmaString = pedidoExtra.FotoD;

                            if (fotoString.Contains("data:image/"))
                                fotoString = Regex.Match(fotoString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                            if (firmaString.Contains("data:image/"))
                                firmaString = Regex.Match(firmaString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                            byte[] fotoBase64 = null!;
                            byte[] firmaBase64 = null!;
                            if (!string.IsNullOrEmpty(fotoString))
                                fotoBase64 = Utilerias.BinarizarImg(Convert.FromBase64String(fotoString), "jpg");

                            if (!string.IsNullOrEmpty(firmaString))
                                firmaBase64 = Utilerias.BinarizarImg(Convert.FromBase64String(firmaString), "jpg");


                            var idPedido = Pedidos.AgregarPedidoConDatosExtra(Token.IdLicencia, Token.IdUsuario, idAlmacen, pedidoExtra.IdCliente, pedidoExtra.IdEstatusPedido, pedidoExtra.Referencia, idVendedor, fotoBase64, firmaBase64, pedidoExtra.LatA, pedidoExtra.LonA, pedidoExtra.LatD, pedidoExtra.LonD, pedidoExtra.FechaHora, pedidoExtra.FechaHoraTermino, pedidoExtra.Serie, pedidoExtra.Folio, pedidoExtra.IdCaja, pedidoExtra.CorteCaja, "", "", "", "", pedidoExtra.ClaveMoneda, pedidoExtra.ValorTipoCambio, pedidoExtra.ClaveMonedaBase);
                            if (idPedido > 0)
                            {
                                var modificado = false;

                                // The till update depends on the modality even though no payment
                                // is stored in this variant, so the input Serie and Folio still
                                // move the till's credit or regular numbering.
                                if (pedidoExtra.ModalidadPago == "1")
                                    modificado = Cajas.ModificarSerieyFolioCajaCredito(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdCaja, pedidoExtra.Serie, pedidoExtra.Folio);

                                if (pedidoExtra.ModalidadPago == "2")
                                    modificado = Cajas.ModificarSerieyFolioCaja(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdCaja, pedidoExtra.Serie, pedidoExtra.Folio);


                                if (modificado)
                                {
                                    var actualizado = Pedidos.ActualizarObservaciones(Token.IdLicencia, Token.IdUsuario, idPedido, pedidoExtra.Observaciones);

                                    if (actualizado)
                                    {

                                        result.Exito = true;
                                        result.Info.Estado = EstadoEntidad.Correcto;
                                        result.Info.Mensaje = idPedido.ToString();

                                    }
                                    else
                                    {
                                        result.Exito = false;
                                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                        result.Info.Mensaje = "Error al actualizar las observaciones del pedido";
                                    }
                                }
                                else
                                {
                                    result.Exito = false;
                                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                    result.Info.Mensaje = "Error al actualizar la serie y el folio de la caja";
                                }
                            }
                            else
                            {
                                result.Exito = false;
                                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                result.Info.Mensaje = "Error al agregar el pedido";
                            }
                        }
                        else
                        {
                            result.Exito = false;
                            result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                            result.Info.Mensaje = "El Usuario Vendedor no tiene un Almacén asignado";
                        }
                    }
                    else
                    {
                        result.Exito = false;
                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                        result.Info.Mensaje = "El Usuario no está registrado como Vendedor";
                    }
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = mensaje;
                }


                #endregion

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.AgregarPedidoIntegradoAbierto");
            }

            return result;
        }


        public static EResultado AgregarPedidoIntegradoConAlmacen(EToken Token, ESesion Sesion, EPedidoIntegradoConAlmacenAgregar pedidoExtra)
        {
            // The warehouse comes from the input and must be non-zero, so the seller record
            // supplies only the seller id and its warehouse is not checked. EsPedido is sent to
            // the insert, and a sale is marked paid last, after the observations.
            var result = new EResultado();
            var mensaje = "";

            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null || pedidoExtra == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : pedidoExtra == null ? nameof(pedidoExtra) : "Sesión");

                #region VALIDACION BACKEND

                var tipoEvento = pedidoExtra.GetType();

                var fields = typeof(EPedidoExtraAgregar).GetProperties(BindingFlags.Public);
                foreach (var t in fields)
                {
                    var name = Regex.Replace(t.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    var r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((t.GetType() == typeof(int) || t.GetType() == typeof(decimal)) && !r.IsMatch(t.GetValue(tipoEvento).ToString()))
                    {
                        mensaje = mensaje + "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                if (pedidoExtra.IdAlmacen == 0)
                    mensaje += "El campo Almacén es obligatorio\n";

                if (pedidoExtra.IdCliente == 0)
                    mensaje += "El campo Cliente es obligatorio\n";

                if (pedidoExtra.IdCaja == 0)
                    mensaje += "El campo Caja es obligatorio\n";

                if (pedidoExtra.Folio == 0)
                    mensaje += "El campo Folio es obligatorio\n";

                if (pedidoExtra.ModalidadPago == null || string.IsNullOrWhiteSpace(pedidoExtra.ModalidadPago))
                    mensaje += "El campo Modalidad Pago es obligatorio\n";

                if (pedidoExtra.ModalidadPago != "1" && pedidoExtra.ModalidadPago != "2")
                    mensaje += "El valor del campo Modalidad Pago solamente puede ser 1 o 2\n";



                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    var dtVendedor = Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario);
                    if (dtVendedor != null && dtVendedor.Rows.Count > 0)
                    {
                        var row = dtVendedor.Rows[0];
                        var idVendedor = Convert.ToInt32(row["IdVendedor"]);

                        var fotoString = pedidoExtra.FotoA;
                        var firmaString = pedidoExtra.FotoD;

                        if (fotoString.Contains("data:image/"))
                            fotoString = Regex.Match(fotoString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                        if (firmaString.Contains("data:image/"))
                            firmaString = Regex.Match(firmaString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                        byte[] fotoBase64 = null!;
                        byte[] firmaBase64 = null!;
                        if (!string.IsNullOrEmpty(fotoString))
                            fotoBase64 = Utilerias.BinarizarImg(Convert.FromBase64String(fotoString), "jpg");

                        if (!string.IsNullOrEmpty(firmaString))
                            firmaBase64 = Utilerias.BinarizarImg(Convert.FromBase64String(firmaString), "jpg");




                        var idPedido = Pedidos.AgregarPedidoConDatosExtra(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdAlmacen, pedidoExtra.IdCliente, 2, pedidoExtra.Referencia, idVendedor, fotoBase64, firmaBase64, pedidoExtra.LatA, pedidoExtra.LonA, pedidoExtra.LatD, pedidoExtra.LonD, pedidoExtra.FechaHora, pedidoExtra.FechaHoraTermino, pedidoExtra.Serie, pedidoExtra.Folio, pedidoExtra.IdCaja, pedidoExtra.CorteCaja, "", "", "", "", pedidoExtra.ClaveMoneda, pedidoExtra.ValorTipoCambio, pedidoExtra.ClaveMonedaBase, pedidoExtra.EsPedido);
                        if (idPedido > 0)
                        {
                            var modificado = false;

                            if (pedidoExtra.ModalidadPago == "1")
                                modificado = Cajas.ModificarSerieyFolioCajaCredito(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdCaja, pedidoExtra.Serie, pedidoExtra.Folio);

                            if (pedidoExtra.ModalidadPago == "2")
                                modificado = Cajas.ModificarSerieyFolioCaja(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdCaja, pedidoExtra.Serie, pedidoExtra.Folio);


                            if (modificado)
                            {
                                var actualizado = Pedidos.ActualizarObservaciones(Token.IdLicencia, Token.IdUsuario, idPedido, pedidoExtra.Observaciones);

                                if (actualizado)
                                {
                                    // pagado starts true, so an order (EsPedido true) succeeds
                                    // without a payment step, while a sale must also pass
                                    // MarcarPedidoComoPagado.
                                    var pagado = true;
                                    if (!pedidoExtra.EsPedido)
                                        pagado = Pedidos.MarcarPedidoComoPagado(Token.IdLicencia, Token.IdUsuario, idPedido, pedidoExtra.ModalidadPago, pedidoExtra.IdAlmacen, pedidoExtra.IdCliente, pedidoExtra.Importe, pedidoExtra.ValorTipoCambio, pedidoExtra.ClaveMoneda, null);

                                    if (pagado)
                                    {
                                        result.Exito = true;
                                        result.Info.Estado = EstadoEntidad.Correcto;
                                        result.Info.Mensaje = idPedido.ToString();
                                    }
                                    else
                                    {
                                        result.Exito = false;
                                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                        result.Info.Mensaje = "Error al marcar el pedido como pagado";
                                    }
                                }
                                else
                                {
                                    result.Exito = false;
                                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                    result.Info.Mensaje = "Error al actualizar las observaciones del pedido";
                                }
                            }
                            else
                            {
                                result.Exito = false;
                                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                result.Info.Mensaje = "Error al actualizar la serie y el folio de la caja";
                            }
                        }
                        else
                        {
                            result.Exito = false;
                            result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                            result.Info.Mensaje = "Error al agregar el pedido";
                        }
                    }
                    else
                    {
                        result.Exito = false;
                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                        result.Info.Mensaje = "El Usuario no está registrado como Vendedor";
                    }
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = mensaje;
                }


                #endregion

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.AgregarPedidoIntegradoConAlmacen");
            }

            return result;
        }



        public static EResultado AgregarPedidoIntegradoAbiertoConAlmacen(EToken Token, ESesion Sesion, EPedidoIntegradoAbiertoConAlmacenAgregar pedidoExtra)
        {
            // Open variant that takes both the warehouse and the status from the input and has no
            // payment step. Unlike the other creation variants, the photo and signature are
            // decoded and processed even when empty.
            var result = new EResultado();
            var mensaje = "";

            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null || pedidoExtra == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : pedidoExtra == null ? nameof(pedidoExtra) : "Sesión");

                #region VALIDACION BACKEND

                var tipoEvento = pedidoExtra.GetType();

                var fields = typeof(EPedidoExtraAgregar).GetProperties(BindingFlags.Public);
                foreach (var t in fields)
                {
                    var name = Regex.Replace(t.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    var r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((t.GetType() == typeof(int) || t.GetType() == typeof(decimal)) && !r.IsMatch(t.GetValue(tipoEvento).ToString()))
                    {
                        mensaje = mensaje + "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                if (pedidoExtra.IdAlmacen == 0)
                    mensaje += "El campo Almacén es obligatorio\n";

                if (pedidoExtra.IdCliente == 0)
                    mensaje += "El campo Cliente es obligatorio\n";

                if (pedidoExtra.IdCaja == 0)
                    mensaje += "El campo Caja es obligatorio\n";

                if (pedidoExtra.Folio == 0)
                    mensaje += "El campo Folio es obligatorio\n";

                if (pedidoExtra.ModalidadPago == null || string.IsNullOrWhiteSpace(pedidoExtra.ModalidadPago))
                    mensaje += "El campo Modalidad Pago es obligatorio\n";

                if (pedidoExtra.ModalidadPago != "1" && pedidoExtra.ModalidadPago != "2")
                    mensaje += "El valor del campo Modalidad Pago solamente puede ser 1 o 2\n";



                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    var dtVendedor = Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario);
                    if (dtVendedor != null && dtVendedor.Rows.Count > 0)
                    {
                        var row = dtVendedor.Rows[0];
                        var idVendedor = Convert.ToInt32(row["IdVendedor"]);

                        var fotoString = pedidoExtra.FotoA;
                        var firmaString = pedidoExtra.FotoD;

                        if (fotoString.Contains("data:image/"))
                            fotoString = Regex.Match(fotoString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                        if (firmaString.Contains("data:image/"))
                            firmaString = Regex.Match(firmaString, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;

                        // An empty string decodes to an empty array, which is still passed to
                        // BinarizarImg. A null string has already failed at the Contains check
                        // above.
                        byte[] fotoBase64 = Convert.FromBase64String(fotoString);
                        byte[] fotoOptimizada = Utilerias.BinarizarImg(fotoBase64, "jpg");

                        byte[] firmaBase64 = Convert.FromBase64String(firmaString);
                        byte[] firmaOptimizada = Utilerias.BinarizarImg(firmaBase64, "jpg");



                        var idPedido = Pedidos.AgregarPedidoConDatosExtra(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdAlmacen, pedidoExtra.IdCliente, pedidoExtra.IdEstatusPedido, pedidoExtra.Referencia, idVendedor, fotoOptimizada, firmaOptimizada, pedidoExtra.LatA, pedidoExtra.LonA, pedidoExtra.LatD, pedidoExtra.LonD, pedidoExtra.FechaHora, pedidoExtra.FechaHoraTermino, pedidoExtra.Serie, pedidoExtra.Folio, pedidoExtra.IdCaja, pedidoExtra.CorteCaja, "", "", "", "", pedidoExtra.ClaveMoneda, pedidoExtra.ValorTipoCambio, pedidoExtra.ClaveMonedaBase);

                        if (idPedido > 0)
                        {
                            var modificado = false;

                            if (pedidoExtra.ModalidadPago == "1")
                                modificado = Cajas.ModificarSerieyFolioCajaCredito(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdCaja, pedidoExtra.Serie, pedidoExtra.Folio);

                            if (pedidoExtra.ModalidadPago == "2")
                                modificado = Cajas.ModificarSerieyFolioCaja(Token.IdLicencia, Token.IdUsuario, pedidoExtra.IdCaja, pedidoExtra.Serie, pedidoExtra.Folio);



                            if (modificado)
                            {
                                var actualizado = Pedidos.ActualizarObservaciones(Token.IdLicencia, Token.IdUsuario, idPedido, pedidoExtra.Observaciones);

                                if (actualizado)
                                {
                                    result.Exito = true;
                                    result.Info.Estado = EstadoEntidad.Correcto;
                                    result.Info.Mensaje = idPedido.ToString();
                                }
                                else
                                {
                                    result.Exito = false;
                                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                    result.Info.Mensaje = "Error al actualizar las observaciones del pedido";
                                }
                            }
                            else
                            {
                                result.Exito = false;
                                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                                result.Info.Mensaje = "Error al actualizar la serie y el folio de la caja";
                            }
                        }
                        else
                        {
                            result.Exito = false;
                            result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                            result.Info.Mensaje = "Error al agregar el pedido";
                        }
                    }
                    else
                    {
                        result.Exito = false;
                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                        result.Info.Mensaje = "El Usuario no está registrado como Vendedor";
                    }
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = mensaje;
                }


                #endregion

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.AgregarPedidoIntegradoAbiertoConAlmacen");
            }

            return result;
        }


        public static EResultado ActualizarReferencia(EToken Token, ESesion Sesion, int idPedido, string referencia)
        {
            // Validates and then replaces the reference text of an order. On success Info.Mensaje
            // is left as the EResultado constructor set it.
            var result = new EResultado();
            var mensaje = "";

            try
            {
                //VALIDAR ENTRADAS Y VALIDAR ERROR PARA EL CATCH PRINCIPAL

                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                #region VALIDACION BACKEND

                // The reference is limited to 30 characters. A null reference passes, because the
                // ?. operator yields null and a null length compared with 30 is false, and it is
                // then sent as null.
                if (referencia?.Length > 30)
                    mensaje += "El texto del campo Referencia no debe exceder los 30 caracteres";

                // A negative id such as -5 prints with a minus sign and fails the digits-only
                // pattern. Zero and every positive int pass.
                var r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                if (!r.IsMatch(idPedido.ToString()))
                    mensaje += "El campo Id Pedido solamente admite valores numéricos";

                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    var actualizado = Pedidos.ActualizarReferencia(Token.IdLicencia, Token.IdUsuario, idPedido, referencia);
                    if (actualizado)
                    {
                        result.Exito = true;
                        result.Info.Estado = EstadoEntidad.Correcto;
                    }
                    else
                    {
                        result.Exito = false;
                        result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                        result.Info.Mensaje = "Error al actualizar la referencia del pedido";
                    }

                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    result.Info.Mensaje = mensaje;
                }


                #endregion

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                result.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarReferencia");
            }

            return result;
        }

        public static bool ActualizarFechaHoraAlta(EToken Token, ESesion Sesion, DateTime fechaHoraAlta, int idPedido)
        {
            // result starts true, so a missing token or session, or an exception, also returns
            // true; only the data layer's own false gives false.
            var result = true;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                result = Pedidos.ActualizarFechaHorAlta(Token.IdLicencia, Token.IdUsuario, idPedido, fechaHoraAlta);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ActualizarFechaHoraAlta");
            }
            return result;
        }

        public static bool DesmarcarPedidoComoEnviadoComercial(EToken Token, ESesion Sesion, int idPedido, bool EsPedido)
        {
            // EsPedido chooses the order or the sale version of the undo call. As in
            // ActualizarFechaHoraAlta, result starts true and stays true on a missing token or
            // session or on an exception.
            var result = true;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesion");

                if (EsPedido)
                {
                    result = Pedidos.DesmarcarComoEnviadoComercialPedido(Token.IdLicencia, Token.IdUsuario, idPedido);
                }
                else
                {
                    result = Pedidos.DesmarcarPedidoComoEnviadoComercial(Token.IdLicencia, Token.IdUsuario, idPedido);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.DesmarcarPedidoComoEnviadoComercial");
            }
            return result;
        }

        /// <summary>
        /// Metodo para reimprimir el ticket de un pedido
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedido"></param>
        /// <returns></returns>
        public static (EResultado, EImpresionTicket) ReimprimirTicket(EToken Token, ESesion Sesion, int idPedido)
        {
            (EResultado result, EImpresionTicket impresionTicket) info = (new EResultado(), new EImpresionTicket());

            // Builds the print job for reprinting a document. The document must exist, must not be
            // "ABIERTO", its till must allow ticket printing, and its company needs a type 1
            // ticket configuration. Each failed condition leaves Exito false with a message, and
            // only the full path fills impresionTicket.
            var mensaje = "";

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //VALIDACIONES
                var r = new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                // Negative ids fail this digits-only test. They are reported with a warning state
                // and no lookup is made.
                if (!r.IsMatch(idPedido.ToString()))
                    mensaje += "El campo Id Pedido solamente admite valores numéricos";

                //VALIDAR EXISTENCIA
                if (string.IsNullOrWhiteSpace(mensaje))
                {
                    // ObtenerPedido returns an entity with IdPedido 0 for a missing document, and
                    // the next test catches that.
                    var pedido = LNPedido.ObtenerPedido(Token, Sesion, idPedido);
                    if (pedido.IdPedido > 0)
                    {
                        // The comparison with "ABIERTO" is exact and case-sensitive.
                        if (pedido.EstatusPedido.EstatusPedido != "ABIERTO")
                        {
                            // The till is read from the document's own till, not from one the
                            // caller passes. Its flags and URL shape the print job.
                            var caja = LNCaja.ObtenerParaVentaExpress(Token, Sesion, pedido.Caja.IdCaja);

                            if (caja.ImpresionTicket)
                            {
                                var configuracionTicket = LNConfiguracionTicket.ObtenerConfiguracionTicketPorEmpresaPorTipo(Token, Sesion, pedido.Almacen.Empresa.IdEmpresa, 1);
                                // The configuration must be non-null and have a positive id, so a
                                // returned object whose id is 0 counts as missing.
                                if (configuracionTicket != null && configuracionTicket?.IdConfiguracionTicket > 0)
                                {
                                    var empresa = LNEmpresa.ObtenerDTEmpresa(Token, Sesion, pedido.Almacen.Empresa.IdEmpresa); //Empresa

                                    // The job is flagged as a reprint, and its number of copies
                                    // comes from the configuration's NumeroReImpresiones rather
                                    // than from the normal print count. The document is the
                                    // EPedido cast to IPrintableDocumento.
                                    var impresion = new EImpresionTicket()
                                    {
                                        ConfiguracionTicket = configuracionTicket,
                                        Empresa = empresa,
                                        IdAlmacen = caja.IdAlmacen,
                                        TipoImpresion = ETipoImpresionTicket.Venta,
                                        Documento = (IPrintableDocumento)pedido,
                                        Caja = caja.Nombre,
                                        CajaVendedor = caja.Alias,
                                        Cliente = pedido.Cliente.RazonSocial,
                                        IdCliente = pedido.Cliente.IdCliente,
                                        Vendedor = pedido.Vendedor.Alias,
                                        Reimpresion = true,
                                        UrlImpresionDirecta = caja.UrlImpresionDirecta,
                                        NumeroImpresiones = configuracionTicket.NumeroReImpresiones
                                    };

                                    info.impresionTicket = impresion;
                                    info.result.Exito = true;
                                }
                                else
                                    info.result.Info.Mensaje = "No fue posible reimprimir el ticket porque no existe una <a class='text-danger font-weight-bold' target='_blank' href='ConfiguracionTickets.aspx'> configuración de ticket</a> para la Empresa: " + pedido.Almacen.Empresa.Nombre;
                            }
                            else
                            {
                                info.result.Info.Mensaje = "No fue posible reimprimir el ticket porque la caja seleccionada no tiene habilitada la impresión de tickets";
                            }
                        }
                        else
                        {
                            info.result.Info.Mensaje = "No fue posible reimprimir el ticket porque la venta tiene estatus 'ABIERTO'";
                        }

                    }
                    else
                    {
                        info.result.Info.Mensaje = "La venta indicada no existe";
                    }

                }
                else
                {
                    // Only this branch sets the warning state. The other failure messages leave
                    // Estado as the constructor set it.
                    info.result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                    info.result.Info.Mensaje = mensaje;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                info.result.Exito = false;
                info.result.Info.Estado = EstadoEntidad.ADVERTENCIA;
                info.result.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ReimprimirTicket");
            }


            return info;
        }

        /// <summary>
        /// Metodo para obtener los pedidos con el id pedido origen
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idPedidoOrigen"></param>
        /// <returns></returns>
        public static List<EPedido> ObtenerPedidosPorIdPedidoOrigen(EToken Token, ESesion Sesion, int idPedidoOrigen)
        {
            // Lists the documents whose origin is idPedidoOrigen. Unlike the similar list methods,
            // a failure partway through does not clear the list, so rows converted before the
            // exception are returned. Errors are logged under the ObtenerPedido label.
            var pedido = new List<EPedido>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dtPedido = Pedidos.ObtenerPedidosPorIdPedidoOrigen(Token.IdLicencia, Token.IdUsuario, idPedidoOrigen);

                if (dtPedido != null && dtPedido.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dtPedido.Rows)
                        pedido.Add(new EPedido(dataRow));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerPedido");
            }

            return pedido;
        }

        /// <summary>
        /// Extension that overwrites an EPedidoAgil's header fields from one DataRow. A column is
        /// read only when Utilerias.ValidaColumna accepts it; otherwise a default (0, empty text,
        /// false or DateTime.MinValue) is written, so absent columns reset values instead of
        /// keeping the old ones. Detail lines are not read from the row.
        /// </summary>
        public static void AsignarDesdeDataTable(this EPedidoAgil Venta, DataRow dr)
        {
            // A null target is ignored, while a null row is not checked here.
            if (Venta == null) return;
            // The number of decimals is read first because the money fields below round with it.
            // For example, ImporteTotal 123.456 with 2 decimals becomes 123.46, and with a missing
            // column, meaning 0 decimals, it becomes 123.
            Venta.NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa") ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
            // Keeps the existing detail list and creates an empty one only when it was null.
            Venta.Detalle = Venta.Detalle ?? new List<EDetallePedidoAgil>();

            Venta.IdPedido = !Utilerias.ValidaColumna(dr, "IdPedido") ? 0 : Convert.ToInt32(dr["IdPedido"]);
            // AwayFromZero rounds midpoints away from zero, so 10.005 at 2 decimals gives 10.01
            // and -10.005 gives -10.01.
            Venta.ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal") ? 0 : Math.Round(Convert.ToDecimal(dr["ImporteTotal"]), Venta.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            Venta.ImporteImpuestos = !Utilerias.ValidaColumna(dr, "ImporteImpuestos") ? 0 : Math.Round(Convert.ToDecimal(dr["ImporteImpuestos"]), Venta.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            // Quantity, the discount percentages, the exchange rate and Saldo are copied without
            // rounding.
            Venta.CantidadProductos = !Utilerias.ValidaColumna(dr, "CantidadProductos") ? 0 : Convert.ToDecimal(dr["CantidadProductos"]);
            Venta.Referencia = !Utilerias.ValidaColumna(dr, "Referencia") ? "" : dr["Referencia"].ToString();
            // Boolean columns use &&, so a missing column gives false without calling Convert.
            Venta.Pagado = Utilerias.ValidaColumna(dr, "Pagado") && Convert.ToBoolean(dr["Pagado"]);
            Venta.PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento") ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            Venta.PorcDescuentoCliente = !Utilerias.ValidaColumna(dr, "PorcDescuentoCliente") ? 0 : Convert.ToDecimal(dr["PorcDescuentoCliente"]);
            Venta.Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            Venta.ClaveMonedaExtranjera = !Utilerias.ValidaColumna(dr, "ClaveMonedaExtranjera") ? "" : dr["ClaveMonedaExtranjera"].ToString();
            Venta.ValorTipoCambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio") ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);
            Venta.Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            Venta.Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            Venta.ClaveMonedaBase = !Utilerias.ValidaColumna(dr, "ClaveMonedaBase") ? "" : dr["ClaveMonedaBase"].ToString();
            // Any text other than exactly "CREDITO" maps to CONTADO. A missing column assigns the
            // enum member whose value is 0.
            Venta.ModalidadPago = !Utilerias.ValidaColumna(dr, "ModalidadPago") ? 0 : dr["ModalidadPago"].ToString() == "CREDITO" ? ModalidadPago.CREDITO : ModalidadPago.CONTADO;
            Venta.ImporteDescuento = !Utilerias.ValidaColumna(dr, "ImporteDescuento") ? 0 : Math.Round(Convert.ToDecimal(dr["ImporteDescuento"]), Venta.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            Venta.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            // Estatus is filled from the EstatusPedido column. It is the same field that
            // PagarVenta sets to "PAGADO" in memory.
            Venta.Estatus = !Utilerias.ValidaColumna(dr, "EstatusPedido") ? "" : dr["EstatusPedido"].ToString();
            Venta.IdDocumentoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"]);
            // MinValue marks a missing date, the same sentinel that ActualizarFechaHoraImpresion
            // returns on failure.
            Venta.FechaHoraImpresion = !Utilerias.ValidaColumna(dr, "FechaHoraImpresion") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraImpresion"]);
            Venta.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
            Venta.SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal") ? 0 : Math.Round(Convert.ToDecimal(dr["SubTotal"]), Venta.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            Venta.EsPedido = Utilerias.ValidaColumna(dr, "EsPedido") && Convert.ToBoolean(dr["EsPedido"]);
            Venta.DesglosarImpuestosCliente = Utilerias.ValidaColumna(dr, "DesglosarImpuestosCliente") && Convert.ToBoolean(dr["DesglosarImpuestosCliente"]);
            Venta.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente") ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Venta.Saldo = !Utilerias.ValidaColumna(dr, "Saldo") ? 0 : Convert.ToDecimal(dr["Saldo"]);

        }

        public static int ObtenerCountMovimientoConCapasPendientes(EToken Token, ESesion Sesion, int IdPedido)
        {
            // Zero is returned when there are no pending layered movements, and also when the
            // token or session is missing or the read fails.
            var cantidad = 0;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                cantidad = Pedidos.ObtenerCountMovimientoConCapasPendientes(Token.IdLicencia, Token.IdUsuario, IdPedido);



            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerCountMovimientoConCapasPendientes");
            }

            return cantidad;
        }

        public static EDetallePedido ObtenerTOP1MovimientoConCapasPendientes(EToken Token, ESesion Sesion, int IdPedido)
        {
            // Returns the first pending layered line as an EDetallePedido built from the first
            // row. When there is none, or on any error, a new empty EDetallePedido is returned
            // instead of null.
            var movCapa = new EDetallePedido();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dtResult = Pedidos.ObtenerTOP1MovimientoConCapasPendientes(Token.IdLicencia, Token.IdUsuario, IdPedido);
                if (dtResult != null && dtResult.Rows.Count > 0)
                    movCapa = new EDetallePedido(dtResult.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.ObtenerTOP1MovimientoConCapasPendientes");
            }

            return movCapa;
        }

    }
}
