/*
 * Flattens several kinds of commercial documents and their line items into one uniform movement
 * record, and declares two all-string row shapes for export. The EMovimiento constructor tests the
 * runtime type of any IMovimientoDocumentoComercial against a fixed list and copies the matching
 * source's fields. Where a source has two sets of numbering, dates or sync flags, its EsPedido or
 * EsEntrada flag picks one. Header sources leave the line-level fields at their defaults, while
 * detail sources fill product and quantity. EMovimientoExportar and EMovimientoImpuestoExportar
 * hold no logic; callers fill their text properties and pass them on as IExportable.
 */
using System;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System.Xml.Serialization;
using IxdeRex.Entidades.Interfaces;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Uniform view of one document or document line; only the fields its source branch assigns
    /// carry data, and the rest keep their type defaults (0, false, null or DateTime.MinValue).
    /// </summary>
    public class EMovimiento
    {
        public int ID { get; set; }
        public int IdMovimiento { get; set; }
        public int IdDocumento { get; set; }
        public string DescripcionTipoDocumento { get; set; }
        public string SerieDocumento { get; set; }
        public int FolioDocumento { get; set; }
        public string SerieFactura { get; set; }
        public int FolioFactura { get; set; }
        public DateTime Fecha { get; set; }
        public string Producto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal Importe { get; set; }
        public string Inconsistencia { get; set; }
        public string NombreCaja { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        public bool EsEntrada { get; set; }
        public bool EnviadoACONTPAQ { get; set; }
        public string Estatus { get; set; }
        public int IdDocumentoCONTAPQi { get; set; }
        public string NumeroProducto { get; set; }
        public int IdProducto { get; set; }
        public EControlExistencia ControlExistencia { get; set; }
        public string NombreDocumento { get; set; }

        /// <summary>
        /// Branches run in order and the first matching type test wins, so an object that matches
        /// more than one test is read by the earliest branch. A null argument or an unlisted type
        /// matches no test and leaves every property at its default. Nested objects such as Caja,
        /// Almacen.Empresa or Producto are dereferenced without checks, so a null one throws
        /// NullReferenceException.
        /// </summary>
        public EMovimiento(IMovimientoDocumentoComercial Movimiento) {
            if (Movimiento is EPedido)
            {
                var c = (Movimiento as EPedido);
                Importe = c.ImporteTotal;
                IdDocumento = c.IdPedido;
                // EsPedido picks between order numbering and sale numbering: when true,
                // SeriePedido and FolioPedido are copied, otherwise Serie and Folio; the CONTPAQ
                // flag, the CONTPAQ document id and the description follow the same choice.
                SerieDocumento = c.EsPedido ? c.SeriePedido : c.Serie;
                FolioDocumento = c.EsPedido ? c.FolioPedido : c.Folio;
                SerieFactura = c.SerieFactura;
                FolioFactura = c.FolioFactura;
                NombreCaja = c.Caja.Nombre;
                NombreEmpresa = c.Almacen.Empresa.Nombre;
                IdEmpresa = c.Almacen.Empresa.IdEmpresa;
                Fecha = c.FechaHoraAlta;
                EnviadoACONTPAQ = c.EsPedido ? c.EnviadoPedidoACONTPAQ : c.EnviadoACONTPAQ;
                DescripcionTipoDocumento = c.EsPedido ? "Pedido" : "Venta";
                // Header branches set Inconsistencia to "Documento" and detail branches set it to
                // "Detalle"; header branches never set IdMovimiento or Cantidad, so those stay 0.
                Inconsistencia = "Documento";
                Estatus = c.Estatus;
                IdDocumentoCONTAPQi = c.EsPedido ? c.IdDocumentoPedidoCONTPAQ : c.IdDocumentoCONTPAQ;
            }
            else if (Movimiento is EDetallePedido)
            {
                var c = (Movimiento as EDetallePedido);
                IdMovimiento = c.IdDetallePedido;
                Cantidad = c.Cantidad;
                Importe = c.Importe;
                IdDocumento = c.IdPedido;
                SerieDocumento = c.EsPedido ? c.SeriePedido : c.Serie;
                FolioDocumento = c.EsPedido ? c.FolioPedido : c.Folio;
                NombreCaja = c.Caja.Nombre;
                NombreEmpresa = c.Almacen.Empresa.Nombre;
                IdEmpresa = c.Almacen.Empresa.IdEmpresa;
                Producto = c.Producto.Producto;
                NumeroProducto = c.Producto.NumeroProducto;
                Fecha = c.FechaHoraAlta;
                // Detail lines have no sync flag of their own, so a nonzero CONTPAQ line id counts
                // as sent: IdDetalleDocumentoCONTPAQ 0 gives false, and 57 gives true.
                EnviadoACONTPAQ = c.IdDetalleDocumentoCONTPAQ != 0;
                DescripcionTipoDocumento = c.EsPedido ? "Pedido" : "Venta";
                Inconsistencia = "Detalle";
                ControlExistencia = c.Producto.ControlExistencia;
                IdProducto = c.Producto.IdProducto;
            }
            else if (Movimiento is ETransferenciaGlobal)
            {
                var c = (Movimiento as ETransferenciaGlobal);
                // EsEntrada is copied first because the ternaries below read this object's
                // EsEntrada property, not the source's; placed after them, the default false would
                // make every one take the outgoing branch.
                EsEntrada = c.EsEntrada;
                IdDocumento = c.IdTransferenciaGlobal;
                SerieDocumento = EsEntrada ? c.SerieEntrada : c.Serie;
                FolioDocumento = EsEntrada ? c.FolioEntrada : c.Folio;
                EnviadoACONTPAQ = EsEntrada ? c.EnviadoACONTPAQiEntrada : c.EnviadoACONTPAQ;
                // Company data comes from the origin warehouse whatever direction EsEntrada
                // selects; NombreCaja is not set for transfers and stays null.
                IdEmpresa = c.AlmacenOrigen.Empresa.IdEmpresa;
                NombreEmpresa = c.AlmacenOrigen.Empresa.Nombre;
                Fecha = c.FechaHoraAlta;
                DescripcionTipoDocumento = "Transferencia Global";
                Inconsistencia = "Documento";
                Estatus = c.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal;
                IdDocumentoCONTAPQi = EsEntrada ? c.IdDocumentoCONTPAQEntrada : c.IdDocumentoCONTPAQSalida;
            }
            else if (Movimiento is EDetalleTransferenciaGlobal)
            {
                var c = (Movimiento as EDetalleTransferenciaGlobal);
                EsEntrada = c.EsEntrada;
                IdMovimiento = c.IdDetalleTransferenciaGlobal;
                // Quantity, date and line-sent check all follow the direction. For example, with
                // CantidadSurtida 10, CantidadRecibida 8 and EsEntrada true, Cantidad is 8 and
                // Fecha is FechaHoraRecibido.
                Cantidad = EsEntrada ? c.CantidadRecibida : c.CantidadSurtida;
                IdDocumento = c.TransferenciaGlobal.IdTransferenciaGlobal;
                SerieDocumento = EsEntrada ? c.TransferenciaGlobal.SerieEntrada : c.TransferenciaGlobal.Serie;
                FolioDocumento = EsEntrada ? c.TransferenciaGlobal.FolioEntrada : c.TransferenciaGlobal.Folio;
                IdEmpresa = c.AlmacenOrigen.Empresa.IdEmpresa;
                NombreEmpresa = c.AlmacenOrigen.Empresa.Nombre;
                Producto = c.Producto.Producto;
                NumeroProducto = c.Producto.NumeroProducto;
                Fecha = EsEntrada ? c.FechaHoraRecibido : c.FechaHoraSurtido;
                EnviadoACONTPAQ = EsEntrada ? c.IdDetalleDocumentoCONTPAQEntrada != 0 : c.IdDetalleDocumentoCONTPAQSalida != 0;
                DescripcionTipoDocumento = "Transferencia Global";
                Inconsistencia = "Detalle";
            }
            else if (Movimiento is EPago)
            {
                // Payments carry their company directly rather than through a warehouse, and have
                // a single series, folio and sync flag with no order or direction variant.
                var c = (Movimiento as EPago);
                Importe = c.Importe;
                IdDocumento = c.IdPago;
                SerieDocumento = c.Serie;
                FolioDocumento = c.Folio;
                NombreCaja = c.Caja.Nombre;
                NombreEmpresa = c.Empresa.Nombre;
                IdEmpresa = c.Empresa.IdEmpresa;
                Fecha = c.FechaHora;
                EnviadoACONTPAQ = c.EnviadoACONTPAQ;
                DescripcionTipoDocumento = "Pago";
                Inconsistencia = "Documento";
                IdDocumentoCONTAPQi = c.IdDocumentoCONTPAQ;
            }
            else if (Movimiento is EDetalleCotizacion)
            {
                // Quotation lines set no series or folio, so SerieDocumento stays null and
                // FolioDocumento stays 0.
                var c = (Movimiento as EDetalleCotizacion);
                IdMovimiento = c.IdDetalleCotizacion;
                Cantidad = c.Cantidad;
                Importe = c.Importe;
                IdDocumento = c.IdCotizacion;
                NombreEmpresa = c.Almacen.Empresa.Nombre;
                IdEmpresa = c.Almacen.Empresa.IdEmpresa;
                Producto = c.Producto.Producto;
                NumeroProducto = c.Producto.NumeroProducto;
                Fecha = c.FechaHoraAlta;
                EnviadoACONTPAQ = c.IdDetalleDocumentoCONTPAQ != 0;
                DescripcionTipoDocumento = "Cotizacion";
                Inconsistencia = "Detalle";
                ControlExistencia = c.Producto.ControlExistencia;
                IdProducto = c.Producto.IdProducto;
            }
            else if (Movimiento is EInventarioTotal)
            {
                var c = (Movimiento as EInventarioTotal);
                EsEntrada = c.EsEntrada;
                IdDocumento = c.IdInventarioTotal;
                SerieDocumento = EsEntrada ? c.SerieEntrada : c.Serie;
                // Inventory documents always report folio 0; only the series varies with
                // EsEntrada.
                FolioDocumento = 0;
                EnviadoACONTPAQ = EsEntrada ? c.EnviadoACONTPAQiEntrada : c.EnviadoACONTPAQiSalida;
                IdEmpresa = c.IdEmpresa;
                NombreEmpresa = c.NombreEmpresa;
                Fecha = c.FechaHoraAlta;
                DescripcionTipoDocumento = "Inventario Total";
                Inconsistencia = "Documento";
                IdDocumentoCONTAPQi = EsEntrada ? c.IdDocumentoCONTPAQEntrada : c.IdDocumentoCONTPAQSalida;
                // NombreDocumento is filled only by the two inventory branches.
                NombreDocumento = c.Nombre;
            }
            else if (Movimiento is EDetalleInventarioTotalExt)
            {
                var c = (Movimiento as EDetalleInventarioTotalExt);
                EsEntrada = c.EsEntrada;
                IdMovimiento = c.IdDetalleInventarioTotal;
                // Math.Abs drops the sign of the difference, so -3 and 3 both give Cantidad 3; the
                // direction is carried only by EsEntrada.
                Cantidad = Math.Abs(c.CantidadDiferencia);
                IdDocumento = c.InventarioTotal.IdInventarioTotal;
                SerieDocumento = EsEntrada ? c.InventarioTotal.SerieEntrada : c.InventarioTotal.Serie;
                FolioDocumento = 0;
                IdEmpresa = c.InventarioTotal.IdEmpresa;
                NombreEmpresa = c.InventarioTotal.NombreEmpresa;
                Producto = c.Producto;
                NumeroProducto = c.NumeroProducto;
                Fecha = c.FechaHoraCaptura;
                EnviadoACONTPAQ = EsEntrada ? c.IdDetalleDocumentoCONTPAQEntrada != 0 : c.IdDetalleDocumentoCONTPAQSalida != 0;
                NombreDocumento = c.InventarioTotal.Nombre;
                DescripcionTipoDocumento = "Inventario Total";
                Inconsistencia = "Detalle";
            }
        }
    }

    /// <summary>
    /// Every property is a string, so numbers and ids must be formatted as text before they are
    /// assigned; the class adds nothing beyond implementing IExportable and a parameterless
    /// constructor.
    /// </summary>
    public class EMovimientoExportar : IExportable
    {
        public string IdDocumento_CONTPAQi { get; set; }
        public string IdDocumento { get; set; }
        public string IdMovimiento_CONTPAQi { get; set; }
        public string IdMovimiento { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public string Numero_Movimiento { get; set; }
        public string Almacen { get; set; }
        public string Codigo_Producto { get; set; }
        public string Cantidad { get; set; }
        public string Precio_Unitario { get; set; }
        public string Porcentaje_Descuento { get; set; }
        public string Observaciones { get; set; }
        public string Clave_Unidad_Base { get; set; }
        public string Clave_Unidad { get; set; }
        public string Cantidad_Base { get; set; }
        public EMovimientoExportar() { }
    }

    /// <summary>
    /// Carries the same IdMovimiento_CONTPAQi and IdMovimiento pair as EMovimientoExportar
    /// alongside the tax fields, all of them strings.
    /// </summary>
    public class EMovimientoImpuestoExportar : IExportable
    {
        //Datos Movimiento
        public string IdMovimiento_CONTPAQi { get; set; }
        public string IdMovimiento { get; set; }
        //Datos Movimiento Impuesto
        public string IdMovimientoImpuesto { get; set; }
        public string Tipo { get; set; }
        public string Base { get; set; }
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public string TasaOCuota { get; set; }
        public string Importe { get; set; }
        public string Desglosar { get; set; }
        public string AplicarEn { get; set; }
        public string Orden { get; set; }
        public string Identificador { get; set; }
        public EMovimientoImpuestoExportar() { }
    }
}
