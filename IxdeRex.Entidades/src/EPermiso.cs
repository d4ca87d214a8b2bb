/*
 * Holds one permission: its id, its type as an ETipoPermiso, its names and description, a base
 * permission id, an order, a reference and the Visible, Web, App and TienePermiso flags. The
 * DataRow constructor fills each field, using 0, an empty string or false when
 * Utilerias.ValidaColumna rejects the column.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
	public class EPermiso
	{
		public Int32 IdPermiso { get; set; }
		public ETipoPermiso TipoPermiso { get; set; }
		public String Nombre { get; set; }
		public String Permiso_ { get; set; }
		public String Descripcion { get; set; }
		public Int32 IdPermisoBase { get; set; }
		public Int32 Orden { get; set; }
		public String Referencia { get; set; }
		public Boolean Visible { get; set; }
		public Boolean Web { get; set; }
		public Boolean App { get; set; }
		public Boolean TienePermiso { get; set; }

		public EPermiso() 
		{
			this.TipoPermiso = new ETipoPermiso();
			this.Nombre = "";
			this.Permiso_ = "";
			this.Descripcion = "";
			this.Referencia = "";
		}

		public EPermiso(DataRow dr)
		{
			this.TipoPermiso = new ETipoPermiso();
			this.IdPermiso = (!Utilerias.ValidaColumna(dr, "IdPermiso")) ? 0 : Convert.ToInt32( dr["IdPermiso"]);
			// The type's id and name go into the nested ETipoPermiso. Its name comes from the
			// "TipoPermiso" column because "Nombre" holds the permission's own name.
			this.TipoPermiso.IdTipoPErmiso = (!Utilerias.ValidaColumna(dr, "IdTipoPErmiso")) ? 0 : Convert.ToInt32( dr["IdTipoPErmiso"]);
			this.TipoPermiso.Nombre = (!Utilerias.ValidaColumna(dr, "TipoPermiso")) ? "" : dr["TipoPermiso"].ToString();
			this.Nombre = (!Utilerias.ValidaColumna(dr, "Nombre")) ? "" : dr["Nombre"].ToString();
			// The "Permiso" column is stored in Permiso_.
			this.Permiso_ = (!Utilerias.ValidaColumna(dr, "Permiso")) ? "" : dr["Permiso"].ToString();
			this.Descripcion = (!Utilerias.ValidaColumna(dr, "Descripcion")) ? "" : dr["Descripcion"].ToString();
			// A rejected IdPermisoBase gives 0, which reads the same as a stored 0.
			this.IdPermisoBase = (!Utilerias.ValidaColumna(dr, "IdPermisoBase")) ? 0 : Convert.ToInt32( dr["IdPermisoBase"]);
			this.Orden = (!Utilerias.ValidaColumna(dr, "Orden")) ? 0 : Convert.ToInt32( dr["Orden"]);
			this.Referencia = (!Utilerias.ValidaColumna(dr, "Referencia")) ? "" : dr["Referencia"].ToString();
			// Each flag is false when its column is rejected; numeric values convert with any
			// nonzero value giving true.
			this.Visible = (Utilerias.ValidaColumna(dr, "Visible")) ? Convert.ToBoolean( dr["Visible"]) : false;
			this.Web = (Utilerias.ValidaColumna(dr, "Web")) ? Convert.ToBoolean( dr["Web"]) : false;
			this.App = (Utilerias.ValidaColumna(dr, "App")) ? Convert.ToBoolean( dr["App"]) : false;
			this.TienePermiso = (Utilerias.ValidaColumna(dr, "TienePermiso")) ? Convert.ToBoolean( dr["TienePermiso"]) : false;
		}
	}
}
