/*
 * Lightweight supplier summary (id, status text, number, alias, legal name, RFC, company id) with
 * no nested objects and no row mapping, so every string starts null.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EProveedorCombo
    {
        public int IdProveedor { get; set; }
        public string EstatusProveedor { get; set; }
        public string NumeroProveedor { get; set; }
        public string AliasProveedor { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        public int IdEmpresa { get; set; }
        public EProveedorCombo()
        {
        }
    }
}
