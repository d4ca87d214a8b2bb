/*
 * State record whose constructor creates an empty EPais and blank text, so callers can write
 * through Pais at once.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstado
    {
        public int IdEstado { get; set; }
        public int IdPais { get; set; }
        public EPais Pais { get; set; }
        public string Nombre { get; set; }
        public string ClaveSAT { get; set; }
        public EEstado()
        {
            Pais = new EPais();
            Nombre = "";
            ClaveSAT = "";
        }
    }
}
