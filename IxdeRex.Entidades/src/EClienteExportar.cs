/*
 * Turns one query row into a flat, all-text customer record for the IExportable contract, with one
 * property per output column. Each value is read only when Utilerias.ValidaColumna accepts the
 * column; otherwise the property gets an empty string, or false for the tax flag. Read text values
 * gain a leading apostrophe. Several fields come from differently named columns, such as Zona from
 * NombreZona and Moneda from ClaveMoneda. There is no parameterless constructor, so every instance
 * is built from a row.
 */
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Property names use underscores, and numeric fields such as Precio_Producto and
    /// Frecuencia_Visita are held as text here, unlike the ints in ECliente.
    /// </summary>
    public class EClienteExportar:IExportable
    {
        public string Numero_Cliente { get; set; }
        public string Zona { get; set; }
        public string Razon_Social { get; set; }
        public string RFC { get; set; }
        public string Estatus_Cliente { get; set; }
        public string Ciudad { get; set; }
        public string Pais { get; set; }
        public string Estado { get; set; }
        public string Calle { get; set; }
        public string No_Ext { get; set; }
        public string No_Int { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string Nombre_Contacto { get; set; }
        public string Correo_Contacto { get; set; }
        public string CategoriaCliente { get; set; }
        public string CategoriaPrecio { get; set; }
        public string Alias_Cliente { get; set; }
        public string Referencia_Domicilio { get; set; }
        public string Metodo_Pago { get; set; }
        public string Referencia_Pago { get; set; }
        public string Precio_Producto { get; set; }
        public string Frecuencia_Visita { get; set; }
        public string Clave_UsoCFDI { get; set; }
        public bool Desglosar_Impuestos { get; set; }
        public string Moneda { get; set; }
        public string Clave_Regimen_Fiscal { get; set; }
        /// <summary>
        /// The apostrophe is added only when a value is read: CP "01234" becomes "'01234" and
        /// PrecioProducto 2 becomes "'2". A rejected column gives "" with no apostrophe.
        /// Spreadsheet programs treat a leading apostrophe as a marker that keeps a cell as text.
        /// </summary>
        public EClienteExportar(DataRow dr)
        {
            Numero_Cliente = (!Utilerias.ValidaColumna(dr, "NumeroCliente", false)) ? "" : "'" + dr["NumeroCliente"].ToString();
            Zona = (!Utilerias.ValidaColumna(dr, "NombreZona", false)) ? "" : "'" + dr["NombreZona"].ToString();
            Razon_Social = (!Utilerias.ValidaColumna(dr, "RazonSocial", false)) ? "" : "'" + dr["RazonSocial"].ToString();
            RFC = (!Utilerias.ValidaColumna(dr, "RFC", false)) ? "" : "'" + dr["RFC"].ToString();
            Estatus_Cliente = (!Utilerias.ValidaColumna(dr, "EstatusCliente", false)) ? "" : "'" + dr["EstatusCliente"].ToString();
            Ciudad = (!Utilerias.ValidaColumna(dr, "NombreCiudad", false)) ? "" : "'" + dr["NombreCiudad"].ToString();
            Pais = (!Utilerias.ValidaColumna(dr, "NombrePais", false)) ? "" : "'" + dr["NombrePais"].ToString();
            // Estado is copied without the apostrophe, so the state name comes out unchanged while
            // the neighboring Ciudad and Pais are prefixed.
            Estado = (!Utilerias.ValidaColumna(dr, "NombreEstado", false)) ? "" : dr["NombreEstado"].ToString();
            Calle = (!Utilerias.ValidaColumna(dr, "Calle", false)) ? "" : "'" + dr["Calle"].ToString();
            No_Ext = (!Utilerias.ValidaColumna(dr, "NoExt", false)) ? "" : "'" + dr["NoExt"].ToString();
            No_Int = (!Utilerias.ValidaColumna(dr, "NoInt", false)) ? "" : "'" + dr["NoInt"].ToString();
            Colonia = (!Utilerias.ValidaColumna(dr, "Colonia", false)) ? "" : "'" + dr["Colonia"].ToString();
            Municipio = (!Utilerias.ValidaColumna(dr, "Municipio", false)) ? "" : "'" + dr["Municipio"].ToString();
            CP = (!Utilerias.ValidaColumna(dr, "CP", false)) ? "" : "'" + dr["CP"].ToString();
            Telefono1 = (!Utilerias.ValidaColumna(dr, "Telefono1", false)) ? "" : "'" + dr["Telefono1"].ToString();
            Telefono2 = (!Utilerias.ValidaColumna(dr, "Telefono2", false)) ? "" : "'" + dr["Telefono2"].ToString();
            Telefono3 = (!Utilerias.ValidaColumna(dr, "Telefono3", false)) ? "" : "'" + dr["Telefono3"].ToString();
            Nombre_Contacto = (!Utilerias.ValidaColumna(dr, "NombreContacto", false)) ? "" : "'" + dr["NombreContacto"].ToString();
            Correo_Contacto = (!Utilerias.ValidaColumna(dr, "CorreoContacto", false)) ? "" : "'" + dr["CorreoContacto"].ToString();
            CategoriaCliente = (!Utilerias.ValidaColumna(dr, "CategoriaCliente", false)) ? "" : "'" + dr["CategoriaCliente"].ToString();
            CategoriaPrecio = (!Utilerias.ValidaColumna(dr, "CategoriaPrecio", false)) ? "" : "'" + dr["CategoriaPrecio"].ToString();
            Alias_Cliente = (!Utilerias.ValidaColumna(dr, "AliasCliente", false)) ? "" : "'" + dr["AliasCliente"].ToString();
            Referencia_Domicilio = (!Utilerias.ValidaColumna(dr, "ReferenciaDomicilio", false)) ? "" : "'" + dr["ReferenciaDomicilio"].ToString();
            Metodo_Pago = (!Utilerias.ValidaColumna(dr, "MetodoPago", false)) ? "" : "'" + dr["MetodoPago"].ToString();
            Referencia_Pago = (!Utilerias.ValidaColumna(dr, "ReferenciaPago", false)) ? "" : "'" + dr["ReferenciaPago"].ToString();
            Precio_Producto = (!Utilerias.ValidaColumna(dr, "PrecioProducto", false)) ? "" : "'" + dr["PrecioProducto"].ToString();
            Frecuencia_Visita = (!Utilerias.ValidaColumna(dr, "FrecuenciaVisita", false)) ? "" : "'" + dr["FrecuenciaVisita"].ToString();
            Clave_UsoCFDI = (!Utilerias.ValidaColumna(dr, "ClaveUsoCFDI", false)) ? "" : "'" + dr["ClaveUsoCFDI"].ToString();
            // The tax flag is converted, not prefixed. When the column is accepted,
            // Convert.ToBoolean turns a bit or boolean value into the flag, and it throws on text
            // other than "True" or "False".
            Desglosar_Impuestos = (Utilerias.ValidaColumna(dr, "DesglosarImpuestos", false)) ? Convert.ToBoolean(dr["DesglosarImpuestos"]) : false;
            // Moneda holds the currency key taken from ClaveMoneda, prefixed like the other text
            // fields.
            Moneda = (!Utilerias.ValidaColumna(dr, "ClaveMoneda", false)) ? "" : "'" + dr["ClaveMoneda"].ToString();
            Clave_Regimen_Fiscal = (!Utilerias.ValidaColumna(dr, "ClaveRegimenFiscal", false)) ? "" : "'" + dr["ClaveRegimenFiscal"].ToString();
        }
    }
}
