/*
 * Defines the minimal shape of a document header: its currency, a sending flag, and series plus
 * folio numbering.
 */
#pragma warning disable

namespace IxdeRex.Entidades.Sincronizaciones.Interfaces
{
  public interface IDocumentoComercial
  {
    EMoneda Moneda { get; set; }
    bool Enviando { get; set; }
    string Serie { get; set; }
    int Folio { get; set; }
  }
}
