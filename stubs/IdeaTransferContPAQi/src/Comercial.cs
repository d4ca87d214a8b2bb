// Part of the replacement of the IdeaTransferContPAQi connector client (see LicenciaIdeaTransfer.cs):
// a plain stand-in for the calls that in reality drive CONTPAQi Comercial itself (documents, payments,
// stock, layers and characteristics, the connector's own catalogue views and version). Comercial is
// not here, so each answers the way the callers read a connector failure: 0 for an id, -1 for a
// result code whose 0 means done, a table named "Error". Only GetUnidadesMedidaPeso reads the
// company database (through Query).
using System;
using System.Data;

namespace IdeaTransferContPAQi
{
    internal static class SinComercial
    {
        internal const string Mensaje = "CONTPAQi Comercial no está disponible en este equipo.";

        internal static DataTable Tabla() => Query.TablaError(Mensaje);
    }

    public enum EConceptoComercial
    {
        Remision = 1,
        Devoluciones,
        factura,
        NotasCr,
        NotadeVenta,
        Otrosdocumentos,
        Traspasos
    }

    public static partial class Utilerias
    {
        /// <summary>
        /// Build number of the connector; 0 with a message when there is none.
        /// </summary>
        public static int VersionSync(LicenciaIdeaTransfer Licencia, ref string Mensaje)
        {
            Mensaje = SinComercial.Mensaje;
            return 0;
        }
    }

    public static partial class Documentos
    {
        public static int AgregarEncabezadoDocumentoValidaDuplicado(LicenciaIdeaTransfer Licencia, int IdDocumentoOrigen, string CodigoConcepto, string Serie, string Folio, DateTime Fecha,
            string CodigoCteProv, string NoProveedor, string RazonSocial, string RFC, string CodigoAgente, DateTime FechaVencimiento, DateTime FechaProntoPago, DateTime FechaEntregaRecepcion,
            string Referencia, string Observaciones, double Neto, double Impuesto1, double Impuesto2, double Impuesto3, double Retencion1, double Retencion2, double DescuentoMov,
            double DescuentoDoc1, double DescuentoDoc2, double Gasto1, double Gasto2, double Gasto3, double Total, double Pendiente, double TotalUnidades, double DescuentoProntoPago,
            double PorcentajeImpuesto1, double PorcentajeImpuesto2, double PorcentajeImpuesto3, double PorcentajeRetencion1, double PorcentajeRetencion2, double PorcentajeInteres,
            string TextoExtra1, string TextoExtra2, string TextoExtra3, DateTime FechaExtra, double ImporteExtra1, double ImporteExtra2, double ImporteExtra3, double ImporteExtra4,
            string Destinatario, string NumeroGuia, string Mensajeria, string CuentaMensajeria, double NumeroCajas, double Peso, double UnidadesPendientes, string CodigoPostalAlmacen,
            string TipoPago, int TipoDocumentoDigital, int SegUsoCFDI, string CondicionesPago, string NumeroCtaPago, int IdMoneda, double TipoCambio, string UsoCFDI, bool ValidaDuplicado,
            int TiempoEspera) => 0;

        public static int AgregarDetalleDocumentoValidaDuplicado(LicenciaIdeaTransfer Licencia, int IdMovimientoOrigen, int IdDocumento, int NumeroMovimiento, string CodigoProducto,
            string CodigoAlmacen, double Unidades, double UnidadesCapturadas, double Precio, double PrecioCapturado, double CostoCapturado, double PorcentajeImpuesto1, double Impuesto1,
            double PorcentajeImpuesto2, double Impuesto2, double PorcentajeImpuesto3, double Impuesto3, double PorcentajeRetencion1, double Retencion1, double PorcentajeRetencion2,
            double Retencion2, double PorcentajeDescuento1, double Descuento1, double PorcentajeDescuento2, double Descuento2, double PorcentajeDescuento3, double Descuento3,
            double PorcentajeDescuento4, double Descuento4, double PorcentajeDescuento5, double Descuento5, double Total, double Neto, double Costo, string Referencia,
            string Observaciones, int AfectaExistencia, int AfectaSaldos, DateTime Fecha, double UnidadesPendientes, double UnidadesNCPendientes, int IdMovimientoOrigenDoc,
            int IdValorClasificacion, string TextoExtra1, string TextoExtra2, string TextoExtra3, DateTime FechaExtra, double ImporteExtra1, double ImporteExtra2, double ImporteExtra3,
            double ImporteExtra4, double Gasto, string ObjetoImpuesto, double Unidades2, int IdUnidad, int IdUnidadNC, int IdMovimientoDestino, int TiempoEsperaMovimiento, bool ValidaDuplicado) => 0;

