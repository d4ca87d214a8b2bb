/*
 * Holds one customer record: zone, status, city, categories, currency and the two audit users are
 * nested objects, and the address, contact, payment and tax data are plain strings. The
 * parameterless constructor gives every nested object and every string a non-null starting value.
 * The DataRow constructor fills the same shape from a query row, which must carry every column it
 * names, and builds new child objects from the ids and names in that row. The string indexer reads
 * and writes any property by its name through reflection.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ECliente
    {
        public int IdCliente { get; set; }
        public EZona Zona { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        /// <summary>
        /// This is separate from EstatusCliente.IdEstatusCliente. The DataRow constructor fills
        /// only the nested value, so after loading from a row this property keeps its default 0.
        /// </summary>
        public int IdEstatusCliente { get; set; }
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
        /// <summary>
        /// Lat and Lon are read with Convert.ToDecimal, so a DBNull in either column throws instead
        /// of giving 0.
        /// </summary>
        public Decimal Lat { get; set; }
        public Decimal Lon { get; set; }
        public int FrecuenciaVisita { get; set; }
        public int IdClienteCONTPAQi { get; set; }
        public string ClaveFormaPago { get; set; }
        public string DescripcionFormaPago { get; set; }
        public string ClaveMetodoPago { get; set; }
        public string DescripcionMetodoPago { get; set; }
        public string ClaveUsoCFDI { get; set; }
        public string DescripcionUsoCFDI { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        /// <summary>
        /// When the row's FechaHoraAlta is null, this holds 1900-01-01 rather than
        /// DateTime.MinValue, so checks for an unset date must compare against 1900-01-01.
        /// FechaHoraCambio works the same way.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public EMoneda Moneda { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public string ClaveRegimenFiscal { get; set; }
        public string RegimenFiscal { get; set; }
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Every nested object and every string property starts non-null here, so reads such as
        /// RFC.Length or Ciudad.Nombre work on a fresh instance. Ints, decimals, dates and
        /// DesglosarImpuestos keep their type defaults.
        /// </summary>
        public ECliente()
        {
            Zona = new EZona();
            EstatusCliente = new EEstatusCliente();
            Ciudad = new ECiudad();
            CategoriaCliente = new ECategoriaCliente();
            CategoriaPrecio = new ECategoriaPrecio();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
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
            ClaveFormaPago = "";
            DescripcionFormaPago = "";
            ClaveMetodoPago = "";
            DescripcionMetodoPago = "";
            ClaveUsoCFDI = "";
            DescripcionUsoCFDI = "";
            RegimenFiscal = "";
            ClaveRegimenFiscal = "";
        }

        /// <summary>
        /// Every column read here must exist in the row's table, or the DataRow indexer throws
        /// ArgumentException. Text columns go through ToString, which turns DBNull into an empty
        /// string. Int, decimal and boolean columns use Convert, which throws on DBNull. Only the
        /// four audit columns are checked for DBNull first.
        /// </summary>
        public ECliente(DataRow dr)
        {
            IdCliente = Convert.ToInt32(dr["IdCliente"]);
            Zona = new EZona() { IdZona = Convert.ToInt32(dr["IdZona"]), Nombre = dr["NombreZona"].ToString() };
            RazonSocial = dr["RazonSocial"].ToString();
            RFC = dr["RFC"].ToString();
            EstatusCliente = new EEstatusCliente() { IdEstatusCliente = Convert.ToInt32(dr["IdEstatusCliente"]), EstatusCliente = dr["EstatusCliente"].ToString() };
            // Only the city gets an id. The nested state and country receive just their names, so
            // their ids stay at whatever defaults EEstado and EPais give them.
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
            // PorcDescuento is read from the same row as the price category, so the query must
            // also supply that column.
            CategoriaPrecio = new ECategoriaPrecio() { IdCategoriaPrecio = Convert.ToInt32(dr["IdCategoriaPrecio"]), CategoriaPrecio = dr["CategoriaPrecio"].ToString(), PorcDescuento = Convert.ToDecimal(dr["PorcDescuento"]) };
            ReferenciaGeografica = dr["ReferenciaGeografica"].ToString();
            NumeroCliente = dr["NumeroCliente"].ToString();
            AliasCliente = dr["AliasCliente"].ToString();
            ReferenciaDomicilio = dr["ReferenciaDomicilio"].ToString();
            MetodoPago = dr["MetodoPago"].ToString();
            ReferenciaPago = dr["ReferenciaPago"].ToString();
            PrecioProducto = Convert.ToInt32(dr["PrecioProducto"]);
            Lat = Convert.ToDecimal(dr["Lat"]);
            Lon = Convert.ToDecimal(dr["Lon"]);
            FrecuenciaVisita = Convert.ToInt32(dr["FrecuenciaVisita"]);
            IdClienteCONTPAQi = Convert.ToInt32(dr["IdClienteCONTPAQi"]);
            ClaveFormaPago = dr["ClaveFormaPago"].ToString();
            DescripcionFormaPago = dr["DescripcionFormaPago"].ToString();
            ClaveMetodoPago = dr["ClaveMetodoPago"].ToString();
            DescripcionMetodoPago = dr["DescripcionMetodoPago"].ToString();
            ClaveUsoCFDI = dr["ClaveUsoCFDI"].ToString();
            DescripcionUsoCFDI = dr["DescripcionUsoCFDI"].ToString();
            IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]);
            // A null user column becomes IdUsuario 0. For example, a row with DBNull in
            // IdUsuarioCambio and FechaHoraCambio yields UsuarioCambio.IdUsuario 0 and
            // FechaHoraCambio 1900-01-01.
            UsuarioAlta = new EUsuario() { IdUsuario = dr["IdUsuarioAlta"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]) };
            FechaHoraAlta = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio = new EUsuario() { IdUsuario = dr["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]) };
            FechaHoraCambio = dr["FechaHoraCambio"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // EMoneda builds the currency from this same row, so the row must also hold the
            // columns that constructor reads.
            Moneda = new EMoneda(dr, "Moneda");
            RegimenFiscal = dr["RegimenFiscal"].ToString();
            ClaveRegimenFiscal = dr["ClaveRegimenFiscal"].ToString();
            DesglosarImpuestos = Convert.ToBoolean(dr["DesglosarImpuestos"]);
        }

        /// <summary>
        /// Campo names the property to read or write. For string properties the setter
        /// calls value.ToString(), so assigning null throws.
        /// </summary>
        public object this[string Campo]
        {
            // Property lookup uses the exact, case-sensitive name. An unknown name makes
            // GetProperty return null, and the access throws NullReferenceException.
            get => GetType().GetProperty(Campo).GetValue(this, null);
            // Non-string values pass through unconverted, so their runtime type must match the
            // property. this["RFC"] = 123 stores "123", but this["IdCliente"] = "5" throws
            // ArgumentException from SetValue.
            set { var p = GetType().GetProperty(Campo); p.SetValue(this, p.PropertyType == typeof(string) ? value.ToString() : value, null); }
        }
    }
}
