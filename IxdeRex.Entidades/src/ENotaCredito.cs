/*
 * Models a credit note and fills it either with non-null defaults or from a DataRow. The DataRow
 * constructor first creates every nested object, then fills the note's own fields and the
 * id-and-text parts of its type, status, client and both users. Each column is read only when
 * Utilerias.ValidaColumna returns true for it; otherwise the field gets 0, an empty string or a
 * fixed fallback date. Both constructors leave no string property or nested object null.
 */
using System;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Serializable only covers this type; nested entity objects must be serializable too when a
    /// binary-style serializer walks the graph.
    /// </summary>
    [Serializable]
    public class ENotaCredito : ICFDI
    {
        public int IdNotaCredito { get; set; }
        public ETipoDocumento TipoDocumento { get; set; }
        public int IdDocumento { get; set; }
        public string Folio { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string Observaciones { get; set; }
        public decimal ImporteTotal { get; set; }
        public EEstatusNotaCredito EstatusNotaCredito { get; set; }
        public ECliente Cliente { get; set; }

        public string CorreoEnvioPDF { get; set; }
        public string ClaveMotivoCancelacion { get; set; }
        public string UUIDSustitucion { get; set; }

        /// <summary>
        /// Nested objects are created up front so callers can set TipoDocumento.IdTipoDocumento or
        /// Cliente.IdCliente directly without a null check.
        /// </summary>
        public ENotaCredito()
        {
            TipoDocumento = new ETipoDocumento();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            EstatusNotaCredito = new EEstatusNotaCredito();
            Cliente = new ECliente();
            Folio = "";
            Observaciones = "";
            CorreoEnvioPDF = "";
            ClaveMotivoCancelacion = "";
            UUIDSustitucion = "";
        }

        public ENotaCredito(DataRow dr)
        {
            // The nested objects must exist before the lines below write into their properties;
            // without these lines those writes throw NullReferenceException.
            TipoDocumento = new ETipoDocumento();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            EstatusNotaCredito = new EEstatusNotaCredito();
            Cliente = new ECliente();

            IdNotaCredito = !Utilerias.ValidaColumna(dr, "IdNotaCredito", false) ? 0 : Convert.ToInt32(dr["IdNotaCredito"]);
            // IdTipoDocumento is a string key, so its fallback is an empty string rather than 0.
            TipoDocumento.IdTipoDocumento = !Utilerias.ValidaColumna(dr, "IdTipoDocumento", false) ? "" : dr["IdTipoDocumento"].ToString();
            IdDocumento = !Utilerias.ValidaColumna(dr, "IdDocumento", false) ? 0 : Convert.ToInt32(dr["IdDocumento"]);
            Folio = !Utilerias.ValidaColumna(dr, "Folio", false) ? "" : dr["Folio"].ToString();
            // Missing creation and change stamps fall back to the fixed date built here, not
            // DateTime.MinValue.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal", false) ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
            CorreoEnvioPDF = !Utilerias.ValidaColumna(dr, "CorreoEnvioPDF", false) ? "" : dr["CorreoEnvioPDF"].ToString();

            // Only the id and text of the status are loaded.
            EstatusNotaCredito.IdEstatusNotaCredito = !Utilerias.ValidaColumna(dr, "IdEstatusNotaCredito", false) ? 0 : Convert.ToInt32(dr["IdEstatusNotaCredito"]);
            EstatusNotaCredito.EstatusNotaCredito = !Utilerias.ValidaColumna(dr, "EstatusNotaCredito", false) ? "" : dr["EstatusNotaCredito"].ToString();

            Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente", false) ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocial", false) ? "" : dr["RazonSocial"].ToString();
            Cliente.RFC = !Utilerias.ValidaColumna(dr, "RFC", false) ? "" : dr["RFC"].ToString();
            Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente", false) ? "" : dr["NumeroCliente"].ToString();
            Cliente.AliasCliente = !Utilerias.ValidaColumna(dr, "AliasCliente", false) ? "" : dr["AliasCliente"].ToString();
            // The client's contact address comes from the column CorreoContactoCliente, not
            // CorreoContacto, so the row must carry that column name.
            Cliente.CorreoContacto = !Utilerias.ValidaColumna(dr, "CorreoContactoCliente", false) ? "" : dr["CorreoContactoCliente"].ToString();

            // Creator and last modifier follow one pattern: IdUsuario and Usuario come from
            // columns suffixed Alta or Cambio.
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();

            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();

            // Cancellation key and replacement UUID get empty-string fallbacks like the other text
            // fields.
            ClaveMotivoCancelacion = !Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion", false) ? "" : dr["ClaveMotivoCancelacion"].ToString();
            UUIDSustitucion = !Utilerias.ValidaColumna(dr, "UUIDSustitucion", false) ? "" : dr["UUIDSustitucion"].ToString();
        }
    }
}
