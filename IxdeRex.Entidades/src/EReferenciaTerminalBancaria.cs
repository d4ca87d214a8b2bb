/*
 * Carries the ids that tie one terminal payment to a license, user, company and session; it holds
 * no logic.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EReferenciaTerminalBancaria
    {
        public int IdLicencia { get; set; }
        public int IdPagoTerminalBancaria { get; set; }
        public int IdUsuario { get; set; }
        public int IdEmpresa { get; set; }
        public long IdSesion { get; set; }

    }
}
