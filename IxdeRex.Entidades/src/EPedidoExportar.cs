/*
 * Turns one DataRow into a flat set of text fields for export through IExportable. Each property
 * reads one column, sometimes under a different name, such as IdPedido, NombreCaja,
 * UsuarioVendedor, PorcDescuento, EstatusPedido or ClaveMonedaExtranjera.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPedidoExportar : Sincronizaciones.Interfaces.IExportable
    {
        #region Propertys

        public string IdDocumento { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public string NumeroCliente { get; set; }
        public string Caja { get; set; }
        public string Vendedor { get; set; }
        public string Almacen { get; set; }
        public string Observaciones { get; set; }
        public string Descuento_Global { get; set; }
        public string Estatus { get; set; }
        public string Referencia { get; set; }
        public string Modalidad_Pago { get; set; }
        public string Moneda { get; set; }
        public string Valor_Tipo_Cambio { get; set; }
        #endregion

        #region Metodos

        #region EPedidoExportar

        public EPedidoExportar(System.Data.DataRow dr)
        {
            // Each accepted value gets a leading apostrophe, so Folio 15 becomes "'15". A rejected
            // column gives "" with no apostrophe, which keeps it distinct from an accepted empty
            // value, "'". Numbers and decimals come from ToString() with the current culture, so
            // the decimal separator of PorcDescuento and ValorTipoCambio depends on the machine.
            IdDocumento = !Utilerias.ValidaColumna(dr, "IdPedido", false) ? "" : "'" + dr["IdPedido"].ToString();
            Serie = !Utilerias.ValidaColumna(dr, "Serie", false) ? "" : "'" + dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio", false) ? "" : "'" + dr["Folio"].ToString();
            NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente", false) ? "" : "'" + dr["NumeroCliente"].ToString();
            Caja = !Utilerias.ValidaColumna(dr, "NombreCaja", false) ? "" : "'" + dr["NombreCaja"].ToString();
            Vendedor = !Utilerias.ValidaColumna(dr, "UsuarioVendedor", false) ? "" : "'" + dr["UsuarioVendedor"].ToString();
            Almacen = !Utilerias.ValidaColumna(dr, "Almacen", false) ? "" : "'" + dr["Almacen"].ToString();
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : "'" + dr["Observaciones"].ToString();
            Descuento_Global = !Utilerias.ValidaColumna(dr, "PorcDescuento", false) ? "" : "'" + dr["PorcDescuento"].ToString();
            Estatus = !Utilerias.ValidaColumna(dr, "EstatusPedido", false) ? "" : "'" + dr["EstatusPedido"].ToString();
            Referencia = !Utilerias.ValidaColumna(dr, "Referencia", false) ? "" : "'" + dr["Referencia"].ToString();
            Modalidad_Pago = !Utilerias.ValidaColumna(dr, "ModalidadPago", false) ? "" : "'" + dr["ModalidadPago"].ToString();
            Moneda = !Utilerias.ValidaColumna(dr, "ClaveMonedaExtranjera", false) ? "" : "'" + dr["ClaveMonedaExtranjera"].ToString();
            Valor_Tipo_Cambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio", false) ? "" : "'" + dr["ValorTipoCambio"].ToString();
        }

        #endregion

        #endregion
    }
}
