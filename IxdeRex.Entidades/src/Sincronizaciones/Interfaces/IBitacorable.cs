/*
 * Defines a contract for objects that produce their own log text; EMovimientoComercial implements
 * it through a Utilerias helper.
 */
#pragma warning disable
namespace IxdeRex.Entidades.Sincronizaciones.Interfaces;

  public interface IBitacorable
  {
    string ToBitacora();
  }
