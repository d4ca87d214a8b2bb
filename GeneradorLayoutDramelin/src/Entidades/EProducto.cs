/*
 * Maps one product row into a flat record of names, SAT codes, cost, ten prices and unit keys,
 * each labelled by a Description attribute. The row constructor reads raw column names and
 * substitutes 0, "" or false when Utilerias.ValidaColumna rejects a column. It derives ObjetoImp
 * from the tax rates read by EProductoImpuestoExterno and takes unit keys from one of two column
 * groups, depending on UsaUnidades. Fallback values for the description, unit and SAT keys are
 * applied last, after every column has been read. The parameterless constructor only clears
 * Exportable.
 */
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.ComponentModel;
using System.Data;

namespace GeneradorLayoutDramelin.Entidades
{
    public class EProducto : IExportable
    {
        /// <summary>
        /// Set to false by the parameterless constructor and to true by the row constructor.
        /// </summary>
        public bool Exportable { get; set; }

        [Description("Número_Producto")]
        public string NumeroProducto { get; set; }

        [Description("Producto")]
        public string Producto { get; set; }

        [Description("Descripción")]
        public string Descripcion { get; set; }

        [Description("Código_Producto")]
        public string CodigoProducto { get; set; }

        [Description("No_Identificación")]
        public string NoIdentificacion { get; set; }

        [Description("Categoría")]
        public string Categoria { get; set; }

        [Description("Cantidad")]
        public decimal Cantidad { get; set; }

        [Description("Clave_Producto_Servicio_SAT")]
        public string ClaveProdServSAT { get; set; }

        [Description("Costo")]
        public decimal Costo { get; set; }

        [Description("Porc_Descuento")]
        public decimal PorcDescuento { get; set; }

        [Description("Precio_Unitario")]
        public decimal PrecioUnitario { get; set; }

        [Description("Precio_2")]
        public decimal Precio2 { get; set; }

        [Description("Precio_3")]
        public decimal Precio3 { get; set; }

        [Description("Precio_4")]
        public decimal Precio4 { get; set; }

        [Description("Precio_5")]
        public decimal Precio5 { get; set; }

        [Description("Precio_6")]
        public decimal Precio6 { get; set; }

        [Description("Precio_7")]
        public decimal Precio7 { get; set; }

        [Description("Precio_8")]
        public decimal Precio8 { get; set; }

        [Description("Precio_9")]
        public decimal Precio9 { get; set; }

        [Description("Precio_10")]
        public decimal Precio10 { get; set; }

        [Description("Cantidad_Fiscal")]
        public decimal CantidadFiscal { get; set; }

        [Description("Desglosar_Impuestos")]
        public bool DesglosarImpuestos { get; set; }

        [Description("Objeto_Imp")]
        public string ObjetoImp { get; set; }

        [Description("Almacen")]
        public string Almacen { get; set; }

        [Description("Control_Existencias")]
        public int ControlExistencias { get; set; }

        [Description("Uso_Unidades")]
        public bool UsaUnidades { get; set; }

        [Description("Clave_Unidad")]
        public string ClaveUnidadBase { get; set; }

        [Description("Clave_Unidad_SAT")]
        public string ClaveUnidadSAT { get; set; }

        [Description("Clave_UnidadVenta")]
        public string ClaveUnidadVenta { get; set; }

        [Description("Clave_UnidadCompra")]
        public string ClaveUnidadCompra { get; set; }

        /// <summary>
        /// Constructor para crear columnas normalizadas para toda la exportación de productos
        /// </summary>
        public EProducto()
        {
            Exportable = false;
        }

