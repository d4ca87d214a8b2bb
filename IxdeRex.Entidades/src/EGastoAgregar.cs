/*
 * Flat input for a new expense: user, type and company are plain integer ids, not nested objects,
 * and the empty constructor leaves Concepto null.
 */
using System;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Entidad para los gastos.
    /// </summary>
    public class EGastoAgregar
    {
        public Int32 IdUsuarioGasto { get; set; }
        public Int32 idTipoGasto { get; set; }
        public DateTime Fecha { get; set; }
        public String Concepto { get; set; }
        public Decimal Importe { get; set; }
        public Boolean Verificado { get; set; }
        public Int32 IdEmpresa { get; set; }

        public EGastoAgregar()
        {
        }
    }
}
