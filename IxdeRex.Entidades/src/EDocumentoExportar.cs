/*
 * Carries one document's fields as plain strings for the IExportable contract and fills them from
 * a DataRow. Every value, Folio, Descuento_Global and Valor_Tipo_Cambio included, stays text, so
 * loading never runs a numeric or date conversion. No parameterless constructor exists, so every
 * instance needs a row and the flag.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
	[Serializable]
	public class EDocumentoExportar : IxdeRex.Entidades.Sincronizaciones.Interfaces.IExportable
	{
		public string IdDocumento_CONTPAQi { get; set; }
		public string IdDocumento { get; set; }
		public string Serie { get; set; }
		public string Folio { get; set; }
		public string Codigo_Cliente { get; set; }
		public string Caja { get; set; }
		public string Vendedor { get; set; }
		public string Almacen { get; set; }
		public string Observaciones { get; set; }
		public string Descuento_Global { get; set; }
		public string Estatus { get; set; }
		public string Referencia { get; set; }
		public string Modalidad_Pago { get; set; }
		public string Clave_Moneda { get; set; }
		public string Valor_Tipo_Cambio { get; set; }

		public EDocumentoExportar(DataRow dr, bool Impotar)
		{
			// When the flag is false nothing is read and every property stays null, not "".
			// IdDocumento is not set here in either case.
			if (Impotar)
			{
				this.IdDocumento_CONTPAQi = !Utilerias.ValidaColumna(dr, "IdDocumento_CONTPAQi") ? "" : dr["IdDocumento_CONTPAQi"].ToString();
				this.Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
				this.Folio = !Utilerias.ValidaColumna(dr, "Folio") ? "" : dr["Folio"].ToString();
				// Two source columns are accented, Código_Cliente and Almacén, while the
				// properties are not; a row using unaccented names leaves these two as "".
				this.Codigo_Cliente = !Utilerias.ValidaColumna(dr, "Código_Cliente") ? "" : dr["Código_Cliente"].ToString();
				this.Caja = !Utilerias.ValidaColumna(dr, "Caja") ? "" : dr["Caja"].ToString();
				this.Vendedor = !Utilerias.ValidaColumna(dr, "Vendedor") ? "" : dr["Vendedor"].ToString();
				this.Almacen = !Utilerias.ValidaColumna(dr, "Almacén") ? "" : dr["Almacén"].ToString();
				this.Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
				this.Descuento_Global = !Utilerias.ValidaColumna(dr, "Descuento_Global") ? "" : dr["Descuento_Global"].ToString();
				this.Estatus = !Utilerias.ValidaColumna(dr, "Estatus") ? "" : dr["Estatus"].ToString();
				this.Referencia = !Utilerias.ValidaColumna(dr, "Referencia") ? "" : dr["Referencia"].ToString();
				this.Modalidad_Pago = !Utilerias.ValidaColumna(dr, "Modalidad_Pago") ? "" : dr["Modalidad_Pago"].ToString();
				this.Clave_Moneda = !Utilerias.ValidaColumna(dr, "Clave_Moneda") ? "" : dr["Clave_Moneda"].ToString();
				this.Valor_Tipo_Cambio = !Utilerias.ValidaColumna(dr, "Valor_Tipo_Cambio") ? "" : dr["Valor_Tipo_Cambio"].ToString();
			}
		}
	}
}
