/*
 * Holds the smaller set of caja settings used when making a sale: ids for warehouse, vendedor and
 * default client, ticket and series/folio data, CONTPAQ concept ids and URLs. The DataRow
 * constructor maps each property from a column and falls back to 0, "" or false whenever
 * Utilerias.ValidaColumna rejects that column.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ECajaVenta
    {
        public int IdCaja { get; set; }
        public int IdAlmacen {get;set;}
        public int IdVendedor {get;set;}
        public int IdCliente { get; set; }
        public Boolean ImpresionTicket { get; set; }
        public Boolean EsGerente { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }
        public int IdConceptoDoctoCONTPAQ { get; set; }
        public int IdConceptoDoctoTimbradoCONTPAQ { get; set; }
        public string UrlBascula { get; set; }
        public string UrlImpresionDirecta { get; set; }
        public string Nombre { get; set; }
        public string Vendedor { get; set; }
        public Boolean EnviarPagosCONTPAQ { get; set; }
        public int IdConceptoDoctoPagoCONTPAQ { get; set; }
        public string SeriePago { get; set; }
        public int FolioPago { get; set; }
        /// <summary>
        /// Only the DataRow constructor assigns Alias and UrlImpresionDirecta, so on a
        /// parameterless instance they are null.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Only these five strings are set to ""; the numeric ids and flags keep their type
        /// defaults of 0 and false.
        /// </summary>
        public ECajaVenta()
        {
            Serie = "";
            UrlBascula = "";
            Nombre = "";
            Vendedor = "";
            SeriePago = "";
        }

        /// <summary>
        /// Fills the instance from one row. The name comes from a column called Nombre, unlike
        /// ECaja and ECajaImprimir, which read NombreCaja.
        /// </summary>
        public ECajaVenta(DataRow dr)
        {
            IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre") ? "" : dr["Nombre"].ToString();
            ImpresionTicket = Utilerias.ValidaColumna(dr, "ImpresionTicket") && Convert.ToBoolean(dr["ImpresionTicket"]);
            Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            UrlBascula = !Utilerias.ValidaColumna(dr, "UrlBascula") ? "" : dr["UrlBascula"].ToString();
            UrlImpresionDirecta = !Utilerias.ValidaColumna(dr, "UrlImpresionDirecta") ? "" : dr["UrlImpresionDirecta"].ToString();
            IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            // The && means a rejected column leaves EsGerente false without calling
            // Convert.ToBoolean.
            EsGerente = Utilerias.ValidaColumna(dr, "EsGerente") && Convert.ToBoolean(dr["EsGerente"]);
            // The client id is taken from the caja's default client column, IdClienteDefault.
            IdCliente = !Utilerias.ValidaColumna(dr, "IdClienteDefault") ? 0 : Convert.ToInt32(dr["IdClienteDefault"]);
            IdConceptoDoctoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQ"]);
            IdConceptoDoctoTimbradoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoTimbradoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoTimbradoCONTPAQ"]);
            Vendedor = !Utilerias.ValidaColumna(dr, "Vendedor") ? "" : dr["Vendedor"].ToString();
            Alias = !Utilerias.ValidaColumna(dr, "Alias") ? "" : dr["Alias"].ToString();
            EnviarPagosCONTPAQ = Utilerias.ValidaColumna(dr, "EnviarPagosCONTPAQ") && Convert.ToBoolean(dr["EnviarPagosCONTPAQ"]);
            IdConceptoDoctoPagoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoPagoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoPagoCONTPAQ"]);
            // Payment series and folio are read from their own columns, separate from Serie and
            // Folio above.
            SeriePago = !Utilerias.ValidaColumna(dr, "SeriePago") ? "" : dr["SeriePago"].ToString();
            FolioPago = !Utilerias.ValidaColumna(dr, "FolioPago") ? 0 : Convert.ToInt32(dr["FolioPago"]);
        }
    }
}
