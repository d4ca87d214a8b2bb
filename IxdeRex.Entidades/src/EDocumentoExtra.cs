/*
 * Document-level counterpart of EDetalleDocumentoExtra: it ties a document, its company and type,
 * and a further document id to five free-text external identifiers. The DataRow constructor copies
 * each column, using 0 or "" wherever Utilerias.ValidaColumna returns false.
 */
using System.Data;

namespace IxdeRex.Entidades
{
	public class EDocumentoExtra
	{
		public int IdDocumentoExtra { get; set; }
		public int IdEmpresa { get; set; }
		public int IdTipoDocumento { get; set; }
		public int IdDocumento { get; set; }
		public int IdDocumentoComercialPremium { get; set; }
		public string IdentificadorExterno1 { get; set; }
		public string IdentificadorExterno2 { get; set; }
		public string IdentificadorExterno3 { get; set; }
		public string IdentificadorExterno4 { get; set; }
		public string IdentificadorExterno5 { get; set; }

		//CONSTRUCTOR
		public EDocumentoExtra()
		{
			// Only the strings need defaults; the ids already start at 0, so an empty instance
			// matches a row that has none of the columns.
			this.IdentificadorExterno1 = "";
			this.IdentificadorExterno2 = "";
			this.IdentificadorExterno3 = "";
			this.IdentificadorExterno4 = "";
			this.IdentificadorExterno5 = "";
		}

		public EDocumentoExtra(DataRow dr)
		{
			// A present numeric cell such as 12 maps straight to 12, while one that does not
			// convert makes Convert.ToInt32 throw and no instance is produced.
			this.IdDocumentoExtra = !Utilerias.ValidaColumna(dr, "IdDocumentoExtra") ? 0 : System.Convert.ToInt32(dr["IdDocumentoExtra"]);
			this.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : System.Convert.ToInt32(dr["IdEmpresa"]);
			this.IdTipoDocumento = !Utilerias.ValidaColumna(dr, "IdTipoDocumento") ? 0 : System.Convert.ToInt32(dr["IdTipoDocumento"]);
			this.IdDocumento = !Utilerias.ValidaColumna(dr, "IdDocumento") ? 0 : System.Convert.ToInt32(dr["IdDocumento"]);
			this.IdDocumentoComercialPremium = !Utilerias.ValidaColumna(dr, "IdDocumentoComercialPremium") ? 0 : System.Convert.ToInt32(dr["IdDocumentoComercialPremium"]);
			// ToString keeps whatever the cell holds, so a number stored in these columns arrives
			// as its text form.
			this.IdentificadorExterno1 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno1") ? "" : dr["IdentificadorExterno1"].ToString();
			this.IdentificadorExterno2 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno2") ? "" : dr["IdentificadorExterno2"].ToString();
			this.IdentificadorExterno3 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno3") ? "" : dr["IdentificadorExterno3"].ToString();
			this.IdentificadorExterno4 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno4") ? "" : dr["IdentificadorExterno4"].ToString();
			this.IdentificadorExterno5 = !Utilerias.ValidaColumna(dr, "IdentificadorExterno5") ? "" : dr["IdentificadorExterno5"].ToString();
		}
	}
}
