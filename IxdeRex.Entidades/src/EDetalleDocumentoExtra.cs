/*
 * Maps one document detail line to its extra link fields: its own key, the company, document type,
 * document and detail line ids, a further detail id and five free-text external identifiers. One
 * constructor starts the strings as ""; the other copies each value from a DataRow, falling back
 * to 0 or "" wherever Utilerias.ValidaColumna returns false for the column.
 */
using System.Data;

namespace IxdeRex.Entidades
{
	public class EDetalleDocumentoExtra
	{
		public int IdDetalleDocumentoExtra { get; set; }
		public int IdEmpresa { get; set; }
		public int IdTipoDocumento { get; set; }
		public int IdDocumento { get; set; }
		public int IdDetalleDocumento { get; set; }
		public int IdDetalleDocumentoComercialPremium { get; set; }
		public string IdentificadorExterno1 { get; set; }
		public string IdentificadorExterno2 { get; set; }
		public string IdentificadorExterno3 { get; set; }
		public string IdentificadorExterno4 { get; set; }
		public string IdentificadorExterno5 { get; set; }

		//CONSTRUCTOR
		public EDetalleDocumentoExtra()
		{
			// Only the five strings need setting here; the int ids already start at 0, so a new
			// instance reads like a row that has none of these columns.
			this.IdentificadorExterno1 = "";
			this.IdentificadorExterno2 = "";
			this.IdentificadorExterno3 = "";
			this.IdentificadorExterno4 = "";
			this.IdentificadorExterno5 = "";
		}

		public EDetalleDocumentoExtra(DataRow dr)
		{
			// Each assignment stands alone: a column that fails the check yields 0, while a
			// present cell that does not convert makes Convert.ToInt32 throw and aborts
			// construction.
			this.IdDetalleDocumentoExtra = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoExtra") ? 0 : System.Convert.ToInt32(dr["IdDetalleDocumentoExtra"]);
			this.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : System.Convert.ToInt32(dr["IdEmpresa"]);
			this.IdTipoDocumento = !Utilerias.ValidaColumna(dr, "IdTipoDocumento") ? 0 : System.Convert.ToInt32(dr["IdTipoDocumento"]);
			this.IdDocumento = !Utilerias.ValidaColumna(dr, "IdDocumento") ? 0 : System.Convert.ToInt32(dr["IdDocumento"]);
			this.IdDetalleDocumento = !Utilerias.ValidaColumna(dr, "IdDetalleDocumento") ? 0 : System.Convert.ToInt32(dr["IdDetalleDocumento"]);
			this.IdDetalleDocumentoComercialPremium = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoComercialPremium") ? 0 : System.Convert.ToInt32(dr["IdDetalleDocumentoComercialPremium"]);
			// Text columns go through ToString, so a numeric cell such as 45 is stored as "45".
			this.IdentificadorExterno1 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno1") ? "" : dr["IdentificadorExterno1"].ToString();
			this.IdentificadorExterno2 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno2") ? "" : dr["IdentificadorExterno2"].ToString();
			this.IdentificadorExterno3 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno3") ? "" : dr["IdentificadorExterno3"].ToString();
			this.IdentificadorExterno4 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno4") ? "" : dr["IdentificadorExterno4"].ToString();
			this.IdentificadorExterno5 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno5") ? "" : dr["IdentificadorExterno5"].ToString();
		}
	}
}
