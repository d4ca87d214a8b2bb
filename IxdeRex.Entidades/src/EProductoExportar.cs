/*
 * Builds one export row of product data from a DataRow, and it is usable wherever IExportable is
 * expected. Every field is a string or a bool. Each text field is read only when
 * Utilerias.ValidaColumna accepts its column, and then gets a leading apostrophe. A failed column
 * gives an empty string, and a failed flag gives false. Cantidad and Almacen are fixed values, not
 * read from the row.
 */
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Property names and source column names differ, for example Costo comes from PrecioCosto and
    /// Clave_Unidad from Unidad, so a renamed column silently leaves its field empty.
    /// </summary>
    public class EProductoExportar : IExportable {
        public string Numero_Producto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public string Codigo_Producto { get; set; }
        public string Clave_Unidad { get; set; }
        public string No_Identificacion { get; set; }
        public string Categoria { get; set; }
        public string Cantidad { get; set; }
        public string Clave_Producto_Servicio_SAT { get; set; }
        public string Clave_Unidad_SAT { get; set; }
        public string Costo { get; set; }
        public string Porc_Descuento { get; set; }
        public string Precio_Unitario { get; set; }
        public string Precio_2 { get; set; }
        public string Precio_3 { get; set; }
        public string Precio_4 { get; set; }
        public string Precio_5 { get; set; }
        public string Precio_6 { get; set; }
        public string Precio_7 { get; set; }
        public string Precio_8 { get; set; }
        public string Precio_9 { get; set; }
        public string Precio_10 { get; set; }
        public string Cantidad_Fiscal { get; set; }
        public bool Desglosar_Impuestos { get; set; }
        public string Objeto_Imp { get; set; }
        public string Almacen { get; set; }
        public string Control_Existencias { get; set; }
        public bool Uso_Unidades { get; set; }
        public string Clave_UnidadVenta { get; set; }
        public string Clave_UnidadCompra { get; set; }

        /// <summary>
        /// Fields are assigned independently, so their order has no effect. Clave_Unidad is filled
        /// near the end even though it is declared early.
        /// </summary>
        public EProductoExportar(DataRow dr) {
            // A value of 00123 becomes '00123, with the apostrophe prepended literally to the
            // row's text.
            Numero_Producto = (!Utilerias.ValidaColumna(dr, "NumeroProducto")) ? "" : "'" + dr["NumeroProducto"].ToString();
            Producto = (!Utilerias.ValidaColumna(dr, "Producto")) ? "" : "'" + dr["Producto"].ToString();
            Descripcion = (!Utilerias.ValidaColumna(dr, "Descripcion")) ? "" : "'" + dr["Descripcion"].ToString();
            Codigo_Producto = (!Utilerias.ValidaColumna(dr, "CodigoProducto")) ? "" : "'" + dr["CodigoProducto"].ToString();
            No_Identificacion = (!Utilerias.ValidaColumna(dr, "NoIdentificacion")) ? "" : "'" + dr["NoIdentificacion"].ToString();
            Categoria = (!Utilerias.ValidaColumna(dr, "Categoria")) ? "" : "'" + dr["Categoria"].ToString();
            // Fixed "0" regardless of the row, with no apostrophe, unlike the fields read from
            // columns.
            Cantidad = "0";
            Clave_Producto_Servicio_SAT = (!Utilerias.ValidaColumna(dr, "ClaveProdServSAT")) ? "" : "'" + dr["ClaveProdServSAT"].ToString();
            Costo = (!Utilerias.ValidaColumna(dr, "PrecioCosto")) ? "" : "'" + dr["PrecioCosto"].ToString();
            Porc_Descuento = (!Utilerias.ValidaColumna(dr, "PorcentajeDescuento")) ? "" : "'" + dr["PorcentajeDescuento"].ToString();
            Precio_Unitario = (!Utilerias.ValidaColumna(dr, "PrecioUnitario")) ? "" : "'" + dr["PrecioUnitario"].ToString();
            Precio_2 = (!Utilerias.ValidaColumna(dr, "Precio2")) ? "" : "'" + dr["Precio2"].ToString();
            Precio_3 = (!Utilerias.ValidaColumna(dr, "Precio3")) ? "" : "'" + dr["Precio3"].ToString();
            Precio_4 = (!Utilerias.ValidaColumna(dr, "Precio4")) ? "" : "'" + dr["Precio4"].ToString();
            Precio_5 = (!Utilerias.ValidaColumna(dr, "Precio5")) ? "" : "'" + dr["Precio5"].ToString();
            Precio_6 = (!Utilerias.ValidaColumna(dr, "Precio6")) ? "" : "'" + dr["Precio6"].ToString();
            Precio_7 = (!Utilerias.ValidaColumna(dr, "Precio7")) ? "" : "'" + dr["Precio7"].ToString();
            Precio_8 = (!Utilerias.ValidaColumna(dr, "Precio8")) ? "" : "'" + dr["Precio8"].ToString();
            Precio_9 = (!Utilerias.ValidaColumna(dr, "Precio9")) ? "" : "'" + dr["Precio9"].ToString();
            Precio_10 = (!Utilerias.ValidaColumna(dr, "Precio10")) ? "" : "'" + dr["Precio10"].ToString();
            Cantidad_Fiscal = (!Utilerias.ValidaColumna(dr, "CantidadFiscal")) ? "" : "'" + dr["CantidadFiscal"].ToString();
            // The && short-circuits, so Convert.ToBoolean runs only on an accepted column, and a
            // failed column gives false.
            Desglosar_Impuestos = (Utilerias.ValidaColumna(dr, "DesglosarImpuestos") && Convert.ToBoolean(dr["DesglosarImpuestos"]));
            // Besides the column test, DBNull is checked explicitly here and gives "". Other
            // fields would instead become a lone apostrophe if ValidaColumna let DBNull through.
            Objeto_Imp = (!Utilerias.ValidaColumna(dr, "ClaveObjetoImp")) ? "" : (dr["ClaveObjetoImp"] == DBNull.Value) ? "" : "'" + dr["ClaveObjetoImp"].ToString();
            Almacen = "";
            // The stored control value is exported as its raw text, for example '1, not as an enum
            // name.
            Control_Existencias = !Utilerias.ValidaColumna(dr, "ControlExistencia") ? "" : "'" + dr["ControlExistencia"].ToString();
            Uso_Unidades = (Utilerias.ValidaColumna(dr, "UsaUnidades") && Convert.ToBoolean(dr["UsaUnidades"]));
            Clave_Unidad = !Utilerias.ValidaColumna(dr, "Unidad") ? "" : "'" + dr["Unidad"].ToString();
            Clave_Unidad_SAT = !Utilerias.ValidaColumna(dr, "ClaveUnidadSAT") ? "" : "'" + dr["ClaveUnidadSAT"].ToString();
            Clave_UnidadVenta = !Utilerias.ValidaColumna(dr, "ClaveUnidadVenta") ? "" : "'" + dr["ClaveUnidadVenta"].ToString();
            Clave_UnidadCompra = !Utilerias.ValidaColumna(dr, "ClaveUnidadCompra") ? "" : "'" + dr["ClaveUnidadCompra"].ToString();
        }
    }
}
