/*
 * Maps rows of Almacen and product data from an ADO.NET DataRow into plain objects carrying a
 * decimal Existencia, plus two small parameter holders. Every DataRow constructor reads each
 * column through Utilerias.ValidaColumna(dr, name, false) and substitutes 0 or an empty string
 * when that call returns false, so construction can go on when that check fails for a column.
 * EExistenciasProducto alone accepts two column layouts, picked by its Comercial flag. The
 * parameterless constructors set the string properties to empty strings. The DataRow constructors
 * do not call them, so any property a layout never reads keeps its CLR default.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Built either empty or from one DataRow; the DataRow constructor supports two column layouts
    /// and fills only the properties its layout names.
    /// </summary>
    public class EExistenciasProducto 
    {
        public int IdAlmacen { get; set; }
        public string CodigoAlmacen { get; set; }
        public string Almacen { get; set; }

        public int IdProducto { get; set; }
        public string Descripcion { get; set; }
        public int IdCategoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Categoria { get; set; }
        public decimal Existencia { get; set; }

        /// <summary>
        /// Sets every string property to an empty string and leaves IdAlmacen, IdProducto,
        /// IdCategoria and Existencia at 0; nothing is read from data.
        /// </summary>
        public EExistenciasProducto()
        {
            this.CodigoAlmacen = "";
            this.Almacen = "";
            this.Descripcion = "";
            this.NumeroProducto = "";
            this.Producto = "";
            this.Categoria = "";
        }

        /// <summary>
        /// Each assignment asks Utilerias.ValidaColumna first and falls back to 0 or an empty
        /// string when it returns false; otherwise the value goes through Convert.ToInt32,
        /// Convert.ToDecimal or ToString. This constructor does not chain to the parameterless one,
        /// so properties the chosen branch skips stay at their CLR defaults.
        /// </summary>
        public EExistenciasProducto(DataRow dr, bool Comercial)
        {
            // Comercial layout: C-prefixed warehouse and product columns plus codigoproducto,
            // descripcion and Exitencia. IdCategoria stays 0, and Categoria and Producto stay
            // null, because this branch never assigns them.
            if (Comercial)
            {
                this.IdAlmacen = (!Utilerias.ValidaColumna(dr, "CIDALMACEN",false) ? 0 : Convert.ToInt32(dr["CIDALMACEN"]));
                this.CodigoAlmacen = (!Utilerias.ValidaColumna(dr, "CCODIGOALMACEN",false) ? "" : dr["CCODIGOALMACEN"].ToString());
                this.Almacen = (!Utilerias.ValidaColumna(dr, "CNOMBREALMACEN",false) ? "" : dr["CNOMBREALMACEN"].ToString());
                this.IdProducto = (!Utilerias.ValidaColumna(dr, "CIDPRODUCTO",false) ? 0 : Convert.ToInt32(dr["CIDPRODUCTO"]));
                this.NumeroProducto = (!Utilerias.ValidaColumna(dr, "codigoproducto",false) ? "" : dr["codigoproducto"].ToString());
                this.Descripcion = (!Utilerias.ValidaColumna(dr, "descripcion",false) ? "" : dr["descripcion"].ToString());
                // In this layout the quantity comes from a column named Exitencia, unlike
                // Existencia in the other branch, so a Comercial result set must use this
                // spelling.
                this.Existencia = (!Utilerias.ValidaColumna(dr, "Exitencia",false) ? 0 : Convert.ToDecimal(dr["Exitencia"]));
            }
            else
            {
                // Default layout: column names match the property names one to one, and every
                // property is assigned, including IdCategoria, Categoria and Producto.
                this.IdAlmacen = (!Utilerias.ValidaColumna(dr, "IdAlmacen",false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]));
                this.Almacen = (!Utilerias.ValidaColumna(dr, "Almacen",false) ? "" : dr["Almacen"].ToString());
                this.CodigoAlmacen = (!Utilerias.ValidaColumna(dr, "CodigoAlmacen",false) ? "" : dr["CodigoAlmacen"].ToString());
                this.IdCategoria = (!Utilerias.ValidaColumna(dr, "IdCategoria",false) ? 0 : Convert.ToInt32(dr["IdCategoria"]));
                this.Categoria = (!Utilerias.ValidaColumna(dr, "Categoria",false) ? "" : dr["Categoria"].ToString());
                this.IdProducto = (!Utilerias.ValidaColumna(dr, "IdProducto",false) ? 0 : Convert.ToInt32(dr["IdProducto"]));
                this.NumeroProducto = (!Utilerias.ValidaColumna(dr, "NumeroProducto",false) ? "" : dr["NumeroProducto"].ToString());
                this.Producto = (!Utilerias.ValidaColumna(dr, "Producto",false) ? "" : dr["Producto"].ToString());
                this.Descripcion = (!Utilerias.ValidaColumna(dr, "Descripcion",false) ? "" : dr["Descripcion"].ToString());
                this.Existencia = (!Utilerias.ValidaColumna(dr, "Existencia",false) ? 0 : Convert.ToDecimal(dr["Existencia"]));
            }
        }
    }

    /// <summary>
    /// Carries two strings and a product code, with no constructor, so all three start as null.
    /// </summary>
    public class EExistenciasProductoParametrosComercial 
    {
        public string serieIdeaTransfer { get; set; }
        public string licenciaIdeaTransfer { get; set; }

        public string CodigoProducto { get; set; }
    }
    
    /// <summary>
    /// Three integer keys with no constructor; any key not set is 0.
    /// </summary>
    public class EExistenciasProductoParametros
    {
        public int IdProducto { get; set; }
        public int IdAlmacen { get; set; }
        public int IdVendedor { get; set; }
    }

    /// <summary>
    /// Same shape as EExistenciasProducto plus IdProductoCaracteristica, and it supports only the
    /// non-Comercial column layout.
    /// </summary>
    public class EExistenciasProductoCaracteristica
    {
        public int IdAlmacen { get; set; }
        public string CodigoAlmacen { get; set; }
        public string Almacen { get; set; }

        public int IdProducto { get; set; }
        public int IdProductoCaracteristica { get; set; }
        public string Descripcion { get; set; }
        public int IdCategoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Categoria { get; set; }
        public decimal Existencia { get; set; }

        /// <summary>
        /// Sets the strings to empty; IdProductoCaracteristica and the other integers stay 0 and
        /// Existencia stays 0.
        /// </summary>
        public EExistenciasProductoCaracteristica()
        {
            this.CodigoAlmacen = "";
            this.Almacen = "";
            this.CodigoAlmacen = "";
            this.Descripcion = "";
            this.NumeroProducto = "";
            this.Producto = "";
            this.Categoria = "";
        }

        /// <summary>
        /// Reads the same columns as the default branch of EExistenciasProducto plus
        /// IdProductoCaracteristica, each guarded by ValidaColumna. Example: a row where the
        /// IdProductoCaracteristica check returns false yields IdProductoCaracteristica = 0 while
        /// the other properties still load.
        /// </summary>
        public EExistenciasProductoCaracteristica(DataRow dr)
        {
            this.IdAlmacen = (!Utilerias.ValidaColumna(dr, "IdAlmacen",false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]));
            this.Almacen = (!Utilerias.ValidaColumna(dr, "Almacen",false) ? "" : dr["Almacen"].ToString());
            this.CodigoAlmacen = (!Utilerias.ValidaColumna(dr, "CodigoAlmacen",false) ? "" : dr["CodigoAlmacen"].ToString());
            this.IdCategoria = (!Utilerias.ValidaColumna(dr, "IdCategoria",false) ? 0 : Convert.ToInt32(dr["IdCategoria"]));
            this.Categoria = (!Utilerias.ValidaColumna(dr, "Categoria",false) ? "" : dr["Categoria"].ToString());
            this.IdProducto = (!Utilerias.ValidaColumna(dr, "IdProducto",false) ? 0 : Convert.ToInt32(dr["IdProducto"]));
            this.IdProductoCaracteristica = (!Utilerias.ValidaColumna(dr, "IdProductoCaracteristica",false) ? 0 : Convert.ToInt32(dr["IdProductoCaracteristica"]));
            this.NumeroProducto = (!Utilerias.ValidaColumna(dr, "NumeroProducto",false) ? "" : dr["NumeroProducto"].ToString());
            this.Producto = (!Utilerias.ValidaColumna(dr, "Producto",false) ? "" : dr["Producto"].ToString());
            this.Descripcion = (!Utilerias.ValidaColumna(dr, "Descripcion",false) ? "" : dr["Descripcion"].ToString());
            this.Existencia = (!Utilerias.ValidaColumna(dr, "Existencia",false) ? 0 : Convert.ToDecimal(dr["Existencia"]));
        }
    }

    /// <summary>
    /// Mirrors EExistenciasProductoCaracteristica, with IdProductoCapa in place of
    /// IdProductoCaracteristica.
    /// </summary>
    public class EExistenciasProductoCapa
    {
        public int IdAlmacen { get; set; }
        public string CodigoAlmacen { get; set; }
        public string Almacen { get; set; }

        public int IdProducto { get; set; }
        public int IdProductoCapa { get; set; }
        public string Descripcion { get; set; }
        public int IdCategoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Categoria { get; set; }
        public decimal Existencia { get; set; }

        public EExistenciasProductoCapa()
        {
            this.CodigoAlmacen = "";
            this.Almacen = "";
            this.CodigoAlmacen = "";
            this.Descripcion = "";
            this.NumeroProducto = "";
            this.Producto = "";
            this.Categoria = "";
        }

        /// <summary>
        /// Same guarded mapping as the other single-layout constructors; IdProductoCapa is the only
        /// column it adds.
        /// </summary>
        public EExistenciasProductoCapa(DataRow dr)
        {
            this.IdAlmacen = (!Utilerias.ValidaColumna(dr, "IdAlmacen",false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]));
            this.Almacen = (!Utilerias.ValidaColumna(dr, "Almacen",false) ? "" : dr["Almacen"].ToString());
            this.CodigoAlmacen = (!Utilerias.ValidaColumna(dr, "CodigoAlmacen",false) ? "" : dr["CodigoAlmacen"].ToString());
            this.IdCategoria = (!Utilerias.ValidaColumna(dr, "IdCategoria",false) ? 0 : Convert.ToInt32(dr["IdCategoria"]));
            this.Categoria = (!Utilerias.ValidaColumna(dr, "Categoria",false) ? "" : dr["Categoria"].ToString());
            this.IdProducto = (!Utilerias.ValidaColumna(dr, "IdProducto",false) ? 0 : Convert.ToInt32(dr["IdProducto"]));
            this.IdProductoCapa = (!Utilerias.ValidaColumna(dr, "IdProductoCapa",false) ? 0 : Convert.ToInt32(dr["IdProductoCapa"]));
            this.NumeroProducto = (!Utilerias.ValidaColumna(dr, "NumeroProducto",false) ? "" : dr["NumeroProducto"].ToString());
            this.Producto = (!Utilerias.ValidaColumna(dr, "Producto",false) ? "" : dr["Producto"].ToString());
            this.Descripcion = (!Utilerias.ValidaColumna(dr, "Descripcion",false) ? "" : dr["Descripcion"].ToString());
            // Convert.ToDecimal keeps the fractional part, so an Existencia of 12.5 stays 12.5
            // rather than being truncated.
            this.Existencia = (!Utilerias.ValidaColumna(dr, "Existencia",false) ? 0 : Convert.ToDecimal(dr["Existencia"]));
        }
    }
}
