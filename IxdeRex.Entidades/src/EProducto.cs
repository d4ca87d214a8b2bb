/*
 * Holds one product record with its category, status, users, salesperson, prices and SAT tax keys,
 * and builds it either empty or from a DataRow. The parameterless constructor gives every string
 * property an empty value and every nested object a new instance, so callers can write members
 * such as Categoria.IdCategoria without null checks. The DataRow constructor reads each column
 * only when Utilerias.ValidaColumna accepts it and otherwise uses a fixed default, and its flag
 * chooses between two column sets. PorcentajeImpuestos and PorcentajeImpuestosEsp are nullable and
 * neither constructor assigns them, so they start as null.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
#pragma warning disable 1591

    /// <summary>
    /// The Serializable attribute lets runtime serializers that honour it copy the whole object
    /// graph, which also requires ECategoria, EUsuario, EVendedor and the other referenced types to
    /// carry the attribute.
    /// </summary>
    [Serializable()]
    public class EProducto
    {
        /// <summary>
        /// Stays 0 when the product is built empty or from a row that lacks the IdProducto column.
        /// </summary>
        public int IdProducto { get; set; }
        /// <summary>
        /// Created by both constructors, so it is not null right after construction; the row
        /// constructor always fills its id and name, and outside the salesperson path also its
        /// description and type.
        /// </summary>
        public ECategoria Categoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Descripcion { get; set; }
        public decimal PrecioCosto { get; set; }
        /// <summary>
        /// Neither constructor sets this or PorcentajeImpuestosEsp, so both stay null until a
        /// caller assigns them, and readers must handle HasValue being false.
        /// </summary>
        public decimal? PorcentajeImpuestos { get; set; }
        public decimal? PorcentajeImpuestosEsp { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public string Unidad { get; set; }
        public string NoIdentificacion { get; set; }
        public string CodigoProducto { get; set; }
        /// <summary>
        /// PrecioUnitario and Precio2 through Precio10 are ten price fields, each read from the
        /// column of the same name and 0 when that column is absent.
        /// </summary>
        public decimal PrecioUnitario { get; set; }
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
        /// <summary>
        /// Only IdUsuario of the creating user is filled from a row; the other members keep what
        /// EUsuario's own constructor gives them.
        /// </summary>
        public EUsuario UsuarioAlta { get; set; }
        /// <summary>
        /// The row constructor uses 1900-01-01 for a missing FechaHoraAlta column, while the
        /// parameterless constructor leaves DateTime.MinValue, so code testing for an unset date
        /// has to allow for both values.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }

        /// <summary>
        /// Read only when ParaVendedor is false; on the salesperson path UsuarioCambio.IdUsuario
        /// stays 0.
        /// </summary>
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public decimal MargenUtilidad { get; set; }
        public decimal PorcDescPromocion { get; set; }
        /// <summary>
        /// Filled only on the non-salesperson path and 0 otherwise.
        /// </summary>
        public int IdProductoCONTPAQi { get; set; }
        /// <summary>
        /// Vendedor.IdVendedor and IdVendedorProducto are read only on the salesperson path and
        /// stay 0 on the other.
        /// </summary>
        public EVendedor Vendedor { get; set; }
        public int IdVendedorProducto { get; set; }
        /// <summary>
        /// The parameterless constructor leaves this at the enum's zero value, whereas the row
        /// constructor uses Unidades when the column is missing.
        /// </summary>
        public EControlExistencia ControlExistencia { get; set; }
        public int IdEmpresa { get; set; }
        public decimal CantidadFiscal { get; set; }
        public bool DesglosarImpuestos { get; set; }
        public bool UsaUnidades { get; set; }
        public string ClaveUnidadVenta { get; set; }
        public string ClaveUnidadCompra { get; set; }
        public string ClaveObjetoImp { get; set; }

        /// <summary>
        /// Every string property starts as an empty string and every nested object as a new
        /// instance; numbers, flags and dates keep their type defaults.
        /// </summary>
        public EProducto()
        {
            Categoria = new ECategoria();
            EstatusProducto = new EEstatusProducto();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Vendedor = new EVendedor();
            NumeroProducto = "";
            Producto = "";
            Descripcion = "";
            Unidad = "";
            NoIdentificacion = "";
            CodigoProducto = "";
            ClaveObjetoImp = "";
            ClaveProdServSAT = "";
            ClaveUnidadCompra = "";
            ClaveUnidadSAT = "";
            ClaveUnidadVenta = "";
            DescripcionClaveProdServSAT = "";
            NombreClaveUnidadSAT = "";
        }

        /// <summary>
        /// Builds a product from a query row. A column absent from the row becomes 0, an empty
        /// string, false, 1900-01-01 or Unidades, so one constructor serves queries that select
        /// different column sets. ParaVendedor picks the salesperson column set: it reads
        /// IdVendedorProducto and IdVendedor but skips the SAT keys, the change user, margin,
        /// promotion and Presentaciones, which keep their type defaults.
        /// </summary>
        public EProducto(DataRow dr, bool ParaVendedor)
        {
            // Nested objects are created first because both branches write straight into their
            // members. Unlike the parameterless constructor, strings are not preset here, so any
            // string a branch does not read stays null.
            Categoria = new ECategoria();
            EstatusProducto = new EEstatusProducto();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Vendedor = new EVendedor();
            // This branch never reads NoIdentificacion, ClaveProdServSAT,
            // DescripcionClaveProdServSAT, ClaveUnidadSAT or NombreClaveUnidadSAT, so these stay
            // null rather than empty, and callers cannot assume non-null text on this path.
            if (ParaVendedor)
            {
                // Each line follows one pattern: when ValidaColumna rejects the column the fixed
                // default is used; otherwise the value goes through Convert, which throws if the
                // stored value cannot be converted and so aborts the whole constructor.
                IdVendedorProducto = !Utilerias.ValidaColumna(dr, "IdVendedorProducto") ? 0 : Convert.ToInt32(dr["IdVendedorProducto"]);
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
                // A missing column defaults to Unidades. A present value is cast straight to the
                // enum with no range check, so an integer outside the defined members still
                // becomes an EControlExistencia value.
                ControlExistencia = !Utilerias.ValidaColumna(dr, "ControlExistencia") ? EControlExistencia.Unidades : (EControlExistencia)Convert.ToInt32(dr["ControlExistencia"]);
                // Because ?? binds tighter than ?:, the fallback parses as ((bool?)null ?? false).
                // A missing column therefore yields false, and a present one goes through
                // Convert.ToBoolean; for example, a stored 1 gives true.
                DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos") ? Convert.ToBoolean(dr["DesglosarImpuestos"]) : (bool?)null ?? false;
                CantidadFiscal = !Utilerias.ValidaColumna(dr, "CantidadFiscal") ? 0 : Convert.ToDecimal(dr["CantidadFiscal"]);
                IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
                UsaUnidades = Utilerias.ValidaColumna(dr, "UsaUnidades") ? Convert.ToBoolean(dr["UsaUnidades"]) : (bool?)null ?? false;
                ClaveUnidadVenta = !Utilerias.ValidaColumna(dr, "ClaveUnidadVenta") ? "" : dr["ClaveUnidadVenta"].ToString();
                ClaveUnidadCompra = !Utilerias.ValidaColumna(dr, "ClaveUnidadCompra") ? "" : dr["ClaveUnidadCompra"].ToString();
                // Two tests chain here. A missing column gives an empty string, and a present
                // column holding DBNull also gives an empty string before ToString is reached.
                ClaveObjetoImp = !Utilerias.ValidaColumna(dr, "ClaveObjetoImp") ? "" : dr["ClaveObjetoImp"] == DBNull.Value ? "" : dr["ClaveObjetoImp"].ToString();
            }
            else
            {
                // This path leaves IdVendedorProducto and Vendedor.IdVendedor at 0. It reads the
                // columns the salesperson path skips: NoIdentificacion, the SAT keys and names,
                // the change user, margin, promotion discount, Presentaciones and
                // IdProductoCONTPAQi.
                IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]);
                Categoria.IdCategoria = !Utilerias.ValidaColumna(dr, "IdCategoria") ? 0 : Convert.ToInt32(dr["IdCategoria"]);
                Categoria.Categoria = !Utilerias.ValidaColumna(dr, "Categoria") ? "" : dr["Categoria"].ToString();
                // The category description comes from DescripcionCategoria because the Descripcion
                // column of the same row holds the product description, which is read a few lines
                // below.
                Categoria.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionCategoria") ? "" : dr["DescripcionCategoria"].ToString();
                Categoria.IdTipoCategoriaProducto = !Utilerias.ValidaColumna(dr, "IdTipoCategoriaProducto") ? 0 : Convert.ToInt32(dr["IdTipoCategoriaProducto"]);
                // The same IdTipoCategoriaProducto column fills both the flat id on Categoria and
                // the id on its nested TipoCategoriaProducto, so the two values agree after
                // construction.
                Categoria.TipoCategoriaProducto.IdTipoCategoriaProducto = !Utilerias.ValidaColumna(dr, "IdTipoCategoriaProducto") ? 0 : Convert.ToInt32(dr["IdTipoCategoriaProducto"]);
                Categoria.TipoCategoriaProducto.TipoCategoriaProducto = !Utilerias.ValidaColumna(dr, "TipoCategoriaProducto") ? "" : dr["TipoCategoriaProducto"].ToString();
                NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
                Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
                Producto = !Utilerias.ValidaColumna(dr, "Producto") ? "" : dr["Producto"].ToString();
                PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
                PrecioCosto = !Utilerias.ValidaColumna(dr, "PrecioCosto") ? 0 : Convert.ToDecimal(dr["PrecioCosto"]);
                PorcentajeDescuento = !Utilerias.ValidaColumna(dr, "PorcentajeDescuento") ? 0 : Convert.ToDecimal(dr["PorcentajeDescuento"]);
                Unidad = !Utilerias.ValidaColumna(dr, "Unidad") ? "" : dr["Unidad"].ToString();
                NoIdentificacion = !Utilerias.ValidaColumna(dr, "NoIdentificacion") ? "" : dr["NoIdentificacion"].ToString();
                CodigoProducto = !Utilerias.ValidaColumna(dr, "CodigoProducto") ? "" : dr["CodigoProducto"].ToString();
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
                EstatusProducto.IdEstatusProducto = !Utilerias.ValidaColumna(dr, "IdEstatusProducto") ? 0 : Convert.ToInt32(dr["IdEstatusProducto"]);
                EstatusProducto.EstatusProducto = !Utilerias.ValidaColumna(dr, "EstatusProducto") ? "" : dr["EstatusProducto"].ToString();
                // Same parse as DesglosarImpuestos: a missing Presentaciones column gives false,
                // and a present one is converted with Convert.ToBoolean.
                Presentaciones = Utilerias.ValidaColumna(dr, "Presentaciones") ? Convert.ToBoolean(dr["Presentaciones"]) : (bool?)null ?? false;
                ClaveProdServSAT = !Utilerias.ValidaColumna(dr, "ClaveProdServSAT") ? "" : dr["ClaveProdServSAT"].ToString();
                DescripcionClaveProdServSAT = !Utilerias.ValidaColumna(dr, "DescripcionClaveProdServSAT") ? "" : dr["DescripcionClaveProdServSAT"].ToString();
                ClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "ClaveUnidadSAT") ? "" : dr["ClaveUnidadSAT"].ToString();
                NombreClaveUnidadSAT = !Utilerias.ValidaColumna(dr, "NombreClaveUnidadSAT") ? "" : dr["NombreClaveUnidadSAT"].ToString();
                UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
                FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
                // Like its neighbours, a row without IdUsuarioCambio defaults to 0. A DBNull
                // value also maps to 0.
                UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
                FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
                MargenUtilidad = !Utilerias.ValidaColumna(dr, "MargenUtilidad") ? 0 : Convert.ToDecimal(dr["MargenUtilidad"]);
                PorcDescPromocion = !Utilerias.ValidaColumna(dr, "PorcDescPromocion") ? 0 : Convert.ToDecimal(dr["PorcDescPromocion"]);
                IdProductoCONTPAQi = !Utilerias.ValidaColumna(dr, "IdProductoCONTPAQi") ? 0 : Convert.ToInt32(dr["IdProductoCONTPAQi"]);
                ControlExistencia = !Utilerias.ValidaColumna(dr, "ControlExistencia") ? EControlExistencia.Unidades : (EControlExistencia)Convert.ToInt32(dr["ControlExistencia"]);
                DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos") ? Convert.ToBoolean(dr["DesglosarImpuestos"]) : (bool?)null ?? false;
                CantidadFiscal = !Utilerias.ValidaColumna(dr, "CantidadFiscal") ? 0 : Convert.ToDecimal(dr["CantidadFiscal"]);
                IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
                UsaUnidades = Utilerias.ValidaColumna(dr, "UsaUnidades") ? Convert.ToBoolean(dr["UsaUnidades"]) : (bool?)null ?? false;
                ClaveUnidadVenta = !Utilerias.ValidaColumna(dr, "ClaveUnidadVenta") ? "" : dr["ClaveUnidadVenta"].ToString();
                ClaveUnidadCompra = !Utilerias.ValidaColumna(dr, "ClaveUnidadCompra") ? "" : dr["ClaveUnidadCompra"].ToString();
                ClaveObjetoImp = !Utilerias.ValidaColumna(dr, "ClaveObjetoImp") ? "" : dr["ClaveObjetoImp"] == DBNull.Value ? "" : dr["ClaveObjetoImp"].ToString();
            }
        }
    }
}
