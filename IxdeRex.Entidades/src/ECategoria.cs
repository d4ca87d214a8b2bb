using System;
using System.Data;

namespace IxdeRex.Entidades
{
    //Entidad con la informacion de las categorias de productos
    public class ECategoria
    {
        /// <summary>
        /// IdTipoCategoriaProducto is not set by the DataRow constructor; the id is stored in
        /// TipoCategoriaProducto instead.
        /// </summary>
        public int IdCategoria { get; set; }
        public string Categoria { get; set; }
        public string Descripcion { get; set; }
        public int IdTipoCategoriaProducto { get; set; }
        public ETipoCategoriaProducto TipoCategoriaProducto { get; set; }

        /// <summary>
        /// Constructor que inicializa las propiedades del Enlace a Objetos
        /// </summary>
        public ECategoria()
        { 
            TipoCategoriaProducto = new ETipoCategoriaProducto();
            IdCategoria = 0;
            Descripcion = "";
            Categoria = "";
        }

        /// <summary>
        /// Constructor que sobre lo siguiente, dependiendo del parametro DataRow o parametros enlistados
        /// </summary>
        /// <param name="dr">En caso de que el parámetro sea DataRow se ingresan todos los datos de los parámetros provenientes de un Datatable</param>
        public ECategoria (DataRow dr)
        {
            TipoCategoriaProducto = new ETipoCategoriaProducto();
            IdCategoria = !Utilerias.ValidaColumna(dr, "IdCategoria") ? 0 : Convert.ToInt32(dr["IdCategoria"]);
            Categoria = !Utilerias.ValidaColumna(dr, "Categoria") ? "" : dr["Categoria"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            TipoCategoriaProducto.IdTipoCategoriaProducto = !Utilerias.ValidaColumna(dr, "IdTipoCategoriaProducto") ? 0 : Convert.ToInt32(dr["IdTipoCategoriaProducto"]);
        }
    }
}
