/*
 * Holds a product in a flat shape, with primitive values instead of navigation objects, and
 * converts an EProductoE into that shape. The explicit operator copies each field, flattens the
 * status and category objects into ids and text, and turns the stock-control setting into an int.
 * The two-argument constructor sets the id and code and resets most other values; the empty one
 * leaves everything at type defaults, with strings null.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    public class clProductoComercial
    {
        public int CIDProducto { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public string UnidadMedida { get; set; }
        public decimal Precio1 { get; set; }
        public decimal Precio2 { get; set; }
        public decimal Precio3 { get; set; }
        public decimal Precio4 { get; set; }
        public decimal Precio5 { get; set; }
        public decimal Precio6 { get; set; }
        public decimal Precio7 { get; set; }
        public decimal Precio8 { get; set; }
        public decimal Precio9 { get; set; }
        public decimal Precio10 { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public decimal IEPS { get; set; }
        public string CodigoProducto { get; set; }
        public int IdEstatusProducto { get; set; }
        public string EstatusProducto { get; set; }
        public decimal PrecioCosto { get; set; }
        public decimal MargenUtilidad { get; set; }
        public int IdCategoria { get; set; }
        public int IdEmpresa { get; set; }
        public decimal CantidadFiscal { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public bool UsaUnidades { get; set; }
        public string ClaveUnidadVenta { get; set; }
        public string ClaveUnidadCompra { get; set; }
        /// <summary>
        /// ControlExistencia is a plain int here, not an enum, so the conversion operator stores
        /// the source value's number.
        /// </summary>
        public int ControlExistencia { get; set; }
        public string ClaveProdServSAT { get; set; }
        public string ClaveUnidadSAT { get; set; }

        /// <summary>
        /// Constructor vacío
        /// </summary>
        public clProductoComercial()
        {
        }

        /// <summary>
        /// Constructor en donde asignas los parámetros de forma primitiva ya que los datos vienen del CONTPAQi
        /// </summary>
        public clProductoComercial(int pCIDProducto, string pCodigo)
        {
            // IdEmpresa, CantidadFiscal, DesglosarImpuestos, ControlExistencia, ClaveProdServSAT
            // and ClaveUnidadSAT are not assigned here, so the two SAT keys stay null while the
            // other strings become empty.
            CIDProducto = pCIDProducto;
            Codigo = pCodigo;
            Descripcion = "";
            UnidadMedida = "";
            Precio1 = 0;
            Precio2 = 0;
            Precio3 = 0;
            Precio4 = 0;
            Precio5 = 0;
            Precio6 = 0;
            Precio7 = 0;
            Precio8 = 0;
            Precio9 = 0;
            Precio10 = 0;
            PorcentajeDescuento = 0;
            IEPS = 0;
            CodigoProducto = "";
            IdEstatusProducto = 0;
            EstatusProducto = "";
            PrecioCosto = 0;
            MargenUtilidad = 0;
            IdCategoria = 0;
            UsaUnidades = false;
            ClaveUnidadVenta = "";
            ClaveUnidadCompra = "";
            
        }

        /// <summary>
        /// Used as (clProductoComercial)source. The source must not be null because its members are
        /// read directly, and only EstatusProducto and Categoria are null-checked: a null
        /// EstatusProducto gives IdEstatusProducto 0 and EstatusProducto empty, and a null
        /// Categoria gives IdCategoria 0.
        /// </summary>
        public static explicit operator clProductoComercial(EProductoE EProductoE)
        {
            // Codigo takes NumeroProducto while CodigoProducto is copied separately, and Precio1
            // takes PrecioUnitario. For example, a source with NumeroProducto "A-1" and
            // PrecioUnitario 10.50 gives Codigo "A-1" and Precio1 10.50.
            return new clProductoComercial
            {
                CIDProducto = EProductoE.IdProducto,
                Codigo = EProductoE.NumeroProducto,
                Descripcion = EProductoE.Descripcion,
                UnidadMedida = EProductoE.Unidad,
                Precio1 = EProductoE.PrecioUnitario,
                Precio2 = EProductoE.Precio2,
                Precio3 = EProductoE.Precio3,
                Precio4 = EProductoE.Precio4,
                Precio5 = EProductoE.Precio5,
                Precio6 = EProductoE.Precio6,
                Precio7 = EProductoE.Precio7,
                Precio8 = EProductoE.Precio8,
                Precio9 = EProductoE.Precio9,
                Precio10 = EProductoE.Precio10,
                PorcentajeDescuento = EProductoE.PorcentajeDescuento,
                IEPS = EProductoE.IEPS,
                CodigoProducto = EProductoE.CodigoProducto,
                IdEstatusProducto = EProductoE.EstatusProducto?.IdEstatusProducto ?? 0,
                EstatusProducto = EProductoE.EstatusProducto?.EstatusProducto ?? "",
                PrecioCosto = EProductoE.PrecioCosto,
                MargenUtilidad = EProductoE.MargenUtilidad,
                IdCategoria = EProductoE.Categoria?.IdCategoria ?? 0,
                IdEmpresa = EProductoE.IdEmpresa,
                DesglosarImpuestos = EProductoE.DesglosarImpuestos,
                CantidadFiscal = EProductoE.CantidadFiscal,
                UsaUnidades = EProductoE.UsaUnidades,
                ClaveUnidadVenta = EProductoE.ClaveUnidadVenta,
                ClaveUnidadCompra = EProductoE.ClaveUnidadCompra,
                ControlExistencia = Convert.ToInt32(EProductoE.ControlExistencia),
                ClaveProdServSAT = EProductoE.ClaveProdServSAT,
                ClaveUnidadSAT = EProductoE.ClaveUnidadSAT
            };
        }
    }
}
