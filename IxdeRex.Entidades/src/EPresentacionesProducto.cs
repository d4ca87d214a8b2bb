/*
 * Holds one presentation of a product: its id, the product id, a name, a unit quantity, a Baja
 * flag, an order and a unit price. The DataRow constructor reads each column with a default of 0,
 * an empty string or false.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
	public class EPresentacionesProducto
	{
		public Int32 IdPresentacionProducto { get; set; }
		public Int32 IdProducto { get; set; }
		public String Presentacion { get; set; }
		public Decimal CantidadUnidad { get; set; }
		public Boolean Baja { get; set; }
		public Int32 Orden { get; set; }
		public Decimal PrecioUnitario { get; set; }

		public EPresentacionesProducto() 
		{
			this.Presentacion = "";
		}

		public EPresentacionesProducto(DataRow dr)
		{
			this.IdPresentacionProducto = (!Utilerias.ValidaColumna(dr, "IdPresentacionProducto")) ? 0 : Convert.ToInt32( dr["IdPresentacionProducto"]);
			this.IdProducto = (!Utilerias.ValidaColumna(dr, "IdProducto")) ? 0 : Convert.ToInt32( dr["IdProducto"]);
			this.Presentacion = (!Utilerias.ValidaColumna(dr, "Presentacion")) ? "" : dr["Presentacion"].ToString();
			// CantidadUnidad and PrecioUnitario are decimals that read as 0 when their columns are
			// rejected.
			this.CantidadUnidad = (!Utilerias.ValidaColumna(dr, "CantidadUnidad")) ? 0 : Convert.ToDecimal( dr["CantidadUnidad"]);
			// A rejected Baja column reads as false.
			this.Baja = (Utilerias.ValidaColumna(dr, "Baja")) ? Convert.ToBoolean( dr["Baja"]) : false;
			this.Orden = (!Utilerias.ValidaColumna(dr, "Orden")) ? 0 : Convert.ToInt32( dr["Orden"]);
			this.PrecioUnitario = (!Utilerias.ValidaColumna(dr, "PrecioUnitario")) ? 0 : Convert.ToDecimal( dr["PrecioUnitario"]);
		}	

	}
}
