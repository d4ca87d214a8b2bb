/*
 * Describes a terminal type: its id, name, instructions text and the decimal places used to round
 * commissions. The row constructor appends PosFijo to every column name, so a joined row can carry
 * it under suffixed columns. EConfiguracionTerminal does this with "Tipo", reading for example
 * NumeroDecimalesTipo.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ETipoTerminal
    {
        public int IdTipoTerminal { get; set; }
        public string Tipo { get; set; }
        public string MensajeInstrucciones { get; set; }
        public int NumeroDecimales { get; set; }

        public ETipoTerminal()
        {
            Tipo = "";
            MensajeInstrucciones = "";
        }

        public ETipoTerminal(DataRow dr, string PosFijo = "")
        {
            IdTipoTerminal = (!Utilerias.ValidaColumna(dr, "IdTipoTerminal" + PosFijo)) ? 0 : Convert.ToInt32(dr["IdTipoTerminal" + PosFijo]);
            Tipo = (!Utilerias.ValidaColumna(dr, "Tipo" + PosFijo)) ? "" : dr["Tipo" + PosFijo].ToString();
            MensajeInstrucciones = (!Utilerias.ValidaColumna(dr, "MensajeInstrucciones" + PosFijo)) ? "" : dr["MensajeInstrucciones" + PosFijo].ToString();
            // A missing column gives 0 decimals, so commissions round to whole units.
            NumeroDecimales = (!Utilerias.ValidaColumna(dr, "NumeroDecimales" + PosFijo)) ? 0 : Convert.ToInt32(dr["NumeroDecimales" + PosFijo]);
        }
    }
}
