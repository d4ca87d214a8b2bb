using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// One tax applied to one order line. The related line and users carry only their identifiers
    /// here, never their full data.
    /// </summary>
    public class EDetallePedidoImpuesto
    {
        /// <summary>
        /// Identificador del impuesto del pedido.
        /// </summary>
        public int IdDetallePedidoImpuesto { get; set; }

        /// <summary>
        /// Identificador del detalle del pedido, que es el producto.
        /// </summary>
        public EDetallePedido DetallePedido { get; set; }

        /// <summary>
        /// Tipo de impuesto.
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Base de cálculo de impuesto.
        /// </summary>
        public Decimal Base { get; set; }

        /// <summary>
        /// Impuesto.
        /// </summary>
        public string Impuesto { get; set; }

        /// <summary>
        /// Tipo de factor del impuesto.
        /// </summary>
        public string TipoFactor { get; set; }

        /// <summary>
        /// Porcentaje del impuesto aplicado.
        /// </summary>
        public Decimal TasaOCuota { get; set; }

        /// <summary>
        /// Importe calculado del impuesto.
        /// </summary>
        public Decimal Importe { get; set; }

        /// <summary>
        /// Usuario que hace alta del registro.
        /// </summary>
        public EUsuario UsuarioAlta { get; set; }

        /// <summary>
        /// Fecha y hora de alta del registro.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }

        /// <summary>
        /// Usuario que hace cambio en el registro.
        /// </summary>
        public EUsuario UsuarioCambio { get; set; }

        /// <summary>
        /// Fecha y hora de cambio en el registro.
        /// </summary>
        public DateTime FechaHoraCambio { get; set; }

        // HISTÓRICOS //
        /// <summary>
        /// Clave de la tasa del impuesto.
        /// </summary>
        public string ClaveImpuesto { get; set; }

        /// <summary>
        /// Constructor de la clase detalle del impuesto de pedido.
        /// </summary>
        public EDetallePedidoImpuesto()
        {
            // Related objects are created up front so callers can set or read their identifiers
            // without checking for null.
            DetallePedido = new EDetallePedido();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            // Text fields start empty rather than null.
            Tipo = "";
            Impuesto = "";
            TipoFactor = "";
            ClaveImpuesto = "";
        }

        /// <summary>
        /// Constructor de la clase detalle del impuesto de pedido.
        /// </summary>
        /// <param name="dr">Renglon de DataTable con la información del impuesto.</param>
        public EDetallePedidoImpuesto(DataRow dr)
        {
            // The related objects are created before the foreign keys below are assigned into
            // them. Reversing this order would dereference null.
            DetallePedido = new EDetallePedido();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            // A column that fails the check falls back to 0, an empty string or 1900-01-01.
            // Callers cannot tell a missing value from a real zero.
            IdDetallePedidoImpuesto = !Utilerias.ValidaColumna(dr, "IdDetallePedidoImpuesto", false) ? 0 : Convert.ToInt32(dr["IdDetallePedidoImpuesto"]);
            Tipo = !Utilerias.ValidaColumna(dr, "Tipo", false) ? "" : dr["Tipo"].ToString();
            Base = !Utilerias.ValidaColumna(dr, "Base", false) ? 0 : Convert.ToDecimal(dr["Base"]);
            Impuesto = !Utilerias.ValidaColumna(dr, "Impuesto", false) ? "" : dr["Impuesto"].ToString();
            TipoFactor = !Utilerias.ValidaColumna(dr, "TipoFactor", false) ? "" : dr["TipoFactor"].ToString();
            TasaOCuota = !Utilerias.ValidaColumna(dr, "TasaOCuota", false) ? 0 : Convert.ToDecimal(dr["TasaOCuota"]);
            Importe = !Utilerias.ValidaColumna(dr, "Importe", false) ? 0 : Convert.ToDecimal(dr["Importe"]);
            // 1900-01-01 marks a date that was not provided. Compare against it rather than
            // against DateTime.MinValue.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            ClaveImpuesto = !Utilerias.ValidaColumna(dr, "ClaveImpuesto", false) ? "" : dr["ClaveImpuesto"].ToString();
            // LLAVES FORÁNEAS //
            DetallePedido.IdDetallePedido = !Utilerias.ValidaColumna(dr, "IdDetallePedido", false) ? 0 : Convert.ToInt32(dr["IdDetallePedido"]);
            // Only IdUsuario is filled. The user's other fields keep whatever the EUsuario
            // constructor gives them.
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
        }
    }
}
