/*
 * Holds a short summary of a document (id, warehouse, caja, display text, total and creation
 * time), filled from one DataRow with 0 or "" for columns that fail Utilerias.ValidaColumna.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
	[Serializable]
	public class EDocumentoCombo
	{
		public int IdDocumento { get; set; }
		public int IdAlmacen { get; set; }
		public int IdCaja { get; set; }
		public string Documento { get; set; }
		public Decimal ImporteTotal { get; set; }
		public DateTime FechaHoraAlta { get; set; }

		public EDocumentoCombo()
		{
			this.Documento = "";
		}

		public EDocumentoCombo(DataRow dr)
		{
			this.IdDocumento = !Utilerias.ValidaColumna(dr, "IdDocumento") ? 0 : Convert.ToInt32(dr["IdDocumento"]);
			this.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
			this.IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
			this.Documento = !Utilerias.ValidaColumna(dr, "Documento") ? "" : dr["Documento"].ToString();
			this.ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal") ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
			// Unlike EDevolucion, an absent date falls back to DateTime.MinValue, so code testing
			// for "no date" must compare against that value.
			this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
		}
	}
}
