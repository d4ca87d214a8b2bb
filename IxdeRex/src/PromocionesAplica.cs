/*
 * Static data-access helpers for records that tie a promotion to a product, a category, a client
 * or a client category, each marked with an IdTipoPromocionAplica. Every method passes its int or
 * bool arguments as typed SQL parameters to the Sql helper, together with idLicencia. Writes go
 * through stored procedures, and reads select from the view vwPromocionesAplica. No method throws:
 * any exception is logged through Sql.RegistrarError, and the method returns false, 0 or an empty
 * DataTable instead. The class keeps no state, so the methods can be called in any order.
 */
using System;

namespace IxdeRex
{
    /// <summary>
    /// Because errors are swallowed, a caller cannot tell "nothing found" from "call failed". An
    /// empty DataTable, false or 0 means either one.
    /// </summary>
    public static class PromocionesAplica
    {
        /// <summary>
        /// Success is judged only by whether the stored procedure returned at least one row. A call
        /// that completes but returns no result rows yields false, the same as an exception.
        /// </summary>
        public static bool AgregarPromocionAplica(int idLicencia, int idUsuario, int IdPromocion, int IdProducto, int IdCategoria, int IdCliente, int IdCategoriaCliente, int IdTipoPromocionAplica)
        {
            // This empty table is replaced by whatever ObtenerDTDesdeSP returns. It only matters
            // if the call throws before the assignment.
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                // The three Agregar methods repeat this exact parameter list. If the procedure's
                // parameters change, all three calls must be edited together.
                dtResultados = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPromocionAplica",
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion),
                                                                        new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                                                                         new Sql.Parametro("@IdCategoria", System.Data.SqlDbType.Int, IdCategoria),
                                                                         new Sql.Parametro("@IdCliente", System.Data.SqlDbType.Int, IdCliente),
                                                                         new Sql.Parametro("@IdCategoriaCliente", System.Data.SqlDbType.Int, IdCategoriaCliente),
                                                                         new Sql.Parametro("@IdTipoPromocionAplica", System.Data.SqlDbType.Int, IdTipoPromocionAplica),
                                                                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario));
                // For example, one returned row gives true and zero rows gives false. The row
                // contents are not inspected here.
                if (dtResultados.Rows.Count > 0) return true;
                else return false;
            }
            catch (Exception ex)
            {
                // The message, the full exception text including the stack trace, and the file
                // name are logged as the source. The failure is then reported only through the
                // false result.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs the same procedure with the same parameters as AgregarPromocionAplica. It returns
        /// the IdPromocionAplica value from the first result row, or 0 when there is no row or an
        /// error occurs, so callers should treat 0 as "no id obtained".
        /// </summary>
        public static int AgregarPromocionAplicaRetId(int idLicencia, int idUsuario, int IdPromocion, int IdProducto, int IdCategoria, int IdCliente, int IdCategoriaCliente, int IdTipoPromocionAplica)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            // Stays 0 unless the first row supplies a value. Every failure path therefore returns
            // 0.
            int IdPromocionAplica = 0;
            try
            {
                dtResultados = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPromocionAplica",
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion),
                                                                        new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                                                                         new Sql.Parametro("@IdCategoria", System.Data.SqlDbType.Int, IdCategoria),
                                                                         new Sql.Parametro("@IdCliente", System.Data.SqlDbType.Int, IdCliente),
                                                                         new Sql.Parametro("@IdCategoriaCliente", System.Data.SqlDbType.Int, IdCategoriaCliente),
                                                                         new Sql.Parametro("@IdTipoPromocionAplica", System.Data.SqlDbType.Int, IdTipoPromocionAplica),
                                                                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario));
                // Only the first row is read. If the column is missing, an ArgumentException is
                // thrown. If the value is DBNull, Convert.ToInt32 throws. Either way the catch
                // logs it and 0 is returned. A row holding 57 returns 57.
                if (dtResultados.Rows.Count > 0) IdPromocionAplica = Convert.ToInt32(dtResultados.Rows[0]["IdPromocionAplica"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            // Sits after the try/catch so that both the success path and the logged-error path
            // return the same variable.
            return IdPromocionAplica;
        }

        /// <summary>
        /// Returns the procedure's raw result table, so callers can read any columns it returns. On
        /// error it returns the empty table created below, which has no rows and no columns.
        /// </summary>
        public static System.Data.DataTable AgregarPromocionAplicaRetDT(int idLicencia, int idUsuario, int IdPromocion, int IdProducto, int IdCategoria, int IdCliente, int IdCategoriaCliente, int IdTipoPromocionAplica)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPromocionAplica",
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion),
                                                                        new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                                                                         new Sql.Parametro("@IdCategoria", System.Data.SqlDbType.Int, IdCategoria),
                                                                         new Sql.Parametro("@IdCliente", System.Data.SqlDbType.Int, IdCliente),
                                                                         new Sql.Parametro("@IdCategoriaCliente", System.Data.SqlDbType.Int, IdCategoriaCliente),
                                                                         new Sql.Parametro("@IdTipoPromocionAplica", System.Data.SqlDbType.Int, IdTipoPromocionAplica),
                                                                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            // On success this is the table from ObtenerDTDesdeSP, not the instance created at the
            // start.
            return dtResultados;
        }

        /// <summary>
        /// Runs ModificarPromocionAplica with IdPromocionAplica selecting the record and Baja sent
        /// as a Bit. Success again means at least one row came back.
        /// </summary>
        public static bool ModificarPromocionAplica(int idLicencia, int idUsuario, int IdPromocionAplica, int IdPromocion, int IdProducto, int IdCategoria, int IdCliente, int IdCategoriaCliente, int IdTipoPromocionAplica, bool Baja)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeSP(idLicencia, "ModificarPromocionAplica",
                                                                        new Sql.Parametro("@IdPromocionAplica", System.Data.SqlDbType.Int, IdPromocionAplica),
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion),
                                                                         new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                                                                         new Sql.Parametro("@IdCategoria", System.Data.SqlDbType.Int, IdCategoria),
                                                                         new Sql.Parametro("@IdCliente", System.Data.SqlDbType.Int, IdCliente),
                                                                         new Sql.Parametro("@IdCategoriaCliente", System.Data.SqlDbType.Int, IdCategoriaCliente),
                                                                         new Sql.Parametro("@IdTipoPromocionAplica", System.Data.SqlDbType.Int, IdTipoPromocionAplica),
                                                                         new Sql.Parametro("@Baja", System.Data.SqlDbType.Bit, Baja),
                                                                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario));
                // The null check makes a null table from ObtenerDTDesdeSP return false directly,
                // without going through the catch.
                if (dtResultados != null && dtResultados.Rows.Count > 0) return true;
                else return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
                return false;
            }
        }

        /// <summary>
        /// EjecutarSP returns no table, so true means only that no exception was thrown. It does
        /// not confirm that a record with this id existed.
        /// </summary>
        public static bool BajaPromocionAplica(int idLicencia, int idUsuario, int IdPromocionAplica)
        {
            try
            {
                // Unlike EliminarPromocionAplica, this call passes the user id to the procedure as
                // well as the record id.
                Sql.EjecutarSP(idLicencia, "BajaPromocionAplica",
                                                                        new Sql.Parametro("@IdPromocionAplica", System.Data.SqlDbType.Int, IdPromocionAplica),
                                                                        new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
                return false;
            }
        }

        /// <summary>
        /// Only the record id reaches the procedure. idUsuario is used here solely for error
        /// logging.
        /// </summary>
        public static bool EliminarPromocionAplica(int idLicencia, int idUsuario, int IdPromocionAplica)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarPromocionAplica",
                                                                        new Sql.Parametro("@IdPromocionAplica", System.Data.SqlDbType.Int, IdPromocionAplica));
                // As with BajaPromocionAplica, true reflects only the absence of an exception.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns every view column for the given id. An id with no match and a failed query both
        /// give a table with zero rows.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionAplica(int idLicencia, int idUsuario, int IdPromocionAplica)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                // The id is passed as a parameter rather than concatenated into the SQL text.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPromocionesAplica WHERE IdPromocionAplica = @IdPromocionAplica",
                                                                        new Sql.Parametro("@IdPromocionAplica", System.Data.SqlDbType.Int, IdPromocionAplica));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Returns every view row for one promotion, whatever kind of target each row has.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionesAplicaPorIdPromocion(int idLicencia, int idUsuario, int IdPromocion)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPromocionesAplica WHERE IdPromocion = @IdPromocion ",
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// This overload has no WHERE clause and returns every row the view yields for this
        /// idLicencia.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionesAplica(int idLicencia, int idUsuario)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPromocionesAplica");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Keeps only rows whose IdPromocion belongs to a Promociones row with the given IdEmpresa.
        /// An empresa with no promotions gives an empty table.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionesAplica(int idLicencia, int idUsuario, int idEmpresa)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPromocionesAplica where IdPromocion in (SELECT IdPromocion FROM Promociones WHERE IdEmpresa = @IdEmpresa)",
                                                                         new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Narrows one promotion's rows to those with a non-zero IdProducto. For example, a
        /// promotion with one product row and two category rows returns only the product row.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionesAplicaProductosPorIdPromocion(int idLicencia, int idUsuario, int IdPromocion)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPromocionesAplica WHERE IdPromocion = @IdPromocion AND IdProducto <> 0",
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Adds TipoCategoriaProducto to the view columns for rows with a non-zero IdCategoria. The
        /// LEFT JOINs keep a row even when its category or category type has no match;
        /// TipoCategoriaProducto is then DBNull.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionesAplicaCategoriasPorIdPromocion(int idLicencia, int idUsuario, int IdPromocion)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                // Aliases vp, c and tc are needed because IdCategoria and IdTipoCategoriaProducto
                // appear in more than one joined source. The vp.* prefix keeps every view column.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT vp.*, tc.TipoCategoriaProducto FROM vwPromocionesAplica vp
                                                            LEFT JOIN Categorias c ON vp.IdCategoria = c.IdCategoria
                                                            LEFT JOIN TiposCategoriasProductos tc ON c.IdTipoCategoriaProducto = tc.IdTipoCategoriaProducto
                                                                WHERE vp.IdPromocion = @IdPromocion 
                                                                AND vp.IdCategoria <> 0",
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Same pattern as the product and category filters, keeping one promotion's rows whose
        /// IdCliente is non-zero.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionesAplicaClientesPorIdPromocion(int idLicencia, int idUsuario, int IdPromocion)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPromocionesAplica WHERE IdPromocion = @IdPromocion AND IdCliente <> 0",
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Keeps one promotion's rows whose IdCategoriaCliente is non-zero, following the same zero
        /// test as the other filtered readers.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionesAplicaCategoriasClientesPorIdPromocion(int idLicencia, int idUsuario, int IdPromocion)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPromocionesAplica WHERE IdPromocion = @IdPromocion AND IdCategoriaCliente <> 0",
                                                                        new Sql.Parametro("@IdPromocion", System.Data.SqlDbType.Int, IdPromocion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }

        /// <summary>
        /// Searches across all promotions, not just one. It matches rows by product or by category
        /// and keeps only those with Baja = 0.
        /// </summary>
        public static System.Data.DataTable ObtenerPromocionesAplicaPorIdProducto(int idLicencia, int idUsuario, int IdProducto, int IdCategoria)
        {
            System.Data.DataTable dtResultados = new System.Data.DataTable();
            try
            {
                // The OR means either match is enough. With IdProducto 10 and IdCategoria 4, a row
                // for product 10 or for category 4 is returned. Passing 0 for either argument also
                // matches every active row whose column equals 0.
                dtResultados = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPromocionesAplica WHERE (IdProducto = @IdProducto OR IdCategoria = @IdCategoria) AND Baja = 0 ",
                                                                        new Sql.Parametro("@IdProducto", System.Data.SqlDbType.Int, IdProducto),
                                                                        new Sql.Parametro("@IdCategoria", System.Data.SqlDbType.Int, IdCategoria));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PromocionesAplica.cs");
            }

            return dtResultados;
        }
    }
}
