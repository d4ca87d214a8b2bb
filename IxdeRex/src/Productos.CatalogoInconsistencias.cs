/*
 * Builds, without running it yet, a query of the active products of one company or of all
 * companies. Each product becomes a catalogue row flagged with the ways its number or code clashes
 * with another active product of the same company. The query runs once here, through an Any that
 * tells whether any row is flagged. The IQueryable is returned unexecuted, so each enumeration by
 * the caller runs it again against the license's database. Exceptions raised here are written to
 * the error log and not rethrown.
 */
using IxdeRex.Entidades;
using System;
using System.Linq;

namespace IxdeRex
{
    public static partial class Productos
    {
        /// <summary>
        /// Active products of the company (of every company with TodasEmpresas) for the catalogue.
        /// Each row carries the clashes of its number and code with other products of its company;
        /// InconsistenciasEncontradas tells whether any row has one. Null on error.
        /// </summary>
        public static IQueryable<EProductoCatalogoWrapper> ObtenerCatalogo(int IdLicencia, int idUsuario, int IdEmpresa, bool TodasEmpresas, out bool InconsistenciasEncontradas)
        {
            IQueryable<EProductoCatalogoWrapper> Catalogo = null;
            // Set before the try so the out parameter still holds false when an exception is
            // caught.
            InconsistenciasEncontradas = false;

            try
            {
                DBDorreZa DB = DBDorreZa.GetDBContext(IdLicencia);
                // Zero means no company filter: when IdEmpresa is 0, the Where below compares each
                // product's IdEmpresa with itself, so a caller that passes 0 without TodasEmpresas
                // also gets every company.
                if (TodasEmpresas)
                    IdEmpresa = 0;

                IQueryable<EProductoCatalogo> Activos = DB.Productos
                    .Where(p => p.IdEstatusProducto == (int)EstatusProducto.Activo && p.IdEmpresa == (IdEmpresa == 0 ? p.IdEmpresa : IdEmpresa));

                // Each of the four Any subqueries looks for another active product (different
                // IdProducto, same IdEmpresa), and their results are ORed, so a row can carry
                // several flags. Example in one company: A has number 10 and code X, and B has
                // number X and code Y. For A, B's number equals A's code, which gives
                // CodigoNumero. For B, A's code equals B's number, which gives NumeroCodigo.
                Catalogo = Activos.Select(p => new EProductoCatalogoWrapper
                {
                    IdProducto = p.IdProducto,
                    IdCategoria = p.IdCategoria,
                    Categoria = p.Categoria,
                    NumeroProducto = p.NumeroProducto,
                    Producto = p.Producto,
                    Descripcion = p.Descripcion,
                    PrecioUnitario = p.PrecioUnitario,
                    PrecioCosto = p.PrecioCosto,
                    PorcentajeDescuento = p.PorcentajeDescuento,
                    Unidad = p.Unidad,
                    CodigoProducto = p.CodigoProducto,
                    Precio2 = p.Precio2,
                    Precio3 = p.Precio3,
                    Precio4 = p.Precio4,
                    Precio5 = p.Precio5,
                    Precio6 = p.Precio6,
                    Precio7 = p.Precio7,
                    Precio8 = p.Precio8,
                    Precio9 = p.Precio9,
                    Precio10 = p.Precio10,
                    IdEstatusProducto = p.IdEstatusProducto,
                    EstatusProducto = p.EstatusProducto,
                    Presentaciones = p.Presentaciones,
                    ClaveProdServSAT = p.ClaveProdServSAT,
                    DescripcionClaveProdServSAT = p.DescripcionClaveProdServSAT,
                    ClaveUnidadSAT = p.ClaveUnidadSAT,
                    NombreClaveUnidadSAT = p.NombreClaveUnidadSAT,
                    MargenUtilidad = p.MargenUtilidad,
                    IdProductoCONTPAQi = p.IdProductoCONTPAQi,
                    ControlExistencia = p.ControlExistencia,
                    IdEmpresa = p.IdEmpresa,
                    Empresa = p.Empresa,
                    CantidadFiscal = p.CantidadFiscal,
                    DesglosarImpuestos = p.DesglosarImpuestos,
                    UsaUnidades = p.UsaUnidades,
                    ClaveUnidadVenta = p.ClaveUnidadVenta,
                    ClaveUnidadCompra = p.ClaveUnidadCompra,
                    ClaveObjetoImp = p.ClaveObjetoImp,
                    InconsistenciasProductos = (EInconsistenciasProductos)(
                        (Activos.Any(o => o.IdEmpresa == p.IdEmpresa && o.IdProducto != p.IdProducto && o.NumeroProducto == p.NumeroProducto) ? (int)EInconsistenciasProductos.Numero : 0) |
                        (Activos.Any(o => o.IdEmpresa == p.IdEmpresa && o.IdProducto != p.IdProducto && o.CodigoProducto == p.CodigoProducto) ? (int)EInconsistenciasProductos.Codigo : 0) |
                        (Activos.Any(o => o.IdEmpresa == p.IdEmpresa && o.IdProducto != p.IdProducto && o.NumeroProducto == p.CodigoProducto) ? (int)EInconsistenciasProductos.CodigoNumero : 0) |
                        (Activos.Any(o => o.IdEmpresa == p.IdEmpresa && o.IdProducto != p.IdProducto && o.CodigoProducto == p.NumeroProducto) ? (int)EInconsistenciasProductos.NumeroCodigo : 0))
                });

                // This Any is where the database query first executes, with the clash subqueries
                // evaluated for each row.
                InconsistenciasEncontradas = Catalogo.Any(p => p.InconsistenciasProductos != EInconsistenciasProductos.None);
            }
            catch (Exception error)
            {
                // The error is logged under the license and user and then swallowed, so the method
                // still returns normally.
                Sql.RegistrarError(IdLicencia, idUsuario, error.Message, error.ToString(), "Productos.ObtenerCatalogo");
            }

            return Catalogo;
        }
    }
}
