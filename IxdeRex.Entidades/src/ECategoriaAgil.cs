/*
 * Builds a product category view with its icon and card styling, either empty or from a DataRow.
 * The DataRow constructors share one PosFijo suffix that is appended to every column name. Passing
 * "_2", for example, reads IdCategoria_2, Icono_2 and Tarjeta_2, so one row can hold several
 * categories. Icon and card settings arrive as JSON text in single columns and are deserialized
 * with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ECategoriaAgil
    {
        public int IdCategoria { get; set; }
        public string Categoria { get; set; }
        public string Descripcion { get; set; }
        public int IdTipoCategoriaProducto { get; set; }
        public string TipoCategoriaProducto { get; set; }
        public IconFontAwesome Icono { get; set; }
        public Tarjeta Tarjeta { get; set; }

        public ECategoriaAgil()
        {
            Categoria = ""; 
            Descripcion = ""; 
            TipoCategoriaProducto = "";
            Icono = new IconFontAwesome(); 
            Tarjeta = new Tarjeta();
        }

        public ECategoriaAgil(DataRow dr, string PosFijo = "")
        {
            // When Utilerias.ValidaColumna rejects a column, the field gets 0 or an empty string
            // instead of the column being read.
            IdCategoria = !Utilerias.ValidaColumna(dr, "IdCategoria" + PosFijo) ? 0 : Convert.ToInt32(dr["IdCategoria" + PosFijo]);
            Categoria = !Utilerias.ValidaColumna(dr, "Categoria" + PosFijo) ? "" : dr["Categoria" + PosFijo].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion" + PosFijo) ? "" : dr["Descripcion" + PosFijo].ToString();
            IdTipoCategoriaProducto = !Utilerias.ValidaColumna(dr, "IdTipoCategoriaProducto" + PosFijo) ? 0 : Convert.ToInt32(dr["IdTipoCategoriaProducto" + PosFijo]);
            TipoCategoriaProducto = !Utilerias.ValidaColumna(dr, "TipoCategoriaProducto" + PosFijo) ? "" : dr["TipoCategoriaProducto" + PosFijo].ToString();
            Icono = new IconFontAwesome(dr, PosFijo);
            Tarjeta = new Tarjeta(dr, PosFijo);
        }
    }
    [Serializable]
    public class IconFontAwesome
    {
        public string Icon { get; set; }
        public string Color { get; set; }
        public string Tamaño { get; set; }
        public string Search { get; set; }
        
        [JsonIgnore]
        public string Estilo { get => "color:" + Color + "; font-size:" + Tamaño + ";"; }

        public IconFontAwesome()
        {
            Icon = ""; 
            Color = "#9f75e5"; 
            Tamaño = "3.0em";
            Search = "";
        }

        public IconFontAwesome(DataRow dr, string PosFijo = "")
        {
            // Starts from the defaults. Newtonsoft fills the deserialized object through the
            // public parameterless constructor, so properties absent from the JSON also keep these
            // defaults.
            IconFontAwesome _Icon = new IconFontAwesome();
            if (Utilerias.ValidaColumna(dr, "Icono" + PosFijo)) _Icon = JsonConvert.DeserializeObject<IconFontAwesome>(dr["Icono" + PosFijo].ToString());

            // If the column holds JSON null, the deserializer returns null, and ?. with ?? falls
            // back to the same defaults as the parameterless constructor. A property given as
            // explicit null falls back the same way.
            Icon = _Icon?.Icon ?? ""; 
            Color = _Icon?.Color ?? "#9f75e5"; 
            Tamaño = _Icon?.Tamaño ?? "3.0em";
            Search = _Icon?.Search ?? "";
        }
    }
    [Serializable]
    public class Tarjeta
    {
        public string Color { get; set; }

        public Tarjeta()
        {
            Color = "btn-outline-primary"; 
        }

        public Tarjeta(DataRow dr, string PosFijo = "")
        {
            Tarjeta _Tarjeta = new Tarjeta();
            // Works like the icon: a missing column or null JSON leaves the card color at
            // "btn-outline-primary".
            if (Utilerias.ValidaColumna(dr, "Tarjeta" + PosFijo)) _Tarjeta = JsonConvert.DeserializeObject<Tarjeta>(dr["Tarjeta" + PosFijo].ToString());

            Color = _Tarjeta?.Color ?? "btn-outline-primary";
        }
    }
}
