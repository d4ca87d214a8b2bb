/*
 * Defines a contract for document lines whose only member is the sending flag that
 * EMovimientoComercial copies into its own Enviando.
 */
#pragma warning disable

namespace IxdeRex.Entidades.Sincronizaciones.Interfaces
{
  public interface IMovimientoDocumentoComercial
  {
    bool Enviando { get; set; }
  }
}