        /// <summary>
        /// Constructor de clase para recuperar productos
        /// </summary>
        /// <param name="dr">Renglón de DataTable</param>
        public EProducto(DataRow dr)
        {
            Exportable = true;
            // Only NumeroProducto trims CCODIGOP01. CodigoProducto and NoIdentificacion copy the
            // same column untrimmed, so a padded code can differ between them.
            NumeroProducto = !Utilerias.ValidaColumna(dr, "CCODIGOP01") ? "" : dr["CCODIGOP01"].ToString().Trim();
            Producto = !Utilerias.ValidaColumna(dr, "CNOMBREP01") ? "" : dr["CNOMBREP01"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "CDESCRIP01") ? "" : dr["CDESCRIP01"].ToString();
            CodigoProducto = !Utilerias.ValidaColumna(dr, "CCODIGOP01") ? "" : dr["CCODIGOP01"].ToString();
            NoIdentificacion = !Utilerias.ValidaColumna(dr, "CCODIGOP01") ? "" : dr["CCODIGOP01"].ToString();
            Categoria = !Utilerias.ValidaColumna(dr, "categoriaproducto") ? "" : dr["categoriaproducto"].ToString();
            // Cantidad and PorcDescuento are fixed at 0, whatever the row holds.
            Cantidad = 0;
            ClaveProdServSAT = !Utilerias.ValidaColumna(dr, "cClaveSAT") ? "" : dr["cClaveSAT"].ToString();
            Costo = !Utilerias.ValidaColumna(dr, "CCOSTOES01") ? 0 : Convert.ToDecimal(dr["CCOSTOES01"]);
            PorcDescuento = 0;
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "CPRECIO1") ? 0 : Convert.ToDecimal(dr["CPRECIO1"]);
            Precio2 = !Utilerias.ValidaColumna(dr, "CPRECIO2") ? 0 : Convert.ToDecimal(dr["CPRECIO2"]);
            Precio3 = !Utilerias.ValidaColumna(dr, "CPRECIO3") ? 0 : Convert.ToDecimal(dr["CPRECIO3"]);
            Precio4 = !Utilerias.ValidaColumna(dr, "CPRECIO4") ? 0 : Convert.ToDecimal(dr["CPRECIO4"]);
            Precio5 = !Utilerias.ValidaColumna(dr, "CPRECIO5") ? 0 : Convert.ToDecimal(dr["CPRECIO5"]);
            Precio6 = !Utilerias.ValidaColumna(dr, "CPRECIO6") ? 0 : Convert.ToDecimal(dr["CPRECIO6"]);
            Precio7 = !Utilerias.ValidaColumna(dr, "CPRECIO7") ? 0 : Convert.ToDecimal(dr["CPRECIO7"]);
            Precio8 = !Utilerias.ValidaColumna(dr, "CPRECIO8") ? 0 : Convert.ToDecimal(dr["CPRECIO8"]);
            Precio9 = !Utilerias.ValidaColumna(dr, "CPRECIO9") ? 0 : Convert.ToDecimal(dr["CPRECIO9"]);
            Precio10 = !Utilerias.ValidaColumna(dr, "CPRECIO10") ? 0 : Convert.ToDecimal(dr["CPRECIO10"]);
            // When the column is rejected, the fiscal quantity defaults to 1 rather than the 0
            // used for the other numbers.
            CantidadFiscal = !Utilerias.ValidaColumna(dr, "cCantida01") ? 1 : Convert.ToDecimal(dr["cCantida01"]);
            // The && short-circuits, so Convert.ToBoolean runs only on a column that ValidaColumna
            // accepted; otherwise the flag is false.
            DesglosarImpuestos = Utilerias.ValidaColumna(dr, "CDESGLOSAI") && Convert.ToBoolean(dr["CDESGLOSAI"]);
            ControlExistencias = !Utilerias.ValidaColumna(dr, "ControlExistencias") ? 0 : Convert.ToInt32(dr["ControlExistencias"]);
            UsaUnidades = Utilerias.ValidaColumna(dr, "UsaUnidades") && Convert.ToBoolean(dr["UsaUnidades"]);
            // The chained assignment starts all five keys as empty strings. The branches below
            // only overwrite what they find, and Almacen stays empty.
            ClaveUnidadBase = Almacen = ClaveUnidadSAT = ClaveUnidadCompra = ClaveUnidadVenta = "";
            var etprodIE = new EProductoImpuestoExterno(dr);
            // Any nonzero tax or retention gives "02", otherwise the result is "01". For example,
            // cimpuesto1 = 16 with the other four at 0 yields "02", while all five at 0 or
            // rejected yields "01".
            ObjetoImp = (etprodIE.CIMPUESTO1 > 0 || etprodIE.CIMPUESTO2 > 0 || etprodIE.CIMPUESTO3 > 0 || etprodIE.CRETENCI01 > 0 || etprodIE.CRETENCI02 > 0) ? "02" : "01";
            // UsaUnidades chooses between the unit-based columns and the XML unit columns. Keys
            // that neither branch supplies are filled in by the defaults at the end.
            if (UsaUnidades)
            {
                var idUnidadCompra = !Utilerias.ValidaColumna(dr, "IdUnidadCompra") ? 0 : Convert.ToInt32(dr["IdUnidadCompra"]);
                var idUnidadVenta = !Utilerias.ValidaColumna(dr, "IdUnidadVenta") ? 0 : Convert.ToInt32(dr["IdUnidadVenta"]);
                // The base key must be set before the purchase and sale keys, because they fall
                // back to it.
                ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClUnidadBase") ? "" : dr["ClUnidadBase"].ToString();
                ClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "ClUnidadSATBase") ? "" : dr["ClUnidadSATBase"].ToString();
                // A positive IdUnidadCompra reads CLUnidadCompra, while an id of 0 copies
                // ClaveUnidadBase (base "PZA" with id 0 gives "PZA"). This copy happens before the
                // "XNA" default below, so an empty base leaves the purchase key empty.
                ClaveUnidadCompra = idUnidadCompra > 0 ? !Utilerias.ValidaColumna(dr, "CLUnidadCompra") ? "" : dr["CLUnidadCompra"].ToString() : ClaveUnidadBase;
                ClaveUnidadVenta = idUnidadVenta > 0 ? !Utilerias.ValidaColumna(dr, "CLUnidadVenta") ? "" : dr["CLUnidadVenta"].ToString() : ClaveUnidadBase;
            }
            else
            {
                // Without units, the keys come from the XML columns only when IdUnidadXML is
                // positive. Otherwise the base and SAT keys stay empty until the defaults below.
                var idUnidadXML = !Utilerias.ValidaColumna(dr, "IdUnidadXML") ? 0 : Convert.ToInt32(dr["IdUnidadXML"]);
                if (idUnidadXML > 0)
                {
                    ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClUnidadXML") ? "" : dr["ClUnidadXML"].ToString();
                    ClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "ClUnidadSATXML") ? "" : dr["ClUnidadSATXML"].ToString();
                }
            }

            // These defaults run after both branches, so they also cover keys the branches left
            // empty. Trim makes a whitespace-only value count as empty; for example, a description
            // of "  " is replaced by the product name.
            if (Descripcion.Trim() == "") Descripcion = Producto;
            if (ClaveUnidadBase.Trim() == "") ClaveUnidadBase = "XNA";
            if (ClaveProdServSAT.Trim() == "") ClaveProdServSAT = "01010101";
            if (ClaveUnidadSAT.Trim() == "") ClaveUnidadSAT = "XNA";
        }
    }
}
