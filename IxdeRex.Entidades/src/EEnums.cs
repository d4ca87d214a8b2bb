/*
 * Declares the shared enumerations of the entities assembly: product and document states, payment
 * modes, notification metadata, error and inventory-control codes, exchange-rate sources and
 * license kinds. Most of them give every member an explicit integer, so the numbers stay fixed
 * even if members are reordered. Four of them are marked [Flags] and are meant to be combined
 * bitwise into one integer. ETipoDocumentoPOS also puts a Description attribute on each member to
 * carry a display label.
 */
#pragma warning disable
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{

  /// <summary>
  /// No member is 0, so an uninitialized field of this type holds a value that names no status.
  /// </summary>
  public enum EstatusProducto
  {
    /// <summary>
    /// Producto cuyo estatus es activo.
    /// </summary>
    Activo = 1,
    /// <summary>
    /// Producto cuyo estatus es bloqueado.
    /// </summary>
    Bloqueado = 2,
    /// <summary>
    /// Producto cuyo estatus es baja.
    /// </summary>
    Baja = 3
  }

  /// <summary>
  /// NINGUNO is 0 and is therefore the value of any field of this type that was never assigned.
  /// </summary>
  public enum ModalidadPago
  {
    NINGUNO = 0,
    CREDITO = 1,
    CONTADO = 2
  }

  /// <summary>
  /// Each member is a distinct power of two, so several inconsistencies fit in one value, for
  /// example Numero | CodigoNumero = 1 + 4 = 5. None (0) means no bit is set and is tested by
  /// equality, not by HasFlag.
  /// </summary>
  [Flags]
  public enum EInconsistenciasProductos
  {
    None = 0,
    Numero = 1,
    Codigo = 2,
    CodigoNumero = 4,
    NumeroCodigo = 8
  }

  /// <summary>
  /// Each member is one bit made by shifting, from 1 &lt;&lt; 0 up to 1 &lt;&lt; 24 (16777216), so
  /// all 25 fit in an int and can be combined. For example ErrorPDF | ErrorWebService = 4 + 256 =
  /// 260, and masking with &amp; recovers each error.
  /// </summary>
  [Flags]
  public enum TiposErrores
  {
    None = 0,
    ErrorXML1 = 1 << 0,//1
    ErrorXML2 = 1 << 1,//2
    ErrorPDF = 1 << 2,//4
    ErrorXMLDelphi = 1 << 3,//8
    CertificadoNoEncontrado = 1 << 4,//16
    CertificadoInvalido = 1 << 5,//32
    ClavePrivadaIncorrecta = 1 << 6,//64
    ErrorCadenaOriginal = 1 << 7,//128
    ErrorWebService = 1 << 8,//256
    ErrorWebServiceDesconocido = 1 << 9,//512
    ErrorUUID = 1 << 10,
    ErrorGenerico = 1 << 11,//2048
    TokenInvalido = 1 << 12,
    TokenInactivo = 1 << 13,
    ConceptoNoEncontrado = 1 << 14,
    DocumentoCancelado = 1 << 15,
    CorreoInvalido = 1 << 16,
    ErrorEnvioCorreo = 1 << 17,
    AlCancelarCFDI = 1 << 18,
    ErrorCancelacionCFDI = 1 << 19,
    ErrorXMLRalneRio = 1 << 20,
    FinPeriodoConvivenciaFormato = 1 << 21,
    UsuarioOPContraseñaIncorrecta = 1 << 22,
    ClaveConexionInvalida = 1 << 23,
    DatosLicenciaInvalidos = 1 << 24
  }

  /// <summary>
  /// Values are implicit: Desconocido 0, Timbrable 1, NoTimbrable 2. Desconocido is the default,
  /// and inserting a member above another renumbers it.
  /// </summary>
  public enum EDocumentoTimbrable
  {
    Desconocido,
    Timbrable,
    NoTimbrable
  }

  public enum ETipoCorteCaja
  {
    Venta=1,
    Devolucion=2
  }

  public enum ETipoSkim
  {
    Ninguno = 0,
    Retiro = 1,
    Deposito = 2
  }


  /// <summary>
  /// RetiroDeposito is 0 and so it is the default ticket kind.
  /// </summary>
  public enum ETipoImpresionTicket
  {
    RetiroDeposito = 0,
    Venta = 1,
    Devolucion = 2,
    Cotizacion = 3,
    Pedido = 4,
    Pago = 5,
    InventarioSelectivo = 6,
    PlantillaInventarioSelectivo = 7, 
    InventarioTotal = 8
  }

  /// <summary>
  /// Only Venta is given a number (1); each later member counts up by one, so NotaCredito is 2,
  /// Pago is 15 and ComercialPremium is 38. Inserting or reordering members renumbers everything
  /// after that point, so new kinds belong at the end. The Description text is read through
  /// reflection on System.ComponentModel.DescriptionAttribute, not from the member name.
  /// </summary>
  public enum ETipoDocumentoPOS
  {
    [Description("Venta")]
    Venta = 1,
    [Description("Nota de Crédito")]
    NotaCredito,
    [Description("Nómina")]
    Nomina,
    [Description("Recibo de Honorarios")]
    ReciboHonorario,
    [Description("Transferencia")]
    Transferencia,
    [Description("Ajuste")]
    Ajuste,
    [Description("Recepción de Pagos")]
    REP,
    [Description("Devolución")]
    Devolucion,
    [Description("Cotización")]
    Cotizacion,
    [Description("Compra")]
    Compra,
    [Description("Factura Global")]
    FacturaGlobal,
    [Description("Pedido")]
    Pedido,
    [Description("Transferencia Global")]
    TransferenciaGlobal,
    [Description("Inventario Total")]
    InventarioTotal,
    [Description("Pago")]
    Pago,
    [Description("Skims")]
    Skim,
    [Description("Inventario Selectivo")]
    InventarioSelectivo,
    [Description("Remisión")]
    Remision,
    [Description("Factura")]
    Factura,
    [Description("Recibo")]
    Recibo,
    [Description("Reporte de Venta Diaria")]
    ReporteDeVentaDiaria,
    [Description("Reporte de Venta Mensual")]
    ReporteDeVentaMensual,
    [Description("Corte de Caja")]
    CorteDeCaja,
    [Description("Configuración")]
    Configuracion,
    [Description("Comanda")]
    Comanda,
    [Description("Producción")]
    Produccion,
    [Description("Producción Desensamble")]
    ProduccionDesensamble,
    [Description("Devolución de Compra")]
    CompraDevolucion,
    [Description("Compra DLL")]
    CompraDLL,
    [Description("Compra Pagaré")]
    CompraPagare,
    [Description("Devolución Global")]
    DEVOLUCION_G,
    [Description("Registro")]
    REGISTRO,
    [Description("Recepción")]
    Recepcion,
    [Description("Recepción CEDIS")]
    RecepcionCEDIS,
    [Description("Envío CEDIS")]
    EnvioCEDIS,
    [Description("Entrada")]
    Entrada,
    [Description("Retiro")]
    Retiro,
    [Description("Comercial Premium")]
    ComercialPremium
  }

  /// <summary>
  /// Priorities rise with their number from 1 to 5, so comparing the integers orders them.
  /// </summary>
  public enum EPrioridadNotificacion
  {
    MasBaja = 1,
    Baja = 2,
    Normal = 3,
    Alta = 4,
    MasAlta = 5
  }

  public enum EEstatusNotificacion
  {
    Nueva = 1,
    Baja = 2,
    Leida = 3
  }

  public enum EAccionNotificacion
  {
    /// <summary>
    /// Instrucción para mandar una señal a Comercial.
    /// </summary>
    EnviarAComercial = 1,
    /// <summary>
    /// Instrucción para actualizar datos en Comercial.
    /// </summary>
    ActualizarEnComercial = 2,
    /// <summary>
    /// Instrucción para eliminar datos de Comercial.
    /// </summary>
    BajaEnComercial = 3,
    /// <summary>
    /// Instrucción para agregar datos de manera local.
    /// </summary>
    AgregarLocalmente = 4,
    /// <summary>
    /// Instrucción para actualizar datos de manera local.
    /// </summary>
    ModificarLocalmente = 5,
    /// <summary>
    /// Instrucción para eliminar datos de manera local.
    /// </summary>
    BajaLocalmente = 6,
    /// <summary>
    /// Instrucción para verificar los datos de conexión.
    /// </summary>
    ValidarConexionTransfer = 7,
    /// <summary>
    /// Inconsistencias encontradas en la base de datos.
    /// </summary>
    Inconsistencias = 8,
    /// <summary>
    /// Sugerencia de cambios. Mensajes del tipo "Acción de Mejora"
    /// </summary>
    Sugerencias = 9,
    /// <summary>
    /// Revisión pendiente del usuario.
    /// </summary>
    Revisar = 10,
    /// <summary>
    /// Revisión que será necesaria más adelante.
    /// </summary>
    RevisarProximamente = 11
  }

  public enum EEntidadNotificacion
  {
    Transfer = 1,
    Pedidos = 2,
    Cotizaciones = 3,
    Devoluciones = 4,
    Clientes = 5,
    Ventas = 6,
    Transferencia = 7,
    Vendedores = 8,
    Productos = 9,
    Cajas = 10,
    Conceptos = 11,
    DOCUMENTO = 12,
    ProductosDuplicados = 13,
    VendedorCaja = 14
  }

  public enum ETipoNotificacion
  {
    Notificacion = 1,
    Modal = 2,
    Listado = 3,
    Banner = 4,
    ERROR_DOCUMENTOS = 5
  }

  [Serializable]
  public enum EstadoEntidad
  {
    Correcto = 0,
    Error = 1,
    Token_Invalido = 2,
    ADVERTENCIA = 3,
    Informativo = 4
  }

  public enum ETipoBitacoraOperacion
  {
    Ninguna = 0,
    Acceso = 1,
    Operación = 2,
    Medición = 3
  }

  public enum EEstatusBitacoraSW
  {
    Pendiente = 0,
    Exito = 1,
    Error = 2
  }

  /// <summary>
  /// Each member is one bit from 1 to 131072 (1 &lt;&lt; 17), 18 in all, and they combine freely,
  /// for example Lotes | Servicio = 16 + 4096 = 4112. There is no zero member, so a value with no
  /// control set has no name.
  /// </summary>
  [Flags]
  public enum EControlExistencia
  {
    Unidades = 1,
    Caracteristicas = 2,
    Series = 4,
    Pedimentos = 8,
    Lotes = 16,
    KIT = 32,
    KITPadre = 64,
    Combo = 128,
    ComboPadre = 256,
    PACK = 512,
    PROMOCION = 1024,
    NoSeVende = 2048,
    Servicio = 4096,
    PrecioAbierto = 8192,
    RequiereGarantia = 16384,
    Transferencia = 32768,
    CambioDePresentacion = 65536,
    NumeroMAT = 131072
  }

  /// <summary>
  /// The three normal stages run from 1 to 3. Error, Desconocido and Cancelado sit apart at 100,
  /// 200 and 300.
  /// </summary>
  public enum EEstatusProgreso
  {
    Inicio = 1,
    Progreso = 2,
    Terminado = 3,
    Error = 100,
    Desconocido = 200,
    Cancelado = 300
  }

  [Serializable]
  public enum EOrigenTipoCambio
  {
    POS = 0,
    DOF = 1,
    BANXICO = 2,
    GOOGLE = 3
  }

  /// <summary>
  /// License kinds combine bitwise, for example Sync | Demo = 2 + 8 = 10, and None (0) means no
  /// license bit.
  /// </summary>
  [Serializable]
  [Flags]
  public enum ETipoLicencia
  {
    None = 0,
    StandAlone = 1,
    Sync = 2,
    VR = 4,
    Demo = 8
  }
  
}
