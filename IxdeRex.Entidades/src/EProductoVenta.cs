/*
 * Holds product data with price, discount, unit and category settings, filled either with defaults
 * or from a DataRow, and can copy itself. The DataRow constructor reads each column through the
 * Utilerias.ValidaColumna gate, then builds the nested category from the same row. Both copy
 * methods make a shallow copy, so the original and the copy share one ECategoriaAgil instance.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Propiedades de Productos Ventos        
    /// </summary>
    [Serializable]
    public class EProductoVenta : ICloneable
    {
        //--------------------------------
        // PROPIEDADES PÚBLICAS
        public int IdProducto { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public string CodigoProducto { get; set; }
        public bool UsaUnidades { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public string Unidad { get; set; }
        public string ClaveUnidadVenta { get; set; }
        public decimal PrecioUnitario { get; set; }
        /// <summary>
        /// The DataRow constructor does not read PrecioNeto or IdDetallePaquete, so both stay 0 on
        /// that path.
        /// </summary>
        public decimal PrecioNeto { get; set; }
        public int IdDetallePaquete { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public decimal CantidadFiscal { get; set; }
        public int IdProductoCONTPAQi { get; set; }
        public EControlExistencia ControlExistencia { get; set; }
        public ECategoriaAgil Categoria { get; set; }

        //------------------------------
        // CONSTRUCTORES

        //--------------------------------------
        // Constructor (Por defecto) de la clase
        public EProductoVenta()
        {
            NumeroProducto = "";
            Producto = "";
            Descripcion = "";
            CodigoProducto = "";
            // Categoria is created here so it is not null after default construction.
            // ControlExistencia is left at the enum's zero value, unlike the DataRow path, which
            // defaults it to 1.
            Categoria = new ECategoriaAgil();
        }

        //-------------------------------------------------
        // Constructor para obtener datos de la tabla Productos
        public EProductoVenta(DataRow dr, string PosFijo = "")
        {
            IdProducto =
                !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            NumeroProducto =
                !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : dr["NumeroProducto"].ToString();
            Producto =
                !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            Descripcion =
                !Utilerias.ValidaColumna(dr, "Descripcion", false) ? "" : dr["Descripcion"].ToString();
            CodigoProducto =
                !Utilerias.ValidaColumna(dr, "CodigoProducto", false) ? "" : dr["CodigoProducto"].ToString();
            // Boolean columns use &&, so Convert.ToBoolean runs only after the column passes the
            // check; a failed check gives false.
            UsaUnidades =
                Utilerias.ValidaColumna(dr, "UsaUnidades", false) && Convert.ToBoolean(dr["UsaUnidades"]);
            Unidad =
                !Utilerias.ValidaColumna(dr, "Unidad", false) ? "" : dr["Unidad"].ToString();
            ClaveUnidadVenta =
                !Utilerias.ValidaColumna(dr, "ClaveUnidadVenta", false) ? "" : dr["ClaveUnidadVenta"].ToString();
            PrecioUnitario =
                !Utilerias.ValidaColumna(dr, "PrecioUnitario", false) ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            // When the column fails the check, the value 1 is cast to EControlExistencia, so a row
            // without ControlExistencia gets the member whose value is 1, not the enum's zero
            // value.
            ControlExistencia =
                (EControlExistencia)(!Utilerias.ValidaColumna(dr, "ControlExistencia", false) ? 1 : Convert.ToInt32(dr["ControlExistencia"]));
            PorcentajeDescuento =
                !Utilerias.ValidaColumna(dr, "PorcentajeDescuento", false) ? 0 : Convert.ToDecimal(dr["PorcentajeDescuento"]);
            CantidadFiscal =
                !Utilerias.ValidaColumna(dr, "CantidadFiscal", false) ? 0 : Convert.ToDecimal(dr["CantidadFiscal"]);
            DesglosarImpuestos =
                Utilerias.ValidaColumna(dr, "DesglosarImpuestos", false) && Convert.ToBoolean(dr["DesglosarImpuestos"]);
            IdProductoCONTPAQi =
                !Utilerias.ValidaColumna(dr, "IdProductoCONTPAQi", false) ? 0 : Convert.ToInt32(dr["IdProductoCONTPAQi"]);

            // The category is built from the same row with the name Categoria; it is a new object
            // after this constructor, never null.
            Categoria = new ECategoriaAgil(dr, "Categoria");
        }

        /// <summary>
        /// Implementación de ICloneable para hacer una copia del objeto.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies field by field. Strings are immutable, so sharing them has no
            // effect, but Categoria is a reference, and changing the copy's category object also
            // changes the original's.
            return MemberwiseClone();
        }

        /// <summary>
        /// Retorna un objeto EProductoVenta como una copia del actual.
        /// </summary>
        public EProductoVenta Clonar()
        {
            // Same shallow copy as Clone, typed as EProductoVenta so callers need no cast.
            return (EProductoVenta)this.MemberwiseClone();
        }
    }
}
