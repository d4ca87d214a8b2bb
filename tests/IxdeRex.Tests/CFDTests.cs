/*
 * Checks that a type-1000 concept line joins its fields with pipes, replaces the apostrophe, pipe
 * and line break in the description, and rounds 10.555 to 10.56.
 */
using IxdeRex.LayOutCFD;
using Xunit;

namespace IxdeRex.Tests
{
    public class CFDTests
    {
        [Fact]
        public void GetLinea1000_Concepto_EscapaObservacionesYRedondeaImportes()
        {
            string linea = new CFD().GetLinea1000_Concepto("01010101", "A1", "2", "H87", "PZA", "Tornillo’s", "lote 5|caja\r\n2",
                10.555m, 21.11m, 0m, 2);

            Assert.Equal("1000|01010101|A1|2|H87|PZA|Tornillo¿77!s lote 5¿66!caja 2|10.56|21.11|0", linea);
        }
    }
}
