/*
 * Holds an order with nested warehouse, client, seller, status and cash-register objects, arrival
 * and departure coordinates, photos, totals and currency fields. Both constructors create the
 * nested objects first and set the currency to "MXN" with exchange rate 1. The DataRow constructor
 * then copies each accepted column into a flat property or a member of a nested object, using a
 * default when Utilerias.ValidaColumna rejects the column.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EPedidoExtra
    {
        #region Propiedades

        public DateTime FechaHoraAlta { get; set; }
        public EAlmacen Almacen { get; set; }
        public string Documento { get; set; }
        public int ReferenciaDocumento { get; set; }
        public string Referencia { get; set; }
        public ECliente Cliente { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal Saldo { get; set; }
        public decimal ImportePagado { get; set; }
        public EVendedor Vendedor { get; set; }
        public Single LatA { get; set; }
        public Single LonA { get; set; }
        public Single LatD { get; set; }
        public Single LonD { get; set; }
        public DateTime FechaHoraTermino { get; set; }
        public int ConMovtosCte { get; set; }
        public decimal SubTotal { get; set; }
        public decimal ImporteImpuestos { get; set; }
        public decimal ImporteImpuestoEspeciales { get; set; }
        public EEstatusPedido EstatusPedido { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }
        public ECaja Caja { get; set; }
        public bool CorteCaja { get; set; }
        public string Observaciones { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string UrlFotoA { get; set; }
        public string UrlFotoD { get; set; }
        public string FotoA { get; set; }
        public string FotoD { get; set; }
        public string ClaveMoneda { get; set; }
        public string ClaveMonedaBase { get; set; }
        public decimal ValorTipoCambio { get; set; }

        #endregion

        #region Constructores

        /// <summary>
        /// Nested objects are created here so callers can set members such as Cliente.IdCliente
        /// without null checks. Strings other than the currency keys and photos are left null.
        /// </summary>
        public EPedidoExtra()
        {
            ClaveMoneda = "MXN";
            ClaveMonedaBase = "MXN";
            FotoA = "";
            FotoD = "";
            ValorTipoCambio = 1;

            Almacen = new EAlmacen();
            Cliente = new ECliente();
            Vendedor = new EVendedor();
            EstatusPedido = new EEstatusPedido();
            Caja = new Entidades.ECaja();
        }

        /// <summary>
        /// Transforma un DataRow a Entidad EPedidoExtra.
        /// </summary>
        /// <param name="dr"></param>
        public EPedidoExtra(System.Data.DataRow dr)
        {
            // The currency fields are not read from the row, so every order built here keeps "MXN"
            // and exchange rate 1 whatever the row holds.
            ClaveMoneda = "MXN";
            ClaveMonedaBase = "MXN";
            ValorTipoCambio = 1;

            // Must run before the assignments below, which write into members of these objects.
            Almacen = new EAlmacen();
            Cliente = new ECliente();
            Vendedor = new EVendedor();
            EstatusPedido = new EEstatusPedido();
            Caja = new Entidades.ECaja();

            
            // A missing date becomes 1900-01-01 here, unlike EPedidoAgil, which uses
            // DateTime.MinValue. The value goes through ToString() and Convert.ToDateTime, so it
            // is parsed with the current culture. FechaHoraTermino and FechaHoraCambio work the
            // same way.
            FechaHoraAlta =						!Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            Documento =							!Utilerias.ValidaColumna(dr, "Documento", false) ? "" : dr["Documento"].ToString();
            ReferenciaDocumento =				!Utilerias.ValidaColumna(dr, "ReferenciaDocumento", false) ? 0 : Convert.ToInt32(dr["ReferenciaDocumento"]);
            Referencia =						!Utilerias.ValidaColumna(dr, "Referencia", false) ? "" : dr["Referencia"].ToString();
            ImporteTotal =						!Utilerias.ValidaColumna(dr, "ImporteTotal", false) ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
            Saldo =								!Utilerias.ValidaColumna(dr, "Saldo", false) ? 0 : Convert.ToDecimal(dr["Saldo"]);
            ImportePagado =						!Utilerias.ValidaColumna(dr, "ImportePagado", false) ? 0 : Convert.ToDecimal(dr["ImportePagado"]);
            // Parses with the invariant culture, so the decimal separator is always a dot:
            // "19.4326" yields 19.4326f on any machine. A text that does not parse throws
            // FormatException. The coordinates are single precision, so digits beyond about seven
            // significant places are lost.
            LatA =								!Utilerias.ValidaColumna(dr, "LatA", false) ? 0 : Single.Parse(dr["LatA"].ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            LonA =								!Utilerias.ValidaColumna(dr, "LonA", false) ? 0 : Single.Parse(dr["LonA"].ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            LatD =								!Utilerias.ValidaColumna(dr, "LatD", false) ? 0 : Single.Parse(dr["LatD"].ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            LonD =								!Utilerias.ValidaColumna(dr, "LonD", false) ? 0 : Single.Parse(dr["LonD"].ToString(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            FechaHoraTermino =					!Utilerias.ValidaColumna(dr, "FechaHoraTermino", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraTermino"].ToString());
            ConMovtosCte =						!Utilerias.ValidaColumna(dr, "ConMovtosCte", false) ? 0 : Convert.ToInt32(dr["ConMovtosCte"]);
            SubTotal =							!Utilerias.ValidaColumna(dr, "SubTotal", false) ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            ImporteImpuestos =					!Utilerias.ValidaColumna(dr, "ImporteImpuestos", false) ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]);
            ImporteImpuestoEspeciales =			!Utilerias.ValidaColumna(dr, "ImporteImpuestoEspeciales", false) ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"]);
            Serie =								!Utilerias.ValidaColumna(dr, "Serie", false) ? "" : dr["Serie"].ToString();
            Folio =								!Utilerias.ValidaColumna(dr, "Folio", false) ? 0 : Convert.ToInt32(dr["Folio"]);
            CorteCaja =							Utilerias.ValidaColumna(dr, "CorteCaja", false) ? Convert.ToBoolean(dr["CorteCaja"]) : false;
            Observaciones =						!Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            FechaHoraCambio =					!Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            UrlFotoA =							!Utilerias.ValidaColumna(dr, "UrlFotoA", false) ? "" : dr["UrlFotoA"].ToString();
            UrlFotoD =							!Utilerias.ValidaColumna(dr, "UrlFotoD", false) ? "" : dr["UrlFotoD"].ToString();
            // The column must hold a byte array; any other type makes the cast throw
            // InvalidCastException. The bytes are stored as a Base64 string, so 3 bytes become 4
            // characters.
            FotoA =								!Utilerias.ValidaColumna(dr, "FotoA", false) ? "" : Convert.ToBase64String((Byte[])dr["FotoA"]);
            FotoD =								!Utilerias.ValidaColumna(dr, "FotoD", false) ? "" : Convert.ToBase64String((Byte[])dr["FotoD"]);
            
            Almacen.IdAlmacen =					!Utilerias.ValidaColumna(dr, "IdAlmacen", false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.Almacen =					!Utilerias.ValidaColumna(dr, "Almacen", false) ? "" : dr["Almacen"].ToString();

            Cliente.IdCliente =					!Utilerias.ValidaColumna(dr, "IdCliente", false) ? 0 : Convert.ToInt32(dr["IdCliente"]);
            Cliente.AliasCliente =				!Utilerias.ValidaColumna(dr, "AliasCliente", false) ? "" : dr["AliasCliente"].ToString();
            Cliente.RazonSocial =				!Utilerias.ValidaColumna(dr, "RazonSocialCliente", false) ? "" : dr["RazonSocialCliente"].ToString();
            // The client's DesglosarImpuestos flag defaults to false when the column is rejected.
            Cliente.DesglosarImpuestos =		Utilerias.ValidaColumna(dr, "DesglosarImpuestos", false) ? Convert.ToBoolean(dr["DesglosarImpuestos"]) : false;
            
            Vendedor.IdVendedor =				!Utilerias.ValidaColumna(dr, "IdVendedor", false) ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            // Writes through Vendedor.Usuario, so it depends on that object existing after new
            // EVendedor().
            Vendedor.Usuario.Usuario =			!Utilerias.ValidaColumna(dr, "Vendedor", false) ? "" : dr["Vendedor"].ToString();
            Vendedor.Usuario.Nombre =			!Utilerias.ValidaColumna(dr, "NombreVendedor", false) ? "" : dr["NombreVendedor"].ToString();
            
            // Only the identifier of the status and of the cash register is filled; their other
            // members keep the values their constructors give.
            EstatusPedido.IdEstatusPedido =		!Utilerias.ValidaColumna(dr, "IdEstatusPedido", false) ? 0 : Convert.ToInt32(dr["IdEstatusPedido"]);

            Caja.IdCaja =						!Utilerias.ValidaColumna(dr, "IdCaja", false) ? 0 : Convert.ToInt32(dr["IdCaja"]);
        }

        #endregion
    }
}
