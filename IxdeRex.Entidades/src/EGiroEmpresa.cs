/*
 * Serializable pair of an id and a GiroEmpresa text, with no behaviour.
 */
using System;


namespace IxdeRex.Entidades
{
    [Serializable]
    public class EGiroEmpresa
    {
        public int IdGiroEmpresa { get; set; }
        public string GiroEmpresa { get; set; }
    }
}
