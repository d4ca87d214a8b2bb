/*
 * Declares four serializable product shapes with no behavior of their own: a full catalog record,
 * a wrapper variant, a record whose members mirror commercial-system column names, and a slim
 * record carrying a company name. EProductoCatalogo pairs each foreign id with a virtual
 * navigation object, such as IdCategoria with Categoria, and the two are plain properties that
 * nothing here keeps in sync. EProductoCatalogoWrapper repeats most catalog members, drops the tax
 * percentages, audit and promotion fields, and adds ten net prices. None of the classes declares a
 * constructor, so strings start null and numbers zero.
 */
using System;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Propiedades de Productos        
    /// </summary>
    [Serializable]
    public class EProductoCatalogo
    {
        //--------------------------------
        // PROPIEDADES PÚBLICAS
        public int IdProducto { get; set; }
        /// <summary>
        /// Setting IdCategoria does not load or replace Categoria, and the reverse holds too;
        /// callers must set both when both are read.
        /// </summary>
        public int IdCategoria { get; set; }
        public virtual ECategoria Categoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioCosto { get; set; }
        /// <summary>
        /// Both tax percentages are nullable, so null stays distinct from a 0 rate; the other
        /// decimals here default to 0.
        /// </summary>
        public decimal? PorcentajeImpuestos { get; set; }
        public decimal? PorcentajeImpuestosEsp { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public string Unidad { get; set; }
        public string NoIdentificacion { get; set; }
        public string CodigoProducto { get; set; }
        /// <summary>
        /// PrecioUnitario and Precio2 to Precio10 make up the ten price levels, the first one named
        /// PrecioUnitario rather than Precio1.
        /// </summary>
        public decimal Precio2 { get; set; }
        public decimal Precio3 { get; set; }
        public decimal Precio4 { get; set; }
        public decimal Precio5 { get; set; }
        public decimal Precio6 { get; set; }
        public decimal Precio7 { get; set; }
        public decimal Precio8 { get; set; }
        public decimal Precio9 { get; set; }
        public decimal Precio10 { get; set; }
        public decimal IEPS { get; set; }
        public int IdEstatusProducto { get; set; }
        public virtual EEstatusProducto EstatusProducto { get; set; }
        public bool Presentaciones { get; set; }
        public string ClaveProdServSAT { get; set; }
        public string DescripcionClaveProdServSAT { get; set; }
        public string ClaveUnidadSAT { get; set; }
        public string NombreClaveUnidadSAT { get; set; }
        /// <summary>
        /// Audit fields for creation and last change, each an id plus a virtual EUsuario; the
        /// DateTime fields hold DateTime.MinValue when never set.
        /// </summary>
        public int IdUsuarioAlta { get; set; }
        public virtual EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public virtual EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public decimal MargenUtilidad { get; set; }
        public decimal PorcDescPromocion { get; set; }
        public int IdProductoCONTPAQi { get; set; }
        /// <summary>
        /// No default is set here, so ControlExistencia starts as the enum's zero value.
        /// </summary>
        public EControlExistencia ControlExistencia { get; set; }
        public int IdEmpresa { get; set; }
        public virtual EEmpresa Empresa { get; set; }
        public decimal CantidadFiscal { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public bool UsaUnidades { get; set; }
        public string ClaveUnidadVenta { get; set; }
        public string ClaveUnidadCompra { get; set; }
        public string ClaveObjetoImp { get; set; }
        public int Orden { get; set; }
        public EInconsistenciasProductos InconsistenciasProductos { get; set; }
    }

    /// <summary>
    /// Unlike EProductoCatalogo, this type has no PorcentajeImpuestos, PorcentajeImpuestosEsp,
    /// NoIdentificacion, IEPS, PorcDescPromocion or audit members, so copying between the two must
    /// skip or supply those.
    /// </summary>
    [Serializable]
    public class EProductoCatalogoWrapper
    {
        //--------------------------------
        // PROPIEDADES PÚBLICAS
        public int IdProducto { get; set; }
        public int IdCategoria { get; set; }
        public virtual ECategoria Categoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioCosto { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public string Unidad { get; set; }
        public string CodigoProducto { get; set; }
        public decimal Precio2 { get; set; }
        public decimal Precio3 { get; set; }
        public decimal Precio4 { get; set; }
        public decimal Precio5 { get; set; }
        public decimal Precio6 { get; set; }
        public decimal Precio7 { get; set; }
        public decimal Precio8 { get; set; }
        public decimal Precio9 { get; set; }
        public decimal Precio10 { get; set; }
        public int IdEstatusProducto { get; set; }
        public virtual EEstatusProducto EstatusProducto { get; set; }
        public bool Presentaciones { get; set; }
        public string ClaveProdServSAT { get; set; }
        public string DescripcionClaveProdServSAT { get; set; }
        public string ClaveUnidadSAT { get; set; }
        public string NombreClaveUnidadSAT { get; set; }
        public decimal MargenUtilidad { get; set; }
        public int IdProductoCONTPAQi { get; set; }
        public EControlExistencia ControlExistencia { get; set; }
        public int IdEmpresa { get; set; }
        public virtual EEmpresa Empresa { get; set; }
        public decimal CantidadFiscal { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public bool UsaUnidades { get; set; }
        public string ClaveUnidadVenta { get; set; }
        public string ClaveUnidadCompra { get; set; }
        public string ClaveObjetoImp { get; set; }
        public int Orden { get; set; }
        public EInconsistenciasProductos InconsistenciasProductos { get; set; }
        /// <summary>
        /// Ten net prices parallel PrecioUnitario and Precio2 to Precio10 by position; nothing in
        /// this class derives them, so whoever fills the wrapper must set each one, or it stays 0.
        /// </summary>
        public decimal PrecioNeto1 { get; set; }
        public decimal PrecioNeto2 { get; set; }
        public decimal PrecioNeto3 { get; set; }
        public decimal PrecioNeto4 { get; set; }
        public decimal PrecioNeto5 { get; set; }
        public decimal PrecioNeto6 { get; set; }
        public decimal PrecioNeto7 { get; set; }
        public decimal PrecioNeto8 { get; set; }
        public decimal PrecioNeto9 { get; set; }
        public decimal PrecioNeto10 { get; set; }
    }

    /// <summary>
    /// Members mix lower-case names with upper-case names starting with C, and use double and int
    /// where EProductoCatalogo uses decimal and bool, so values need conversion when moved between
    /// the two.
    /// </summary>
    [Serializable]
    public class EProductoCatalogoComercial
    {
        //--------------------------------
        // PROPIEDADES PÚBLICAS
        public int idproducto { get; set; }
        public int CTIPOPRODUCTO { get; set; }
        public int CSTATUSPRODUCTO { get; set; }
        public string codigoproducto { get; set; }
        public string CCODALTERN { get; set; }
        /// <summary>
        /// CESEXENTO, CDESGLOSAIEPS, CESCUOTAI2 and CESCUOTAI3 are typed int, not bool, so code
        /// comparing them must test numeric values.
        /// </summary>
        public int CESEXENTO { get; set; }
        public double porcentajeimpuestos { get; set; }
        public double porcentajeimpuestosespeciales { get; set; }
        public double CIMPUESTO3 { get; set; }
        public double CRETENCION1 { get; set; }
        public double CRETENCION2 { get; set; }
        /// <summary>
        /// preciounitario and preciounitario2 to preciounitario10 are double, so converting them to
        /// decimal prices can carry binary rounding; for example, 0.1 is not exact as a double.
        /// </summary>
        public double preciounitario { get; set; }
        public double preciounitario2 { get; set; }
        public double preciounitario3 { get; set; }
        public double preciounitario4 { get; set; }
        public double preciounitario5 { get; set; }
        public double preciounitario6 { get; set; }
        public double preciounitario7 { get; set; }
        public double preciounitario8 { get; set; }
        public double preciounitario9 { get; set; }
        public double preciounitario10 { get; set; }
        public string categoriaproducto { get; set; }
        public string descripcion { get; set; }
        public double porcentajedescuento { get; set; }
        public double preciocosto { get; set; }
        public double CMARGENUTILIDAD { get; set; }
        public double CPORCENTAJEDESCUENTO { get; set; }
        public string CCLAVESAT { get; set; }
        public int CDESGLOSAIEPS { get; set; }
        public double CCANTIDADFISCAL { get; set; }
        /// <summary>
        /// Units appear twice: as ids (CIDUNIDADBASE, CIDUNIXML, CIDUNIDADVENTA, CIDUNIDADCOMPRA)
        /// and as the abbreviation and key text fields further down, which are separate values with
        /// no link enforced.
        /// </summary>
        public int CIDUNIDADBASE { get; set; }
        public int CIDUNIXML { get; set; }
        public int CIDUNIDADVENTA { get; set; }
        public int CIDUNIDADCOMPRA { get; set; }
        public int ccontrolexistencia { get; set; }
        public int CESCUOTAI2 { get; set; }
        public int CESCUOTAI3 { get; set; }
        public string unidad { get; set; }
        public string unidadXML { get; set; }
        public string DescripcionSATUnidadBase { get; set; }
        public string diferenciacaracteristicas { get; set; }
        public string diferenciacapas { get; set; }
        public int Orden { get; set; }
        /// <summary>
        /// MelriVik, Estado and EstatusPOS are text fields describing the product's state on the POS
        /// side.
        /// </summary>
        public string MelriVik { get; set; }
        public string Estado { get; set; }
        public string EstatusPOS { get; set; }
        public int IdEmpresa { get; set; }
        public string CABREVIATURAUnidadBase { get; set; }
        public string CCLAVEINTUnidadBase { get; set; }
        public string CCLAVEINTUnidadXML { get; set; }
        public string CABREVIATURAUnidadXML { get; set; }
        public string CABREVIATURAUnidadCompra { get; set; }
        public string CABREVIATURAUnidadVenta { get; set; }
    }

    /// <summary>
    /// A slim product record that carries NombreEmpresa as text alongside IdEmpresa instead of an
    /// EEmpresa object.
    /// </summary>
    [Serializable]
    public class EProductoCombo
    {
        public int IdProducto { get; set; }
        public string NumeroProducto { get; set; }
        public string CodigoProducto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public int IdEstatusProducto { get; set; }
        public bool UsaUnidades { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
    }
}
