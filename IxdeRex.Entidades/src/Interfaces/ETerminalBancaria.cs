/*
 * Declares the contracts for a bank card terminal: a connection test and a payments object that
 * registers a payment and looks up its details by receipt number.
 */
#pragma warning disable

namespace IxdeRex.Entidades.Interfaces
{
  public interface IPagosTermial
  {
    EReferenciaTerminalBancaria Referencia { get; set; }
    decimal Monto { get; set; }
    EResultado RegistrarPago(EAgregarPagoTerminalBancaria Pago);
    EInfoAdicionalPagoTerminal ObtenerDetallesPago(string NoRecibo);
  }

  public interface ITerminalBancaria
  {
    IPagosTermial Pago { get; }
    EResultado ProbarConexion();
  }
}
