/*
 * Holds one order for printing through IPrintableDocumento: its header amounts, currency, client
 * and status fields, plus a list of EDetallePedidoAgil lines. The parameterless constructor builds
 * an empty order with "" strings and an existing Detalle list. The DataRow constructor maps each
 * known column to a property and falls back to a default when Utilerias.ValidaColumna rejects the
 * column. Money amounts are rounded to the company's decimal count, so that count must be read
 * before any amount. Neither constructor adds detail lines.
 */
using IxdeRex.Entidades.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPedidoAgil : IPrintableDocumento
    {


        #region Properties


            /// <summary>
            /// Read-only alias of IdPedido; it has no field of its own, so setting IdPedido changes
            /// it too.
            /// </summary>
            public int IdDocumento
            {
            get { return IdPedido; }
            }


            public int IdPedido { get; set; }
            public int IdDocumentoCONTPAQ { get; set; }
            public decimal ImporteTotal { get; set; }
            public decimal SubTotal { get; set; }
            public decimal ImporteImpuestos { get; set; }
            public decimal ImporteImpuestosRetenidos { get; set; }
            public decimal CantidadProductos { get; set; }
            public string Referencia { get; set; }
            public bool Pagado { get; set; }
            public ModalidadPago ModalidadPago { get; set; }
            public decimal PorcDescuentoCliente { get; set; }
            public decimal PorcDescuento { get; set; }
            public string Observaciones { get; set; }
            public string ClaveMonedaExtranjera { get; set; }
            public decimal ValorTipoCambio { get; set; }
            public string Serie { get; set; }
            public int Folio { get; set; }
            public int IdAlmacen { get; set; }
            public string ClaveMonedaBase { get; set; }
            public string Estatus { get; set; }
            public decimal ImporteDescuento { get; set; }
            public decimal Saldo { get; set; }
            public List<EDetallePedidoAgil> Detalle { get; set; }
            public int NumeroDecimalesEmpresa { get; set; }
            public DateTime FechaHoraImpresion { get; set; }
            public DateTime FechaHoraAlta { get; set; }
            public bool EsPedido { get; set; }
            public bool DesglosarImpuestosCliente { get; set; }
            public int IdCliente { get; set; }
            public string RFCCliente { get; set; }
            public decimal Cambio { get; set; }


            public string TipoDocto { get; }


            public string Ventas
            {
            get { return ""; }
            }


        #endregion Properties


        #region Constructors


                        /// <summary>
                        /// Gives every string property "" and creates an empty Detalle list, so
                        /// callers can concatenate or iterate without null checks. Numbers stay 0,
                        /// booleans false, dates DateTime.MinValue and ModalidadPago its default
                        /// enum value.
                        /// </summary>
                        public EPedidoAgil()
                        {
                        Referencia = "";
            Observaciones = "";
            ClaveMonedaExtranjera = "";
            Serie = "";
            ClaveMonedaBase = "";
            Estatus = "";
            RFCCliente = "";
            Detalle = new List<EDetallePedidoAgil>();
            }
                        /// <summary>
                        /// Each column is read only when Utilerias.ValidaColumna accepts it.
                        /// Otherwise the field gets a default: 0, "", false, DateTime.MinValue or
                        /// ModalidadPago.NINGUNO. Detalle is never filled here and stays empty.
                        /// </summary>
                        public EPedidoAgil(DataRow dr)
                        {
                        Detalle = new List<EDetallePedidoAgil>();

            // Must stay first: every Math.Round below uses this value as its decimal count. If the
            // column is missing, it is 0 and the amounts round to whole units. Math.Round throws
            // ArgumentOutOfRangeException for a count below 0 or above 28.
            NumeroDecimalesEmpresa =						!Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa", false) ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
            IdPedido =						!Utilerias.ValidaColumna(dr, "IdPedido", false) ? 0 : Convert.ToInt32(dr["IdPedido"]);
            // Rounds midpoints away from zero instead of to even. With 2 decimals, 12.345 becomes
            // 12.35; with 0 decimals, 2.5 becomes 3, not 2. ImporteImpuestos,
            // ImporteImpuestosRetenidos, ImporteDescuento and SubTotal follow the same rule.
            ImporteTotal =					!Utilerias.ValidaColumna(dr, "ImporteTotal", false) ? 0 : Math.Round(Convert.ToDecimal(dr["ImporteTotal"]), NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            ImporteImpuestos =				!Utilerias.ValidaColumna(dr, "ImporteImpuestos", false) ? 0 : Math.Round(Convert.ToDecimal(dr["ImporteImpuestos"]), NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            ImporteImpuestosRetenidos =		!Utilerias.ValidaColumna(dr, "ImporteImpuestosRetenidos", false) ? 0 : Math.Round(Convert.ToDecimal(dr["ImporteImpuestosRetenidos"]), NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            // Quantities, discount percentages, ValorTipoCambio and Saldo are stored as read, with
            // no rounding.
            CantidadProductos =				!Utilerias.ValidaColumna(dr, "CantidadProductos", false) ? 0 : Convert.ToDecimal(dr["CantidadProductos"]);
            Referencia =					!Utilerias.ValidaColumna(dr, "Referencia", false) ? "" : dr["Referencia"].ToString();
            // The boolean columns test the condition without negation but keep the same outcome:
            // false when the column is rejected.
            Pagado =						Utilerias.ValidaColumna(dr, "Pagado", false) ? Convert.ToBoolean(dr["Pagado"]) : false;
            PorcDescuento =					!Utilerias.ValidaColumna(dr, "PorcDescuento", false) ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            PorcDescuentoCliente =			!Utilerias.ValidaColumna(dr, "PorcDescuentoCliente", false) ? 0 : Convert.ToDecimal(dr["PorcDescuentoCliente"]);
            Observaciones =					!Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            ClaveMonedaExtranjera =			!Utilerias.ValidaColumna(dr, "ClaveMonedaExtranjera", false) ? "" : dr["ClaveMonedaExtranjera"].ToString();
            ValorTipoCambio =				!Utilerias.ValidaColumna(dr, "ValorTipoCambio", false) ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);
            Serie =							!Utilerias.ValidaColumna(dr, "Serie", false) ? "" : dr["Serie"].ToString();
            Folio =							!Utilerias.ValidaColumna(dr, "Folio", false) ? 0 : Convert.ToInt32(dr["Folio"]);
            ClaveMonedaBase =				!Utilerias.ValidaColumna(dr, "ClaveMonedaBase", false) ? "" : dr["ClaveMonedaBase"].ToString();
            // Only the exact text "CREDITO" maps to CREDITO. Any other value that passes the
            // check, including "credito" or "", becomes CONTADO. A rejected column gives NINGUNO.
            ModalidadPago =					!Utilerias.ValidaColumna(dr, "ModalidadPago", false) ? ModalidadPago.NINGUNO : (dr["ModalidadPago"].ToString() == "CREDITO" ? ModalidadPago.CREDITO : ModalidadPago.CONTADO);
            ImporteDescuento =				!Utilerias.ValidaColumna(dr, "ImporteDescuento", false) ? 0 : Math.Round(Convert.ToDecimal(dr["ImporteDescuento"]), NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            IdAlmacen =						!Utilerias.ValidaColumna(dr, "IdAlmacen", false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            // The column is named EstatusPedido, not Estatus.
            Estatus =						!Utilerias.ValidaColumna(dr, "EstatusPedido", false) ? "" : dr["EstatusPedido"].ToString();
            IdDocumentoCONTPAQ =			!Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQ", false) ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"]);
            // DateTime.MinValue marks a date the row did not supply.
            FechaHoraImpresion =			!Utilerias.ValidaColumna(dr, "FechaHoraImpresion", false) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraImpresion"]);
            FechaHoraAlta =					!Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
            SubTotal =						!Utilerias.ValidaColumna(dr, "SubTotal", false) ? 0 : Math.Round(Convert.ToDecimal(dr["SubTotal"]), NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
            EsPedido =						Utilerias.ValidaColumna(dr, "EsPedido", false) ? Convert.ToBoolean(dr["EsPedido"]) : false;
            DesglosarImpuestosCliente =		Utilerias.ValidaColumna(dr, "DesglosarImpuestosCliente", false) ? Convert.ToBoolean(dr["DesglosarImpuestosCliente"]) : false;
            IdCliente =						!Utilerias.ValidaColumna(dr, "IdCliente", false) ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Saldo =							!Utilerias.ValidaColumna(dr, "Saldo", false) ? 0 : Convert.ToDecimal(dr["Saldo"]);
            // The client RFC comes from the column named RFC.
            RFCCliente =					!Utilerias.ValidaColumna(dr, "RFC", false) ? "" : dr["RFC"].ToString();
            
            
            }


        #endregion Constructors
    
    }
}
