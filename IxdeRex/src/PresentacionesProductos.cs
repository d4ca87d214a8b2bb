/*
 * Reads and maintains product presentations for a license, each with a name, a unit quantity, an
 * order, a unit price and a baja flag. Reads go through the vwPresentacionesProductos view, and
 * writes go through three stored procedures for add, modify and mark-as-baja. Queries join to
 * Productos, Empresas or the vendor-product view to filter by product, by product number and
 * company, or by vendor. Every method logs its own exception through Sql.RegistrarError under this
 * file's name and returns an empty DataTable or false instead of throwing.
 */
using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex
{
    public static class PresentacionesProductos
    {
        /// <summary>
        /// Returns the presentations of one product, plus NumeroDecimales from the product's
        /// company, reached through Productos and then Empresas.
        /// </summary>
        public static DataTable ObtenerPresentacionesProductosPorProducto(int idLicencia, int idUsuario, int idProducto)
        {
            DataTable dtPresentacionesProductos = new DataTable();

            try
            {
                // Both joins are LEFT joins, so a presentation whose product or company row is
                // missing still comes back, with NumeroDecimales as NULL.
                dtPresentacionesProductos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT vwp.*, e.NumeroDecimales FROM vwPresentacionesProductos vwp
                                                            LEFT JOIN Productos p ON p.IdProducto = vwp.IdProducto 
                                                            LEFT JOIN Empresas e ON e.IdEmpresa = p.IdEmpresa 
                                                           WHERE vwp.IdProducto = @IdProducto",
                                                                        new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PresentacionesProductos.cs");
            }

            return dtPresentacionesProductos;
        }

        /// <summary>
        /// Returns every presentation in the view, with no product, company or baja filter.
        /// </summary>
        public static DataTable ObtenerPresentacionesProductos(int idLicencia, int idUsuario)
        {
            DataTable dtPresentacionesProductos = new DataTable();

            try
            {
                dtPresentacionesProductos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPresentacionesProductos");
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PresentacionesProductos.cs");
            }

            return dtPresentacionesProductos;
        }

        /// <summary>
        /// Adds a presentation with the given name, unit quantity, order and Money unit price. Baja
        /// comes from the caller, so a presentation can be created already marked baja.
        /// </summary>
        public static bool AgregarPresentacionProducto(int idLicencia, int idUsuario, int idProducto, string presentacion, decimal cantidadUnidad, bool baja, int orden, decimal precioUnitario)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarPresentacionProducto",   new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                                                                            new Sql.Parametro("@Presentacion", SqlDbType.NVarChar, presentacion),
                                                                            new Sql.Parametro("@CantidadUnidad", SqlDbType.Decimal, cantidadUnidad),
                                                                            new Sql.Parametro("@Baja", SqlDbType.Bit, baja),
                                                                            new Sql.Parametro("@Orden", SqlDbType.Int, orden),
                                                                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                                            new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, precioUnitario));
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PresentacionesProductos.cs");

                // The false return is the caller's only signal of failure; the exception details
                // exist only in the log written just above.
                return false;
            }
        }

        /// <summary>
        /// Sends IdPresentacionProducto and the same field set as AgregarPresentacionProducto, baja
        /// included, to ModificarPresentacionProducto along with the acting user.
        /// </summary>
        public static bool ModificarPresentacionProducto(int idLicencia, int idUsuario, int idPresentacionProducto, int idProducto, string presentacion, decimal cantidadUnidad, bool baja, int orden, decimal precioUnitario)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarPresentacionProducto", new Sql.Parametro("@IdPresentacionProducto", SqlDbType.Int, idPresentacionProducto),
                                                                            new Sql.Parametro("@IdProducto", SqlDbType.Int, idProducto),
                                                                            new Sql.Parametro("@Presentacion", SqlDbType.NVarChar, presentacion),
                                                                            new Sql.Parametro("@CantidadUnidad", SqlDbType.Decimal, cantidadUnidad),
                                                                            new Sql.Parametro("@Baja", SqlDbType.Bit, baja),
                                                                            new Sql.Parametro("@Orden", SqlDbType.Int, orden),
                                                                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                                            new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, precioUnitario));
                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PresentacionesProductos.cs");
                return false;
            }
        }

        /// <summary>
        /// Needs only the presentation id and the user. Unlike ModificarPresentacionProducto, it
        /// carries no baja value, leaving the marking itself to the stored procedure.
        /// </summary>
        public static bool MarcarEnBajaPresentacionProducto(int idLicencia, int idUsuario, int idPresentacionProducto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarEnBajaPresentacionProducto",  new Sql.Parametro("@IdPresentacionProducto", SqlDbType.Int, idPresentacionProducto),
                                                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PresentacionesProductos.cs");

                return false;
            }
        }

        /// <summary>
        /// Lists the active presentations (Baja = 0) that match a product number within one
        /// company. Here the company filter is always applied, with no permission override and no
        /// zero-means-all rule.
        /// </summary>
        public static DataTable ObtenerPresentacionesProductoActivasPorNumeroProducto(int idLicencia, int idUsuario, string numeroProducto, int IdEmpresa)
        {
            DataTable dtPresentacionesProductos = new DataTable();

            try
            {
                // Although Productos is LEFT joined, the WHERE test on p.IdEmpresa discards
                // presentations without a matching product, because NULL never equals @IdEmpresa.
                dtPresentacionesProductos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT vpp.* FROM vwPresentacionesProductos vpp
                                                            LEFT JOIN Productos p ON vpp.IdProducto = p.IdProducto
                                                            WHERE vpp.NumeroProducto = @NumeroProducto
                                                            AND p.IdEmpresa = @IdEmpresa
                                                            AND vpp.Baja = 0",
                                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                                        new Sql.Parametro("@NumeroProducto", SqlDbType.NVarChar, numeroProducto));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PresentacionesProductos.cs");
            }

            return dtPresentacionesProductos;
        }

        public static DataTable ObtenerPresentacionesProductosPorVendedorPorEmpresa(int idLicencia, int idUsuario, int idVendedor, int idEmpresa)
        {
            DataTable dtPresentacionesProductos = new DataTable();

            try
            {
                // The IF EXISTS chooses one of two lists. When the vendor has at least one row in
                // vwVendedoresProductos, only presentations of that vendor's products are returned
                // and idEmpresa is ignored. Otherwise, all presentations of the company's products
                // in vwProductos are returned. For example, vendor 7 with products 10 and 11
                // assigned gets only their presentations, while a vendor with no assignments gets
                // the whole company catalogue. Neither branch applies a baja filter.
                dtPresentacionesProductos = Sql.ObtenerDTDesdeQuery(idLicencia, @"IF EXISTS(SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor) 
                                                                                                                  SELECT * FROM vwPresentacionesProductos WHERE IdProducto in (SELECT IdProducto FROM vwVendedoresProductos WHERE IdVendedor = @IdVendedor) 
                                               ELSE SELECT* FROM vwPresentacionesProductos WHERE IdProducto in (SELECT IdProducto FROM vwProductos WHERE IdEmpresa = @IdEmpresa)",
                                                                        new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception Ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, Ex.Message, Ex.ToString(), "PresentacionesProductos.cs");
            }

            return dtPresentacionesProductos;
        }
    }
}
