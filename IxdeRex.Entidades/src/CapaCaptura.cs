/*
 * Carries one captured layer line for a product: serial and lot, dates kept as text, customs data,
 * quantities and CONTPAQ ids. It can copy itself through Clonar. Clonar builds a new instance and
 * assigns fields one by one, so a field added to the class is copied only if it is also assigned
 * there.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class CapaCaptura
    {
        /// <summary>
        /// Each new instance gets a fresh Guid, and so does every clone, so Id never matches
        /// between a capa and its copy.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public int IdProductoCapa { get; set; } = 0;
        public string NumeroSerie { get; set; } = "";
        public string NumeroLote { get; set; } = "";
        public string FechaHoraFabricacion { get; set; } = "";
        public string FechaHoraCaducidad { get; set; } = "";
        public string NumeroPedimento { get; set; } = "";
        public string FechaHoraPedimento { get; set; } = "";
        public string NumeroAduana { get; set; } = "";
        public string Aduana { get; set; } = "";
        public string ClaveSAT { get; set; } = "";
        public double Cantidad { get; set; } = 0;
        public double Existencia { get; set; } = 0;
        public double CantidadPendiente { get; set; } = 0;
        public double ExistenciaComercial { get; set; }
        public double ExistenciaPOS { get; set; }
        public int IdProductoCONTPAQ { get; set; } = 0;
        /// <summary>
        /// Unlike the numeric ids, this one is text and defaults to "0" rather than an empty
        /// string.
        /// </summary>
        public string IdCapaCONTPAQ { get; set; } = "0";
        public bool Cancelado { get; set; } = false;
        public int IdDetalleDocumento { get; set; } = 0;
        public EControlExistencia ControlExistencia { get; set; } = EControlExistencia.Unidades;
        public string TipoMovto { get; set; } = "";
        public bool Selected { get; set; } = false;
        public string ClaveUnidad { get; set; } = "";
        /// <summary>
        /// Returns a separate instance carrying the source's values. CantidadPendiente,
        /// IdDetalleDocumento, Selected and ClaveUnidad are not assigned here, so the copy keeps
        /// their defaults of 0, 0, false and empty.
        /// </summary>
        public CapaCaptura Clonar()
        {
            CapaCaptura _NuevaCapa = new CapaCaptura();
            {
                _NuevaCapa.IdProductoCapa = IdProductoCapa;
                _NuevaCapa.NumeroSerie = NumeroSerie;
                _NuevaCapa.NumeroLote = NumeroLote;
                _NuevaCapa.FechaHoraFabricacion = FechaHoraFabricacion;
                _NuevaCapa.FechaHoraCaducidad = FechaHoraCaducidad;
                _NuevaCapa.NumeroPedimento = NumeroPedimento;
                _NuevaCapa.FechaHoraPedimento = FechaHoraPedimento;
                _NuevaCapa.NumeroAduana = NumeroAduana;
                _NuevaCapa.Aduana = Aduana;
                _NuevaCapa.ClaveSAT = ClaveSAT;
                _NuevaCapa.Cantidad = Cantidad;
                _NuevaCapa.Existencia = Existencia;
                _NuevaCapa.ExistenciaComercial = ExistenciaComercial;
                _NuevaCapa.ExistenciaPOS = ExistenciaPOS;
                _NuevaCapa.IdProductoCONTPAQ = IdProductoCONTPAQ;
                _NuevaCapa.IdCapaCONTPAQ = IdCapaCONTPAQ;
                _NuevaCapa.Cancelado = Cancelado;
                _NuevaCapa.ControlExistencia = ControlExistencia;
                _NuevaCapa.TipoMovto = TipoMovto;
            }
            return _NuevaCapa;
    }
    }
}
