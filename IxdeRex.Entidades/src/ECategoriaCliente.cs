using System;
using System.Data;

namespace IxdeRex.Entidades
{
    //Entidad con la informacion de la categoria de los clientes
    [Serializable]
    public class ECategoriaCliente
    {
        public int IdCategoriaCliente { get; set; }
        public string CategoriaCliente { get; set; }

        /// <summary>
        /// Constructor que inicializa las propiedades del Enlace a Objetos
        /// </summary>
        public ECategoriaCliente()
        {
            IdCategoriaCliente = 0;
            CategoriaCliente = "";
        }

        /// <summary>
        /// Constructor que sobre lo siguiente, dependiendo del parametro DataRow o parametros enlistados
        /// </summary>
        /// <param name="dr">En caso de que el parámetro sea DataRow se ingresan todos los datos de los parámetros provenientes de un Datatable</param>
        public ECategoriaCliente (DataRow dr)
        {
            // A missing column gives 0 or "" instead of throwing.
            IdCategoriaCliente = !Utilerias.ValidaColumna(dr, "IdCategoriaCliente") ? 0 : Convert.ToInt32(dr["IdCategoriaCliente"]);
            CategoriaCliente = !Utilerias.ValidaColumna(dr, "CategoriaCliente") ? "" : dr["CategoriaCliente"].ToString();
        }
    }
}
