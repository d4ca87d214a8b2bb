/*
 * Exception type that carries only a caller-supplied message and adds no other data or behavior.
 */
using System;

namespace IxdeRex
{
    public class LicenciaInvalidaException : Exception
    {
        public LicenciaInvalidaException(string mensaje)
            : base(mensaje)
        { }
    }
}
