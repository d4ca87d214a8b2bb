/*
 * Serializable entity result states, stored as 0, 1 or 2.
 */
using System;

namespace GeneradorLayoutDramelin.Entidades
{
    [Serializable]
    public enum EstadoEntidad : int
    {
        Correcto = 0,
        Error = 1,
        Token_Invalido = 2
    }
}
