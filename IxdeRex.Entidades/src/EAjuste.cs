/*
 * Holds an inventory adjustment record with its company, warehouse, creating user and status.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EAjuste
    {
        public int IdAjuste { get; set; }
        public EEmpresa Empresa { get; set; }
        public EAlmacen Almacen { get; set; }
        public string Tipo { get; set; }
        public string Motivo { get; set; }
        public string Referencia { get; set; }
        public DateTime FechaHora { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public EEstatusAjuste EstatusAjuste { get; set; }

        /// <summary>
        /// Starts every reference property as a new object so callers can set nested fields without
        /// null checks.
        /// </summary>
        public EAjuste()
        {
            Empresa = new EEmpresa();
            Almacen = new EAlmacen();
            UsuarioAlta = new EUsuario();
            EstatusAjuste = new EEstatusAjuste();
        }
    }
}