        public static int AgregarDetalleDocumentoUM(LicenciaIdeaTransfer Licencia, int IdMovimientoOrigen, int IdDocumento, int NumeroMovimiento, string CodigoProducto,
            string CodigoAlmacen, double Unidades, double UnidadesCapturadas, double Precio, double PrecioCapturado, double CostoCapturado, double PorcentajeImpuesto1, double Impuesto1,
            double PorcentajeImpuesto2, double Impuesto2, double PorcentajeImpuesto3, double Impuesto3, double PorcentajeRetencion1, double Retencion1, double PorcentajeRetencion2,
            double Retencion2, double PorcentajeDescuento1, double Descuento1, double PorcentajeDescuento2, double Descuento2, double PorcentajeDescuento3, double Descuento3,
            double PorcentajeDescuento4, double Descuento4, double PorcentajeDescuento5, double Descuento5, double Total, double Neto, double Costo, string Referencia,
            string Observaciones, int AfectaExistencia, int AfectaSaldos, DateTime Fecha, double UnidadesPendientes, double UnidadesNCPendientes, int IdMovimientoOrigenDoc,
            int IdValorClasificacion, string TextoExtra1, string TextoExtra2, string TextoExtra3, DateTime FechaExtra, double ImporteExtra1, double ImporteExtra2, double ImporteExtra3,
            double ImporteExtra4, double Gasto, string ObjetoImpuesto, double Unidades2, int IdUnidad, int IdUnidadNC, int IdMovimientoDestino, int TiempoEsperaMovimiento, bool ValidaDuplicado,
            double UnidadesBase, int IdUnidadBase, int TiempoEspera, double FactorConversion) => 0;

        public static int ActualizaMovimientoOrigen(LicenciaIdeaTransfer Licencia, string BaseDatos, int IdMovimiento, int IdMovimientoOrigen) => 0;

        public static int ActualizaPendientePedido(LicenciaIdeaTransfer Licencia, string BaseDatos, int IdMovimientoOrigen) => 0;

        public static int AgregaPago(LicenciaIdeaTransfer Licencia, int Folio, int IdMoneda, double TipoCambio, double Total, string CodigoConcepto, string Serie, DateTime Fecha,
            string CodigoCliente, string Referencia, string MetodoPago, string TextoExtra1, string TextoExtra2, string TextoExtra3, string Observaciones, int IdSucursalCliente,
            int IdSucursalDocumento, int TiempoEspera) => -1;

        public static int SaldaDocumento(LicenciaIdeaTransfer Licencia, string BaseDatos, string CodigoConceptoAbonar, string SerieAbonar, int FolioAbonar, string CodigoConceptoPago,
            string SeriePago, int FolioPago, double Importe, int IdMoneda, DateTime Fecha, int TiempoEspera) => -1;

        public static int BorrarAsociacion(LicenciaIdeaTransfer Licencia, string BaseDatos, string CodigoConceptoDocumento, string SerieDocumento, int FolioDocumento,
            string CodigoConceptoPago, string SeriePago, int FolioPago, int TiempoEspera = 60000) => -1;

        public static int CancelarDocumento(LicenciaIdeaTransfer Licencia, int IdDocumento, int Motivo, string ClavePrivada, int TiempoEspera) => -1;

        public static DataTable DameIdTipoTipoDocumentos(LicenciaIdeaTransfer Licencia, string Codigo, string Nombre, string IdConceptoDocumento, int TiempoEspera) => SinComercial.Tabla();

        public static int EliminaDocumento(LicenciaIdeaTransfer Licencia, int IdDocumento, int TiempoEspera = 60000) => -1;

        public static int InsertaUUID(LicenciaIdeaTransfer Licencia, int IdDocumento, string UUID, DateTime FechaEmision, int TiempoEspera = 60000) => 0;
    }

    public static partial class Inventario
    {
        public static DataTable ObtenerExistenciaProducto(LicenciaIdeaTransfer Licencia, int? cidproducto = null, int? cidalmacen = null, string cnumeroproducto = "", string codigoProducto = "") => SinComercial.Tabla();

