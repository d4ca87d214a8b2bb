/*
 * Holds a permission type's id and name, read from a DataRow with 0 or an empty string when a
 * column is rejected.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
	public class ETipoPermiso
	{
		public Int32 IdTipoPErmiso { get; set; }
		public String Nombre { get; set; }

		public ETipoPermiso() 
		{
			this.Nombre = "";
		}

		public ETipoPermiso(DataRow dr)
		{
			this.IdTipoPErmiso = (!Utilerias.ValidaColumna(dr, "IdTipoPErmiso")) ? 0 : Convert.ToInt32( dr["IdTipoPErmiso"]);
			this.Nombre = (!Utilerias.ValidaColumna(dr, "Nombre")) ? "" : dr["Nombre"].ToString();
		}
	}
}
