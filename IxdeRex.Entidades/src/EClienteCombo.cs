/*
 * A plain customer summary with id, status text, number, alias, name, RFC, price setting and
 * company id. Its empty constructor leaves strings null and numbers 0.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EClienteCombo
    {
        public int IdCliente { get; set; }
        public string EstatusCliente { get; set; }
        public string NumeroCliente { get; set; }
        public string AliasCliente { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        public int PrecioProducto { get; set; }
        public int IdEmpresa { get; set; }

        public EClienteCombo()
        {
        }
    }
}
