/*
 * Holds a customer with the same nested zone, status, city, categories and currency as ECliente,
 * plus the address, contact and tax text. It has no audit users or dates, no IdEmpresa or
 * IdClienteCONTPAQi, and none of the FormaPago and MetodoPago key and description pairs. It adds
 * credit days, a credit due date and a credit message, which neither constructor reads from a row.
 * The parameterless constructor makes every nested object and string non-null. The DataRow
 * constructor maps a row that must carry every named column, and the string indexer gets and sets
 * properties by name through reflection.
 */
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EClienteImprimir
    {
        public int IdCliente { get; set; }
        public EZona Zona { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        public EEstatusCliente EstatusCliente { get; set; }
        public ECiudad Ciudad { get; set; }
        public string Calle { get; set; }
        public string NoExt { get; set; }
        public string NoInt { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string NombreContacto { get; set; }
        public string CorreoContacto { get; set; }
        public ECategoriaCliente CategoriaCliente { get; set; }
        public ECategoriaPrecio CategoriaPrecio { get; set; }
        public string ReferenciaGeografica { get; set; }
        public string NumeroCliente { get; set; }
        public string AliasCliente { get; set; }
        public string ReferenciaDomicilio { get; set; }
        public string MetodoPago { get; set; }
        public string ReferenciaPago { get; set; }
        public int PrecioProducto { get; set; }
        public Decimal Lat { get; set; }
        public Decimal Lon { get; set; }
        public int FrecuenciaVisita { get; set; }
        public string ClaveUsoCFDI { get; set; }
        public string DescripcionUsoCFDI { get; set; }
        /// <summary>
        /// The DataRow constructor does not read DiasCredito, FechaVencimientoCredito or
        /// MensajeCredito. After it runs they hold 0, DateTime.MinValue and null, whereas the
        /// parameterless constructor sets MensajeCredito to "".
        /// </summary>
        public int DiasCredito { get; set; }
        public DateTime FechaVencimientoCredito { get; set; }
        public string MensajeCredito { get; set; }
        public EMoneda Moneda { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public string ClaveRegimenFiscal { get; set; }
        public string RegimenFiscal { get; set; }

        /// <summary>
        /// Every nested object and string starts non-null here. DiasCredito and
        /// FechaVencimientoCredito keep 0 and DateTime.MinValue.
        /// </summary>
        public EClienteImprimir()
        {
            Zona = new EZona();
            EstatusCliente = new EEstatusCliente();
            Ciudad = new ECiudad();
            CategoriaCliente = new ECategoriaCliente();
            CategoriaPrecio = new ECategoriaPrecio();
            Moneda = new EMoneda();
            RazonSocial = "";
            RFC = "";
            Calle = "";
            NoExt = "";
            NoInt = "";
            Colonia = "";
            Municipio = "";
            CP = "";
            Telefono1 = "";
            Telefono2 = "";
            Telefono3 = "";
            NombreContacto = "";
            CorreoContacto = "";
            ReferenciaGeografica = "";
            NumeroCliente = "";
            AliasCliente = "";
            ReferenciaDomicilio = "";
            MetodoPago = "";
            ReferenciaPago = "";
            ClaveUsoCFDI = "";
            DescripcionUsoCFDI = "";
            RegimenFiscal = "";
            ClaveRegimenFiscal = "";
            MensajeCredito = "";
        }

        /// <summary>
        /// Reads the same columns as ECliente's row constructor, minus the audit, company, CONTPAQi
        /// and payment-form ones, and it has no DBNull checks. A null in any int, decimal or
        /// boolean column throws from Convert, while null text becomes "" through ToString.
        /// </summary>
        public EClienteImprimir(DataRow dr)
        {
            IdCliente = Convert.ToInt32(dr["IdCliente"]);
            Zona = new EZona() { IdZona = Convert.ToInt32(dr["IdZona"]), Nombre = dr["NombreZona"].ToString() };
            RazonSocial = dr["RazonSocial"].ToString();
            RFC = dr["RFC"].ToString();
            EstatusCliente = new EEstatusCliente() { IdEstatusCliente = Convert.ToInt32(dr["IdEstatusCliente"]), EstatusCliente = dr["EstatusCliente"].ToString() };
            // State and country get only names here, not ids.
            Ciudad = new ECiudad()
            {
                IdCiudad = Convert.ToInt32(dr["IdCiudad"]),
                Nombre = dr["NombreCiudad"].ToString(),
                Estado = new EEstado()
                {
                    Nombre = dr["NombreEstado"].ToString(),
                    Pais = new EPais() { Nombre = dr["NombrePais"].ToString() }
                }
            };
            Calle = dr["Calle"].ToString();
            NoExt = dr["NoExt"].ToString();
            NoInt = dr["NoInt"].ToString();
            Colonia = dr["Colonia"].ToString();
            Municipio = dr["Municipio"].ToString();
            CP = dr["CP"].ToString();
            Telefono1 = dr["Telefono1"].ToString();
            Telefono2 = dr["Telefono2"].ToString();
            Telefono3 = dr["Telefono3"].ToString();
            NombreContacto = dr["NombreContacto"].ToString();
            CorreoContacto = dr["CorreoContacto"].ToString();
            CategoriaCliente = new ECategoriaCliente() { IdCategoriaCliente = Convert.ToInt32(dr["IdCategoriaCliente"]), CategoriaCliente = dr["CategoriaCliente"].ToString() };
            CategoriaPrecio = new ECategoriaPrecio() { IdCategoriaPrecio = Convert.ToInt32(dr["IdCategoriaPrecio"]), CategoriaPrecio = dr["CategoriaPrecio"].ToString(), PorcDescuento = Convert.ToDecimal(dr["PorcDescuento"]) };
            ReferenciaGeografica = dr["ReferenciaGeografica"].ToString();
            NumeroCliente = dr["NumeroCliente"].ToString();
            AliasCliente = dr["AliasCliente"].ToString();
            ReferenciaDomicilio = dr["ReferenciaDomicilio"].ToString();
            MetodoPago = dr["MetodoPago"].ToString();
            ReferenciaPago = dr["ReferenciaPago"].ToString();
            PrecioProducto = Convert.ToInt32(dr["PrecioProducto"]);
            // Lat and Lon must be non-null in the row, because Convert.ToDecimal throws on DBNull.
            Lat = Convert.ToDecimal(dr["Lat"]);
            Lon = Convert.ToDecimal(dr["Lon"]);
            FrecuenciaVisita = Convert.ToInt32(dr["FrecuenciaVisita"]);
            ClaveUsoCFDI = dr["ClaveUsoCFDI"].ToString();
            DescripcionUsoCFDI = dr["DescripcionUsoCFDI"].ToString();
            Moneda = new EMoneda(dr, "Moneda");
            RegimenFiscal = dr["RegimenFiscal"].ToString();
            ClaveRegimenFiscal = dr["ClaveRegimenFiscal"].ToString();
            DesglosarImpuestos = Convert.ToBoolean(dr["DesglosarImpuestos"]);
        }

        /// <summary>
        /// Campo names the property to read or write. For string properties the setter calls
        /// value.ToString(), so setting null throws.
        /// </summary>
        public object this[string Campo]
        {
            // Name lookup is exact and case-sensitive. An unknown name makes GetProperty return
            // null, and the access throws NullReferenceException.
            get => GetType().GetProperty(Campo).GetValue(this, null);
            // Non-string values pass through unconverted. this["DiasCredito"] = 30 works, but
            // this["DiasCredito"] = "30" throws ArgumentException, while this["CP"] = 12345 stores
            // "12345".
            set { var p = GetType().GetProperty(Campo); p.SetValue(this, p.PropertyType == typeof(string) ? value.ToString() : value, null); }
        }
    }
}
