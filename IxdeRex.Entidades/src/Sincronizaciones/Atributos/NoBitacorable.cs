/*
 * Declares an attribute with no data that serves only as a marker; it is placed on
 * EMovimientoComercial.IdMovimientoDramelin.
 */
#pragma warning disable
namespace IxdeRex.Entidades.Sincronizaciones.Atributos;
using System;
  public class NoBitacorable:Attribute { };
