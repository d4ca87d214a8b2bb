/*
 * Defines a single-method contract; EMovimientoComercial implements it by delegating to
 * Utilerias.ERemoveDiagonals.
 */
#pragma warning disable
namespace IxdeRex.Entidades.Sincronizaciones.Interfaces;
  public interface IRemovableDiagonals
  {
    void RemoveDiagonals();
  }
