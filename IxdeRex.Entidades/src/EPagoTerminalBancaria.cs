/*
 * Models payments taken through a bank card terminal against a document. EPagoTerminalBancaria is
 * the full record: amount and commission, references and status, card, bank and currency data, and
 * whether and by whom the payment was applied. It also carries display fields such as company,
 * document, register, cashier and seller names, which its DataRow constructor reads from the same
 * row. Each column is read only when Utilerias.ValidaColumna accepts it; otherwise a default is
 * used. EAgregarPagoTerminalBancaria is a smaller shape with the fields given when a payment is
 * added, and it has no row constructor.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPagoTerminalBancaria
    {
        public int IdPagoTerminalBancaria { get; set; }
        public int IdEmpresa { get; set; }
        public int IdTipoDocumento { get; set; }
        public int IdDocumento { get; set; }
        public decimal Importe { get; set; }
        public decimal ImporteComision { get; set; }
        public string Mensaje { get; set; }
        public string Referencia { get; set; }
        public string ReferenciaExterna { get; set; }
        public string ReferenciaExterna2 { get; set; }
        public string Estatus { get; set; }
        public string Tarjeta { get; set; }
        public string Banco { get; set; }
        public string ClaveMoneda { get; set; }
        /// <summary>
        /// Defaults to 0 when the column is missing, so code that multiplies or divides by it has
        /// to allow for 0.
        /// </summary>
        public decimal ValorTipoCambio { get; set; }
        public int IdFormaPago { get; set; }
        public string Terminal { get; set; }
        public string ConfiguracionAplico { get; set; }
        public bool PagoAplicado { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int? IdUsuarioAplicoPago { get; set; }
        public DateTime? FechaHoraAplicoPago { get; set; }

        /// <summary>
        /// From here down are descriptive names and the register id carried alongside the payment.
        /// The row constructor fills them the same way as the stored fields.
        /// </summary>
        public string Documento { get; set; }
        public string NombreEmpresa { get; set; }
        public string FormaPago { get; set; }
        public int IdCaja { get; set; }
        public string Caja { get; set; }
        public string Cajero { get; set; }
        public string Vendedor { get; set; }

        /// <summary>
        /// Sets six text fields to empty. ReferenciaExterna2, ClaveMoneda, Terminal,
        /// ConfiguracionAplico and the display names stay null.
        /// </summary>
        public EPagoTerminalBancaria()
        {
            Mensaje = "";
            Referencia = "";
            ReferenciaExterna = "";
            Estatus = "";
            Tarjeta = "";
            Banco = "";
        }

        public EPagoTerminalBancaria(DataRow dr)
        {
            // Convert.ToInt32 accepts any numeric type but throws on DBNull. The as int? casts
            // below instead give 0 for DBNull or for any value not boxed as Int32, such as an
            // Int64 or Int16 column.
            IdPagoTerminalBancaria = (!Utilerias.ValidaColumna(dr, "IdPagoTerminalBancaria")) ? 0 : Convert.ToInt32(dr["IdPagoTerminalBancaria"]);
            IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa")) ? 0 : (dr["IdEmpresa"] as int?) ?? 0;
            IdTipoDocumento = (!Utilerias.ValidaColumna(dr, "IdTipoDocumento")) ? 0 : (dr["IdTipoDocumento"] as int?) ?? 0;
            IdDocumento = (!Utilerias.ValidaColumna(dr, "IdDocumento")) ? 0 : (dr["IdDocumento"] as int?) ?? 0;
            Importe = (!Utilerias.ValidaColumna(dr, "Importe")) ? 0 : Convert.ToDecimal(dr["Importe"]);
            ImporteComision = (!Utilerias.ValidaColumna(dr, "ImporteComision")) ? 0 : Convert.ToDecimal(dr["ImporteComision"]);
            Mensaje = (!Utilerias.ValidaColumna(dr, "Mensaje")) ? "" : dr["Mensaje"].ToString();
            Referencia = (!Utilerias.ValidaColumna(dr, "Referencia")) ? "" : dr["Referencia"].ToString();
            ReferenciaExterna = (!Utilerias.ValidaColumna(dr, "ReferenciaExterna")) ? "" : dr["ReferenciaExterna"].ToString();
            ReferenciaExterna2 = (!Utilerias.ValidaColumna(dr, "ReferenciaExterna2")) ? "" : dr["ReferenciaExterna2"].ToString();
            Estatus = (!Utilerias.ValidaColumna(dr, "Estatus")) ? "" : dr["Estatus"].ToString();
            Tarjeta = (!Utilerias.ValidaColumna(dr, "Tarjeta")) ? "" : dr["Tarjeta"].ToString();
            Banco = (!Utilerias.ValidaColumna(dr, "Banco")) ? "" : dr["Banco"].ToString();
            ClaveMoneda = (!Utilerias.ValidaColumna(dr, "ClaveMoneda")) ? "" : dr["ClaveMoneda"].ToString();
            ValorTipoCambio = (!Utilerias.ValidaColumna(dr, "ValorTipoCambio")) ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);
            IdFormaPago = (!Utilerias.ValidaColumna(dr, "IdFormaPago")) ? 0 : (dr["IdFormaPago"] as int?) ?? 0;
            Terminal = (!Utilerias.ValidaColumna(dr, "Terminal")) ? "" : dr["Terminal"].ToString();
            ConfiguracionAplico = (!Utilerias.ValidaColumna(dr, "ConfiguracionAplico")) ? "" : dr["ConfiguracionAplico"].ToString();
            PagoAplicado = (!Utilerias.ValidaColumna(dr, "PagoAplicado")) ? false : Convert.ToBoolean(dr["PagoAplicado"]);
            IdUsuarioAlta = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta")) ? 0 : (dr["IdUsuarioAlta"] as int?) ?? 0;
            FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
            // There are three outcomes: a missing column gives 0, DBNull or a non-Int32 value
            // gives null, and an Int32 keeps its value. The date below behaves the same way, with
            // DateTime.MinValue in place of 0.
            IdUsuarioAplicoPago = (!Utilerias.ValidaColumna(dr, "IdUsuarioAplicoPago")) ? 0 : dr["IdUsuarioAplicoPago"] as int?;
            FechaHoraAplicoPago = (!Utilerias.ValidaColumna(dr, "FechaHoraAplicoPago")) ? DateTime.MinValue : dr["FechaHoraAplicoPago"] as DateTime?;
            Documento = (!Utilerias.ValidaColumna(dr, "Documento")) ? "" : dr["Documento"].ToString();
            NombreEmpresa = (!Utilerias.ValidaColumna(dr, "NombreEmpresa")) ? "" : dr["NombreEmpresa"].ToString();
            FormaPago = (!Utilerias.ValidaColumna(dr, "FormaPago")) ? "" : dr["FormaPago"].ToString();
            IdCaja = (!Utilerias.ValidaColumna(dr, "IdCaja")) ? 0 : Convert.ToInt32(dr["IdCaja"]);
            Caja = (!Utilerias.ValidaColumna(dr, "Caja")) ? "" : dr["Caja"].ToString();
            Cajero = (!Utilerias.ValidaColumna(dr, "Cajero")) ? "" : dr["Cajero"].ToString();
            Vendedor = (!Utilerias.ValidaColumna(dr, "Vendedor")) ? "" : dr["Vendedor"].ToString();
        }

    }
    /// <summary>
    /// Carries the input for registering a terminal payment. Compared with EPagoTerminalBancaria it
    /// lacks the status, card, bank, application and audit fields, and it is not marked
    /// Serializable.
    /// </summary>
    public class EAgregarPagoTerminalBancaria
    {
        public int IdPagoTerminalBancaria { get; set; }
        public int IdEmpresa { get; set; }
        public int IdTipoDocumento { get; set; }
        public int IdDocumento { get; set; }
        public decimal Importe { get; set; }
        public decimal ImporteComision { get; set; }
        public string Mensaje { get; set; }
        public string ClaveMoneda { get; set; }
        public decimal ValorTipoCambio { get; set; }
        public int IdFormaPago { get; set; }
        public string Referencia { get; set; }
        public string Terminal { get; set; }
        public string ConfiguracionAplico { get; set; }
        /// <summary>
        /// Only Mensaje, Referencia and ClaveMoneda start empty; Terminal and ConfiguracionAplico
        /// stay null.
        /// </summary>
        public EAgregarPagoTerminalBancaria()
        {
            Mensaje = "";
            Referencia = "";
            ClaveMoneda = "";
        }
    } 
}
