/*
 * Return-reason catalog entry: key, description, audit users with their dates, and a Baja flag.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ERazonDevolucion
    {
        public int IdRazonDevolucion { get; set; }
        public string Clave { get; set; }
        public string Descripcion { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }

        /// <summary>
        /// Only the two user objects are created here; Clave and Descripcion stay null and Baja
        /// starts false.
        /// </summary>
        public ERazonDevolucion()
        {
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
        }
    }
}
