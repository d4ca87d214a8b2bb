/*
 * Balance plus movement list; Movimientos starts null until a caller assigns it.
 */
using System.Collections.Generic;

namespace IxdeRex.Entidades
{
    public class EEstadoCuentaCliente
    {
        public decimal Saldo { get; set; }
        public List<EMovimientosCliente> Movimientos { get; set; }
    }
}
