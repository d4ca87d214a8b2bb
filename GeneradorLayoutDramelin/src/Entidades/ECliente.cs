/*
 * Builds a customer record for export from a DataRow. Each column is read only when
 * Utilerias.ValidaColumna accepts it; otherwise the property gets an empty string, zero or false.
 * The parameterless constructor yields an instance flagged as not exportable, and the DataRow
 * constructor flags it exportable and fills every property. A few fields are derived rather than
 * copied: the status text, a combined price category, and fixed fallbacks for a blank city, RFC,
 * CFDI use key and fiscal regime key.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class ECliente : IExportable
    {
        /// <summary>
        /// The empty constructor sets this to false and the DataRow constructor sets it to true;
        /// nothing else in this class changes it.
        /// </summary>
        public bool Exportable { get; set; }

        /// <summary>
        /// Each Description text is a label spelled differently from its property name, such as
        /// "Numero_Cliente" for NumeroCliente and "País", with an accent, for Pais.
        /// </summary>
        [Description("Numero_Cliente")]
        public string NumeroCliente { get; set; }
        [Description("Zona")]
        public string Zona { get; set; }
        [Description("Razon_Social")]
        public string RazonSocial { get; set; }
        [Description("RFC")]
        public string RFC { get; set; }
        [Description("Estatus_Cliente")]
        public string EstatusCliente { get; set; }
        [Description("Ciudad")]
        public string Ciudad { get; set; }
        [Description("País")]
        public string Pais { get; set; }
        [Description("Estado")]
        public string Estado { get; set; }
        [Description("Calle")]
        public string Calle { get; set; }
        [Description("No_Ext")]
        public string NoExt { get; set; }
        [Description("No_Int")]
        public string NoInt { get; set; }
        [Description("Colonia")]
        public string Colonia { get; set; }
        [Description("Municipio")]
        public string Municipio { get; set; }
        [Description("CP")]
        public string CP { get; set; }
        [Description("Telefono1")]
        public string Telefono1 { get; set; }
        [Description("Telefono2")]
        public string Telefono2 { get; set; }
        [Description("Telefono3")]
        public string Telefono3 { get; set; }
        [Description("Nombre_Contacto")]
        public string NombreContacto { get; set; }
        [Description("Correo_Contacto")]
        public string CorreoContacto { get; set; }
        [Description("CategoriaCliente")]
        public string CategoriaCliente { get; set; }
        [Description("CategoriaPrecio")]
        public string CategoriaPrecio { get; set; }
        [Description("Alias_Cliente")]
        public string AliasCliente { get; set; }
        [Description("Referencia_Domicilio")]
        public string ReferenciaDomicilio { get; set; }
        [Description("Metodo_Pago")]
        public string MetodoPago { get; set; }
        [Description("Referencia_Pago")]
        public string ReferenciaPago { get; set; }
        [Description("Precio_Producto")]
        public string PrecioProducto { get; set; }
        [Description("Frecuencia_Visita")]
        public int FrecuenciaVisita { get; set; }
        [Description("Clave_UsoCFDI")]
        public string ClaveUsoCFDI { get; set; }
        [Description("Desglosar_Impuestos")]
        public bool DesglosarImpuestos { get; set; }
        [Description("Moneda")]
        public string Moneda { get; set; }
        [Description("Clave_Regimen_Fiscal")]
        public string ClaveRegimenFiscal { get; set; }

        public ECliente()
        {
            this.Exportable = false;
        }

        /// <summary>
        /// Every column read is guarded by ValidaColumna, and a false result gives the property ""
        /// (or false for DesglosarImpuestos) without touching the cell. Only a present value that
        /// cannot be converted stops construction.
        /// </summary>
        public ECliente(DataRow dr)
        {
            this.Exportable = true;

            this.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente") ? "" : dr["NumeroCliente"].ToString();
            // Zona is not read from the row, so every customer built here gets "General".
            this.Zona = "General";
            this.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocial") ? "" : dr["RazonSocial"].ToString();
            this.RFC = !Utilerias.ValidaColumna(dr, "RFC") ? "" : dr["RFC"].ToString();
            // Only the exact text "1" yields "ACTIVO". Any other value yields "BAJA", including
            // the empty fallback, "0" and " 1" with a leading space.
            this.EstatusCliente = (!Utilerias.ValidaColumna(dr, "EstatusCliente") ? "" : dr["EstatusCliente"].ToString()) == "1" ? "ACTIVO" : "BAJA";
            this.Pais = !Utilerias.ValidaColumna(dr, "Pais") ? "" : dr["Pais"].ToString();
            this.Estado = !Utilerias.ValidaColumna(dr, "Estado") ? "" : dr["Estado"].ToString();
            this.Ciudad = !Utilerias.ValidaColumna(dr, "Ciudad") ? "" : dr["Ciudad"].ToString();
            this.Calle = !Utilerias.ValidaColumna(dr, "Calle") ? "" : dr["Calle"].ToString();
            this.NoExt = !Utilerias.ValidaColumna(dr, "NoExt") ? "" : dr["NoExt"].ToString();
            this.NoInt = !Utilerias.ValidaColumna(dr, "NoInt") ? "" : dr["NoInt"].ToString();
            this.Colonia = !Utilerias.ValidaColumna(dr, "Colonia") ? "" : dr["Colonia"].ToString();
            this.Municipio = !Utilerias.ValidaColumna(dr, "Municipio") ? "" : dr["Municipio"].ToString();
            this.CP = !Utilerias.ValidaColumna(dr, "CP") ? "" : dr["CP"].ToString();
            this.Telefono1 = !Utilerias.ValidaColumna(dr, "Telefono1") ? "" : dr["Telefono1"].ToString();
            this.Telefono2 = !Utilerias.ValidaColumna(dr, "Telefono2") ? "" : dr["Telefono2"].ToString();
            this.Telefono3 = !Utilerias.ValidaColumna(dr, "Telefono3") ? "" : dr["Telefono3"].ToString();
            this.NombreContacto = !Utilerias.ValidaColumna(dr, "NombreContacto") ? "" : dr["NombreContacto"].ToString();
            this.CorreoContacto = !Utilerias.ValidaColumna(dr, "CorreoContacto") ? "" : dr["CorreoContacto"].ToString();
            this.CategoriaCliente = !Utilerias.ValidaColumna(dr, "CategoriaCliente") ? "" : dr["CategoriaCliente"].ToString();
            // PrecioProducto takes the CategoriaPrecio column and must be assigned before the next
            // line, because CategoriaPrecio is built from it.
            PrecioProducto = !Utilerias.ValidaColumna(dr, "CategoriaPrecio") ? "" : dr["CategoriaPrecio"].ToString();
            // Joins the price category and the DESCUENTOMOVTO column with a hyphen, so "3" and
            // "10" give "3-10". If both columns are rejected the result is just "-".
            CategoriaPrecio = PrecioProducto + "-" + (!Utilerias.ValidaColumna(dr, "DESCUENTOMOVTO") ? "" : dr["DESCUENTOMOVTO"].ToString());
            AliasCliente = !Utilerias.ValidaColumna(dr, "AliasCliente") ? "" : dr["AliasCliente"].ToString();
            ReferenciaDomicilio = !Utilerias.ValidaColumna(dr, "ReferenciaDomicilio") ? "" : dr["ReferenciaDomicilio"].ToString();

            this.MetodoPago = !Utilerias.ValidaColumna(dr, "MetodoPago") ? "" : dr["MetodoPago"].ToString();
            this.ReferenciaPago = !Utilerias.ValidaColumna(dr, "ReferenciaPago") ? "" : dr["ReferenciaPago"].ToString();

            // No column is read for FrecuenciaVisita, so it is always 0 here.
            this.FrecuenciaVisita = 0;
            this.ClaveUsoCFDI = !Utilerias.ValidaColumna(dr, "ClaveUsoCFDI") ? "" : dr["ClaveUsoCFDI"].ToString();
            // The && short-circuits, so Convert.ToBoolean runs only on an accepted column; a value
            // it cannot read as a boolean throws out of the constructor.
            DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos") && Convert.ToBoolean(dr["DesglosarImpuestos"]);
            this.Moneda = !Utilerias.ValidaColumna(dr, "Moneda") ? "" : dr["Moneda"].ToString();
            this.ClaveRegimenFiscal = !Utilerias.ValidaColumna(dr, "ClaveRegimenFiscal") ? "" : dr["ClaveRegimenFiscal"].ToString();

            // These fallbacks run after all reads, so they replace rejected columns as well as
            // values that are empty or only whitespace. A non-blank value is kept as read,
            // untrimmed.
            if (Ciudad.Trim() == "") Ciudad = "(NINGUNA)";
            // A blank RFC, CFDI use key or regime key is replaced by the fixed value written on
            // its line, so none of these three properties is left empty.
            if (RFC.Trim() == "") RFC = "XAXX010101000";
            if (ClaveUsoCFDI.Trim() == "") ClaveUsoCFDI = "S01";
            if (ClaveRegimenFiscal.Trim() == "") ClaveRegimenFiscal = "616";
        }

    }
}
