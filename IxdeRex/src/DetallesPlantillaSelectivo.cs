/*
 * Manages the product lines of a selective-inventory template. Adding opens its own connection and
 * transaction and inserts one row per product id through
 * AgregarDetallePlantillaInventarioSelectivo, reusing a single SqlCommand. It then reads the
 * template's lines back on that same command and commits, so a failure on any insert rolls every
 * insert back. The reads build their SELECT as dynamic SQL whose price column name is formed from
 * ListaPrecios, where 1 selects PrecioUnitario. Deleting and clearing go through the Sql helper,
 * as in the other classes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Inventarios
    {
        /// <summary>
        /// Groups the template-line operations. It is nested in Inventarios, and each call that
        /// needs a connection creates its own.
        /// </summary>
        public static class DetallesPlantillaSelectivo
        {
            /// <summary>
            /// Wraps a single product in a one-item list and hands it to the batch add, so both
            /// share one transactional path. The table returned lists all lines of the template,
            /// not just the new one. After an exception it is an empty table.
            /// </summary>
            public static DataTable AgregarDetallePlantillaSelectivo(int idLicencia, int IdUsuario, int IdPlantillaInventarioSelectivo, int IdProducto)
            {
                DataTable dt = new DataTable();
                try
                {
                    List<int> lst = new List<int>();
                    lst.Add(IdProducto);
                    dt = AgregarDetallesPlantillaSelectivo(idLicencia, IdUsuario, IdPlantillaInventarioSelectivo, lst);
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.AgregarDetallePlantillaSelectivo");
                }
                return dt;
            }

            /// <summary>
            /// Adds lines as one transactional batch. The connection opens and the transaction
            /// starts before the try, so a failure to connect or to begin the transaction goes to
            /// the caller instead of being logged.
            /// </summary>
            public static DataTable AgregarDetallesPlantillaSelectivo(int IdLicencia, int IdUsuario, int IdPlantillaInventarioSelectivo, IEnumerable<int> IdsDetalles)
            {
                SqlCommand cmd = new SqlCommand();
                SqlTransaction sTran;
                SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(IdLicencia));
                conn.Open();
                // The command must carry this transaction, because SqlClient refuses to run a
                // command on a connection that has a pending local transaction unless the
                // command's Transaction property is set.
                sTran = conn.BeginTransaction("AgregarDetallesPlantilla");
                cmd.Transaction = sTran;
                cmd.Connection = conn;

                DataTable dt = new DataTable();
                try
                {
                    // Inserts each product id in turn. Duplicate ids are sent as separate calls,
                    // and an empty sequence inserts nothing but still reads back and commits.
                    foreach (int IdProducto in IdsDetalles)
                    {
                        // Clears the parameters on every pass because the command is reused.
                        // Without this, the second pass would add a second @IdUsuario parameter.
                        cmd.Parameters.Clear();
                        cmd.CommandText = "AgregarDetallePlantillaInventarioSelectivo";
                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = IdUsuario;
                        cmd.Parameters.Add("@IdPlantillaInventarioSelectivo", SqlDbType.Int).Value = IdPlantillaInventarioSelectivo;
                        cmd.Parameters.Add("@IdProducto", SqlDbType.Int).Value = IdProducto;
                        cmd.ExecuteNonQuery();
                    }

                    // The read-back runs on the same command, and so inside the same transaction,
                    // which lets it see the uncommitted inserts. Price list 1 fixes the price
                    // column to PrecioUnitario. The reader catches its own errors, so a failed
                    // read-back still commits the inserts and returns an empty table.
                    dt = ObtenerDetallesPlantillaSelectivo(cmd, IdLicencia, IdUsuario, IdPlantillaInventarioSelectivo, 1);
                    sTran.Commit();
                }
                catch (Exception ex)
                {
                    // Undoes every insert of this call.
                    sTran.Rollback();
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.AgregarDetallePlantillaSelectivo");
                }
                return dt;
            }

            /// <summary>
            /// Removes one template line by key through EliminarDetallePlantillaInventarioSelectivo
            /// and returns the table the procedure selects.
            /// </summary>
            public static DataTable EliminarDetallePlantillaSelectivo(int idLicencia, int IdUsuario, int IdDetallePlantillaInventarioSelectivo)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "EliminarDetallePlantillaInventarioSelectivo",
                                              new Sql.Parametro("@IdDetallePlantillaInventarioSelectivo", SqlDbType.Int, IdDetallePlantillaInventarioSelectivo));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.EliminarDetallePlantillaSelectivo");
                }
                return dt;
            }

            /// <summary>
            /// Removes all lines of one template through
            /// EliminarDetallesPlantillaInventarioSelectivo. False means the call threw.
            /// </summary>
            public static bool LimpiarDetallesPlantillaSelectivo(int idLicencia, int IdUsuario, int IdPlantillaInventarioSelectivo)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarDetallesPlantillaInventarioSelectivo",
                                   new Sql.Parametro("@IdPlantillaInventarioSelectivo", SqlDbType.Int, IdPlantillaInventarioSelectivo));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.LimpiarDetallesPlantillaSelectivo");
                    return false;
                }
            }


            /// <summary>
            /// Runs on a command supplied by the caller, so it joins whatever connection and
            /// transaction that command carries. It replaces the command's text, type and
            /// parameters, leaving them changed for the caller.
            /// </summary>
            public static DataTable ObtenerDetallesPlantillaSelectivo(SqlCommand cmd, int idLicencia, int idUsuario, int IdPlantillaInventarioSelectivo, int ListaPrecios)
            {
                DataTable dt = new DataTable();
                try
                {
                    cmd.Parameters.Clear();
                    // @ListaPrecios is bound as NVarChar, so the int travels as its text; 3
                    // becomes '3'. The batch turns '1' into 'Unitario' and appends the value to
                    // 'P.Precio', so 1 reads P.PrecioUnitario and 3 reads P.Precio3, and both are
                    // aliased to PrecioUnitario. The template id is cast to text and joined into
                    // the string that sp_executesql runs.
                    cmd.CommandText = @"DECLARE @sql NVARCHAR(MAX)

                                        IF @ListaPrecios = '1'

                                            SET @ListaPrecios = 'Unitario'

                                        Set @sql = '

                                        SELECT

                                            DP.*,
	                                        P.NumeroProducto,
                                            P.Producto,
                                            P.PrecioCosto,
											P.Precio' + @ListaPrecios + ' PrecioUnitario
                                        FROM DetallesPlantillaInventarioSelectivo DP
                                        JOIN Productos P ON P.IdProducto = DP.IdProducto
                                        WHERE IdPlantillaInventarioSelectivo = ' + CAST(@IdPlantillaInventarioSelectivo AS NVARCHAR(MAX))
                                        EXEC sp_executesql @sql";

                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.Add("@IdPlantillaInventarioSelectivo", SqlDbType.Int).Value = IdPlantillaInventarioSelectivo;
                    cmd.Parameters.Add("@ListaPrecios", SqlDbType.NVarChar, -1).Value = ListaPrecios;

                    // dt.Load reads the whole result set. The reader is then closed so the same
                    // connection can run another command.
                    SqlDataReader rdr = cmd.ExecuteReader();
                    dt.Load(rdr);
                    rdr.Close();
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.ObtenerDetallesPlantillaSelectivo");
                }
                return dt;
            }
            /// <summary>
            /// Performs a standalone read. It opens its own connection and a transaction only to
            /// run the shared reader, then commits. As in the batch add, the connection opens
            /// before the try, so connection errors reach the caller.
            /// </summary>
            public static DataTable ObtenerDetallesPlantillaSelectivo(int idLicencia, int idUsuario, int IdPlantillaInventarioSelectivo, int ListaPrecios)
            {
                SqlCommand cmd = new SqlCommand();
                SqlTransaction sTran;
                SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
                conn.Open();
                sTran = conn.BeginTransaction("ObtenerDetallesPlantilla");
                cmd.Transaction = sTran;
                cmd.Connection = conn;

                DataTable dt = new DataTable();
                try
                {
                    // The inner reader logs its own errors and swallows them, so a failed query is
                    // logged there, still commits here, and returns an empty table.
                    dt = ObtenerDetallesPlantillaSelectivo(cmd, idLicencia, idUsuario, IdPlantillaInventarioSelectivo, ListaPrecios);
                    sTran.Commit();
                }
                catch (Exception ex)
                {
                    sTran.Rollback();
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.ObtenerDetallesPlantillaSelectivo");
                }
                return dt;
            }

            /// <summary>
            /// Returns the lines of every template whose products belong to IdEmpresa. It keeps
            /// only templates of the given warehouse or with no warehouse, or all templates when
            /// IdAlmacen is 0. This read runs through the Sql helper, with no explicit transaction.
            /// </summary>
            public static DataTable ObtenerDetallesPlantillas(int idLicencia, int idUsuario, int IdEmpresa,
                                                                  int IdAlmacen, int ListaPrecios)
            {
                DataTable dt = new DataTable();
                try
                {
                    // Company and warehouse ids are cast to text inside the batch and spliced into
                    // the dynamic SELECT. For example, IdAlmacen 4 produces the condition (4 = 0
                    // OR PL.IdAlmacen IS NULL OR PL.IdAlmacen = 4). The company filter uses the
                    // product's IdEmpresa, not the template's.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE @sql NVARCHAR(MAX)

                                                                IF @ListaPrecios = '1'
	                                                                SET @ListaPrecios = 'Unitario'

                                                                Set @sql='

                                                                SELECT 
	                                                                DP.*,
	                                                                P.NumeroProducto,
	                                                                P.Producto,
	                                                                P.PrecioCosto,
	                                                                P.Precio' + @ListaPrecios + ' PrecioUnitario
                                                                FROM DetallesPlantillaInventarioSelectivo DP
                                                                JOIN Productos P ON P.IdProducto = DP.IdProducto
                                                                JOIN PlantillasInventarioSelectivo PL ON PL.IdPlantillaInventarioSelectivo = DP.IdPlantillaInventarioSelectivo
                                                                WHERE P.IdEmpresa = ' + CAST(@IdEmpresa AS NVARCHAR(MAX)) + ' 
                                                                AND (' + CAST(@IdAlmacen AS NVARCHAR(MAX)) + ' = 0 OR PL.IdAlmacen IS NULL OR PL.IdAlmacen = ' + CAST(@IdAlmacen AS NVARCHAR(MAX)) + ')'

                                                                EXEC sp_executesql @sql",
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                        new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                        new Sql.Parametro("@ListaPrecios", SqlDbType.NVarChar, ListaPrecios, -1));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallesPlantillaSelectivo.ObtenerDetallesPlantillaSelectivo");
                }
                return dt;
            }
        }
    }
}
