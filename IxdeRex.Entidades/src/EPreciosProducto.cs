/*
 * Holds one product's ten price levels, its cost and the currency tied to each level. The DataRow
 * constructor fills each scalar from a same-named column, using Utilerias.ValidaColumna as a gate:
 * when it returns false the field gets 0 or an empty string and the cell is not read. Each of the
 * ten currency objects is then built as a new EMoneda from the same row, passing a distinct name
 * per level. The parameterless constructor fills only strings and flags and leaves the currencies
 * null.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Propiedades de Precios de producto        
    /// </summary>
    public class EPreciosProducto
    {
        /// <summary>
        /// IdProducto and IdProductoCONTPAQi are separate keys, each filled from its own column
        /// with no link enforced between them.
        /// </summary>
        public int IdProducto { get; set; }
        public int IdProductoCONTPAQi { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public string CodigoProducto { get; set; }
        /// <summary>
        /// PrecioUnitario acts as price level 1; together with Precio2 to Precio10 it forms ten
        /// levels, each paired by position with MonedaPrecioProducto1 to MonedaPrecioProducto10.
        /// </summary>
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioCosto { get; set; }
        public decimal Precio2 { get; set; }
        public decimal Precio3 { get; set; }
        public decimal Precio4 { get; set; }
        public decimal Precio5 { get; set; }
        public decimal Precio6 { get; set; }
        public decimal Precio7 { get; set; }
        public decimal Precio8 { get; set; }
        public decimal Precio9 { get; set; }
        public decimal Precio10 { get; set; }
        public int NumeroDecimales { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// These stay null after the parameterless constructor, so code that reads a currency must
        /// handle null unless the object came from the DataRow constructor.
        /// </summary>
        public EMoneda MonedaPrecioProducto1 { get; set; }
        public EMoneda MonedaPrecioProducto2 { get; set; }
        public EMoneda MonedaPrecioProducto3 { get; set; }
        public EMoneda MonedaPrecioProducto4 { get; set; }
        public EMoneda MonedaPrecioProducto5 { get; set; }
        public EMoneda MonedaPrecioProducto6 { get; set; }
        public EMoneda MonedaPrecioProducto7 { get; set; }
        public EMoneda MonedaPrecioProducto8 { get; set; }
        public EMoneda MonedaPrecioProducto9 { get; set; }
        public EMoneda MonedaPrecioProducto10 { get; set; }

        /// <summary>
        /// UsaUnidades, ClaveUnidadVenta and EsPaquete are set only by the parameterless
        /// constructor; the DataRow constructor leaves them at false, null and false.
        /// </summary>
        public bool UsaUnidades { get; set; }
        public string ClaveUnidadVenta { get; set; }

        public bool EsPaquete { get; set; }

        //----------------------------------------
        // CONSTRUCTORES
        //--------------------------------
        // Constructor (Por defecto) de la clase
        public EPreciosProducto()
        {
            // Strings start empty rather than null, so callers can compare or concatenate them
            // without null checks.
            NumeroProducto = "";
            Producto = "";
            Descripcion = "";
            CodigoProducto = "";
            UsaUnidades = false;
            ClaveUnidadVenta = "";

            EsPaquete = false;
        }

        //--------------------------------
        // Constructor para de la tabla Productos
        public EPreciosProducto(DataRow dr, string PosFijo = "")
        {
            // Every scalar assignment follows one pattern: the cell is read and converted only
            // when Utilerias.ValidaColumna(dr, name, false) returns true; otherwise ids and prices
            // become 0 and text becomes an empty string. For example, a row without a Precio7
            // column gives Precio7 = 0 instead of throwing.
            IdProducto =
                !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            IdProductoCONTPAQi =
                !Utilerias.ValidaColumna(dr, "IdProductoCONTPAQi", false) ? 0 : Convert.ToInt32(dr["IdProductoCONTPAQi"]);
            NumeroProducto =
                !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : dr["NumeroProducto"].ToString();
            Producto =
                !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            Descripcion =
                !Utilerias.ValidaColumna(dr, "Descripcion", false) ? "" : dr["Descripcion"].ToString();
            // Prices go through Convert.ToDecimal, so an integer or double cell is accepted as
            // well as a decimal one.
            PrecioUnitario =
                !Utilerias.ValidaColumna(dr, "PrecioUnitario", false) ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PrecioCosto =
                !Utilerias.ValidaColumna(dr, "PrecioCosto", false) ? 0 : Convert.ToDecimal(dr["PrecioCosto"]);
            Precio2 =
                !Utilerias.ValidaColumna(dr, "Precio2", false) ? 0 : Convert.ToDecimal(dr["Precio2"]);
            Precio3 =
                !Utilerias.ValidaColumna(dr, "Precio3", false) ? 0 : Convert.ToDecimal(dr["Precio3"]);
            Precio4 =
                !Utilerias.ValidaColumna(dr, "Precio4", false) ? 0 : Convert.ToDecimal(dr["Precio4"]);
            Precio5 =
                !Utilerias.ValidaColumna(dr, "Precio5", false) ? 0 : Convert.ToDecimal(dr["Precio5"]);
            Precio6 =
                !Utilerias.ValidaColumna(dr, "Precio6", false) ? 0 : Convert.ToDecimal(dr["Precio6"]);
            Precio7 =
                !Utilerias.ValidaColumna(dr, "Precio7", false) ? 0 : Convert.ToDecimal(dr["Precio7"]);
            Precio8 =
                !Utilerias.ValidaColumna(dr, "Precio8", false) ? 0 : Convert.ToDecimal(dr["Precio8"]);
            Precio9 =
                !Utilerias.ValidaColumna(dr, "Precio9", false) ? 0 : Convert.ToDecimal(dr["Precio9"]);
            Precio10 =
                !Utilerias.ValidaColumna(dr, "Precio10", false) ? 0 : Convert.ToDecimal(dr["Precio10"]);
            IdEmpresa =
                !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            NumeroDecimales =
                !Utilerias.ValidaColumna(dr, "NumeroDecimales", false) ? 0 : Convert.ToInt32(dr["NumeroDecimales"]);
            CodigoProducto =
                !Utilerias.ValidaColumna(dr, "CodigoProducto", false) ? "" : dr["CodigoProducto"].ToString();

            // Each level's currency is built from the whole row with its own name, so the ten
            // currencies are separate instances even when their data match.
            MonedaPrecioProducto1 = new EMoneda(dr, "MonedaPrecioProducto1");
            MonedaPrecioProducto2 = new EMoneda(dr, "MonedaPrecioProducto2");
            MonedaPrecioProducto3 = new EMoneda(dr, "MonedaPrecioProducto3");
            MonedaPrecioProducto4 = new EMoneda(dr, "MonedaPrecioProducto4");
            MonedaPrecioProducto5 = new EMoneda(dr, "MonedaPrecioProducto5");
            MonedaPrecioProducto6 = new EMoneda(dr, "MonedaPrecioProducto6");
            MonedaPrecioProducto7 = new EMoneda(dr, "MonedaPrecioProducto7");
            MonedaPrecioProducto8 = new EMoneda(dr, "MonedaPrecioProducto8");
            MonedaPrecioProducto9 = new EMoneda(dr, "MonedaPrecioProducto9");
            MonedaPrecioProducto10 = new EMoneda(dr, "MonedaPrecioProducto10");
        }
    }
}
