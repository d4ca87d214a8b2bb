using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// One product line of a warehouse transfer. It moves through three stages: requested
    /// (requisitado), shipped (surtido) and received (recibido). Each stage has its own quantity,
    /// user and timestamp. The line also records links to the accounting documents for the outgoing
    /// and incoming movements.
    /// </summary>
    public class EDetalleTransferenciaGlobal : Sincronizaciones.Interfaces.IMovimientoDocumentoComercial
    {
        /// <summary>
        /// Identificador del detalle de la Transferencia Global.
        /// </summary>
        public int IdDetalleTransferenciaGlobal { get; set; }

        /// <summary>
        /// Identificador del documento a la que pertenece el detalle.
        /// </summary>
        public int IdDocumento { get; set; }

        /// <summary>
        /// Información del producto de la Transferencia Global.
        /// </summary>
        public EProducto Producto { get; set; }

        /// <summary>
        /// Cantidad de unidads del producto en la Transferencia Global. Es la cantidad solicitada.
        /// </summary>
        public decimal CantidadRequisitada { get; set; }

        /// <summary>
        /// Cantidad de unidades del producto de la Transferencia Global que fueron surtidas. No pueden exceder las requisitadas.
        /// </summary>
        public decimal CantidadSurtida { get; set; }

        /// <summary>
        /// Cantidad de unidades del producto de la Transferencia Global que fueron recibidas. No pueden exceder las surtidas.
        /// </summary>
        public decimal CantidadRecibida { get; set; }

        /// <summary>
        /// Información del usuario quien genero la requisición de la transferencia.
        /// </summary>
        public EUsuario UsuarioRequisita { get; set; }

        /// <summary>
        /// Fecha y hora en la que se creó el detalle de la transferencia.
        /// </summary>
        public DateTime FechaHoraRequisitado { get; set; }

        /// <summary>
        /// Información del usuario quien surtió la transferencia.
        /// </summary>
        public EUsuario UsuarioSurte { get; set; }

        /// <summary>
        /// Fecha y hora en la que se surtió el detalle de la transferencia.
        /// </summary>
        public DateTime FechaHoraSurtido { get; set; }

        /// <summary>
        /// Información del usuario quien recibió la transferencia.
        /// </summary>
        public EUsuario UsuarioRecibe { get; set; }

        /// <summary>
        /// Fecha y hora en la que se recibió el detalle de la transferencia.
        /// </summary>
        public DateTime FechaHoraRecibido { get; set; }

        /// <summary>
        /// Información del usuario quien cancelo la transferencia.
        /// </summary>
        public EUsuario UsuarioCancela { get; set; }

        /// <summary>
        /// Fecha y hora en la que se canceló el detalle de la transferencia.
        /// </summary>
        public DateTime FechaHoraCancelado { get; set; }

        /// <summary>
        /// Indica si el producto de la transferencia se está enviando al almacén destino.
        /// </summary>
        public bool Enviando { get; set; }

        /// <summary>
        /// Diferencia de las cantidades requisitadas con las cantidades surtidas de los productos de la transferencia.
        /// </summary>
        public decimal DiferenciaSurtidoRequisitado { get; set; }

        /// <summary>
        /// Diferencia de las cantidades surtidas con las cantidades recibidas de los productos de la transferencia.
        /// </summary>
        public decimal DiferenciaRecibidoSurtido { get; set; }

        /// <summary>
        /// Cantidad total de productos en la transferencia. Es la cantidad total de la requisición.
        /// </summary>
        public decimal TotalRequisitado { get; set; }

        /// <summary>
        /// Cantidad total de productos surtidos en la transferencia. No excede a la Total Requisitado
        /// </summary>
        public decimal TotalSurtido { get; set; }

        /// <summary>
        /// Cantidad total de productos recibidos en la transferencia. No excede a la Total Surtido.
        /// </summary>
        public decimal TotalRecibido { get; set; }

        /// <summary>
        /// Almacen origen donde inicialmente se requisitan los productos de la transferencia.
        /// </summary>
        public EAlmacen AlmacenOrigen { get; set; }

        /// <summary>
        /// Almacen destino, es el almacen donde se surten y reciben los productos de la transferencia.
        /// </summary>
        public EAlmacen AlmacenDestino { get; set; }

        /// <summary>
        /// Almacenista que surte la transferencia.
        /// </summary>
        public EAlmacenista Almacenista { get; set; }

        /// <summary>
        /// Tells whether this line is handled as an incoming movement or an outgoing one.
        /// </summary>
        public bool EsEntrada { get; set; }

        public string Observaciones { get; set; }

        public string ClaveUnidad { get; set; }

        public string ClaveUnidadBase { get; set; }

        /// <summary>
        /// The quantities converted to the base unit (ClaveUnidadBase), kept alongside the
        /// quantities in ClaveUnidad.
        /// </summary>
        public decimal CantidadBaseRequisitada { get; set; }

        public decimal CantidadBaseSurtida { get; set; }

        public decimal CantidadBaseRecibida { get; set; }

        public ETransferenciaGlobal TransferenciaGlobal { get; set; }

        /// <summary>
        /// Identifier of this line in the accounting system's incoming document. It stays 0 when
        /// the column fails the check.
        /// </summary>
        public int IdDetalleDocumentoCONTPAQEntrada { get; set; }

        /// <summary>
        /// Identifier of this line in the accounting system's outgoing document. It stays 0 when
        /// the column fails the check.
        /// </summary>
        public int IdDetalleDocumentoCONTPAQSalida { get; set; }

        /// <summary>
        /// Number of decimals for the product's quantities. NumeroDecimalesEmpresa is the
        /// company-wide setting.
        /// </summary>
        public int NumeroDecimales { get; set; }

        public int NumeroDecimalesEmpresa { get; set; }

        /// <summary>
        /// Constructor vacío de EDetalleTransferenciaGlobal.
        /// </summary>
        public EDetalleTransferenciaGlobal()
        {
            // Every related object is created so that nested assignments work without null checks.
            Producto = new EProducto();
            UsuarioRequisita = new EUsuario();
            UsuarioSurte = new EUsuario();
            UsuarioRecibe = new EUsuario();
            UsuarioCancela = new EUsuario();
            AlmacenOrigen = new EAlmacen();
            AlmacenDestino = new EAlmacen();
            Almacenista = new EAlmacenista();
            TransferenciaGlobal = new ETransferenciaGlobal();

            // Text fields start empty rather than null.
            Observaciones = "";
            ClaveUnidad = "";
            ClaveUnidadBase = "";
        }

        /// <summary>
        /// Constructor de la clase a partir del renglon del dataset
        /// </summary>
        /// <param name="dr">Información del detalle de la transferencia global.</param>
        public EDetalleTransferenciaGlobal(DataRow dr)
        {
            // The related objects must exist before the assignments below write into them, for
            // example AlmacenOrigen.IdAlmacen.
            Producto = new EProducto();
            UsuarioRequisita = new EUsuario();
            UsuarioSurte = new EUsuario();
            UsuarioRecibe = new EUsuario();
            UsuarioCancela = new EUsuario();
            AlmacenOrigen = new EAlmacen();
            AlmacenDestino = new EAlmacen();
            Almacenista = new EAlmacenista();
            TransferenciaGlobal = new ETransferenciaGlobal();

            // A missing numeric column becomes 0, which cannot be told apart from a real zero
            // quantity. The Diferencia and Total values are read from the row as given and are
            // never computed here.
            IdDetalleTransferenciaGlobal = !Utilerias.ValidaColumna(dr, "IdDetalleTransferenciaGlobal", false) ? 0 : Convert.ToInt32(dr["IdDetalleTransferenciaGlobal"]);
            CantidadRequisitada = !Utilerias.ValidaColumna(dr, "CantidadRequisitada", false) ? 0 : Convert.ToDecimal(dr["CantidadRequisitada"]);
            CantidadSurtida = !Utilerias.ValidaColumna(dr, "CantidadSurtida", false) ? 0 : Convert.ToDecimal(dr["CantidadSurtida"]);
            CantidadRecibida = !Utilerias.ValidaColumna(dr, "CantidadRecibida", false) ? 0 : Convert.ToDecimal(dr["CantidadRecibida"]);
            // DiferenciaSurtidoRequisitado compares the shipped quantity with the requested one.
            // For example, 10 requested and 8 shipped gives a difference of 2 in magnitude, with
            // the sign set by the query that produced the row.
            DiferenciaSurtidoRequisitado = !Utilerias.ValidaColumna(dr, "DiferenciaSurtidoRequisitado", false) ? 0 : Convert.ToDecimal(dr["DiferenciaSurtidoRequisitado"]);
            DiferenciaRecibidoSurtido = !Utilerias.ValidaColumna(dr, "DiferenciaRecibidoSurtido", false) ? 0 : Convert.ToDecimal(dr["DiferenciaRecibidoSurtido"]);
            TotalRequisitado = !Utilerias.ValidaColumna(dr, "TotalRequisitado", false) ? 0 : Convert.ToDecimal(dr["TotalRequisitado"]);
            TotalSurtido = !Utilerias.ValidaColumna(dr, "TotalSurtido", false) ? 0 : Convert.ToDecimal(dr["TotalSurtido"]);
            TotalRecibido = !Utilerias.ValidaColumna(dr, "TotalRecibido", false) ? 0 : Convert.ToDecimal(dr["TotalRecibido"]);
            AlmacenOrigen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacenOrigen", false) ? 0 : Convert.ToInt32(dr["IdAlmacenOrigen"]);
            // Both warehouses take their company name from the same NombreEmpresa column, so
            // origin and destination always show the same name here.
            AlmacenOrigen.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa", false) ? "" : dr["NombreEmpresa"].ToString();
            AlmacenDestino.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacenDestino", false) ? 0 : Convert.ToInt32(dr["IdAlmacenDestino"]);
            AlmacenDestino.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa", false) ? "" : dr["NombreEmpresa"].ToString();
            Almacenista.IdAlmacenista = !Utilerias.ValidaColumna(dr, "IdAlmacenista", false) ? 0 : Convert.ToInt32(dr["IdAlmacenista"]);
            // Short-circuit evaluation means Convert.ToBoolean runs only when the column passes
            // the check. Otherwise the flag is false.
            Enviando = Utilerias.ValidaColumna(dr, "Enviando", false) && Convert.ToBoolean(dr["Enviando"]);
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad", false) ? "" : dr["ClaveUnidad"].ToString();
            ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClaveUnidadBase", false) ? "" : dr["ClaveUnidadBase"].ToString();
            CantidadBaseRequisitada = !Utilerias.ValidaColumna(dr, "CantidadBaseRequisitada", false) ? 0 : Convert.ToDecimal(dr["CantidadBaseRequisitada"]);
            CantidadBaseSurtida = !Utilerias.ValidaColumna(dr, "CantidadBaseSurtida", false) ? 0 : Convert.ToDecimal(dr["CantidadBaseSurtida"]);
            CantidadBaseRecibida = !Utilerias.ValidaColumna(dr, "CantidadBaseRecibida", false) ? 0 : Convert.ToDecimal(dr["CantidadBaseRecibida"]);
            IdDetalleDocumentoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQEntrada", false) ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQEntrada"]);
            IdDetalleDocumentoCONTPAQSalida = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQSalida", false) ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQSalida"]);

            // Each stage fills the user's id and name from its own columns. A date that fails the
            // check becomes 1900-01-01, which marks a stage that has not happened, such as a line
            // not yet received.
            UsuarioRequisita.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioRequisita", false) ? 0 : Convert.ToInt32(dr["IdUsuarioRequisita"]);
            UsuarioRequisita.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioRequisita", false) ? "" : dr["UsuarioRequisita"].ToString();
            FechaHoraRequisitado = !Utilerias.ValidaColumna(dr, "FechaHoraRequisitado", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraRequisitado"]);
            UsuarioSurte.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioSurte", false) ? 0 : Convert.ToInt32(dr["IdUsuarioSurte"]);
            UsuarioSurte.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioSurte", false) ? "" : dr["UsuarioSurte"].ToString();
            FechaHoraSurtido = !Utilerias.ValidaColumna(dr, "FechaHoraSurtido", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraSurtido"]);
            UsuarioRecibe.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioRecibe", false) ? 0 : Convert.ToInt32(dr["IdUsuarioRecibe"]);
            UsuarioRecibe.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioRecibe", false) ? "" : dr["UsuarioRecibe"].ToString();
            FechaHoraRecibido = !Utilerias.ValidaColumna(dr, "FechaHoraRecibido", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraRecibido"]);
            UsuarioCancela.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCancela", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCancela"]);
            UsuarioCancela.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCancela", false) ? "" : dr["UsuarioCancela"].ToString();
            FechaHoraCancelado = !Utilerias.ValidaColumna(dr, "FechaHoraCancelado", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCancelado"]);

            Producto.IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto", false) ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto.CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto", false) ? "" : dr["CodigoProducto"].ToString();
            Producto.NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto", false) ? "" : dr["NumeroProducto"].ToString();
            Producto.Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion", false) ? "" : dr["Descripcion"].ToString();
            Producto.Producto = !Utilerias.ValidaColumna(dr, "Producto", false) ? "" : dr["Producto"].ToString();
            // A missing ControlExistencia defaults to Inventario. The cast from int is not
            // range-checked, so an unknown number becomes an enum value with no name.
            Producto.ControlExistencia = !Utilerias.ValidaColumna(dr, "ControlExistencia", false) ? EControlExistencia.Unidades : (EControlExistencia)Convert.ToInt32(dr["ControlExistencia"]);

            // Header fields of the transfer are taken from the same row. Each line carries its own
            // copy of this header, so two lines of one transfer do not share an object.
            TransferenciaGlobal.IdTransferenciaGlobal = !Utilerias.ValidaColumna(dr, "IdTransferenciaGlobal", false) ? 0 : Convert.ToInt32(dr["IdTransferenciaGlobal"]);
            TransferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal = !Utilerias.ValidaColumna(dr, "EstatusTransferenciaGlobal", false) ? "" : dr["EstatusTransferenciaGlobal"].ToString();
            TransferenciaGlobal.IdDocumentoCONTPAQSalida = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQSalida", false) ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQSalida"]);
            // The outgoing-sent flag reads column EnviadoACONTPAQi into property EnviadoACONTPAQ.
            // The incoming flag keeps the same name in both the column and the property.
            TransferenciaGlobal.EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQi", false) && Convert.ToBoolean(dr["EnviadoACONTPAQi"]);
            TransferenciaGlobal.IdDocumentoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQEntrada", false) ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQEntrada"]);
            TransferenciaGlobal.EnviadoACONTPAQiEntrada = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQiEntrada", false) && Convert.ToBoolean(dr["EnviadoACONTPAQiEntrada"]);
            TransferenciaGlobal.Serie = !Utilerias.ValidaColumna(dr, "Serie", false) ? "" : dr["Serie"].ToString();
            TransferenciaGlobal.SerieEntrada = !Utilerias.ValidaColumna(dr, "SerieEntrada", false) ? "" : dr["SerieEntrada"].ToString();
            // Folio and FolioEntrada are numeric here, unlike Serie, which is text. A non-numeric
            // value makes Convert.ToInt32 throw.
            TransferenciaGlobal.Folio = !Utilerias.ValidaColumna(dr, "Folio", false) ? 0 : Convert.ToInt32(dr["Folio"]);
            TransferenciaGlobal.FolioEntrada = !Utilerias.ValidaColumna(dr, "FolioEntrada", false) ? 0 : Convert.ToInt32(dr["FolioEntrada"]);

            // A missing column leaves 0 decimals.
            NumeroDecimales = !Utilerias.ValidaColumna(dr, "NumeroDecimales", false) ? 0 : Convert.ToInt32(dr["NumeroDecimales"]);
            NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa", false) ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
        }
    }
}
