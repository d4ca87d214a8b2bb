/*
 * Identifies a document by id, series, folio and type, with company and client objects created
 * empty and the three strings set to "". IdAlmacen, Folio and Timbrable keep 0 or false, and
 * TipoDocumento starts at the enum's zero value.
 */
namespace IxdeRex.Entidades
{
	public class EDocumento
	{
		public int IdDocumento { get; set; }
		public string Serie { get; set; }
		public int Folio { get; set; }
		public bool Timbrable { get; set; }
		public ETipoDocumentoPOS TipoDocumento { get; set; }
		public EEmpresa Empresa { get; set; }
		public ECliente Cliente { get; set; }

		public string ClaveMotivoCancelacion { get; set; }
		public string FolioSustitucion { get; set; }
		public int IdAlmacen { get; set; }

		public EDocumento()
		{
			this.Empresa = new EEmpresa();
			this.Cliente = new ECliente();
			this.Serie = "";
			this.ClaveMotivoCancelacion = "";
			this.FolioSustitucion = "";
		}
	}
}
