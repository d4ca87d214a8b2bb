/*
 * Holds a product record together with a discount object and a list of stock entries, and builds
 * it either empty or from a DataRow. Both constructors create every nested object and an empty
 * Existencia list, so members can be written at once; nothing in this class adds stock entries.
 * The DataRow constructor reads each column only when Utilerias.ValidaColumna accepts it and falls
 * back to 0, an empty string, false, 1900-01-01 or Unidades. Here PorcentajeImpuestos and
 * PorcentajeImpuestosEsp are plain decimals, so they read as 0 rather than null.
 */
using System;
using System.Collections.Generic;
using System.Data;

#pragma warning disable 1591

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Unlike EProducto it carries no Serializable attribute, so runtime serializers that require
    /// the attribute reject instances of it.
    /// </summary>
    public class EProductoE
    {
        public int IdProducto { get; set; }
        public ECategoria Categoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public decimal PrecioUnitario { get; set; }
        /// <summary>
        /// Neither constructor fills it, so it holds only what EDescuentoProducto's own constructor
        /// sets.
        /// </summary>
        public EDescuentoProducto DescuentoProducto { get; set; }
        public decimal PrecioCosto { get; set; }
        /// <summary>
        /// Never assigned by either constructor, so this and PorcentajeImpuestosEsp stay 0.
        /// </summary>
        public decimal PorcentajeImpuestos { get; set; }
        public decimal PorcentajeImpuestosEsp { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public string Unidad { get; set; }
        public string NoIdentificacion { get; set; }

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
        
        public decimal IEPS { get; set; }
        public EEstatusProducto EstatusProducto { get; set; }

        public bool Presentaciones { get; set; }
        public string ClaveProdServSAT { get; set; }
        public string DescripcionClaveProdServSAT { get; set; }
        public string ClaveUnidadSAT { get; set; }

        public string NombreClaveUnidadSAT { get; set; }


        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }

        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public decimal MargenUtilidad { get; set; }

        public decimal PorcDescPromocion { get; set; }

        public int IdProductoCONTPAQi { get; set; }

        public EVendedor Vendedor { get; set; }

        public int IdVendedorProducto { get; set; }

        public EControlExistencia ControlExistencia { get; set; }

        public int IdEmpresa { get; set; }

        public decimal CantidadFiscal { get; set; }

        public bool DesglosarImpuestos { get; set; }

        public bool UsaUnidades { get; set; }

        public string ClaveUnidadVenta { get; set; }

        public string ClaveUnidadCompra { get; set; }

        /// <summary>
        /// Starts as an empty list in both constructors and is not populated by this class, so an
        /// empty list, not null, means no stock entries have been loaded.
        /// </summary>
        public List<EExistenciasProducto> Existencia { get; set; }
        
        /// <summary>
        /// Unlike EProducto's parameterless constructor, this one does not preset strings, so every
        /// string property starts as null and every date as DateTime.MinValue.
        /// </summary>
        public EProductoE()
        {
            Categoria = new ECategoria();
            DescuentoProducto = new EDescuentoProducto();
            EstatusProducto = new EEstatusProducto();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Vendedor = new EVendedor();
            Existencia = new List<EExistenciasProducto>();
        }

        /// <summary>
        /// Strings whose columns are never read here, namely NoIdentificacion,
        /// DescripcionClaveProdServSAT and NombreClaveUnidadSAT, stay null.
        /// UsuarioCambio.IdUsuario, MargenUtilidad, PorcDescPromocion, IdProductoCONTPAQi and
        /// Presentaciones keep their type defaults.
        /// </summary>
        public EProductoE(DataRow dr)
        {
            Categoria = new ECategoria();
            DescuentoProducto = new EDescuentoProducto();
            EstatusProducto = new EEstatusProducto();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Vendedor = new EVendedor();
            Existencia = new List<EExistenciasProducto>();

            // Each assignment reads its own column independently of the others, so the order of
            // these lines carries no meaning, but a failed conversion on any one of them aborts
            // the whole constructor.
            IdVendedorProducto = !Utilerias.ValidaColumna(dr, "IdVendedorProducto") ? 0 : Convert.ToInt32(dr["IdVendedorProducto"]);
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Categoria.IdCategoria = !Utilerias.ValidaColumna(dr, "IdCategoria") ? 0 : Convert.ToInt32(dr["IdCategoria"]);
            Categoria.Categoria = !Utilerias.ValidaColumna(dr, "Categoria") ? "" : dr["Categoria"].ToString();
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
            Producto = !Utilerias.ValidaColumna(dr, "Producto") ? "" : dr["Producto"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PrecioCosto = !Utilerias.ValidaColumna(dr, "PrecioCosto") ? 0 : Convert.ToDecimal(dr["PrecioCosto"]);
            PorcentajeDescuento = !Utilerias.ValidaColumna(dr, "PorcentajeDescuento") ? 0 : Convert.ToDecimal(dr["PorcentajeDescuento"]);
            Unidad = !Utilerias.ValidaColumna(dr, "Unidad") ? "" : dr["Unidad"].ToString();
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            // For example, a row without FechaHoraAlta yields 1900-01-01 00:00, while an object
            // from the parameterless constructor holds DateTime.MinValue.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            Precio2 = !Utilerias.ValidaColumna(dr, "Precio2") ? 0 : Convert.ToDecimal(dr["Precio2"]);
            Precio3 = !Utilerias.ValidaColumna(dr, "Precio3") ? 0 : Convert.ToDecimal(dr["Precio3"]);
            Precio4 = !Utilerias.ValidaColumna(dr, "Precio4") ? 0 : Convert.ToDecimal(dr["Precio4"]);
            Precio5 = !Utilerias.ValidaColumna(dr, "Precio5") ? 0 : Convert.ToDecimal(dr["Precio5"]);
            Precio6 = !Utilerias.ValidaColumna(dr, "Precio6") ? 0 : Convert.ToDecimal(dr["Precio6"]);
            Precio7 = !Utilerias.ValidaColumna(dr, "Precio7") ? 0 : Convert.ToDecimal(dr["Precio7"]);
            Precio8 = !Utilerias.ValidaColumna(dr, "Precio8") ? 0 : Convert.ToDecimal(dr["Precio8"]);
            Precio9 = !Utilerias.ValidaColumna(dr, "Precio9") ? 0 : Convert.ToDecimal(dr["Precio9"]);
            Precio10 = !Utilerias.ValidaColumna(dr, "Precio10") ? 0 : Convert.ToDecimal(dr["Precio10"]);
            IEPS = !Utilerias.ValidaColumna(dr, "IEPS") ? 0 : Convert.ToDecimal(dr["IEPS"]);
            CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto") ? "" : dr["CodigoProducto"].ToString();
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            EstatusProducto.IdEstatusProducto = !Utilerias.ValidaColumna(dr, "IdEstatusProducto") ? 0 : Convert.ToInt32(dr["IdEstatusProducto"]);
            EstatusProducto.EstatusProducto = !Utilerias.ValidaColumna(dr, "EstatusProducto") ? "" : dr["EstatusProducto"].ToString();
            Vendedor.IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            // A missing column defaults to Unidades. A present value is cast without validation,
            // so an out-of-range integer is kept as-is.
            ControlExistencia = !Utilerias.ValidaColumna(dr, "ControlExistencia") ? EControlExistencia.Unidades : (EControlExistencia)Convert.ToInt32(dr["ControlExistencia"]);
            CantidadFiscal = !Utilerias.ValidaColumna(dr, "CantidadFiscal") ? 0 : Convert.ToDecimal(dr["CantidadFiscal"]);
            // Because ?? binds tighter than ?:, the fallback parses as ((bool?)null ?? false), so
            // a missing column gives false and a present one goes through Convert.ToBoolean. The
            // same holds for UsaUnidades.
            DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos") ? Convert.ToBoolean(dr["DesglosarImpuestos"]) : (bool?)null ?? false;
            UsaUnidades = Utilerias.ValidaColumna(dr, "UsaUnidades") ? Convert.ToBoolean(dr["UsaUnidades"]) : (bool?)null ?? false;
            ClaveUnidadVenta = !Utilerias.ValidaColumna(dr, "ClaveUnidadVenta") ? "" : dr["ClaveUnidadVenta"].ToString();
            ClaveUnidadCompra = !Utilerias.ValidaColumna(dr, "ClaveUnidadCompra") ? "" : dr["ClaveUnidadCompra"].ToString();
            // Only the two SAT keys are read, not their descriptive names, so
            // DescripcionClaveProdServSAT and NombreClaveUnidadSAT remain unset after this
            // constructor.
            ClaveProdServSAT = !Utilerias.ValidaColumna(dr, "ClaveProdServSAT") ? "" : dr["ClaveProdServSAT"].ToString();
            ClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "ClaveUnidadSAT") ? "" : dr["ClaveUnidadSAT"].ToString();
        }
    }
}
