/*
 * Holds one line of an order document and fills it either empty or from a DataRow returned by a
 * query. The parameterless constructor creates the nested warehouse, product, user and
 * cash-register objects and blanks three strings. The DataRow constructor does the same object
 * setup, then copies each column into a property or into a nested object's property. Every column
 * read is guarded by Utilerias.ValidaColumna; when that check returns false, the property gets a
 * fixed default (0, "", false or 1 January 1900) instead of the row value. The class implements
 * IMovimientoDocumentoComercial, so it can be passed wherever that interface is expected.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Flat set of order-line values plus nested EAlmacen, EProducto, EUsuario and ECaja objects.
    /// Nothing here computes totals, so SubTotal, Importe, the discount amounts and the tax amounts
    /// are whatever the caller or the row supplied, and no relation among them is enforced.
    /// </summary>
    public class EDetallePedido : Sincronizaciones.Interfaces.IMovimientoDocumentoComercial
    {
        public int IdDetallePedido { get; set; }
        public int IdPedido { get; set; }
        public EAlmacen Almacen { get; set; }
        public EProducto Producto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal Impuestos { get; set; }
        public decimal ImpuestosEspeciales { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Importe { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string Observaciones { get; set; }
        public bool ProductoInventariable { get; set; }
        public decimal IEPS { get; set; }
        public decimal CantidadInicial { get; set; }
        public decimal CantidadActual { get; set; }
        public decimal CantidadCambios { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteDescDetalle { get; set; }
        public decimal ImporteDescCliente { get; set; }
        public decimal ImporteDescPedido { get; set; }
        public decimal PrecioUnitarioConImpuestos { get; set; }
        public int IdPaquete { get; set; }
        public bool Enviando { get; set; }
        public decimal DescuentoDetalleAdminPAQ { get; set; }
        /// <summary>
        /// CantidadBase, FactorConversion, ClaveUnidad and ClaveUnidadBase are stored
        /// independently; the class never multiplies or divides by FactorConversion.
        /// </summary>
        public decimal CantidadBase { get; set; }
        public decimal FactorConversion { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveUnidadBase { get; set; }
        public ECaja Caja { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }
        public string SeriePedido { get; set; }
        public int FolioPedido { get; set; }
        public bool EsPedido { get; set; }
        public int IdDetalleDocumentoCONTPAQ { get; set; }
        /// <summary>
        /// Both decimal-place counts are only stored; nothing in this class rounds with them, and
        /// each is 0 when its column is absent.
        /// </summary>
        public int NumeroDecimales { get; set; }
        public int NumeroDecimalesEmpresa { get; set; }
        public decimal PorcDescuentoCliente { get; set; }
        public decimal CantidadFiscal { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public string PromocionesAplicadas { get; set; }
        public decimal NetoAdminPAQ { get; set; }
        public decimal ValorTipoCambioPrecio { get; set; }

        /// <summary>
        /// Creates the nested objects so callers can set, for example, Almacen.IdAlmacen or
        /// Producto.IdProducto without a null check. The three unit and promotion strings start
        /// empty, while Observaciones, Serie and SeriePedido stay null until assigned.
        /// </summary>
        public EDetallePedido()
        {
            Almacen = new EAlmacen();
            Producto = new EProducto();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Caja = new ECaja();
            ClaveUnidad = "";
            ClaveUnidadBase = "";
            PromocionesAplicadas = "";
        }

        /// <summary>
        /// Maps one query row onto the line. Each assignment follows one pattern: if
        /// Utilerias.ValidaColumna(dr, name) is false the default is used; otherwise the value goes
        /// through Convert. A column that passes the check but holds a value Convert cannot handle
        /// throws and aborts construction. Column names must match the query's aliases exactly,
        /// because a name that fails the check silently takes the default.
        /// </summary>
        public EDetallePedido(DataRow dr)
        {
            // The nested objects are created before any column is read because later assignments
            // write into their properties.
            Almacen = new EAlmacen();
            Producto = new EProducto();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Caja = new ECaja();
            IdDetallePedido = !Utilerias.ValidaColumna(dr, "IdDetallePedido") ? 0 : Convert.ToInt32(dr["IdDetallePedido"]);
            IdPedido = !Utilerias.ValidaColumna(dr, "IdPedido") ? 0 : Convert.ToInt32(dr["IdPedido"]);
            Cantidad = !Utilerias.ValidaColumna(dr, "Cantidad") ? 0 : Convert.ToDecimal(dr["Cantidad"]);
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento") ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
            Impuestos = !Utilerias.ValidaColumna(dr, "Impuestos") ? 0 : Convert.ToDecimal(dr["Impuestos"]);
            ImpuestosEspeciales = !Utilerias.ValidaColumna(dr, "ImpuestosEspeciales") ? 0 : Convert.ToDecimal(dr["ImpuestosEspeciales"]);
            // Reads the column named cNetoAdminPAQ, not NetoAdminPAQ, so the query must alias it
            // with that prefix.
            NetoAdminPAQ = !Utilerias.ValidaColumna(dr, "cNetoAdminPAQ") ? 0 : Convert.ToDecimal(dr["cNetoAdminPAQ"]);
            SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal") ? 0 : Convert.ToDecimal(dr["SubTotal"]);
            Importe = !Utilerias.ValidaColumna(dr, "Importe") ? 0 : Convert.ToDecimal(dr["Importe"]);
            // The value is turned into text and parsed back with Convert.ToDateTime(string), which
            // uses the current culture. A row value whose text form doesn't parse under that
            // culture throws.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 01, 01) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            // Convert.ToBoolean takes bool or numeric values, where any non-zero number such as 1
            // or -1 is true. A string such as "1" throws FormatException, so this column and the
            // other boolean columns must come back as a bit or number type.
            ProductoInventariable = !Utilerias.ValidaColumna(dr, "ProductoInventariable") ? false : Convert.ToBoolean(dr["ProductoInventariable"]);
            IEPS = !Utilerias.ValidaColumna(dr, "IEPS") ? 0 : Convert.ToDecimal(dr["IEPS"]);
            CantidadInicial = !Utilerias.ValidaColumna(dr, "CantidadInicial") ? 0 : Convert.ToDecimal(dr["CantidadInicial"]);
            CantidadActual = !Utilerias.ValidaColumna(dr, "CantidadActual") ? 0 : Convert.ToDecimal(dr["CantidadActual"]);
            CantidadCambios = !Utilerias.ValidaColumna(dr, "CantidadCambios") ? 0 : Convert.ToDecimal(dr["CantidadCambios"]);
            ImporteDescuento = !Utilerias.ValidaColumna(dr, "ImporteDescuento") ? 0 : Convert.ToDecimal(dr["ImporteDescuento"]);
            ImporteDescDetalle = !Utilerias.ValidaColumna(dr, "ImporteDescDetalle") ? 0 : Convert.ToDecimal(dr["ImporteDescDetalle"]);
            ImporteDescCliente = !Utilerias.ValidaColumna(dr, "ImporteDescCliente") ? 0 : Convert.ToDecimal(dr["ImporteDescCliente"]);
            ImporteDescPedido = !Utilerias.ValidaColumna(dr, "ImporteDescPedido") ? 0 : Convert.ToDecimal(dr["ImporteDescPedido"]);
            PrecioUnitarioConImpuestos = !Utilerias.ValidaColumna(dr, "PrecioUnitarioConImpuestos") ? 0 : Convert.ToDecimal(dr["PrecioUnitarioConImpuestos"]);
            IdPaquete = !Utilerias.ValidaColumna(dr, "IdPaquete") ? 0 : Convert.ToInt32(dr["IdPaquete"]);
            Enviando = !Utilerias.ValidaColumna(dr, "Enviando") ? false : Convert.ToBoolean(dr["Enviando"]);
            DescuentoDetalleAdminPAQ = !Utilerias.ValidaColumna(dr, "DescuentoDetalleAdminPAQ") ? 0 : Convert.ToDecimal(dr["DescuentoDetalleAdminPAQ"]);
            FolioPedido = !Utilerias.ValidaColumna(dr, "FolioPedido") ? 0 : Convert.ToInt32(dr["FolioPedido"]);
            SeriePedido = !Utilerias.ValidaColumna(dr, "SeriePedido") ? "" : dr["SeriePedido"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            EsPedido = !Utilerias.ValidaColumna(dr, "EsPedido") ? false : Convert.ToBoolean(dr["EsPedido"]);
            IdDetalleDocumentoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQ"]);

            // Warehouse data, including both tax percentages, goes into the nested Almacen object
            // rather than onto the line itself.
            Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            Almacen.PorcentajeImpuestos = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestos") ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestos"]);
            Almacen.PorcentajeImpuestosEsp = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestosEsp") ? 0 : Convert.ToDecimal(dr["PorcentajeImpuestosEsp"]);
            // Writes through Almacen.Empresa, so that nested object has to exist after new
            // EAlmacen(); otherwise this line throws NullReferenceException.
            Almacen.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();

            Producto.IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto.NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
            Producto.Producto = !Utilerias.ValidaColumna(dr, "Producto") ? "" : dr["Producto"].ToString();
            Producto.Unidad = !Utilerias.ValidaColumna(dr, "Unidad") ? "" : dr["Unidad"].ToString();
            Producto.NoIdentificacion = !Utilerias.ValidaColumna(dr, "NoIdentificacion") ? "" : dr["NoIdentificacion"].ToString();
            Producto.Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            Producto.ClaveProdServSAT = !Utilerias.ValidaColumna(dr, "ClaveProdServSAT") ? "" : dr["ClaveProdServSAT"].ToString();
            Producto.DescripcionClaveProdServSAT = !Utilerias.ValidaColumna(dr, "DescripcionClaveProdServSAT") ? "" : dr["DescripcionClaveProdServSAT"].ToString();
            Producto.ClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "ClaveUnidadSAT") ? "" : dr["ClaveUnidadSAT"].ToString();
            Producto.NombreClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "NombreClaveUnidadSAT") ? "" : dr["NombreClaveUnidadSAT"].ToString();
            Producto.CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto") ? "" : dr["CodigoProducto"].ToString();
            // Has the same requirement: the Categoria and TipoCategoriaProducto chain under
            // Producto must already exist after new EProducto().
            Producto.Categoria.TipoCategoriaProducto.IdTipoCategoriaProducto = !Utilerias.ValidaColumna(dr, "IdTipoCategoriaProducto") ? 0 : Convert.ToInt32(dr["IdTipoCategoriaProducto"]);
            // The integer from the row is cast straight to EControlExistencia with no range check,
            // so any integer is accepted. A missing column gives the member whose value is 1.
            Producto.ControlExistencia = (EControlExistencia)(!Utilerias.ValidaColumna(dr, "ControlExistencia") ? 1 : Convert.ToInt32(dr["ControlExistencia"]));

            // Only the id and name of each user are filled; the other members of both EUsuario
            // objects keep their constructor values.
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();
            CantidadBase = !Utilerias.ValidaColumna(dr, "CantidadBase") ? 0 : Convert.ToDecimal(dr["CantidadBase"]);
            ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : dr["ClaveUnidad"].ToString();
            ClaveUnidadBase = !Utilerias.ValidaColumna(dr, "ClaveUnidadBase") ? "" : dr["ClaveUnidadBase"].ToString();
            // Only the cash register's name comes from the row; Caja's other members keep their
            // constructor values.
            Caja.Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja") ? "" : dr["NombreCaja"].ToString();
            NumeroDecimales = !Utilerias.ValidaColumna(dr, "NumeroDecimales") ? 0 : Convert.ToInt32(dr["NumeroDecimales"]);
            NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa") ? 0 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
            // A missing column leaves FactorConversion at 0, so any division by it elsewhere has
            // to handle zero.
            FactorConversion = !Utilerias.ValidaColumna(dr, "FactorConversion") ? 0 : Convert.ToDecimal(dr["FactorConversion"]);
            PorcDescuentoCliente = !Utilerias.ValidaColumna(dr, "PorcDescuentoCliente") ? 0 : Convert.ToDecimal(dr["PorcDescuentoCliente"]);
            CantidadFiscal = !Utilerias.ValidaColumna(dr, "CantidadFiscal") ? 0 : Convert.ToDecimal(dr["CantidadFiscal"]);
            DesglosarImpuestos = !Utilerias.ValidaColumna(dr, "DesglosarImpuestos") ? false : Convert.ToBoolean(dr["DesglosarImpuestos"]);
            PromocionesAplicadas = !Utilerias.ValidaColumna(dr, "PromocionesAplicadas") ? "" : dr["PromocionesAplicadas"].ToString();
            ValorTipoCambioPrecio = !Utilerias.ValidaColumna(dr, "ValorTipoCambioPrecio") ? 0 : Convert.ToDecimal(dr["ValorTipoCambioPrecio"]);
        }
    }
}
