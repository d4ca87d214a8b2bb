/*
 * Shapes inventory counts for printing. EInventarioSelectivoImprimir extends EInventarioSelectivo
 * with three layout flags and a warehouse name. The two Disenador classes are flat records of
 * printed values, with faltante, sobrante and diferencia each split into cantidad and importe.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EInventarioSelectivoImprimir : EInventarioSelectivo
    {
        /// <summary>
        /// These three flags share their names with EConfiguracionInventarios, so values can be
        /// copied across one to one.
        /// </summary>
        public bool ColTeoricoEnSelectivos { get; set; }
        public bool ColDiferenciasEnSelectivos { get; set; }
        public bool TotalesEnSelectivos { get; set; }
        public string Almacen { get; set; }

        /// <summary>
        /// Only Almacen is set here; the flags start false.
        /// </summary>
        public EInventarioSelectivoImprimir()
        {
            Almacen = "";
        }
    }


    [Serializable]
    public class EInventarioSelectivoImprimirDisenador
    {
        public bool ColTeoricoEnSelectivos { get; set; }
        public bool ColDiferenciasEnSelectivos { get; set; }
        public bool TotalesEnSelectivos { get; set; }

        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Observaciones { get; set; }
        public decimal CantidadFaltante { get; set; }
        public decimal ImporteFaltante { get; set; }
        public decimal CantidadSobrante { get; set; }
        public decimal ImporteSobrante { get; set; }
        public decimal CantidadDiferencia { get; set; }
        public decimal ImporteDiferencia { get; set; }
        public string UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
    }

    /// <summary>
    /// Like the selectivo Disenador shape but without the three flags and UsuarioAlta, and with an
    /// Almacen name added.
    /// </summary>
    public class EInventarioTotalImprimirDisenador
    {
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Observaciones { get; set; }
        public decimal CantidadFaltante { get; set; }
        public decimal ImporteFaltante { get; set; }
        public decimal CantidadSobrante { get; set; }
        public decimal ImporteSobrante { get; set; }
        public decimal CantidadDiferencia { get; set; }
        public decimal ImporteDiferencia { get; set; }
        public string Almacen { get; set; }
        public DateTime FechaHoraAlta { get; set; }
    }
}
