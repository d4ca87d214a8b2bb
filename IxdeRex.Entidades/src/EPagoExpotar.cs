/*
 * Flattens a payment row into read-only text columns for export through IExportable. Every value
 * is converted once in the constructor and cannot change afterwards.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPagoExpotar : IExportable
    {

        #region Atributos

        public string IdDocumento { get; }
        public string Serie { get; }
        public string Folio { get; }
        public string Forma_Pago { get; }
        public string Importe { get; }
        public string Referencia_Pago { get; }
        public string Fecha_Pago { get; }
        public string Cambio { get; }
        public string TipoCambio { get; }
        public string Clave_Moneda { get; }

        #endregion

        #region Constructores

        public EPagoExpotar(DataRow dr)
        {
            // A present column is stored with a leading apostrophe, e.g. IdReferencia 1520 becomes
            // "'1520". A column rejected by Utilerias.ValidaColumna gives an empty string with no
            // apostrophe.
            IdDocumento = !Utilerias.ValidaColumna(dr, "IdReferencia") ? "" : "'" + dr["IdReferencia"].ToString();
            Serie = !Utilerias.ValidaColumna(dr, "SeriePedido") ? "" : "'" + dr["SeriePedido"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "FolioPedido") ? "" : "'" + dr["FolioPedido"].ToString();
            Forma_Pago = !Utilerias.ValidaColumna(dr, "FormaPago") ? "" : "'" + dr["FormaPago"].ToString();
            // Numeric cells are turned into text by the cell's own ToString, so the decimal
            // separator follows the current culture.
            Importe = !Utilerias.ValidaColumna(dr, "Importe") ? "" : "'" + dr["Importe"].ToString();
            Referencia_Pago = !Utilerias.ValidaColumna(dr, "ReferenciaPago") ? "" : "'" + dr["ReferenciaPago"].ToString();
            // The payment date is the only value without an apostrophe. It keeps only the date, in
            // the current culture's short date format, and drops the time.
            Fecha_Pago = !Utilerias.ValidaColumna(dr, "FechaHora") ? "" : Convert.ToDateTime(dr["FechaHora"]).ToShortDateString();
            Cambio = !Utilerias.ValidaColumna(dr, "Cambio") ? "" : "'" + dr["Cambio"].ToString();
            TipoCambio = !Utilerias.ValidaColumna(dr, "TipoCambio") ? "" : "'" + dr["TipoCambio"].ToString();
            Clave_Moneda = !Utilerias.ValidaColumna(dr, "ClaveMoneda") ? "" : "'" + dr["ClaveMoneda"].ToString();
        }

        #endregion
    }
}
