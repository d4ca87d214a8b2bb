/*
 * Maps one document row from a DataRow into an exportable record, copying identifiers, customer,
 * seller, box, warehouse, currency and amounts with "" or 0 fallbacks. Status and observations are
 * derived instead of copied. Three boolean columns pick a single status text by precedence, and
 * two extra text columns are trimmed and concatenated into the observations. The empty constructor
 * gives an instance marked as not exportable.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EDocumento : IExportable
    {
        public bool Exportable { get; set; }

        [Description("IdDocumento_CONTPAQi")]
        public int IdDocumento { get; set; }
        [Description("Serie")]
        public string Serie { get; set; }
        [Description("Folio")]
        public int Folio { get; set; }
        [Description("Código_Cliente")]
        public string CodigoCliente { get; set; }
        [Description("Caja")]
        public string Caja { get; set; }
        [Description("Vendedor")]
        public string Vendedor { get; set; }
        [Description("Almacén")]
        public string Almacen { get; set; }
        /// <summary>
        /// No column of this name is read; the DataRow constructor builds the value from CTEXTOEX01
        /// and CTEXTOEX02.
        /// </summary>
        [Description("Observaciones")]
        public string Observaciones { get; set; }
        [Description("Descuento_Global")]
        public decimal DescuentoGlobal { get; set; }
        [Description("Estatus")]
        public string Estatus { get; set; }
        [Description("Referencia")]
        public string Referencia { get; set; }
        [Description("Modalidad_Pago")]
        public string ModalidadPago { get; set; }
        [Description("Moneda")]
        public string Moneda { get; set; }
        [Description("Valor_Tipo_Cambio")]
        public decimal ValorTipoCambio { get; set; }

        public EDocumento()
        {
            this.Exportable = false;
        }
        public EDocumento(DataRow dr)
        {
            this.Exportable = true;

            // Convert.ToInt32 and Convert.ToDecimal run only on accepted columns, and a
            // non-numeric value there throws rather than falling back to 0.
            this.IdDocumento = !Utilerias.ValidaColumna(dr, "IdDocumento") ? 0 : Convert.ToInt32(dr["IdDocumento"]);
            this.Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            this.Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            this.CodigoCliente = !Utilerias.ValidaColumna(dr, "CodigoCliente") ? "" : dr["CodigoCliente"].ToString();
            this.Vendedor = !Utilerias.ValidaColumna(dr, "Vendedor") ? "" : dr["Vendedor"].ToString();
            this.Caja = !Utilerias.ValidaColumna(dr, "Caja") ? "" : dr["Caja"].ToString();
            this.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            this.DescuentoGlobal = !Utilerias.ValidaColumna(dr, "DescuentoGlobal") ? 0 : Convert.ToDecimal(dr["DescuentoGlobal"]);
            this.Referencia = !Utilerias.ValidaColumna(dr, "Referencia") ? "" : dr["Referencia"].ToString();
            this.Moneda = !Utilerias.ValidaColumna(dr, "Moneda") ? "" : dr["Moneda"].ToString();
            this.ValorTipoCambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio") ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);

            this.ModalidadPago = !Utilerias.ValidaColumna(dr, "ModalidadPago") ? "" : dr["ModalidadPago"].ToString();


            // Each flag is false unless its column is accepted and converts to true, so a row with
            // none of them set is reported as "PAGADO".
            var Cancelado = Utilerias.ValidaColumna(dr, "Cancelado") && Convert.ToBoolean(dr["Cancelado"]);
            var Abierto = Utilerias.ValidaColumna(dr, "Abierto") && Convert.ToBoolean(dr["Abierto"]);
            var Facturado = Utilerias.ValidaColumna(dr, "Facturado") && Convert.ToBoolean(dr["Facturado"]);

            string CTEXTOEX01 = !Utilerias.ValidaColumna(dr, "CTEXTOEX01") ? "" : dr["CTEXTOEX01"].ToString();
            string CTEXTOEX02 = !Utilerias.ValidaColumna(dr, "CTEXTOEX02") ? "" : dr["CTEXTOEX02"].ToString();

            // The checks run in this order, so Cancelado wins over Abierto and Abierto wins over
            // Facturado. For example, Abierto and Facturado both true give "ABIERTO".
            this.Estatus = Cancelado ? "CANCELADO" :
                            Abierto ? "ABIERTO" :
                            Facturado ? "FACTURADO" : "PAGADO";

            // The trimmed texts are joined with no separator, so "Entrega " and " urgente" give
            // "Entregaurgente".
            this.Observaciones = CTEXTOEX01?.Trim() + CTEXTOEX02?.Trim();
        }
    }
}
