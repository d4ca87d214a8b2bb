/*
 * Adds, reads and removes the line items of an inventory adjustment in the SQL Server database
 * whose connection string Sql.obtenerCadConexion returns for the license id, keeping a product
 * stock movement in step with each line. Adding and removing each open their own connection and
 * named transaction. They post a movement through AgregarMovtoProducto according to the line type
 * "E" or "S", then write or delete the line row, and commit only when every step succeeded. On an
 * exception inside the work they roll back, log through Sql.RegistrarError and return false.
 * Reading queries a view filtered by adjustment id.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class DetalleAjuste
    {
        /// <summary>
        /// Posts the stock movement in base units (CantidadBase), then inserts the line with the
        /// quantity as entered (cantidad), then stores units, conversion factor and base quantity
        /// on the new line. For example, type "S" with CantidadBase 12 posts a movement of -12,
        /// while the line itself keeps cantidad.
        /// </summary>
        public static bool AgregarDetalleAjuste(int idLicencia, int idUsuario, int idAjuste, int idAlmacen, int idProducto, decimal cantidad,
            string tipo, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase, decimal CantidadBase)
        {
            DataTable dt = new DataTable();

            SqlDataReader dr;
            SqlCommand cmd = new SqlCommand();
            SqlTransaction miTransaccion;

            // Opening the connection and beginning the transaction happen before the try, so an
            // exception here reaches the caller instead of being logged and turned into false.
            SqlConnection cnn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            cnn.Open();
            miTransaccion = cnn.BeginTransaction("AgregaDetalleAjuste");

            // Every command below runs on this one command object, so all of them belong to the
            // same transaction and are committed or rolled back together.
            cmd.Transaction = miTransaccion;
            cmd.Connection = cnn;

            try
            {
                // A type other than "E" or "S" posts no movement, but the line is still inserted
                // and the method can still return true.
                if (tipo == "E")
                {
                    cmd.CommandText = "AgregarMovtoProducto";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                    cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                    cmd.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = "E";
                    cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = CantidadBase;
                    cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 6;
                    cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idAjuste;
                    cmd.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                    cmd.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                    cmd.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = FactorConversion;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.ExecuteNonQuery();
                }
                else if (tipo == "S")
                {
                    cmd.CommandText = "AgregarMovtoProducto";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                    cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                    cmd.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = "S";
                    // An exit is sent as a negative quantity, so CantidadBase 12 becomes -12.
                    cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = CantidadBase*-1;
                    cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 6;
                    cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idAjuste;
                    cmd.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                    cmd.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                    cmd.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = FactorConversion;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.ExecuteNonQuery();
                }

                // The command object is reused, so the movement parameters must be removed before
                // the next procedure is called.
                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarDetalleAjuste";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdAjuste", SqlDbType.Int).Value = idAjuste;                
                cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                cmd.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = cantidad;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                // The insert procedure returns the new line as a result set; the reader is closed
                // before the next command because the connection cannot run another command while
                // it is open.
                dr = cmd.ExecuteReader();
                dt.Load(dr);
                dr.Close();

                // If no row comes back, the unit update is skipped yet the transaction still
                // commits with the movement and line as written.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The id of the new line is read from the IdDetalleAjuste column of the first
                    // returned row.
                    int idAjusteDetalle = Convert.ToInt32(dt.Rows[0]["IdDetalleAjuste"]);

                    cmd.Parameters.Clear();
                    cmd.CommandText = "ActualizarUnidadesMedidaDetalleAjuste";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdDetalleAjuste", SqlDbType.Int).Value = idAjusteDetalle;
                    cmd.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                    cmd.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                    cmd.Parameters.Add("@CantidadBase", SqlDbType.Decimal).Value = CantidadBase;
                    cmd.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = FactorConversion;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;                    
                    cmd.ExecuteNonQuery();
                }

                miTransaccion.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Undoes the movement and the line together, so stock is never changed without its
                // line.
                miTransaccion.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleAjuste.cs");
                return false;
            }
            finally
            {
                // Runs after either return, so the connection is closed on success and on failure.
                cnn.Close();
                cmd.Dispose(); cmd = null;
            }
        }

        /// <summary>
        /// Returns the rows of vwDetalleAjustes for one adjustment. On an exception the error is
        /// logged and the empty table created at the start is returned, so a caller sees the same
        /// result as for an adjustment without lines.
        /// </summary>
        public static DataTable ObtenerDetalleAjuste(int idLicencia, int idUsuario, int idAjuste)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetalleAjustes WHERE IdAjuste = @IdAjuste",
                    new Sql.Parametro("@IdAjuste", SqlDbType.NVarChar, idAjuste));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleAjuste.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reverses the movement that AgregarDetalleAjuste posted for the line, then deletes the
        /// line, all in one transaction. The stock effect cancels only when the same cantidadBase
        /// and type are passed as when the line was added.
        /// </summary>
        public static bool EliminarDetalleAjuste(int idLicencia, int idUsuario, int idAjuste, int idAlmacen, int idDetalleAjuste, int idProducto, decimal cantidadBase,
            string tipo, decimal FactorConversion, string ClaveUnidad, string ClaveUnidadBase)
        {
            SqlCommand cmd = new SqlCommand();
            SqlTransaction miTransaccion;

            SqlConnection cnn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            cnn.Open();
            miTransaccion = cnn.BeginTransaction("EliminarDetalleAjuste");

            cmd.Transaction = miTransaccion;
            cmd.Connection = cnn;

            try
            {
                // An entry line is undone with an exit of the negated quantity: a line added as
                // "E" with base quantity 5 (posted +5) is removed with -5.
                if (tipo == "E")
                {
                    cmd.CommandText = "AgregarMovtoProducto";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                    cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                    cmd.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = "S";
                    cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = cantidadBase * -1;
                    cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 6;
                    cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idAjuste;
                    cmd.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                    cmd.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                    cmd.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = FactorConversion;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.ExecuteNonQuery();
                }
                else if (tipo == "S")
                {
                    cmd.CommandText = "AgregarMovtoProducto";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdProducto", SqlDbType.Int).Value = idProducto;
                    cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = idAlmacen;
                    cmd.Parameters.Add("@TipoMovto", SqlDbType.Char).Value = "E";
                    cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = cantidadBase;
                    cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = 6;
                    cmd.Parameters.Add("@IdReferenciaDocumento", SqlDbType.Int).Value = idAjuste;
                    cmd.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                    cmd.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                    cmd.Parameters.Add("@FactorConversion", SqlDbType.Decimal).Value = FactorConversion;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.ExecuteNonQuery();
                }

                // The line is deleted only after its reversing movement succeeded; if the delete
                // fails, the catch also rolls back that movement.
                cmd.Parameters.Clear();
                cmd.CommandText = "EliminarDetalleAjuste";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdAjuste", SqlDbType.Int).Value = idAjuste;
                cmd.Parameters.Add("@IdDetalleAjuste", SqlDbType.Int).Value = idDetalleAjuste;
                cmd.ExecuteNonQuery();

                miTransaccion.Commit();
                return true;
            }
            catch (Exception ex)
            {
                miTransaccion.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleAjuste.cs");
                return false;
            }
            finally
            {
                cnn.Close();
                cmd.Dispose(); cmd = null;
            }
        }
    }
}
