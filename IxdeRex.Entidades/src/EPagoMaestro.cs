using System;
using System.Data;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Payment against an order or a sale; IdReferencia and TipoReferencia together identify the
    /// paid document.
    /// </summary>
    [Serializable]
    public class EPagoMaestro
    {
        #region Propiedades

        public Int32 IdPagoMaestro { get; set; }
        public EFormaPago FormaPago { get; set; }
        /// <summary>
        /// Folio o referencia del método de pago.
        /// </summary>
        public String ReferenciaPago { get; set; }
        /// <summary>
        /// FechaHora del método de pago.
        /// </summary>
        public DateTime FechaHoraPago { get; set; }
        public Decimal Importe { get; set; }
        public EUsuario Usuario { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        /// <summary>
        /// Es el ID del documento que se paga. Es decir, el IdPedido o IdVenta.
        /// </summary>
        public Int32 IdReferencia { get; set; }
        /// <summary>
        /// Indica si es de un pedido o venta
        /// </summary>
        public String TipoReferencia { get; set; }



        #endregion
        #region Constructor

        /// <summary>
        /// Nested objects and strings start non-null so callers can set or read their fields
        /// without null checks.
        /// </summary>
        public EPagoMaestro()
        {
            FormaPago = new EFormaPago();
            Usuario = new EUsuario();
            ReferenciaPago = "";
            TipoReferencia = "";
        }
        /// <summary>
        /// Each column is optional: a missing column leaves 0, an empty string, or 1900-01-01 for
        /// dates. Only the ids and names of FormaPago and Usuario are filled from the row.
        /// </summary>
        public EPagoMaestro(DataRow dr)
        {
            FormaPago = new EFormaPago();
            Usuario = new EUsuario();

            IdPagoMaestro = !Utilerias.ValidaColumna(dr, "IdPagoMaestro") ? 0 : Convert.ToInt32(dr["IdPagoMaestro"]);
            FormaPago.IdFormaPago = !Utilerias.ValidaColumna(dr, "IdFormaPago") ? 0 : Convert.ToInt32(dr["IdFormaPago"]);
            ReferenciaPago = !Utilerias.ValidaColumna(dr, "ReferenciaPago") ? "" : dr["ReferenciaPago"].ToString();
            FechaHoraPago = !Utilerias.ValidaColumna(dr, "FechaHoraPago") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraPago"]);
            Importe = !Utilerias.ValidaColumna(dr, "Importe") ? 0 : Convert.ToDecimal(dr["Importe"]);
            // The row names this column IdUsuarioAlta; it becomes the Id of the user who created
            // the payment.
            Usuario.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);

            IdReferencia = !Utilerias.ValidaColumna(dr, "IdReferencia") ? 0 : Convert.ToInt32(dr["IdReferencia"]);
            // ReferenciaPago is read a second time with the same rule, so the result matches the
            // earlier read.
            ReferenciaPago = !Utilerias.ValidaColumna(dr, "ReferenciaPago") ? "" : dr["ReferenciaPago"].ToString();
            TipoReferencia = !Utilerias.ValidaColumna(dr, "TipoReferencia") ? "" : dr["TipoReferencia"].ToString();
            FormaPago.FormaPago = !Utilerias.ValidaColumna(dr, "FormaPago") ? "" : dr["FormaPago"].ToString();
            Usuario.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
        }

        #endregion
    }

    /// <summary>
    /// Fields needed to create a payment; the id, user and creation time are not part of it.
    /// </summary>
    public class EPagoMaestroAgregar
    {
        #region Propiedades
        public Int32 IdFormaPago { get; set; }
        /// <summary>
        /// Folio o referencia del método de pago
        /// </summary>
        public String ReferenciaPago { get; set; }
        /// <summary>
        /// FechaHora del método de pago
        /// </summary>
        public DateTime FechaHoraPago { get; set; }
        public Decimal Importe { get; set; }
        /// <summary>
        /// Es el ID del documento que se paga. Es decir, el IdPedido o IdVenta.
        /// </summary>
        public Int32 IdReferencia { get; set; }
        /// <summary>
        /// Especifica si es de un pedido o venta
        /// </summary>
        public String TipoReferencia { get; set; }
        #endregion
    }
}
