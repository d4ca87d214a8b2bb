/*
 * ETipoCodigoBarras describes a barcode type by id, name and RegexCodigoBarras text, plus audit
 * ids, dates and a Baja flag. It has no constructor, so its strings start null.
 */
namespace IxdeRex.Entidades
{
    using System;
    public class ETipoCodigoBarras
    {
        public int IdTipoCodigoBarras { get; set; }
        public string TipoCodigoBarras { get; set; }
        public string RegexCodigoBarras { get; set; }

        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
    }
}
