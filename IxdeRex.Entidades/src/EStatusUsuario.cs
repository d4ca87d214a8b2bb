/*
 * Pairs a user status id, held as a string that starts as "0", with its status text.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EStatusUsuario
    {
        public string IdStatusUsuario { get; set; }
        public string StatusUsuario { get; set; }

        public EStatusUsuario()
        {
            IdStatusUsuario = "0";
        }

    }
}
