/*
 * Writes and reads the tax lines attached to purchase detail lines. Each write method opens its
 * own connection for idLicencia and runs three stored procedures on one command inside one
 * transaction. The steps are the change to the tax line, then RecalcularDetalleCompra for the
 * detail line, then RecalcularCompra for the purchase, so all three commit or roll back together.
 * The read methods select from views, a table or a stored procedure through Sql helpers, each
 * filtered by a single id. Exceptions raised inside their try blocks are passed to
 * Sql.RegistrarError, and the method then returns false, 0 or an empty DataTable instead of
 * throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class DetalleCompraImpuestos
    {
        /// <summary>
        /// Inserts one tax line for IdDetalleCompra, then recomputes that detail line and purchase
        /// IdCompra, and returns true only when all three procedures ran and the commit returned.
        /// The code does not check that IdCompra owns IdDetalleCompra, so the caller must pass the
        /// matching pair or RecalcularCompra runs for a purchase other than the one that changed.
        /// </summary>
        public static bool AgregarDetalleCompraImpuesto(
            int idLicencia,
            int idUsuario,
            int IdDetalleCompra,
            string Tipo,
            decimal BaseImpuesto,
            string Impuesto,
            string TipoFactor,
            decimal TasaOCuota,
            decimal Importe,
            int IdCompra)
        {
            bool ok = false;
            SqlCommand cmd = new SqlCommand();
            SqlTransaction tran;
            SqlConnection con = new SqlConnection(Sql.obtenerCadConexion(idLicencia));

            // The connection is opened and the transaction begun before the try block, so a
            // failure here is not passed to RegistrarError and reaches the caller as an exception
            // rather than as false.
            con.Open();
            tran = con.BeginTransaction("AgregarDetalleCompraImpuesto");
            // One command object carries all three steps, so Transaction and Connection are set
            // once and each step only replaces CommandText, CommandType and the parameters.
            cmd.Transaction = tran;
            cmd.Connection = con;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarDetalleCompraImpuesto";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = Tipo;
                cmd.Parameters.Add("@Base", SqlDbType.Decimal).Value = BaseImpuesto;
                cmd.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = Impuesto;
                cmd.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = TipoFactor;
                cmd.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = TasaOCuota;
                cmd.Parameters.Add("@Importe", SqlDbType.Decimal).Value = Importe;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                // Clearing first keeps the insert's eight parameters from being sent to the
                // recalculation procedure, which takes only two.
                cmd.Parameters.Clear();
                // The recalculation runs after the insert on the same transaction, so it sees the
                // new uncommitted row; the order is insert, detail line, then purchase.
                cmd.CommandText = "RecalcularDetalleCompra";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularCompra";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                // ok is set only after Commit returns, so a failing commit leaves it false and
                // goes to the catch block.
                tran.Commit();
                ok = true;
            }
            catch (Exception ex)
            {
                // Rolling back undoes the insert together with any recalculation that had already
                // run, so a partial change is not kept.
                tran.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            finally
            {
                // Runs on both success and failure, closing the connection and disposing the
                // command before the result is returned.
                con.Close();
                cmd.Dispose();
                cmd = null;
            }
            return ok;
        }

        /// <summary>
        /// Same three steps as AgregarDetalleCompraImpuesto, but the insert procedure's result set
        /// is read to obtain the new tax line id. Returns that id, or 0 when the procedure returned
        /// no row or any step failed.
        /// </summary>
        public static int AgregarDetalleCompraImpuestoRetId(
            int idLicencia,
            int idUsuario,
            int IdDetalleCompra,
            string Tipo,
            decimal BaseImpuesto,
            string Impuesto,
            string TipoFactor,
            decimal TasaOCuota,
            decimal Importe,
            int IdCompra)
        {
            int lastId = 0;
            DataTable dt = new DataTable();
            SqlDataReader dr;
            SqlCommand cmd = new SqlCommand();
            SqlTransaction tran;
            SqlConnection con = new SqlConnection(Sql.obtenerCadConexion(idLicencia));

            con.Open();
            tran = con.BeginTransaction("AgregarDetalleCompraImpuesto");
            cmd.Transaction = tran;
            cmd.Connection = con;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarDetalleCompraImpuesto";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = Tipo;
                cmd.Parameters.Add("@Base", SqlDbType.Decimal).Value = BaseImpuesto;
                cmd.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = Impuesto;
                cmd.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = TipoFactor;
                cmd.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = TasaOCuota;
                cmd.Parameters.Add("@Importe", SqlDbType.Decimal).Value = Importe;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                // ExecuteReader is used because the id comes back as a result row. The reader is
                // closed before the next step because a SqlConnection cannot run another command
                // while a reader is open on it, unless multiple active result sets are enabled.
                dr = cmd.ExecuteReader();
                dt.Load(dr);
                dr.Close();
                // Only the first row's IdDetalleCompraImpuestos column is read. A row holding 57
                // gives lastId 57, while an empty result keeps 0 even though the recalculations
                // still run and commit.
                if (dt.Rows.Count > 0) lastId = Convert.ToInt32(dt.Rows[0]["IdDetalleCompraImpuestos"]);

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularDetalleCompra";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularCompra";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                // lastId may already be set when a later step fails; it is reset to 0 there
                // because the insert is rolled back.
                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                lastId = 0;
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            finally
            {
                con.Close();
                cmd.Dispose();
                cmd = null;
            }
            return lastId;
        }

        /// <summary>
        /// Deletes tax line IdDetalleCompraImpuesto and recomputes its detail line and purchase in
        /// one transaction, returning true only after the commit. The delete procedure receives
        /// both ids but no user id, unlike the two recalculation steps.
        /// </summary>
        public static bool EliminarDetalleCompraImpuesto(
            int idLicencia,
            int idUsuario,
            int IdDetalleCompraImpuesto,
            int IdDetalleCompra,
            int IdCompra)
        {
            bool ok = false;
            SqlCommand cmd = new SqlCommand();
            SqlTransaction tran;
            SqlConnection con = new SqlConnection(Sql.obtenerCadConexion(idLicencia));

            con.Open();
            tran = con.BeginTransaction("EliminarDetCompraImpuesto");
            cmd.Transaction = tran;
            cmd.Connection = con;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "EliminarDetalleCompraImpuesto";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetalleCompraImpuesto", SqlDbType.Int).Value = IdDetalleCompraImpuesto;
                cmd.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularDetalleCompra";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularCompra";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                tran.Commit();
                ok = true;
            }
            catch (Exception ex)
            {
                tran.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            finally
            {
                con.Close();
                cmd.Dispose();
                cmd = null;
            }
            return ok;
        }

        /// <summary>
        /// Returns the view rows for one tax line id. If the query throws, the table created above
        /// is returned, so an error and a missing row both give an empty table, the error one also
        /// having no columns.
        /// </summary>
        public static DataTable ObtenerDetalleCompraImpuesto(
            int idLicencia,
            int idUsuario,
            int IdDetalleCompraImpuesto)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleCompraImpuestos WHERE IdDetalleCompraImpuesto = @IdDetalleCompraImpuesto",
                    new Sql.Parametro("@IdDetalleCompraImpuesto", SqlDbType.Int, IdDetalleCompraImpuesto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists all tax lines of one purchase detail line, reading the same view as the method
        /// above but filtering on IdDetalleCompra instead.
        /// </summary>
        public static DataTable ObtenerDetalleCompraImpuestos(
            int idLicencia,
            int idUsuario,
            int IdDetalleCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleCompraImpuestos WHERE IdDetalleCompra = @IdDetalleCompra",
                    new Sql.Parametro("@IdDetalleCompra", SqlDbType.Int, IdDetalleCompra));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// This and the next two readers differ only in the view they select from, each filtered by
        /// IdCompra; what each view groups or totals is defined in the database, not in this code.
        /// </summary>
        public static DataTable ObtenerDetalleCompraImpuestosResumen(
            int idLicencia,
            int idUsuario,
            int IdCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleCompraImpuestosResumen WHERE IdCompra = @IdCompra",
                    new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerDetalleCompraImpuestosResumenPorTipo(
            int idLicencia,
            int idUsuario,
            int IdCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleCompraImpuestosResumenPorTipo WHERE IdCompra = @IdCompra",
                    new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerDetalleCompraImpuestosTotalPorTipo(
            int idLicencia,
            int idUsuario,
            int IdCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM vwDetalleCompraImpuestosTotalPorTipo WHERE IdCompra = @IdCompra",
                    new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            return dt;
        }

        public static DataTable ObtenerDetalleCompraImpuestosPorIdCompra(
            int idLicencia,
            int idUsuario,
            int idCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerDetalleCompraImpuestosPorIdCompra",
                    new Sql.Parametro("@IdCompra", SqlDbType.Int, idCompra));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Sums Importe over the tax lines marked 'Desglosar' across every detail line of purchase
        /// idCompra, giving one row per Tipo, Impuesto, TipoFactor and rate. For TipoFactor 'Cuota'
        /// the rate is replaced by '1' in both SELECT and GROUP BY, so such rows of the same kind
        /// merge whatever their TasaOCuota. Two Cuota rows at 0.5 and 2 with amounts 10 and 20 give
        /// one row with rate 1 and Importe 30, while two other rows at 0.16 and 0.08 stay separate.
        /// </summary>
        public static DataTable ObtenerDetalleCompraImpuestosADesglosar(
            int idLicencia,
            int idUsuario,
            int idCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT Tipo,Impuesto,TipoFactor, CASE TipoFactor WHEN 'Cuota' THEN '1' ELSE TasaOCuota END TasaOCuota,Sum(Importe) Importe
                                                            FROM DetalleCompraImpuestos
                                                            WHERE IdDetalleCompra in (SELECT IdDetalleCompra FROM DetalleCompra WHERE IdCompra = @IdCompra) AND Desglosar = 'Desglosar'
                                                            GROUP BY Tipo,Impuesto,TipoFactor,CASE TipoFactor WHEN 'Cuota' THEN '1' ELSE TasaOCuota END",
                    new Sql.Parametro("@IdCompra", SqlDbType.Int, idCompra));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompraImpuestos.cs");
            }
            return dt;
        }
    }
}
