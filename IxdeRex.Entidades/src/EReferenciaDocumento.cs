/*
 * Groups a licence, document, report type and company id, with no constructor logic.
 */
using System;

namespace IxdeRex.Entidades
{
	[Serializable]
	public class EReferenciaDocumento
	{
		public int IdLicencia { get; set; }
		public int IdDocumento { get; set; }
		public TipoDramelinReport TipoDocumento { get; set; }
		public int IdEmpresa { get; set; }
	}
}
