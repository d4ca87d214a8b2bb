/*
 * Checks that printing a ticket line does not throw, either for an empty line or for a line split
 * on '|' that has an empty piece between two separators.
 */
using Xunit;

namespace IxdeRex.Tests
{
    public class ImpresionTicketTests
    {
        [Fact]
        public void imprimeLinea_AceptaLineaVaciaYPiezaVacia()
        {
            var ticket = new ImpresionTicket();

            Assert.Null(Record.Exception(() => ticket.imprimeLinea("")));
            Assert.Null(Record.Exception(() => ticket.imprimeLinea("2     Refresco||1     Pan", '|')));
        }
    }
}