        public static DataTable ObtenerExistenciaPaquete(LicenciaIdeaTransfer Licencia, int IdProducto, int IdAlmacen) => SinComercial.Tabla();
    }

    public static partial class CapasCaracteristicas
    {
        public static DataTable GetCaracteristicas(LicenciaIdeaTransfer Licencia, string Codigo, int TiempoEspera) => SinComercial.Tabla();

        public static DataTable GetCaracteristicasValores(LicenciaIdeaTransfer Licencia, string IdCaracteristica, string Valor, string Nemotecnico, int TiempoEspera) => SinComercial.Tabla();

        public static DataTable GetCaracteristicasProducto(LicenciaIdeaTransfer Licencia, string IdProducto, string IdCaracteristica, string Valor, int TiempoEspera) => SinComercial.Tabla();

        public static DataTable GetExitenciaProductoCapa(LicenciaIdeaTransfer Licencia, string IdProducto, string IdAlmacen, string IdCapa, string Pedimento, string Aduana, string Lote,
            string NumeroSerie, string FechaCaducidad, int TiempoEspera) => SinComercial.Tabla();

        public static DataTable GetExitenciaCaracteristica(LicenciaIdeaTransfer Licencia, string cidproducto = "", string cidalmacen = "", string cidvaloratributocaracteristica1 = "",
            string cidvaloratributocaracteristica2 = "", string cidvaloratributocaracteristica3 = "") => SinComercial.Tabla();

        public static int AgregaMovimientoCapaValidaDuplicado(LicenciaIdeaTransfer Licencia, int IdMovimiento, int IdCapa, int IdSerie, double CantidadCapa, double CantidadProducto,
            string NumeroSerie, string Pedimento, string Aduana, DateTime FechaPedimento, string Lote, DateTime FechaFabricacion, DateTime FechaCaducidad, bool ValidaDuplicado,
            int TiempoEspera) => 0;

        public static int AgregaMovimientoCapaUM(LicenciaIdeaTransfer Licencia, int IdMovimiento, int IdCapa, int IdSerie, double CantidadCapa, double CantidadProducto,
            string NumeroSerie, string Pedimento, string Aduana, DateTime FechaPedimento, string Lote, DateTime FechaFabricacion, DateTime FechaCaducidad, bool ValidaDuplicado,
            int IdUnidad, double CantidadAfectaInventario, int TiempoEspera) => 0;

        public static int AgregaMovimientoCaracteristicaValidaDuplicado(LicenciaIdeaTransfer Licencia, int IdMovimiento, int IdCaracteristica1, int IdCaracteristica2, int IdCaracteristica3,
            double Cantidad, string Valor1, string Valor2, string Valor3, bool ValidaDuplicado, int TiempoEspera) => 0;

        public static int AgregaMovimientoCaracteristicaValidaDuplicadoUM(LicenciaIdeaTransfer Licencia, int IdMovimiento, int IdCaracteristica1, int IdCaracteristica2, int IdCaracteristica3,
            double Cantidad, string Valor1, string Valor2, string Valor3, bool ValidaDuplicado, double CantidadBase, int TiempoEspera) => 0;
    }

    public static partial class Clientes
    {
        public static DataTable ObtenerClientes(LicenciaIdeaTransfer Licencia, int TiempoEspera) => SinComercial.Tabla();
    }

    public static partial class Productos
    {
        public static DataTable ObtenerProductos(LicenciaIdeaTransfer Licencia) => SinComercial.Tabla();
    }

    public static partial class UnidadesMedida
    {
        /// <summary>
        /// Units of measure and weight of the company, read from its admUnidadesMedidaPeso table.
        /// </summary>
        public static DataTable GetUnidadesMedidaPeso(LicenciaIdeaTransfer Licencia, int TiempoEspera) =>
            Query.ObtenerDTDesdeQuery(Licencia, "SELECT * FROM admUnidadesMedidaPeso", TiempoEspera);

        public static DataTable GetConversionesUnidad(LicenciaIdeaTransfer Licencia, int TiempoEspera) => SinComercial.Tabla();
    }
}

namespace IdeaTransfer
{
    public static partial class Configuracion
    {
        /// <summary>
        /// The connector licence registered for a licence of the system; none here.
        /// </summary>
        public static string ObtenerLicenciaIdeaTransfer(int IdLicencia) => "";
    }
}
