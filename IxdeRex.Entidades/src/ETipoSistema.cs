/*
 * Serializable record pairing a system type identifier with its name.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable()]
    public class ETipoSistema
    {
        public int IdTipoSistema { get; set; }
        public string TipoSistema { get; set; }
    }
}
