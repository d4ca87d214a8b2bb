/*
 * Maintains the lines of a bundle, chiefly by inserting a line inside one SQL transaction that
 * also computes its tax totals, stores its units and recalculates the line and bundle through
 * stored procedures. The public insert wraps the transactional one and retries it once after a 500
 * ms pause when SQL Server reports a deadlock (error 1205). The transactional method rethrows only
 * that error and handles every other one itself. Deletion uses the same transaction pattern, while
 * the remaining methods are single calls through the Sql helper that log errors and return false,
 * 0 or an empty DataTable instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    public static class DetallePaquete
    {

        /// <summary>
        /// Returns the new IdDetallePaquete, or 0 when both attempts fail or a non-deadlock error
        /// occurs. Note the argument order differs from the inner method: defineCamposExtras moves
        /// ahead of RFCCliente and DiferenciaPrecioNeto.
        /// </summary>
        public static int AgregarDetallePaqueteRetId(int idLicencia, int idUsuario, int IdPaquete, int IdProducto, decimal Cantidad, decimal PrecioUnitario, 
            decimal PorcDescuento, decimal PorcDescuentoCliente, bool AgregarImpuestos, decimal CantidadFiscal, decimal ValorTipoCambio, decimal CantidadBase, string ClaveUnidad, string ClaveUnidadBase, string RFCCliente, decimal DiferenciaPrecioNeto, bool defineCamposExtras = false)
        {
            int id = 0;
            try
            {
                id = AgregarDetallePaqueteRetId_Interno(idLicencia, idUsuario, IdPaquete, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente, AgregarImpuestos, 
                                                        CantidadFiscal, ValorTipoCambio, CantidadBase, ClaveUnidad, ClaveUnidadBase, defineCamposExtras, RFCCliente, DiferenciaPrecioNeto);
            }
            catch (SqlException ex) when (ex.Number == 1205)
            {
                // The first attempt was rolled back inside the inner method before rethrowing, so
                // retrying cannot leave a half-inserted line behind.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message + "----- Intento 1", ex.ToString(), "DetallePaquete.cs");
                try
                {
                    // Only one retry is made. If it deadlocks again, the rethrown exception lands
                    // in the catch below and id stays 0; other errors on the retry are logged
                    // inside the inner method, which then returns 0.
                    System.Threading.Thread.Sleep(500);
                    id = AgregarDetallePaqueteRetId_Interno(idLicencia, idUsuario, IdPaquete, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente, AgregarImpuestos,
                                                            CantidadFiscal, ValorTipoCambio, CantidadBase, ClaveUnidad, ClaveUnidadBase, defineCamposExtras, RFCCliente, DiferenciaPrecioNeto);
                }
                catch (System.Exception ex2)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex2.Message + "----- Intento 2", ex2.ToString(), "DetallePaquete.cs");
                }
            }
            catch (System.Exception ex)
            {
                // Any exception other than a deadlock reaching here, for example from opening the
                // connection, which happens outside the inner try, is logged and 0 is returned.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePaquete.cs");
            }

            return id;
        }

        /// <summary>
        /// Inserts the bundle line, optionally works out its transferred and withheld tax totals,
        /// stores units of measure, recalculates the line and, unless defineCamposExtras is set,
        /// the whole bundle, all in one transaction. A deadlock is rolled back and rethrown so the
        /// caller can retry; any other error is rolled back and logged, and 0 is returned.
        /// </summary>
        public static int AgregarDetallePaqueteRetId_Interno(int idLicencia, int idUsuario, int IdPaquete, int IdProducto, decimal Cantidad, decimal PrecioUnitario,
            decimal PorcDescuento, decimal PorcDescuentoCliente, bool AgregarImpuestos, decimal CantidadFiscal, decimal ValorTipoCambio, decimal CantidadBase, 
            string ClaveUnidad, string ClaveUnidadBase, bool defineCamposExtras, string RFCCliente, decimal DiferenciaPrecioNeto)
        {
            decimal totalImpuestosTrasladados = 0, totalImpuestosRetenidos = 0;
            int id = 0;
            DataTable dt = new DataTable();
            SqlDataReader dr;
            SqlCommand cmd = new SqlCommand();
            SqlTransaction dbTransaction;
            // Open and BeginTransaction sit before the try, so failures there skip rollback and
            // logging here and propagate to the caller.
            SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            conn.Open();
            dbTransaction = conn.BeginTransaction("AgregarDetallePaquete");
            // Must assign both transaction object and connection 
            // to Command object for a pending local transaction
            cmd.Transaction = dbTransaction;
            cmd.Connection = conn;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarDetallePaquete";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("IdPaquete", SqlDbType.Int).Value = IdPaquete;
                cmd.Parameters.Add("IdProducto", SqlDbType.Int).Value = IdProducto;
                cmd.Parameters.Add("Cantidad", SqlDbType.Decimal).Value = Cantidad;
                // The stored price is PrecioUnitario plus DiferenciaPrecioNeto; the tax arithmetic
                // below works from PrecioUnitario as passed in.
                cmd.Parameters.Add("PrecioUnitario", SqlDbType.Money).Value = PrecioUnitario + DiferenciaPrecioNeto;
                cmd.Parameters.Add("PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
                cmd.Parameters.Add("PorcDescuentoCliente", SqlDbType.Money).Value = PorcDescuentoCliente;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                dr = cmd.ExecuteReader();
                dt.Load(dr);
                dr.Close();

                // If the procedure returns no row, id stays 0 and the unit and recalculation
                // procedures below still run with IdDetallePaquete 0.
                if (dt.Rows.Count > 0)
                    id = Convert.ToInt32(dt.Rows[0]["IdDetallePaquete"]);

                if (AgregarImpuestos)
                {
                    DataTable impuestos = ProductosImpuestos.ObtenerProductosImpuestosGeneral(idLicencia, idUsuario, IdProducto, RFCCliente);
                    // Rounding precision comes from the first tax row's NumeroDecimales,
                    // defaulting to 2 when the product has no tax rows; in that case both loops
                    // are skipped and both totals stay 0.
                    int numeroDeDecimales = impuestos.Rows.Count > 0 ? Convert.ToInt32(impuestos.Rows[0]["NumeroDecimales"]) : 2;
                    // A fiscal quantity of 0 is treated as 1, so cuota taxes are never multiplied
                    // by zero for that reason.
                    CantidadFiscal = CantidadFiscal == 0 ? 1 : CantidadFiscal;
                    // Discounted line amount. Example: Cantidad 2, PrecioUnitario 100,
                    // PorcDescuento 10 gives 200 − 200 × 0.10 = 180.
                    decimal baseImp = Cantidad * PrecioUnitario - (Cantidad * PrecioUnitario) * (PorcDescuento / 100);
                    decimal baseImpTotal = CantidadBase * CantidadFiscal;
                    decimal precioUnitario = PrecioUnitario - (PrecioUnitario * (PorcDescuento / 100));
                    precioUnitario = Math.Round(precioUnitario, numeroDeDecimales, MidpointRounding.AwayFromZero);
                    // A zero base, as with a zero price or a 100% discount, becomes 0.000001. Tasa
                    // taxes on it then round to 0 at two or more decimals.
                    if (baseImp == 0)
                        baseImp = Convert.ToDecimal("0.000001");


                    // Taxes marked 'Afecta SubTotal' are split from all others. Except compares
                    // rows by reference, so every row not returned by Select, including rows with
                    // a NULL AplicarEn, falls into the second group.
                    DataRow[] filasImpuestosSubTotal = impuestos.Select(@"AplicarEn = 'Afecta SubTotal'");
                    IEnumerable<DataRow> filasImpuestosTotal = impuestos.AsEnumerable().Except(filasImpuestosSubTotal);


                    // These taxes compound: each one moves baseImp before the next is computed,
                    // and the running base then feeds the second loop.
                    foreach (DataRow dRow in filasImpuestosSubTotal)
                    {
                        string tipoImpuesto = dRow["Tipo"].ToString();
                        string tipoFactor = dRow["TipoFactor"].ToString();
                        decimal tasa = Convert.ToDecimal(dRow["TasaOCuota"]);

                        // Tasa multiplies the running base. Any other factor uses CantidadBase ×
                        // CantidadFiscal × rate divided by ValorTipoCambio; for example 3 × 1 ×
                        // 0.5 / 1 = 1.5. A zero ValorTipoCambio throws DivideByZeroException,
                        // which the generic catch rolls back, logs and turns into 0.
                        decimal impuesto = tipoFactor == "Tasa" ? baseImp * tasa : (baseImpTotal * tasa) / ValorTipoCambio;
                        decimal impuestoPrecioUnitario = tipoFactor == "Tasa" ? precioUnitario * tasa : (CantidadFiscal * tasa) / ValorTipoCambio;
                        // Each tax is rounded on its own, away from zero, before being added, so
                        // 0.125 at two decimals counts as 0.13. Exento rows add nothing to either
                        // total.
                        if (tipoImpuesto == "Trasladado")
                            totalImpuestosTrasladados += tipoFactor == "Exento" ? 0 : Math.Round(impuesto, numeroDeDecimales, MidpointRounding.AwayFromZero);
                        else
                            totalImpuestosRetenidos += tipoFactor == "Exento" ? 0 : Math.Round(impuesto, numeroDeDecimales, MidpointRounding.AwayFromZero);

                        // Continuing the example, a Trasladado Tasa 0.08 on base 180 adds 14.40
                        // and raises the base to 194.40; a retained tax would lower it instead.
                        baseImp = tipoImpuesto == "Trasladado" ? baseImp + impuesto : baseImp - impuesto;
                        precioUnitario = tipoImpuesto == "Trasladado" ? precioUnitario + impuestoPrecioUnitario : precioUnitario - impuestoPrecioUnitario;
                    }

                    // These taxes all apply to the base left by the first loop and do not change
                    // it. In the example, a Trasladado Tasa 0.16 adds 194.40 × 0.16 = 31.104,
                    // which rounds to 31.10, for a transferred total of 45.50.
                    foreach (DataRow dRow in filasImpuestosTotal)
                    {
                        string tipoImpuesto = dRow["Tipo"].ToString();
                        string tipoFactor = dRow["TipoFactor"].ToString();
                        decimal tasa = Convert.ToDecimal(dRow["TasaOCuota"]);

                        decimal impuesto = tipoFactor == "Tasa" ? baseImp * tasa : (baseImpTotal * tasa) / ValorTipoCambio;
                        decimal impuestoPrecioUnitario = tipoFactor == "Tasa" ? precioUnitario * tasa : (CantidadFiscal * tasa) / ValorTipoCambio;
                        if (tipoImpuesto == "Trasladado")
                            totalImpuestosTrasladados += tipoFactor == "Exento" ? 0 : Math.Round(impuesto, numeroDeDecimales, MidpointRounding.AwayFromZero);
                        else
                            totalImpuestosRetenidos += tipoFactor == "Exento" ? 0 : Math.Round(impuesto, numeroDeDecimales, MidpointRounding.AwayFromZero);

                    }
                }

                // Units are stored for the line whether or not taxes were calculated; with
                // AgregarImpuestos false both totals passed below are 0.
                cmd.Parameters.Clear();
                cmd.CommandText = "ActualizarUnidadesMedidaDetallePaquete";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePaquete", SqlDbType.Int).Value = id;
                cmd.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                cmd.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                cmd.Parameters.Add("@CantidadBase", SqlDbType.Decimal).Value = CantidadBase;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularDetallePaqueteConfImpu";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePaquete", SqlDbType.Int).Value = id;
                cmd.Parameters.Add("@ImpuestosTrasladados", SqlDbType.Money).Value = totalImpuestosTrasladados;
                cmd.Parameters.Add("@ImpuestosRetenidos", SqlDbType.Money).Value = totalImpuestosRetenidos;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();


                // With defineCamposExtras set, the bundle-level recalculation is skipped here, and
                // the line is committed with only its own recalculation.
                if (!defineCamposExtras)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "RecalcularPaqueteConfImpu";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdPaquete", SqlDbType.Int).Value = IdPaquete;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.ExecuteNonQuery();
                }

                // Nothing is visible to other connections until this commit. The insert, units and
                // both recalculations succeed or are undone together.
                dbTransaction.Commit();
            }
            catch (SqlException ex) when (ex.Number == 1205)
            {
                // The transaction is rolled back only while it still has a connection, since
                // SqlTransaction.Connection is null once the transaction is no longer usable and
                // Rollback would then throw. It is rethrown so the outer method can retry.
                if (dbTransaction.Connection != null)
                    dbTransaction.Rollback();
                throw;
            }
            catch (Exception ex)
            {
                // Any other error undoes the whole transaction. The id read from the insert is
                // discarded, so callers never receive the id of a rolled-back line.
                dbTransaction.Rollback();
                id = 0;
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePaquete.cs");
            }
            finally
            {
                // The connection is closed on every path, including the rethrow above.
                conn.Close();
                cmd.Dispose();
                cmd = null;
            }

            return id;
        }

        /// <summary>
        /// Deletes the line and, unless defineCamposExtras is set, recalculates the bundle in the
        /// same transaction, so either both happen or neither does. True is returned only after the
        /// commit; any failure is rolled back, logged and reported as false. Like the insert, the
        /// connection is opened outside the try.
        /// </summary>
        public static bool EliminarDetallePaquete(int idLicencia, int idUsuario, int IdPaquete, int IdDetallePaquete, bool defineCamposExtras)
        {
            bool valorRetorno = false;
            SqlCommand cmd = new SqlCommand();
            SqlTransaction dbTransaction;
            SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            conn.Open();
            dbTransaction = conn.BeginTransaction("EliminarDetallePaquete");
            // Must assign both transaction object and connection 
            // to Command object for a pending local transaction
            cmd.Transaction = dbTransaction;
            cmd.Connection = conn;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "EliminarDetallePaquete";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPaquete", SqlDbType.Int).Value = IdPaquete;
                cmd.Parameters.Add("@IdDetallePaquete", SqlDbType.Int).Value = IdDetallePaquete;
                cmd.ExecuteNonQuery();

                if (!defineCamposExtras)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "RecalcularPaqueteConfImpu";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@IdPaquete", SqlDbType.Int).Value = IdPaquete;
                    cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                    cmd.ExecuteNonQuery();
                }
                dbTransaction.Commit();
                valorRetorno = true;
            }
            catch (Exception ex)
            {
                dbTransaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePaquete.cs");
            }
            finally
            {
                conn.Close();
                cmd.Dispose();
                cmd = null;
            }
            return valorRetorno;
        }


        /// <summary>
        /// Returns the procedure's scalar as an int. Errors, including a DBNull result that
        /// Convert.ToInt32 cannot convert, are logged and come back as 0, the same value as a
        /// negative answer.
        /// </summary>
        public static int ExisteProductoyCantidadEnDetPaquete(int idLicencia, int idUsuario, int IdPaquete, int IdProducto, decimal Cantidad)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ExisteProductoyCantidadEnDetPaquete"
                    , CommandType.StoredProcedure
                    , new Sql.Parametro("@IdPaquete", SqlDbType.NVarChar, IdPaquete),
                      new Sql.Parametro("@IdProducto", SqlDbType.NVarChar, IdProducto),
                      new Sql.Parametro("@Cantidad", SqlDbType.Decimal, Cantidad)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePaquete.cs");
                return 0;
            }
        }

        /// <summary>
        /// Hands both bundle ids to the procedure. True means only that the call raised no
        /// exception.
        /// </summary>
        public static bool ClonarDetallesPaquete(int idLicencia, int idUsuario, int IdPaquete, int IdPaqueteAClonar)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ClonarDetallesPaquete",
                new Sql.Parametro("@IdPaquete", SqlDbType.NVarChar, IdPaquete),
                new Sql.Parametro("@IdPaqueteAClonar", SqlDbType.NVarChar, IdPaqueteAClonar),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePaquete.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns every line of the bundle from the view, or an empty, column-less DataTable after
        /// logging an error.
        /// </summary>
        public static DataTable ObtenerDetallePaquete(int idLicencia, int idUsuario, int IdPaquete)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetallePaquete WHERE IdPaquete = @IdPaquete"
                    , new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePaquete.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same view filtered by the line's own id, so at most the rows for one line are returned.
        /// </summary>
        public static DataTable ObtenerDetallePaquetePorIdDetalle(int idLicencia, int idUsuario, int idDetallePaquete)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetallePaquete WHERE IdDetallePaquete = @idDetallePaquete"
                    , new Sql.Parametro("@idDetallePaquete", SqlDbType.Int, idDetallePaquete));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePaquete.cs");
            }
            return dt;
        }

        public static int ObtenertTotalDetallesPaquete(int idLicencia,int idUsuario, int idPaquete)
        {
           
            int retorno = 0;

            try
            {
                // COUNT(IdProducto) counts each line with a non-null product, so a product on two
                // lines counts twice. DISTINCT acts on the single result row. Errors leave the
                // result at 0.
                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, @"SELECT DISTINCT
						                                                        	COUNT(IdProducto) 
						                                                        FROM DetallePaquete
						                                                        WHERE IdPaquete = @IdPaquete"
                           , CommandType.Text, new Sql.Parametro("@IdPaquete", SqlDbType.Int, idPaquete)));
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia,idUsuario,ex.Message,ex.ToString(), "DetallePaquete.cs");
              
            }
            return retorno;
        }

        /// <summary>
        /// Removes every line of the bundle with one statement, without a transaction or bundle
        /// recalculation. True means no exception, even when no rows matched.
        /// </summary>
        public static bool EliminarDetallesPaqueteContPAQi(int idLicencia, int idUsuario, int idPaquete)
        {
            try
            {
                Sql.EjecutarQuery(idLicencia, "DELETE FROM DetallePaquete WHERE IdPaquete = @IdPaquete"
                  , new Sql.Parametro("@IdPaquete", SqlDbType.Int, idPaquete));
            }
            catch(Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePaquete.cs");
                return false;
            }
           
            return true;
        }
    }
}
