/*
 * Describes a route with its seller, its status, a name, notes, and the users and times of its
 * creation and last change.
 */
using System;

namespace IxdeRex.Entidades
{
    public class ERuta
    {
        public Int32 IdRuta { get; set; }
        public EVendedor Vendedor { get; set; }
        public EEstatusRuta EstatusRuta { get; set; }
        public String Nombre { get; set; }
        public String Observaciones { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        /// <summary>
        /// Creates the nested seller, status and user objects so that code such as the ERutaAgenda
        /// row constructor can set their ids directly without null checks.
        /// </summary>
        public ERuta()
        {
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Vendedor = new EVendedor();
            EstatusRuta = new EEstatusRuta();

            Nombre = "";
            Observaciones = "";

            

        }

    }
}
