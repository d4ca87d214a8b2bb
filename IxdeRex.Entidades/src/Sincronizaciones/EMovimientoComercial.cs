/*
 * Builds a flat movement record from one detail line of a POS document or from a payment, using
 * numbered tax, retention and discount slots stored as doubles. The converting constructor checks
 * the runtime type of an IMovimientoDocumentoComercial and takes from it the identifiers, product
 * code, quantities, prices and dates. It rounds amounts away from zero to the detail's decimal
 * counts, and it sets the inventory, balance and transfer codes and an ETipoDocumentoPOS.
 * ToBitacora and RemoveDiagonals implement the two interfaces by passing the instance to generic
 * helpers in Utilerias. IdMovimientoDramelin is the one property that carries the NoBitacorable
 * marker.
 */
#pragma warning disable
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using IxdeRex.Entidades.Sincronizaciones.Atributos;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;



namespace IxdeRex.Entidades.Sincronizaciones
{  
  public class EMovimientoComercial : IBitacorable, IRemovableDiagonals
  {  

    /// <summary>
    /// This is the only property marked NoBitacorable. The attribute holds no data, so any effect
    /// comes from code that reads it by reflection.
    /// </summary>
    [NoBitacorable]
    public int IdMovimientoDramelin { get; set; }
    public int IdDocumentoDramelin { get; set; }
    public int IdMovimiento { get; set; }
    public int IdDocumento { get; set; }
    public int IdDocumentoDe { get; set; }
    public int IdLocal { get; set; }
    public int NumeroMovimiento { get; set; }
    public string CodigoProducto { get; set; }
    public string CodigoAlamacen { get; set; }
    public double Unidades { get; set; }
    public double UnidadesCapturadas { get; set; }
    public double Precio { get; set; }
    public double PrecioConImpuestos { get; set; }
    public double PrecioCapturado { get; set; }
    public double CostoCapturado { get; set; }
    public double Neto { get; set; }
    public double Impuesto1 { get; set; }
    public double PorcentajeImpuesto1 { get; set; }
    public double Impuesto2 { get; set; }
    public double PorcentajeImpuesto2 { get; set; }
    public double Impuesto3 { get; set; }
    public double PorcentajeImpuesto3 { get; set; }
    public double Retencion1 { get; set; }
    public double PorcentajeRetencion1 { get; set; }
    public double Retencion2 { get; set; }
    public double PorcentajeRetencion2 { get; set; }
    public double Descuento1 { get; set; }
    public double PorcentajeDescuento1 { get; set; }
    public double Descuento2 { get; set; }
    public double PorcentajeDescuento2 { get; set; }
    public double Descuento3 { get; set; }
    public double PorcentajeDescuento3 { get; set; }
    public double Descuento4 { get; set; }
    public double PorcentajeDescuento4 { get; set; }
    public double Descuento5 { get; set; }
    public double PorcentajeDescuento5 { get; set; }
    public double Total { get; set; }
    public double PorcentajeComision { get; set; }
    public string Referencia { get; set; }
    public string ObservacionMov { get; set; }
    public int AfectadoSaldos { get; set; }
    /// <summary>
    /// This is a plain int, not EAfectadoInventario. The converting constructor writes only 0 or 1
    /// here, while its EAfectadoInventario parameter feeds EsEntrada instead.
    /// </summary>
    public int AfectadoInventario { get; set; }
    public DateTime Fecha { get; set; }
    public int MovtoOculto { get; set; }
    public int IdMovtoOwner { get; set; }
    public int IdMovtoOrigen { get; set; }
    public double UnidadesPendientes { get; set; }
    public double UnidadesOrigen { get; set; }
    public int TipoTraspaso { get; set; }
    public int IdValorClasificacion { get; set; }
    public string TextoExtra1 { get; set; }
    public string TextoExtra2 { get; set; }
    public string TextoExtra3 { get; set; }
    public DateTime FechaExtra { get; set; }
    public double ImporteExtra1 { get; set; }
    public double ImporteExtra2 { get; set; }
    public double ImporteExtra3 { get; set; }
    public double ImporteExtra4 { get; set; }
    public double GtoMovto { get; set; }
    public string ScMovto { get; set; }
    public double ComVenta { get; set; }
    public bool Enviando { get; set; }
    public int IdUnidad { get; set; }
    public int IdUnidadNC { get; set; }
    public double UnidadesNC { get; set; }
    public double UnidadesBase { get; set; }
    public bool EsEntrada { get; set; }
    public ETipoDocumentoPOS TipoDocumentoDramelin { get; set; }
    /// <summary>
    /// Sets all eight string properties to "" so none is null after construction. Numbers keep 0
    /// and dates keep DateTime.MinValue.
    /// </summary>
    public EMovimientoComercial()
    {
      CodigoProducto = "";
      CodigoAlamacen = "";
      Referencia = "";
      ObservacionMov = "";
      TextoExtra1 = "";
      TextoExtra2 = "";
      TextoExtra3 = "";
      ScMovto = "";
    }
    /// <summary>
    /// This constructor does not chain to the parameterless one, so CodigoProducto and
    /// ObservacionMov get a value only inside a matching case. The afectadoInventario parameter
    /// defaults to Salida, and only the inventario-total branch reads it.
    /// </summary>
    public EMovimientoComercial(IMovimientoDocumentoComercial Movimiento, EAfectadoInventario afectadoInventario = EAfectadoInventario.Salida)
    {
      this.Enviando = Movimiento.Enviando;
      // Takes the time this object is built, not any time stored on the detail.
      FechaExtra = DateTime.Now;
      PrecioCapturado = 0;
      CodigoAlamacen = "";
      Referencia = "";
      TextoExtra1 = "";
      TextoExtra2 = "";
      TextoExtra3 = "";
      ScMovto = "";
      // Type patterns are tried in the order listed and the first match wins. An unmatched type
      // leaves every identifier, quantity and amount at 0 and TipoDocumentoDramelin at 0, which
      // names no ETipoDocumentoPOS member.
      switch ((object)Movimiento)
      {
        case EDetallePedido Detalle:
          IdMovimientoDramelin = Detalle.IdDetallePedido;
          IdDocumentoDramelin = Detalle.IdPedido;
          // Each "/" becomes the two characters "$$", so "AB/12" is stored as "AB$$12". The other
          // branches apply the same substitution to product codes and observations.
          CodigoProducto = Detalle.Producto.NumeroProducto.Replace("/", "$$");
          ObservacionMov = Detalle.Observaciones.Replace("/", "$$");
          // The chained assignment gives all three quantity fields one value. Quantities round to
          // the detail's NumeroDecimales, while prices and amounts round to
          // NumeroDecimalesEmpresa. With AwayFromZero, 2.5 at 0 decimals becomes 3, where the
          // default banker's rounding would give 2.
          Unidades = UnidadesCapturadas = UnidadesPendientes = Math.Round(System.Convert.ToDouble(Detalle.Cantidad), Detalle.NumeroDecimales, MidpointRounding.AwayFromZero);
          Precio = Math.Round(System.Convert.ToDouble(Detalle.PrecioUnitario), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          PrecioConImpuestos = Math.Round(System.Convert.ToDouble(Detalle.PrecioUnitarioConImpuestos), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          Descuento1 = Math.Round(System.Convert.ToDouble(Detalle.DescuentoDetalleAdminPAQ), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          PorcentajeDescuento1 = System.Convert.ToDouble(Detalle.PorcDescuento);
          Fecha = Detalle.FechaHoraAlta;
          Neto = Math.Round(System.Convert.ToDouble(Detalle.NetoAdminPAQ), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          Total = Math.Round(System.Convert.ToDouble(Detalle.Importe), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          this.AfectadoSaldos = 1;
          // EsPedido picks three codes together. A pedido gets AfectadoInventario 0, TipoTraspaso
          // 1 and type Pedido; otherwise the line is treated as a sale with 1, 2 and Venta.
          this.AfectadoInventario = Detalle.EsPedido ? 0 : 1;
          this.TipoTraspaso = Detalle.EsPedido ? 1 : 2;
          TipoDocumentoDramelin = (Detalle.EsPedido ? ETipoDocumentoPOS.Pedido : ETipoDocumentoPOS.Venta);
          break;
        case EDetalleCotizacion Detalle:
          IdMovimientoDramelin = Detalle.IdDetalleCotizacion;
          IdDocumentoDramelin = Detalle.IdCotizacion;
          CodigoProducto = Detalle.Producto.NumeroProducto.Replace("/", "$$");
          ObservacionMov = Detalle.Observaciones.Replace("/", "$$");
          Unidades = UnidadesCapturadas = UnidadesPendientes = Math.Round(System.Convert.ToDouble(Detalle.Cantidad), Detalle.NumeroDecimales, MidpointRounding.AwayFromZero);
          // Unlike the pedido branch, the price is rounded in its own type first and converted to
          // double afterwards.
          Precio = System.Convert.ToDouble(Math.Round(Detalle.PrecioUnitario, Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero));
          PrecioConImpuestos = Math.Round(System.Convert.ToDouble(Detalle.PrecioUnitarioConImpuestos), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          Descuento1 = Math.Round(System.Convert.ToDouble(Detalle.DescuentoDetalleAdminPAQ), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          PorcentajeDescuento1 = System.Convert.ToDouble(Detalle.PorcDescuento);
          Fecha = Detalle.FechaHoraAlta;
          Neto = Math.Round(System.Convert.ToDouble(Detalle.NetoAdminPAQ), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          Total = Math.Round(System.Convert.ToDouble(Detalle.Importe), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          this.AfectadoSaldos = 1;
          this.AfectadoInventario = 1;
          this.TipoTraspaso = 2;
          TipoDocumentoDramelin = ETipoDocumentoPOS.Cotizacion;
          break;
        case EDetalleTransferenciaGlobal Detalle:
          IdMovimientoDramelin = Detalle.IdDetalleTransferenciaGlobal;
          IdDocumentoDramelin = Detalle.TransferenciaGlobal.IdTransferenciaGlobal;
          CodigoProducto = Detalle.Producto.NumeroProducto.Replace("/", "$$");
          ObservacionMov = "";
          // EsEntrada picks the received quantity and date for an incoming transfer, and the
          // surtida quantity and date for an outgoing one.
          Unidades = UnidadesCapturadas = UnidadesPendientes = Detalle.EsEntrada ? Math.Round(System.Convert.ToDouble(Detalle.CantidadRecibida), Detalle.NumeroDecimales, MidpointRounding.AwayFromZero) : Math.Round(System.Convert.ToDouble(Detalle.CantidadSurtida), Detalle.NumeroDecimales, MidpointRounding.AwayFromZero);
          Fecha = Detalle.EsEntrada ? Detalle.FechaHoraRecibido : Detalle.FechaHoraSurtido;
          Neto = Math.Round(System.Convert.ToDouble(Precio * Unidades), Detalle.NumeroDecimales, MidpointRounding.AwayFromZero);
          Total = Math.Round(System.Convert.ToDouble(Neto + Impuesto1 + Impuesto2 + Impuesto3 - Retencion1 - Retencion2), Detalle.NumeroDecimales, MidpointRounding.AwayFromZero);
          this.AfectadoSaldos = 1;
          this.AfectadoInventario = 1;
          this.TipoTraspaso = 1;
          this.EsEntrada = Detalle.EsEntrada;
          TipoDocumentoDramelin = ETipoDocumentoPOS.TransferenciaGlobal;
          break;
        case EDetalleInventarioTotal Detalle:
          IdMovimientoDramelin = Detalle.IdDetalleInventarioTotal;
          IdDocumentoDramelin = Detalle.IdInventarioTotal;
          CodigoProducto = Detalle.NumeroProducto.Replace("/", "$$");
          ObservacionMov = "";
          // Only the size of the counted difference is kept, so -4 and 4 both give 4 and no
          // rounding is applied. The direction is carried by EsEntrada instead.
          Unidades = UnidadesCapturadas = UnidadesPendientes = System.Math.Abs((double)Detalle.CantidadDiferencia);
          Fecha = Detalle.FechaHoraCaptura;
          Neto = System.Convert.ToDouble(Precio * Unidades);
          Total = System.Convert.ToDouble(Neto + Impuesto1 + Impuesto2 + Impuesto3 - Retencion1 - Retencion2);
          this.AfectadoSaldos = 1;
          this.AfectadoInventario = 1;
          this.TipoTraspaso = 1;
          // With the default Salida this is false, so the caller must pass Entrada to mark the
          // movement as incoming.
          this.EsEntrada = afectadoInventario == EAfectadoInventario.Entrada;
          TipoDocumentoDramelin = ETipoDocumentoPOS.InventarioTotal;
          break;
        case EDetalleDevolucion Detalle:
          IdMovimientoDramelin = Detalle.IdDetalleDevolucion;
          IdDocumentoDramelin = Detalle.IdDevolucion;
          CodigoProducto = Detalle.Producto.NumeroProducto.Replace("/", "$$");
          ObservacionMov = Detalle.Observaciones.Replace("/", "$$");
          Unidades = UnidadesCapturadas = UnidadesPendientes = Math.Round(System.Convert.ToDouble(Detalle.Cantidad), Detalle.NumeroDecimales, MidpointRounding.AwayFromZero);
          Precio = Math.Round(System.Convert.ToDouble(Detalle.PrecioUnitario), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          // The tax-inclusive price just copies the rounded Precio. The discount comes from
          // ImporteDescuento rather than DescuentoDetalleAdminPAQ as in pedidos and cotizaciones.
          PrecioConImpuestos = Precio;
          Descuento1 = Math.Round(System.Convert.ToDouble(Detalle.ImporteDescuento), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          PorcentajeDescuento1 = System.Convert.ToDouble(Detalle.PorcDescuento);
          Fecha = Detalle.FechaHoraAlta;
          // Neto is the rounded price times the rounded quantity, for example 10.25 × 3 = 30.75.
          // Total is rounded from Importe separately, so the two are not forced to match.
          Neto = Math.Round(Precio * Unidades, Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          Total = Math.Round(System.Convert.ToDouble(Detalle.Importe), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          this.AfectadoSaldos = 1;
          this.AfectadoInventario = 0;
          this.TipoTraspaso = 1;
          TipoDocumentoDramelin = ETipoDocumentoPOS.Devolucion;
          break;
        case EPago Detalle:
          IdMovimientoDramelin = Detalle.IdPago;
          // A payment has no separate line, so both identifiers come from IdPago, and quantity,
          // price and discount are 0.
          IdDocumentoDramelin = Detalle.IdPago;
          CodigoProducto = "";
          ObservacionMov = "";
          Unidades = UnidadesCapturadas = UnidadesPendientes = 0;
          Precio = PrecioConImpuestos = 0;
          Descuento1 = 0;
          PorcentajeDescuento1 = 0;
          Fecha = Detalle.FechaHora;
          // Neto and Total both hold the rounded Importe; for example 12.125 at 2 decimals becomes
          // 12.13 with away-from-zero rounding.
          Neto = Total = Math.Round(System.Convert.ToDouble(Detalle.Importe), Detalle.NumeroDecimalesEmpresa, MidpointRounding.AwayFromZero);
          AfectadoSaldos = 1;
          AfectadoInventario = 0;
          TipoTraspaso = 1;
          TipoDocumentoDramelin = ETipoDocumentoPOS.Pago;
          break;
      }
    }
    /// <summary>
    /// Returns whatever Utilerias.ToEBitacora produces for this type, computed from the current
    /// property values at the time of the call.
    /// </summary>
    public string ToBitacora() => Utilerias.ToEBitacora<EMovimientoComercial>(this);

    /// <summary>
    /// The effect on this instance's properties is decided entirely by Utilerias.ERemoveDiagonals.
    /// </summary>
    public void RemoveDiagonals()
    {
      Utilerias.ERemoveDiagonals<EMovimientoComercial>(this);
    }
 
  } 
}
