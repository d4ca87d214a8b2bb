/*
 * Extends Entidad with a success flag plus an integer result and a string result.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EResultadoExt : Entidad
    {
        public bool Exito;
        public int ResultadoInt;
        public String ResultadoStr;
    }
}
