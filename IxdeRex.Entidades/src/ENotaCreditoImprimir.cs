/*
 * Holds the same credit-note data as ENotaCredito, loaded by the same default and DataRow
 * constructors, and adapts it to IPrintableDocumento. The adapter members map printable fields
 * onto the note's own data or return fixed values. Only the explicit Folio and Referencia setters
 * store anything, so assigning through the interface changes only Folio and UUIDSustitucion. All
 * other adapter writes are discarded.
 */
using System;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System.Data;
using IxdeRex.Entidades.Interfaces;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ENotaCreditoImprimir : IPrintableDocumento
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
        /// Serie always reads as an empty string and ignores writes.
        /// </summary>
        public string Serie { get => ""; set { } }
        /// <summary>
        /// Explicit implementation lets the interface's int Folio coexist with the string Folio.
        /// The getter parses with TryParse and gives 0 when parsing fails, so "125" gives 125 and
        /// "A-12" gives 0; the setter stores the number's text.
        /// </summary>
        int IPrintableDocumento.Folio { get { int Out = 0; int.TryParse(Folio, out Out); return Out; } set => Folio = value.ToString(); }
        /// <summary>
        /// Referencia reads and writes UUIDSustitucion directly.
        /// </summary>
        public string Referencia { get => UUIDSustitucion; set => UUIDSustitucion = value; }
        /// <summary>
        /// SubTotal mirrors ImporteTotal while tax, withheld tax, discount, discount percentage and
        /// change are fixed at 0, so the printable view reports the total with no breakdown.
        /// </summary>
        public decimal SubTotal { get => ImporteTotal; set { } }
        public decimal ImporteImpuestos { get => 0; set { } }
        public decimal ImporteImpuestosRetenidos { get => 0; set { } }
        public decimal ImporteDescuento { get => 0; set { } }
        public decimal PorcDescuento { get => 0; set { } }
        public decimal Cambio { get => 0; set { } }
        /// <summary>
        /// Estatus is the result of calling ToString on the status object itself, not its
        /// EstatusNotaCredito text field.
        /// </summary>
        public string Estatus { get => EstatusNotaCredito.ToString(); set { } }
        /// <summary>
        /// The print timestamp reported is the creation time, not the current time.
        /// </summary>
        public DateTime FechaHoraImpresion { get => FechaHoraAlta; set {  } }
        /// <summary>
        /// Decimal count, foreign currency key and exchange rate are fixed at 0 or an empty string.
        /// </summary>
        public int NumeroDecimalesEmpresa { get => 0; set { } }
        public string ClaveMonedaExtranjera { get => ""; set { } }
        public decimal ValorTipoCambio { get => 0; set { } }
        /// <summary>
        /// TipoDocto is the text of ETipoDocumentoPOS.NotaCredito, and Ventas is always empty.
        /// </summary>
        public string TipoDocto { get => ETipoDocumentoPOS.NotaCredito.ToString(); set { } }
        public string Ventas { get => ""; set { } }

        /// <summary>
        /// Same initialisation as ENotaCredito, so after construction getters such as Estatus do
        /// not dereference a null status object.
        /// </summary>
        public ENotaCreditoImprimir()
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

        /// <summary>
        /// Reads the same columns with the same ValidaColumna fallbacks as ENotaCredito(DataRow); a
        /// column added to one must be added to the other for the two to stay in step.
        /// </summary>
        public ENotaCreditoImprimir(DataRow dr)
        {
            TipoDocumento = new ETipoDocumento();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            EstatusNotaCredito = new EEstatusNotaCredito();
            Cliente = new ECliente();

            IdNotaCredito = !Utilerias.ValidaColumna(dr, "IdNotaCredito", false) ? 0 : Convert.ToInt32(dr["IdNotaCredito"]);
            TipoDocumento.IdTipoDocumento = !Utilerias.ValidaColumna(dr, "IdTipoDocumento", false) ? "" : dr["IdTipoDocumento"].ToString();
            IdDocumento = !Utilerias.ValidaColumna(dr, "IdDocumento", false) ? 0 : Convert.ToInt32(dr["IdDocumento"]);
            Folio = !Utilerias.ValidaColumna(dr, "Folio", false) ? "" : dr["Folio"].ToString();
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal", false) ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
            CorreoEnvioPDF = !Utilerias.ValidaColumna(dr, "CorreoEnvioPDF", false) ? "" : dr["CorreoEnvioPDF"].ToString();

            EstatusNotaCredito.IdEstatusNotaCredito = !Utilerias.ValidaColumna(dr, "IdEstatusNotaCredito", false) ? 0 : Convert.ToInt32(dr["IdEstatusNotaCredito"]);
            EstatusNotaCredito.EstatusNotaCredito = !Utilerias.ValidaColumna(dr, "EstatusNotaCredito", false) ? "" : dr["EstatusNotaCredito"].ToString();

            Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente", false) ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocial", false) ? "" : dr["RazonSocial"].ToString();
            Cliente.RFC = !Utilerias.ValidaColumna(dr, "RFC", false) ? "" : dr["RFC"].ToString();
            Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente", false) ? "" : dr["NumeroCliente"].ToString();
            Cliente.AliasCliente = !Utilerias.ValidaColumna(dr, "AliasCliente", false) ? "" : dr["AliasCliente"].ToString();
            // Contact address comes from the CorreoContactoCliente column here as well.
            Cliente.CorreoContacto = !Utilerias.ValidaColumna(dr, "CorreoContactoCliente", false) ? "" : dr["CorreoContactoCliente"].ToString();

            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();

            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();

            ClaveMotivoCancelacion = !Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion", false) ? "" : dr["ClaveMotivoCancelacion"].ToString();
            UUIDSustitucion = !Utilerias.ValidaColumna(dr, "UUIDSustitucion", false) ? "" : dr["UUIDSustitucion"].ToString();
        }
    }
}
