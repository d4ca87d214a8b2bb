/*
 * Carries a user's profile image by user id; the constructor sets ImagenPerfil and ExtensionImagen
 * to "" and leaves NombreImagen null.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EPerfilUsuario
    {
        public int IdUsuario { get; set; }
        public String ImagenPerfil { get; set; }
        public String NombreImagen { get; set; }
        public String ExtensionImagen { get; set; }

        public EPerfilUsuario()
        {
            ImagenPerfil = "";
            ExtensionImagen = "";
        }
    }
}
