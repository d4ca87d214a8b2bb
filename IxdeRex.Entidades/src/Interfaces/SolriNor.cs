#pragma warning disable
using System;

namespace IxdeRex.Entidades.Interfaces
{
  #region "Documento"

  public interface IPrintableDocumento
  {
    int IdDocumento { get; }
    string Serie { get; set; }
    int Folio { get; set; }
    string Referencia { get; set; }
    string Observaciones { get; set; }
    decimal SubTotal { get; set; }
    decimal ImporteTotal { get; set; }
    decimal ImporteImpuestos { get; set; }
    decimal ImporteImpuestosRetenidos { get; set; }
    decimal ImporteDescuento { get; set; }
    decimal PorcDescuento { get; set; }

    /// <summary>
    /// Obtener el cambio del importe recibido en un pago, en el caso que el tyipo de pago sea efecivo y en base a lo pagado en el documento.
    /// </summary>
    decimal Cambio { get; }

    string Estatus { get; }

    System.DateTime FechaHoraAlta { get; set; }

    System.DateTime FechaHoraImpresion { get; set; }

    int NumeroDecimalesEmpresa { get; set; }

    string ClaveMonedaExtranjera { get; set; }

    decimal ValorTipoCambio { get; set; }

     
    string TipoDocto { get; }

    string Ventas { get; } 

  }

  public interface IPrintableDetalleDocumento
  {

    /// <summary>
    /// Get-only like IdDocumento, so a line's identity cannot be reassigned through this contract.
    /// </summary>
    int IdDetalleDocumento { get; } 
    EProductoDetalle Producto { get; set; }
    decimal Cantidad { get; set; }
    decimal PorcDescuento { get; set; }
    decimal Importe { get; set; }
    decimal ImporteUnitario { get; set; }
    decimal PrecioUnitario { get; set; }
    decimal PrecioUnitarioOriginal { get; set; }

    decimal ValorTipoCambioPrecio { get; set; }

    decimal Descuento { get; set; }
    decimal Impuestos { get; set; }
    decimal ImporteImpuestosRetenidos { get; set; }
    decimal SubTotal { get; set; }
    decimal CantidadBase { get; set; }
    string ClaveUnidad { get; set; }
    string ClaveUnidadBase { get; set; }
    string Observaciones { get; set; }
    string PromocionesAplicadas { get; set; }
    bool DetalleEliminado { get; set; }

  }

  public interface IPrintableDetalleDocumentoImpuestos
  {
    string Tipo { get; set; }
    string Impuesto { get; set; }
    string TipoFactor { get; set; }
    decimal TasaOCuota { get; set; }
    decimal Importe { get; set; }
  }

  #endregion
}

namespace IxdeRex.Entidades.Sincronizaciones
{

  #region "Caja"

  /// <summary>
  /// Ninguno is 0 and is therefore the default, even though it is declared third; every value is
  /// explicit, so declaration order does not affect the numbers. In EMovimientoComercial this enum
  /// only decides EsEntrada, by comparing against Entrada.
  /// </summary>
  public enum EAfectadoInventario
  {
    /// <summary>
    /// Entrada
    /// </summary>
    Entrada = 1,
    /// <summary>
    /// Salida
    /// </summary>
    Salida = 2,
    /// <summary>
    /// Sin efecto en el inventario
    /// </summary>
    Ninguno = 0,
    EfectoContrario = 3,
    Si = 4,
    Pendiente = 5
  }

  #endregion
}
