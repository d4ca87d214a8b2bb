/*
 * Turns the order rows returned for reprinting into objects that pair each order header with its
 * detail lines. PedidosParaReimpresion asks Pedidos for the matching rows and copies each column
 * into a clPedidoComercial. It then loads that order's lines with a separate call per order.
 * Respuesta and Mensaje carry a status code and text. Both constructors create an empty order and
 * an empty list, so Pedido and lstDetalles are non-null after either one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace IxdeRex
{
    public class clPedidoReimpresion
    {
        public int Respuesta { get; set; }
        public string Mensaje { get; set; }
        public clPedidoComercial Pedido { get; set; }
        public List<clDetallePedidoComercial> lstDetalles { get; set; }

        public clPedidoReimpresion()
        {
            Mensaje = "";
            Pedido = new clPedidoComercial();
            lstDetalles = new List<clDetallePedidoComercial>();
        }

        public clPedidoReimpresion(int pRespuesta, string pMensaje)
        {
            this.Respuesta = pRespuesta;
            this.Mensaje = pMensaje;
            this.Pedido = new clPedidoComercial();
            this.lstDetalles = new List<clDetallePedidoComercial>();
        }

        /// <summary>
        /// Uses no fields of the instance it is called on. Each result is a new object built with
        /// the parameterless constructor, so its Respuesta stays 0 and its Mensaje stays empty.
        /// With n rows, n + 1 data calls are made: one for the headers and one detail lookup per
        /// order.
        /// </summary>
        public List<clPedidoReimpresion> PedidosParaReimpresion(int idLicencia, int idUsuario, int idVendedor, int idCaja, string serie, int folio) 
        {
            List<clPedidoReimpresion> Pedidos = new List<clPedidoReimpresion>();

            DataTable dt = IxdeRex.Pedidos.ObtenerPedidosParaReimpresion(idLicencia, idUsuario, idVendedor, idCaja, serie, folio);
            foreach (DataRow Deta in dt.Rows)
            {
                clPedidoReimpresion pedidoReimpresion = new clPedidoReimpresion();

                // Coordinates are parsed with the invariant culture, so "19.43" reads as 19.43
                // even on a machine whose culture uses a comma as the decimal separator. A null
                // FechaHoraTermino becomes DateTime.MinValue and a null IdAlmacen becomes 0. The
                // other columns have no null fallback, so a null in them throws out of this
                // method. Folio is converted from its text form.
                pedidoReimpresion.Pedido = new clPedidoComercial()
                {
                    IdPedido = Convert.ToInt32(Deta["IdPedido"]),
                    FechaHora = Convert.ToDateTime(Deta["FechaHoraAlta"]),
                    IdCliente = Convert.ToInt32(Deta["IdCliente"]),
                    Saldo = Convert.ToDecimal(Deta["Saldo"]),
                    LatA = float.Parse(Deta["LatA"].ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat),
                    LonA = float.Parse(Deta["LonA"].ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat),
                    LatD = float.Parse(Deta["LatD"].ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat),
                    LonD = float.Parse(Deta["LonD"].ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat),
                    FechaHoraTermino = Deta["FechaHoraTermino"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(Deta["FechaHoraTermino"]),
                    ImporteTotal = Convert.ToDecimal(Deta["ImporteTotal"]),
                    ImportePagado = Convert.ToDecimal(Deta["ImportePagado"]),
                    RazonSocial = Deta["RazonSocialCliente"].ToString(),
                    Referencia = Deta["Referencia"].ToString(),
                    SubTotal = Convert.ToDecimal(Deta["SubTotal"]),
                    ImporteImpuestos = Convert.ToDecimal(Deta["ImporteImpuestos"]),
                    ImporteImpuestosEsp = Convert.ToDecimal(Deta["ImporteImpuestoEspeciales"]),
                    IdEstatusPedido = Convert.ToInt32(Deta["IdEstatusPedido"]),
                    Serie = Deta["Serie"].ToString(),
                    Folio = Convert.ToInt32(Deta["Folio"].ToString()),
                    IdCaja = Convert.ToInt32(Deta["IdCaja"]),
                    CorteCaja = Convert.ToBoolean(Deta["CorteCaja"]),
                    observaciones = Deta["Observaciones"].ToString(),
                    IdAlmacen = Deta["IdAlmacen"] == DBNull.Value ? 0 : Convert.ToInt32(Deta["IdAlmacen"]),
                    FechaHoraCambio = Convert.ToDateTime(Deta["FechaHoraCambio"]),
                    PorcDescuento = Convert.ToDecimal(Deta["PorcDescuento"]),
                    IdVendedor = Convert.ToInt32(Deta["IdVendedor"]),
                    ValorTipoCambio = Convert.ToDecimal(Deta["ValorTipoCambio"]),
                    ClaveMoneda = Deta["ClaveMonedaExtranjera"].ToString(),
                    ClaveMonedaBase = Deta["ClaveMonedaBase"].ToString(),
                    ImporteDescuento = Convert.ToDecimal(Deta["ImporteDescuento"])
                };

                // A separate instance is created because ListaDetallePedidoPorIdPedido is called
                // on an instance. Its result replaces the empty list set by the constructor.
                clDetallePedidoComercial detalle = new clDetallePedidoComercial();
                pedidoReimpresion.lstDetalles = detalle.ListaDetallePedidoPorIdPedido(idLicencia, idUsuario, Convert.ToInt32(Deta["IdPedido"]));

                Pedidos.Add(pedidoReimpresion);
            }

            return Pedidos;
        } 
    }
}
