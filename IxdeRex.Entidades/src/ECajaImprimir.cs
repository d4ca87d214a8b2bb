/*
 * Holds a caja in a flat, display-oriented form. Status, product-search option and CONTPAQ
 * concepts are plain strings or ids rather than nested entities, and TipoSistema is the only
 * nested object. The parameterless constructor gives a blank instance. The DataRow constructor
 * reads each value by column name and falls back to 0, "", false or 1900-01-01 whenever
 * Utilerias.ValidaColumna rejects the column.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// For binary serialization, the nested ETipoSistema type must also be serializable.
    /// </summary>
    [Serializable]
    public class ECajaImprimir
    {
        public int IdCaja { get; set; }        
        /// <summary>
        /// A bare id here where ECaja holds a full EVendedor; the DataRow constructor reads it from
        /// the IdVendedor column.
        /// </summary>
        public int IdVendedor { get; set; }
        public string Nombre { get; set; }
        /// <summary>
        /// Status text only, filled from the EstatusCaja column; there is no status id in this
        /// form.
        /// </summary>
        public string Estatus { get; set; }
        public string IP { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public DateTime FechaHoraCambio { get; set; }                         
        /// <summary>
        /// Holds the option's text, whereas ECaja keeps only IdOpcionBuscarProductoDefault.
        /// </summary>
        public string OpcionBuscarProducto { get; set; }        
        public Boolean EditableTipoPago { get; set; }
        public Boolean EditableAplicarPago { get; set; }
        public Boolean ImpresionTicket { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }
        public Boolean UsaSerieFolio { get; set; }
        public int TipoCaja { get; set; }
        public Boolean AsociarModalidadPago { get; set; }
        public string SerieCredito { get; set; }
        public int FolioCredito { get; set; }
        public Boolean IncluirDetalleVentasEnCorte { get; set; }
        public ETipoSistema TipoSistema { get; set; }
        /// <summary>
        /// The CONTPAQ concepts are kept as code strings, including a Pedido code that ECaja lacks.
        /// </summary>
        public string CodigoConceptoDoctoTimbradoCONTPAQ { get; set; }
        public string CodigoConceptoDoctoTimbradoCONTPAQCredito { get; set; }
        public string CodigoConceptoDoctoCONTPAQ { get; set; }
        public string CodigoConceptoDoctoCONTPAQCredito { get; set; }
        public string CodigoConceptoDoctoPagoCONTPAQ { get; set; }
        public string CodigoConceptoDoctoPedidoCONTPAQ { get; set; }
        /// <summary>
        /// The parameterless constructor does not set this flag, so it keeps bool's default of
        /// false.
        /// </summary>
        public Boolean EnviarPagosCONTPAQ { get; set; }
        public string UrlBascula { get; set; }
        public string SerieFactura { get; set; }
        public string SerieFacturaCredito { get; set; }

        /// <summary>
        /// Builds an empty instance. The strings are set to "" so display code can use them without
        /// null checks, though IdVendedor and both timestamps keep their type defaults (0 and
        /// DateTime.MinValue).
        /// </summary>
        public ECajaImprimir()
        {
            Estatus = "";
            // TipoSistema is the only reference member that must be allocated for callers to write
            // TipoSistema.IdTipoSistema.
            TipoSistema = new ETipoSistema();
            
            IdCaja = 0;
            Nombre = "";
            IP = "";
            OpcionBuscarProducto = "";
            EditableTipoPago = false;
            EditableAplicarPago = false;
            ImpresionTicket = false;
            Serie = "";
            SerieFactura = "";
            SerieFacturaCredito = "";
            Folio = 0;
            UsaSerieFolio = false;
            TipoCaja = 0;
            AsociarModalidadPago = false;
            SerieCredito = "";
            FolioCredito = 0;            
            UrlBascula = "";
            AsociarModalidadPago = false;
            SerieCredito = "";
            FolioCredito = 0;
            IncluirDetalleVentasEnCorte = false;
            CodigoConceptoDoctoTimbradoCONTPAQ = "";
            CodigoConceptoDoctoTimbradoCONTPAQCredito = "";
            CodigoConceptoDoctoCONTPAQ = "";
            CodigoConceptoDoctoCONTPAQCredito = "";
            CodigoConceptoDoctoPagoCONTPAQ = "";
            CodigoConceptoDoctoPedidoCONTPAQ = "";
        }

        /// <summary>
        /// Fills the instance from one row, with the same fallback for each column as the ECaja row
        /// constructor.
        /// </summary>
        public ECajaImprimir(DataRow dr)
        {                        
            // Created before the TipoSistema members are assigned further down.
            TipoSistema = new ETipoSistema();
            

            // A row with IdCaja = 7 gives 7. A column that ValidaColumna rejects gives 0, and a
            // value it accepts that cannot be converted makes Convert throw.
            IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
            IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja") ? "" : dr["NombreCaja"].ToString();
            IP = !Utilerias.ValidaColumna(dr, "IP") ? "" : dr["IP"].ToString();
            // The date is parsed from its string form, which uses the current culture's rules.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            // Read as text and never converted, so any value type in the column is accepted.
            OpcionBuscarProducto = !Utilerias.ValidaColumna(dr, "OpcionBuscarProducto") ? "" : dr["OpcionBuscarProducto"].ToString();
            // The && short-circuit keeps Convert.ToBoolean from running when the column check
            // fails.
            EditableTipoPago = Utilerias.ValidaColumna(dr, "EditableTipoPago") && Convert.ToBoolean(dr["EditableTipoPago"]);
            EditableAplicarPago = Utilerias.ValidaColumna(dr, "EditableAplicarPago") && Convert.ToBoolean(dr["EditableAplicarPago"]);
            ImpresionTicket = Utilerias.ValidaColumna(dr, "ImpresionTicket") && Convert.ToBoolean(dr["ImpresionTicket"]);
            Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            UsaSerieFolio = Utilerias.ValidaColumna(dr, "UsaSerieFolio") && Convert.ToBoolean(dr["UsaSerieFolio"]);
            TipoCaja = !Utilerias.ValidaColumna(dr, "TipoCaja") ? 0 : Convert.ToInt32(dr["TipoCaja"]);
            AsociarModalidadPago = Utilerias.ValidaColumna(dr, "AsociarModalidadPago") && Convert.ToBoolean(dr["AsociarModalidadPago"]);
            SerieCredito = !Utilerias.ValidaColumna(dr, "SerieCredito") ? "" : dr["SerieCredito"].ToString();
            FolioCredito = !Utilerias.ValidaColumna(dr, "FolioCredito") ? 0 : Convert.ToInt32(dr["FolioCredito"]);
            IncluirDetalleVentasEnCorte = Utilerias.ValidaColumna(dr, "IncluirDetalleVentasEnCorte") && Convert.ToBoolean(dr["IncluirDetalleVentasEnCorte"]);
            EnviarPagosCONTPAQ = Utilerias.ValidaColumna(dr, "EnviarPagosCONTPAQ") && Convert.ToBoolean(dr["EnviarPagosCONTPAQ"]);
            UrlBascula = !Utilerias.ValidaColumna(dr, "UrlBascula") ? "" : dr["UrlBascula"].ToString();
            // Reads the EstatusCaja column into Estatus, so the property name and the column name
            // differ.
            Estatus = !Utilerias.ValidaColumna(dr, "EstatusCaja") ? "" : dr["EstatusCaja"].ToString();

            TipoSistema.IdTipoSistema = !Utilerias.ValidaColumna(dr, "IdTipoSistema") ? 0 : Convert.ToInt32(dr["IdTipoSistema"]);
            TipoSistema.TipoSistema = !Utilerias.ValidaColumna(dr, "TipoSistema") ? "" : dr["TipoSistema"].ToString();
            SerieFactura = !Utilerias.ValidaColumna(dr, "SerieFactura") ? "" : dr["SerieFactura"].ToString();
            SerieFacturaCredito = !Utilerias.ValidaColumna(dr, "SerieFacturaCredito") ? "" : dr["SerieFacturaCredito"].ToString();
            // Each concept code is copied with ToString, so a numeric code column is stored as its
            // text.
            CodigoConceptoDoctoTimbradoCONTPAQ = !Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoTimbradoCONTPAQ") ? "" : dr["CodigoConceptoDoctoTimbradoCONTPAQ"].ToString();
            CodigoConceptoDoctoTimbradoCONTPAQCredito = !Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoTimbradoCONTPAQCredito") ? "" : dr["CodigoConceptoDoctoTimbradoCONTPAQCredito"].ToString();
            CodigoConceptoDoctoCONTPAQ = !Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoCONTPAQ") ? "" : dr["CodigoConceptoDoctoCONTPAQ"].ToString();
            CodigoConceptoDoctoCONTPAQCredito = !Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoCONTPAQCredito") ? "" : dr["CodigoConceptoDoctoCONTPAQCredito"].ToString();
            CodigoConceptoDoctoPagoCONTPAQ = !Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoPagoCONTPAQ") ? "" : dr["CodigoConceptoDoctoPagoCONTPAQ"].ToString();
            CodigoConceptoDoctoPedidoCONTPAQ = !Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoPedidoCONTPAQ") ? "" : dr["CodigoConceptoDoctoPedidoCONTPAQ"].ToString();
        }


    }
}
