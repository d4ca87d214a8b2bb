/*
 * Declares the contracts for importing and sending data. Most interfaces pair a settable
 * CancellationTokenSource with one Importar method that takes an EToken, an ESesion, a DataTable
 * of rows and a Progreso. IDocumento instead groups send, resend, cancel and integrity-check
 * operations on document lists. The enums fix the check levels, negative error codes and a
 * document-type list whose values follow declaration order.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    /// <summary>
    /// Normal is 1 and Exhaustiva is implicitly 2; no member is 0, so an unset field of this type
    /// matches neither level.
    /// </summary>
    public enum ENivelComprobacionDatos
    {
        Normal = 1,
        Exhaustiva
    }

    public interface IAlmacen
    {
        /// <summary>
        /// The source itself is exposed and settable, so a caller can swap in a new one before a
        /// run or call Cancel on it.
        /// </summary>
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable dtAlmacenes, Progreso ReportarProgreso);
    }

    public interface ICapa
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable dtCapas, Progreso ReportarProgreso);
    }

    public interface ICaracteristica
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso);
    }

    public interface ICliente
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable ClientesSeleccionados, Progreso ReportarProgreso);
    }

    public interface IConversionUnidadMedida
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable ConversionesUnidadesMedidaSeleccionadas, Progreso ReportarProgreso);
    }

    public interface IDocumento
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// This takes the IDocumentoComercial interface, while the resend and cancel methods take
        /// the concrete EDocumentoComercial; AccessTokenIDids is 0 when omitted.
        /// </summary>
        void EnviarMultiple(IxdeRex.Entidades.EToken Token, ESesion Sesion, List<IDocumentoComercial> lstDocumentos, Progreso ReportarProgreso, ETipoDocumentoPOS tipoDocumento, int AccessTokenIDids = 0);

        void EnviarDetalleMultiple(IxdeRex.Entidades.EToken Token, ESesion Sesion, List<EMovimientoComercial> lstMovimientos, Progreso ReportarProgreso);

        void ReenviarMultiple(IxdeRex.Entidades.EToken Token, ESesion Sesion, List<EDocumentoComercial> lstDocumentos, Progreso ReportarProgreso);

        void CancelarMultiple(IxdeRex.Entidades.EToken Token, ESesion Sesion, List<EDocumentoComercial> lstDocumentos, Progreso ReportarProgreso);

        /// <summary>
        /// Unlike the other members, this works from an IdEmpresa and a license object instead of a
        /// list, at the level chosen by NivelComprobacion.
        /// </summary>
        void ComprobarIntegridadDatos(IxdeRex.Entidades.EToken Token, ESesion Sesion, int IdEmpresa, IdeaTransferContPAQi.LicenciaIdeaTransfer NuevaLicenciaIdeaTransferEmpresa, ENivelComprobacionDatos NivelComprobacion, Progreso ReportarProgreso);
    }

    public interface IMoneda
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable MonedasSeleccionadas, Progreso ReportarProgreso);
    }

    public interface IProducto
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// AsumirIVA must be passed; callers that omit the last three get false and two empty
        /// strings.
        /// </summary>
        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable ProductosSeleccionados, Progreso ReportarProgreso, bool AsumirIVA , bool afectarExistencias = false, string MotivoAjuste = "", string ReferenciaAjuste = "");
    }

    public interface IProductoCaracteristica
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable dtProductosCaracteristicas, Progreso ReportarProgreso);
    }

    public interface IProductoImpuesto
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable ProductosImpuestos, Progreso ReportarProgreso);
    }

    public interface IProveedor
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable ProveedoresSeleccionados, Progreso ReportarProgreso);
    }

    public interface IUnidadMedida
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable UnidadesMedidaSeleccionadas, Progreso ReportarProgreso);
    }

    public interface IDocumentoExtra
    {
        CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Each of the five tables has its own Progreso, given in the same order; the two
        /// dictionaries map string keys to ints, and both bools are required.
        /// </summary>
        void Importar(IxdeRex.Entidades.EToken Token, ESesion Sesion, DataTable dtDocumentos, DataTable dtMovimientos,
            DataTable dtMovimientosImpuestos, DataTable dtMovimientosCaracteristicas, DataTable dtPagos, Progreso ReportarProgresoDocumentos,
            Progreso ReportarProgresoMovimientos, Progreso ReportarProgresoMovimientosImp, Progreso ReportarProgresoMovimientosCar, Progreso ReportarProgresoPagos,
            ETipoDocumentoPOS TipoDocumento, Dictionary<string, int> dcAsociacionVendedores, Dictionary<string, int> dcAsociacionCajas, bool GeneradorLayout,bool DramelinLayout);
    }

    /// <summary>
    /// Any method that takes one Progreso and returns void fits this delegate.
    /// </summary>
    public delegate void OnProcessRecordImportDelegate(Progreso Progreso);

    /// <summary>
    /// Every code is negative and numbered explicitly, so the values stay the same if members are
    /// reordered; 0 is not a code, so an unset value matches none.
    /// </summary>
    public enum CodigoErrorCONTPAQiSync
    {
        NO_IDENTIFICADO = -1,
        CADENA_TRUNCADA = -2,
        TIPO_PARAMETRO_NO_SOPORTADO = -3,
        CONNECTION_REFUSED = -4,
        METODO_NO_EN_ZALSANO = -5,
        TIMEOUT = -6,
        TOKEN_5_MINUTOS = -7
    }

    /// <summary>
    /// Values follow declaration order from 0, for example Desconocido 0, Factura 4, Compra 19 and
    /// NotaDeVenta 35; inserting or moving a member shifts every value after it.
    /// </summary>
    public enum EDocumentoModeloComercilPremium
    {
        Desconocido,
        Cotizacion,
        Pedido,
        Remision,
        Factura,
        DevolucionSobreVenta,
        DevolucionDeRemision,
        NotaDeCredito,
        CambioDelCliente,
        PagoDelCliente,
        ChequeRecibido,
        HonorariosDelCliente,
        AbonoDelCliente,
        NotaDeCargoAlCliente,
        DescuentoPorProntoPago,
        Pagare,
        InteresMoratorio,
        OrdenDeCompra,
        ConsignacionDelProveedor,
        Compra,
        DevolucionSobreCompra,
        DevolucionDeConsignacion,
        NotaDeCreditoDelProveedor,
        PagoAlproveedor,
        ChequeEmitido,
        HonorariosDelProveedor,
        AbonoAlProveedor,
        CargoDelProveedor,
        UtilidadCambiariaCliente,
        PerdidaCambiariaCliente,
        UtilidadCambiariaProveedor,
        PerdidaCambiariaProveedor,
        EntradaAlAlmacen,
        SalidaDelAlmacen,
        Traspasos,
        NotaDeVenta,
        DevolucionSobreNotaDeVenta,
        /// <summary>
        /// AjusteAlCosto is 37, the last of 38 members; the trailing comma adds no member.
        /// </summary>
        AjusteAlCosto,
    }
}
