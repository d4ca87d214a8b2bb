/*
 * Reads and writes product layer records (capas) for one license, through the shared Sql helper.
 * Inserts, updates, removals and the sent-flag change go through stored procedures, and most reads
 * are parameterized SELECTs on vwProductosCapas. Every method passes idLicencia to the helper with
 * each call, and keeps no state between calls, so the methods can be called in any order. Each
 * method catches any exception from its database call and logs it through Sql.RegistrarError,
 * tagged with this file's name. It then returns false, 0 or a DataTable instead of rethrowing. For
 * the DataTable methods, a failure and a query with no matches both give the caller an empty
 * table.
 */
using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Static helpers only, with no fields. Every method builds its own parameters and result, so
    /// concurrent calls share nothing here.
    /// </summary>
    public static class ProductosCapas
    {
        /// <summary>
        /// Calls AgregarProductoCapa and reports true only when the procedure returns at least one
        /// row. Zero rows or any exception both give false. The two variants below send the same
        /// procedure and the same eleven parameters, and differ only in what they take from the
        /// result.
        /// </summary>
        public static bool AgregarProductoCapa(int idLicencia, int idUsuario, int IdProducto, string NumeroSerie, string NumeroLote, string NumeroPedimento, DateTime FechaHoraPedimento, DateTime FechaHoraFabricacion, DateTime FechaHoraCaducidad, int NumeroAduana, string Aduana, string ClaveSAT)
        {
            // Starts with an empty table so dt is never null, even if the helper throws before
            // anything is assigned.
            DataTable dt = new DataTable();

            try
            {
                // The procedure name and parameter names must match the database side. NVarChar
                // and DateTime types are set explicitly, and every text field and all three dates
                // are sent as given.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoCapa",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@NumeroSerie", SqlDbType.NVarChar, NumeroSerie),
                    new Sql.Parametro("@NumeroLote", SqlDbType.NVarChar, NumeroLote),
                    new Sql.Parametro("@NumeroPedimento", SqlDbType.NVarChar, NumeroPedimento),
                    new Sql.Parametro("@FechaHoraPedimento", SqlDbType.DateTime, FechaHoraPedimento),
                    new Sql.Parametro("@FechaHoraFabricacion", SqlDbType.DateTime, FechaHoraFabricacion),
                    new Sql.Parametro("@FechaHoraCaducidad", SqlDbType.DateTime, FechaHoraCaducidad),
                    new Sql.Parametro("@NumeroAduana", SqlDbType.Int, NumeroAduana),
                    new Sql.Parametro("@Aduana", SqlDbType.NVarChar, Aduana),
                    new Sql.Parametro("@ClaveSAT", SqlDbType.NVarChar, ClaveSAT),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                // The row count is the only success signal used here. The contents of the returned
                // row are ignored.
                if (dt.Rows.Count > 0)
                {
                    return true;
                }

                return false;
            }
            catch(Exception ex)
            {
                // Logs the short message and the full exception text, which includes the stack
                // trace, against the license and user. The method then reports failure instead of
                // throwing.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
                return false;
            }
        }

        /// <summary>
        /// Same insert as AgregarProductoCapa, but it returns the new IdProductoCapa from the first
        /// result row. Callers should treat 0 as "not created", because no rows and a failure both
        /// return 0.
        /// </summary>
        public static int AgregarProductoCapaRetId(int idLicencia, int idUsuario, int IdProducto, string NumeroSerie, string NumeroLote, string NumeroPedimento, DateTime FechaHoraPedimento, DateTime FechaHoraFabricacion, DateTime FechaHoraCaducidad, int NumeroAduana, string Aduana, string ClaveSAT)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoCapa",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@NumeroSerie", SqlDbType.NVarChar, NumeroSerie),
                    new Sql.Parametro("@NumeroLote", SqlDbType.NVarChar, NumeroLote),
                    new Sql.Parametro("@NumeroPedimento", SqlDbType.NVarChar, NumeroPedimento),
                    new Sql.Parametro("@FechaHoraPedimento", SqlDbType.DateTime, FechaHoraPedimento),
                    new Sql.Parametro("@FechaHoraFabricacion", SqlDbType.DateTime, FechaHoraFabricacion),
                    new Sql.Parametro("@FechaHoraCaducidad", SqlDbType.DateTime, FechaHoraCaducidad),
                    new Sql.Parametro("@NumeroAduana", SqlDbType.Int, NumeroAduana),
                    new Sql.Parametro("@Aduana", SqlDbType.NVarChar, Aduana),
                    new Sql.Parametro("@ClaveSAT", SqlDbType.NVarChar, ClaveSAT),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                if (dt.Rows.Count > 0)
                {
                    // If the first row has no IdProductoCapa column, or the value is DBNull, this
                    // line throws. The catch below then logs the error and returns 0. For example,
                    // a result row where IdProductoCapa is DBNull gives InvalidCastException,
                    // which ends in a return of 0.
                    return Convert.ToInt32(dt.Rows[0]["IdProductoCapa"]);
                }

                return 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
                return 0;
            }
        }

        /// <summary>
        /// Same insert, but it hands back the whole result table so the caller can read any columns
        /// the procedure returns.
        /// </summary>
        public static DataTable AgregarProductoCapaRetDt(int idLicencia, int idUsuario, int IdProducto, string NumeroSerie, string NumeroLote, string NumeroPedimento, DateTime FechaHoraPedimento, DateTime FechaHoraFabricacion, DateTime FechaHoraCaducidad, int NumeroAduana, string Aduana, string ClaveSAT)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProductoCapa",
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@NumeroSerie", SqlDbType.NVarChar, NumeroSerie),
                    new Sql.Parametro("@NumeroLote", SqlDbType.NVarChar, NumeroLote),
                    new Sql.Parametro("@NumeroPedimento", SqlDbType.NVarChar, NumeroPedimento),
                    new Sql.Parametro("@FechaHoraPedimento", SqlDbType.DateTime, FechaHoraPedimento),
                    new Sql.Parametro("@FechaHoraFabricacion", SqlDbType.DateTime, FechaHoraFabricacion),
                    new Sql.Parametro("@FechaHoraCaducidad", SqlDbType.DateTime, FechaHoraCaducidad),
                    new Sql.Parametro("@NumeroAduana", SqlDbType.Int, NumeroAduana),
                    new Sql.Parametro("@Aduana", SqlDbType.NVarChar, Aduana),
                    new Sql.Parametro("@ClaveSAT", SqlDbType.NVarChar, ClaveSAT),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown. Execution falls through to return dt.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            // If the helper threw, dt is still the empty table from the declaration. Callers
            // should check Rows.Count before reading row 0.
            return dt;
        }

        /// <summary>
        /// Runs ModificarProductoCapa with every editable field plus the layer id. The procedure's
        /// result is not read.
        /// </summary>
        public static bool ModificarProductoCapa(int idLicencia, int idUsuario, int IdProductoCapa, int IdProducto, string NumeroSerie, string NumeroLote, string NumeroPedimento, DateTime FechaHoraPedimento, DateTime FechaHoraFabricacion, DateTime FechaHoraCaducidad, int NumeroAduana, string Aduana, string ClaveSAT)
        {
            DataTable dt = new DataTable();

            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarProductoCapa",
                    new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa),
                    new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto),
                    new Sql.Parametro("@NumeroSerie", SqlDbType.NVarChar, NumeroSerie),
                    new Sql.Parametro("@NumeroLote", SqlDbType.NVarChar, NumeroLote),
                    new Sql.Parametro("@NumeroPedimento", SqlDbType.NVarChar, NumeroPedimento),
                    new Sql.Parametro("@FechaHoraPedimento", SqlDbType.DateTime, FechaHoraPedimento),
                    new Sql.Parametro("@FechaHoraFabricacion", SqlDbType.DateTime, FechaHoraFabricacion),
                    new Sql.Parametro("@FechaHoraCaducidad", SqlDbType.DateTime, FechaHoraCaducidad),
                    new Sql.Parametro("@NumeroAduana", SqlDbType.Int, NumeroAduana),
                    new Sql.Parametro("@Aduana", SqlDbType.NVarChar, Aduana),
                    new Sql.Parametro("@ClaveSAT", SqlDbType.NVarChar, ClaveSAT),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                // True means only that no exception occurred. The call does not check how many
                // rows, if any, were changed, so an IdProductoCapa that matches nothing still
                // returns true.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs BajaProductoCapa for one layer id. The list queries below keep only rows with Baja
        /// = 0, so a layer removed here drops out of those lists but can still be read by
        /// ObtenerProductoCapa.
        /// </summary>
        public static bool BajaProductoCapa(int idLicencia, int idUsuario, int IdProductoCapa)
        {
            DataTable dt = new DataTable();

            try
            {
                Sql.EjecutarSP(idLicencia, "BajaProductoCapa",
                    new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                // As with the update, true reflects only that the procedure call did not throw.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
                return false;
            }
        }

        /// <summary>
        /// Stores the external layer id and the sent flag for one layer. The bool is sent as a Bit,
        /// so passing false writes 0 and can clear a flag set earlier.
        /// </summary>
        public static bool MarcarProductoCapaEnviadoACONTPAQ(int idLicencia, int idUsuario, int IdProductoCapa, int IdProductoCapaCONTPAQ, bool EnviadoACONTPAQ)
        {
            DataTable dt = new DataTable();

            try
            {
                Sql.EjecutarSP(idLicencia, "MarcarProductoCapaEnviadoACONTPAQ",
                    new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa),
                    new Sql.Parametro("@IdProductoCapaCONTPAQ", SqlDbType.Int, IdProductoCapaCONTPAQ), 
                    new Sql.Parametro("@EnviadoACONTPAQ", SqlDbType.Bit, EnviadoACONTPAQ),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
                return false;
            }
        }




        /// <summary>
        /// Lists every layer in the view with Baja = 0, across all companies. Overloads with the
        /// same name filter by product status instead, and those overloads do not apply the Baja
        /// filter.
        /// </summary>
        public static DataTable ObtenerProductosCapas(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                // The query is fixed text with no parameters, so nothing the caller supplies
                // reaches the SQL.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCapas WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");         
            }

            return dt;
        }

        /// <summary>
        /// Same as the unfiltered list, limited to one IdEmpresa. The PC alias has no effect on the
        /// result.
        /// </summary>
        public static DataTable ObtenerProductosCapasPorEmpresa(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                // The company id is sent as a parameter, not concatenated into the text.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCapas PC WHERE PC.Baja = 0 AND PC.IdEmpresa = @IdEmpresa",
                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Active layers of a single product. A product with no active layers gives an empty table,
        /// which looks the same as a failure.
        /// </summary>
        public static DataTable ObtenerProductosCapasPorIdProducto(int idLicencia, int idUsuario, int IdProducto)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCapas WHERE Baja = 0 AND IdProducto = @IdProducto",
                                new Sql.Parametro("@IdProducto", SqlDbType.Int, IdProducto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Exact equality on NumeroSerie among active layers, not a pattern match. Any wildcard
        /// characters in the argument are compared literally.
        /// </summary>
        public static DataTable ObtenerProductosCapasPorNumeroSerie(int idLicencia, int idUsuario, string NumeroSerie)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCapas WHERE Baja = 0 AND NumeroSerie = @NumeroSerie",
                                new Sql.Parametro("@NumeroSerie", SqlDbType.NVarChar, NumeroSerie));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Exact match on NumeroLote among active layers. Several layers can share a lot, so expect
        /// more than one row.
        /// </summary>
        public static DataTable ObtenerProductosCapasPorNumeroLote(int idLicencia, int idUsuario, string NumeroLote)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCapas WHERE Baja = 0 AND NumeroLote = @NumeroLote",
                                new Sql.Parametro("@NumeroLote", SqlDbType.NVarChar, NumeroLote));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Exact match on NumeroPedimento among active layers. Several layers can share a
        /// pedimento, so the result can have many rows.
        /// </summary>
        public static DataTable ObtenerProductosCapasPorNumeroPedimento(int idLicencia, int idUsuario, string NumeroPedimento)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCapas WHERE Baja = 0 AND NumeroPedimento = @NumeroPedimento",
                                new Sql.Parametro("@NumeroPedimento", SqlDbType.NVarChar, NumeroPedimento));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Fetches one layer by id without a Baja filter, so it also returns layers that
        /// BajaProductoCapa has removed. Read row 0 only after checking Rows.Count.
        /// </summary>
        public static DataTable ObtenerProductoCapa(int idLicencia, int idUsuario, int IdProductoCapa)
        {
            DataTable dt = new DataTable();

            try
            {
                // The id is sent as a parameter. A nonexistent id gives an empty table rather than
                // an error.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProductosCapas WHERE IdProductoCapa = @IdProductoCapa",
                                new Sql.Parametro("@IdProductoCapa", SqlDbType.Int, IdProductoCapa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");

            }

            return dt;
        }

        /// <summary>
        /// Filtering by seller, product status and company is done inside the
        /// ObtenerProductosCapasPorVendedor procedure. This method only passes the three ids and
        /// returns whatever table comes back.
        /// </summary>
        public static DataTable ObtenerProductosCapasPorVendedor(int idLicencia, int idUsuario, int idVendedor, int idEstatusProducto, int idEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerProductosCapasPorVendedor",
                        new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                        new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, idEstatusProducto),
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                );
            }
            catch(Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Layers whose product has the given IdEstatusProducto, found by joining Productos to the
        /// view. There is no Baja filter here, so removed layers are included, unlike the first
        /// ObtenerProductosCapas overload.
        /// </summary>
        public static DataTable ObtenerProductosCapas(int idLicencia, int idUsuario, int idEstatusProducto)
        {
            DataTable dt = new DataTable();

            try
            {
                // SELECT * over the join returns every column of Productos and of the view, so
                // IdProducto and any other shared names appear once from each side.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT *
			                                                FROM Productos P
			                                                JOIN vwProductosCapas PC ON  P.IdProducto = PC.IdProducto
			                                                WHERE P.IdEstatusProducto = @IdEstatusProducto",
                    new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, idEstatusProducto)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Same join as the previous overload, further limited to layers whose view row has the
        /// given IdEmpresa. Removed layers are still included because Baja is not checked.
        /// </summary>
        public static DataTable ObtenerProductosCapas(int idLicencia, int idUsuario, int idEstatusProducto, int idEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                // The company filter applies to PC.IdEmpresa from the view, not to any company
                // column on Productos.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT *
			                                                FROM Productos P
			                                                JOIN vwProductosCapas PC ON  P.IdProducto = PC.IdProducto
			                                                WHERE P.IdEstatusProducto = @IdEstatusProducto AND PC.IdEmpresa = @IdEmpresa",
                                  new Sql.Parametro("@IdEstatusProducto", SqlDbType.Int, idEstatusProducto),
                                  new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ProductosCapas.cs");
            }

            return dt;
        }
    }
}
