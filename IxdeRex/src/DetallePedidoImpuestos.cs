/*
 * Stores, deletes and reports the tax rows attached to order lines in SQL Server. Every call takes
 * a license id, which picks the connection string and the error log entry. The single-row add and
 * delete methods each open their own connection and transaction, run the insert or delete
 * procedure, then recalculate the line and then the whole order before committing, so all three
 * steps land together or not at all. Two of them retry once after a deadlock. The internal methods
 * instead run on a SqlCommand supplied by the caller, and AgregarDetallePedidoImpuestos derives
 * each tax's base and amount from the line's quantity, price, discounts and configured taxes. The
 * query methods log errors and return an empty DataTable or zero instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    /// <summary>
    /// The class is static and has no fields, so calls share no state beyond the database; each
    /// call either opens its own connection or works on the command it is given.
    /// </summary>
    public static class DetallePedidoImpuestos
    {
        /// <summary>
        /// Adds one tax row, then recalculates its line and its order, returning true only when the
        /// transaction committed. A deadlock (error 1205) on the first attempt is logged and
        /// retried once after 500 ms. Any other exception, or any failure of the retry, is logged
        /// and returns false, so no exception leaves this method.
        /// </summary>
        public static bool AgregarDetallePedidoImpuesto(int idLicencia, int idUsuario, int idDetallePedido, string tipo, decimal baseImpuesto, string impuesto, string tipoFactor, decimal tasaOCuota, decimal importe, int idPedido)
        {
            try
            {
                return AgregarDetallePedidoImpuesto_Interno(idLicencia, idUsuario, idDetallePedido, tipo, baseImpuesto, impuesto, tipoFactor, tasaOCuota, importe, idPedido);
            }
            catch (SqlException ex) when (ex.Number == 1205)
            {
                // Deadlock victim: reintentar una vez
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message + "----- Intento 1", ex.ToString(), "DetallePedidoImpuestos.cs");
                // The inner method rolled back the first attempt before rethrowing, so the retry
                // repeats all three procedures on a new connection and transaction.
                try
                {
                    System.Threading.Thread.Sleep(500); // breve espera
                    return AgregarDetallePedidoImpuesto_Interno(idLicencia, idUsuario, idDetallePedido, tipo, baseImpuesto, impuesto, tipoFactor, tasaOCuota, importe, idPedido);
                }
                catch (Exception ex2)
                {
                    // The second failure ends here whatever its kind, deadlock included; there is
                    // no third attempt.
                    Sql.RegistrarError(idLicencia, idUsuario, ex2.Message + "----- Intento 2", ex2.ToString(), "DetallePedidoImpuestos.cs");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors other than deadlocks are logged once and never retried, including errors
                // raised while opening the connection inside the inner method.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs the insert, then the line recalculation, then the order recalculation in one
        /// transaction on a new connection. A failure at any step rolls back the earlier ones and
        /// is rethrown, so the public wrapper can decide whether to retry.
        /// </summary>
        private static bool AgregarDetallePedidoImpuesto_Interno(int idLicencia, int idUsuario, int idDetallePedido, string tipo, decimal baseImpuesto, string impuesto, string tipoFactor, decimal tasaOCuota, decimal importe, int idPedido)
        {
            var cmd = new SqlCommand();

            var cnx = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            // Open and BeginTransaction sit before the try below, so an exception from them
            // reaches the wrapper without passing through the rollback.
            cnx.Open();
            SqlTransaction trans = cnx.BeginTransaction("AgregarDetallePedidoImpuesto");
            // SqlClient rejects a command on a connection with a pending local transaction unless
            // the command carries that transaction, so this assignment is required for every
            // ExecuteNonQuery below.
            cmd.Transaction = trans;
            cmd.Connection = cnx;

            try
            {
                // The same command object is reused for all three procedures, so its parameters
                // are cleared before each one is built.
                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarDetallePedidoImpuesto";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = idDetallePedido;
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = tipo;
                cmd.Parameters.Add("@Base", SqlDbType.Decimal).Value = baseImpuesto;
                cmd.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = impuesto;
                cmd.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = tipoFactor;
                cmd.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = tasaOCuota;
                cmd.Parameters.Add("@Importe", SqlDbType.Decimal).Value = importe;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                // ExecuteNonQuery discards any result set, so this path never learns the new row's
                // id; AgregarDetallePedidoImpuestoRetId reads it with ExecuteScalar instead.
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularDetallePedido";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = idDetallePedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularPedido";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                // Commit is reached only after all three procedures returned without error, so
                // true means all of them were committed together.
                trans.Commit();
                return true;
            }
            catch (Exception)
            {
                // Undoes the insert and any recalculation already run before the exception
                // propagates with its original stack.
                trans.Rollback();
                throw; // para reintentar en el catch externo
            }
            finally
            {
                // Runs after both commit and rollback, so each attempt releases its connection
                // before the wrapper sleeps and retries.
                cnx.Close();
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Same deadlock-retry wrapper and the same false-on-failure contract as
        /// AgregarDetallePedidoImpuesto, for tax rows that also carry Desglosar, AplicarEn, Orden
        /// and Identificador.
        /// </summary>
        public static bool AgregarDetallePedidoImpuestoConfigImpu(int IdLicencia, int IdUsuario, int IdDetallePedido, string Tipo, decimal BaseImpuesto, string Impuesto, string TipoFactor, decimal TasaOCuota, decimal Importe, string Desglosar, string AplicarEn, int Orden, string Identificador, int IdPedido)
        {
            try
            {
                return AgregarDetallePedidoImpuestoConfigImpu_Interno(IdLicencia, IdUsuario, IdDetallePedido, Tipo, BaseImpuesto, Impuesto, TipoFactor, TasaOCuota, Importe, Desglosar, AplicarEn, Orden, Identificador, IdPedido);
            }
            catch (SqlException ex) when (ex.Number == 1205)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message + "----- Intento 1", ex.ToString(), "DetallePedidoImpuestos.cs");
                try
                {
                    System.Threading.Thread.Sleep(500); // breve espera
                    return AgregarDetallePedidoImpuestoConfigImpu_Interno(IdLicencia, IdUsuario, IdDetallePedido, Tipo, BaseImpuesto, Impuesto, TipoFactor, TasaOCuota, Importe, Desglosar, AplicarEn, Orden, Identificador, IdPedido);
                }
                catch (Exception ex2)
                {
                    Sql.RegistrarError(IdLicencia, IdUsuario, ex2.Message + "----- Intento 2", ex2.ToString(), "DetallePedidoImpuestos.cs");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
                return false;
            }
        }

        /// <summary>
        /// Mirrors AgregarDetallePedidoImpuesto_Interno, but calls the ConfImp insert and the
        /// ConfImpu recalculation procedures, in the same insert, line, order sequence inside one
        /// transaction.
        /// </summary>
        private static bool AgregarDetallePedidoImpuestoConfigImpu_Interno(int IdLicencia, int IdUsuario, int IdDetallePedido, string Tipo, decimal BaseImpuesto, string Impuesto, string TipoFactor, decimal TasaOCuota, decimal Importe, string Desglosar, string AplicarEn, int Orden, string Identificador, int IdPedido)
        {
            var cmd = new SqlCommand();

            var cnx = new SqlConnection(Sql.obtenerCadConexion(IdLicencia));
            cnx.Open();
            SqlTransaction trans = cnx.BeginTransaction("AgregarDetallePedidoImpuesto");
            cmd.Transaction = trans;
            cmd.Connection = cnx;

            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarDetallePedidoImpuestoConfImp";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = IdDetallePedido;
                cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = Tipo;
                cmd.Parameters.Add("@Base", SqlDbType.Decimal).Value = BaseImpuesto;
                cmd.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = Impuesto;
                cmd.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = TipoFactor;
                cmd.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = TasaOCuota;
                // An Exento factor stores 0 whatever Importe was passed; the comparison is
                // case-sensitive, so 'exento' keeps the amount. Example: TipoFactor 'Exento' with
                // Importe 16.00 stores 0; 'Tasa' with 16.00 stores 16.00.
                cmd.Parameters.Add("@Importe", SqlDbType.Decimal).Value = (TipoFactor == "Exento" ? 0m : Importe);
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = IdUsuario;
                cmd.Parameters.Add("@Desglosar", SqlDbType.NVarChar).Value = Desglosar;
                cmd.Parameters.Add("@AplicarEn", SqlDbType.NVarChar).Value = AplicarEn;
                cmd.Parameters.Add("@Orden", SqlDbType.Int).Value = Orden;
                cmd.Parameters.Add("@Identificador", SqlDbType.NVarChar).Value = Identificador;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                // The ConfImpu recalculation procedures take the place of RecalcularDetallePedido
                // and RecalcularPedido used by the plain variant.
                cmd.CommandText = "RecalcularDetallePedidoConfImpu";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = IdDetallePedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = IdUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularPedidoConfImpu";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = IdPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = IdUsuario;
                cmd.ExecuteNonQuery();

                trans.Commit();
                return true;
            }
            catch (Exception)
            {
                trans.Rollback();
                throw; // para reintentar en el catch externo
            }
            finally
            {
                cnx.Close();
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Adds a tax row like AgregarDetallePedidoImpuesto but returns the id the insert procedure
        /// sends back, with no deadlock retry. A result of 0 means no id was obtained, either
        /// because a step failed and everything was rolled back or because the scalar was null.
        /// </summary>
        public static int AgregarDetallePedidoImpuestoRetId(int idLicencia, int idUsuario, int idDetallePedido, string tipo, decimal baseImpuesto, string impuesto, string tipoFactor, decimal tasaOCuota, decimal importe, int idPedido)
        {
            var cmd = new SqlCommand();
            var cnx = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            cnx.Open();
            SqlTransaction trans = cnx.BeginTransaction("AgregarDetallePedidoImpRetId");

            cmd.Transaction = trans;
            cmd.Connection = cnx;
            // Starts at 0 and is reset to 0 in the catch, so an id read from the insert is not
            // returned when a later recalculation fails and the insert is rolled back.
            int idDPI = 0;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "AgregarDetallePedidoImpuestoRetId";
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePedido", System.Data.SqlDbType.Int).Value = idDetallePedido;
                cmd.Parameters.Add("@Tipo", System.Data.SqlDbType.NVarChar).Value = tipo;
                cmd.Parameters.Add("@Base", System.Data.SqlDbType.Decimal).Value = baseImpuesto;
                cmd.Parameters.Add("@Impuesto", System.Data.SqlDbType.NVarChar).Value = impuesto;
                cmd.Parameters.Add("@TipoFactor", System.Data.SqlDbType.NVarChar).Value = tipoFactor;
                cmd.Parameters.Add("@TasaOCuota", System.Data.SqlDbType.Decimal).Value = tasaOCuota;
                cmd.Parameters.Add("@Importe", System.Data.SqlDbType.Decimal).Value = importe;
                cmd.Parameters.Add("@IdUsuario", System.Data.SqlDbType.Int).Value = idUsuario;
                // ExecuteScalar returns the first column of the first row the procedure selects.
                // Convert.ToInt32 turns a null reference into 0 and throws on DBNull, which lands
                // in the catch.
                idDPI = Convert.ToInt32(cmd.ExecuteScalar());

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularDetallePedido";
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePedido", System.Data.SqlDbType.Int).Value = idDetallePedido;
                cmd.Parameters.Add("@IdUsuario", System.Data.SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularPedido";
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPedido", System.Data.SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@IdUsuario", System.Data.SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                idDPI = 0;
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AgregarDetallePedidoImpuestoRetId.cs");
            }
            finally
            {
                cnx.Close();
                cmd.Dispose();
            }
            // Reached on every path through the try; exceptions from Open or BeginTransaction
            // happen before it and escape to the caller instead.
            return idDPI;
        }

        /// <summary>
        /// Creates the tax rows for an order line from the product's configured taxes, or from the
        /// package's when IdPaquete is positive and defineCamposExtra is true. It runs on the
        /// caller's command, so its statements join whatever connection and transaction the caller
        /// set, and it neither commits nor recalculates totals. Any exception returns false without
        /// logging; rows already written stay with the caller to keep or undo.
        /// </summary>
        internal static bool AgregarDetallePedidoImpuestos(SqlCommand cmd, int idLicencia, int idUsuario, int IdDetallePedido, int idProducto, decimal cantidad, decimal precioUnitario, decimal porcDescuento, decimal porcDescuentoCliente, decimal porcDescuentoGlobal, string observaciones, bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio, decimal CantidadBase, decimal ValorTipoCambioPrecioPrecioProducto, string RFCCliente, int IdPaquete = 0, bool defineCamposExtra = false)
        {
            try
            {
                if (IdDetallePedido > 0)
                {
                    DataTable impuestosProducto;
                    // Both conditions are needed; a package id without defineCamposExtra falls
                    // back to the product's taxes looked up by idProducto.
                    if (((IdPaquete > 0) && defineCamposExtra))
                        impuestosProducto = Paquetes.ObtenerImpuestosPaqueteGeneral(idLicencia, idUsuario, IdPaquete, RFCCliente);
                    else
                        impuestosProducto = ProductosImpuestos.ObtenerProductosImpuestosGeneral(idLicencia, idUsuario, idProducto, RFCCliente);

                    // Every rounding below uses the first configured row's NumeroDecimales, or 2
                    // when there are no rows. With no rows neither loop runs, so only
                    // precioUnitario2 uses the default.
                    int numDec = impuestosProducto.Rows.Count > 0 ? Convert.ToInt32(impuestosProducto.Rows[0]["NumeroDecimales"]) : 2;


                    // A fiscal quantity of 0 counts as 1, so Cuota amounts are not zeroed through
                    // it. Example: CantidadFiscal 0 with CantidadBase 3 gives cantidadFiscal2 = 3.
                    CantidadFiscal = (CantidadFiscal == 0 ? 1 : CantidadFiscal);

                    // Line subtotal after discounts: the first discount comes off the gross
                    // amount, and the client and global discounts each compound on what remains.
                    // Example: cantidad 2, price 100 and 10, 5 and 0 percent give 200 - 20 = 180,
                    // then 180 - 9 = 171, then 171.
                    decimal subtotal = cantidad * precioUnitario;
                    subtotal -= (cantidad * precioUnitario) * (porcDescuento / 100);
                    subtotal -= subtotal * (porcDescuentoCliente / 100);
                    subtotal -= subtotal * (porcDescuentoGlobal / 100);

                    // Ratio of line quantity to CantidadBase, used only by the non-Tasa branch of
                    // montoimp2. A CantidadBase of 0 throws DivideByZeroException and the method
                    // returns false. A ratio of 0 (zero quantity) becomes 1, so the later division
                    // by pxc cannot fail.
                    decimal pxc = cantidad / CantidadBase;
                    pxc = pxc == 0 ? 1 : pxc;

                    // Quantity that non-Tasa amounts are charged on, also stored as Base for those
                    // rows. Example: CantidadBase 3 and CantidadFiscal 1 give 3.
                    decimal cantidadFiscal2 = CantidadBase * CantidadFiscal;
                    // Unit price with the same three discounts compounded. Example: 100 with 10, 5
                    // and 0 percent gives 90, then 85.5, then 85.5.
                    decimal precioUnitario2 = precioUnitario;
                    precioUnitario2 -= precioUnitario2 * (porcDescuento / 100);
                    precioUnitario2 -= precioUnitario2 * (porcDescuentoCliente / 100);
                    precioUnitario2 -= precioUnitario2 * (porcDescuentoGlobal / 100);

                    // Rounded once here; per-unit tax amounts below are computed from this rounded
                    // value and are not rounded themselves.
                    precioUnitario2 = Math.Round(precioUnitario2, numDec, MidpointRounding.AwayFromZero);

                    // A zero subtotal, from zero quantity, zero price or a full discount, becomes
                    // 0.000001. That rounds to a stored Base of 0 at two decimals and gives Tasa
                    // amounts that also round to 0.
                    if (subtotal == 0)
                        subtotal = Convert.ToDecimal("0.000001");

                    // Rows whose AplicarEn is exactly 'Afecta SubTotal' run first because they
                    // change the subtotal; all other rows run afterwards against the subtotal
                    // those rows left.
                    var impuestosAfectaSubtotal = impuestosProducto.Select("AplicarEn = 'Afecta SubTotal'");
                    // Except compares DataRow references, so it removes exactly the rows Select
                    // returned and keeps all others, including rows whose AplicarEn is null or
                    // different. It is evaluated when the second loop starts, and the first loop
                    // does not alter the table's rows.
                    var impuestosExceptAfectaSubtotal = impuestosProducto.AsEnumerable().Except(impuestosAfectaSubtotal);
                    // Starts from the unit price before discounts and changes only by the per-unit
                    // amounts of No Desglosar rows.
                    decimal nuevoPrecioFinal = precioUnitario;
                    foreach (DataRow cabecera in impuestosAfectaSubtotal)
                    {
                        string timp = cabecera["Tipo"].ToString();
                        string tipoFactorimp = cabecera["TipoFactor"].ToString();
                        decimal tasaCuota = Convert.ToDecimal(cabecera["TasaOCuota"]);

                        // 'Peticion Cliente/Producto' becomes Desglosar when either the client or
                        // the product flag is true and No Desglosar when both are false; any other
                        // value is used unchanged.
                        string desglosarImp = cabecera["Desglosar"].ToString() == "Peticion Cliente/Producto" ? (DesglosarImpuestosCliente || DesglosarImpuestosProducto ? "Desglosar" : "No Desglosar") : cabecera["Desglosar"].ToString();

                        // Line amount: Tasa multiplies the current subtotal by the rate. Every
                        // other factor, Exento included, multiplies cantidadFiscal2 by the quota
                        // and by the ratio of the two exchange rates. Example: subtotal 171 at
                        // 0.16 gives 27.36; cantidadFiscal2 3, quota 2 and rates 20 and 20 give 6.
                        // A ValorTipoCambio of 0 throws only in the non-Tasa branch.
                        decimal montoimp = tipoFactorimp == "Tasa" ? subtotal * tasaCuota : cantidadFiscal2 * tasaCuota * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;
                        // Per-unit amount: Tasa takes the rounded discounted unit price times the
                        // rate; otherwise CantidadFiscal times the quota, divided by pxc and
                        // converted the same way. Example: 85.5 at 0.16 gives 13.68;
                        // CantidadFiscal 1, quota 2, pxc 1 and equal rates give 2.
                        decimal montoimp2 = tipoFactorimp == "Tasa" ? precioUnitario2 * tasaCuota : CantidadFiscal * tasaCuota / pxc * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;

                        // Taxes not broken out are folded into the line's unit price: a Trasladado
                        // amount raises it and any other Tipo lowers it. The line is rewritten
                        // with the running price each time such a row is met. Example: 100 plus
                        // 13.68 gives 113.68.
                        if (desglosarImp == "No Desglosar")
                        {
                            nuevoPrecioFinal = timp == "Trasladado" ? nuevoPrecioFinal + montoimp2 : nuevoPrecioFinal - montoimp2;

                            cmd.Parameters.Clear();
                            cmd.CommandText = "ModificarDetallePedido";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = IdDetallePedido;
                            // Only the unit price is computed here; Cantidad goes as 0, and the
                            // discounts and observaciones are passed through as received.
                            cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = 0;
                            // Rounded when sent but kept unrounded in nuevoPrecioFinal, so
                            // rounding does not accumulate across several No Desglosar rows.
                            cmd.Parameters.Add("@PrecioUnitario", SqlDbType.Money).Value = Math.Round(nuevoPrecioFinal, numDec, MidpointRounding.AwayFromZero);


                            cmd.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = porcDescuento;
                            cmd.Parameters.Add("@PorcDescuentoCliente", SqlDbType.Decimal).Value = porcDescuentoCliente;
                            cmd.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = observaciones;
                            cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                            cmd.ExecuteNonQuery();
                        }

                        // The tax row is written whether or not it was folded into the price, with
                        // its resolved Desglosar value, which the query methods below filter on.
                        cmd.Parameters.Clear();
                        cmd.CommandText = "AgregarDetallePedidoImpuestoConfImp";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = IdDetallePedido;
                        cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = timp;
                        // Base is the rounded running subtotal for Tasa and Exento rows and the
                        // unrounded cantidadFiscal2 for any other factor. Example: subtotal 171
                        // gives Base 171.00; a Cuota row with cantidadFiscal2 3 gives Base 3.
                        cmd.Parameters.Add("@Base", SqlDbType.Decimal).Value = tipoFactorimp == "Tasa" || tipoFactorimp == "Exento" ? Math.Round(subtotal, numDec, MidpointRounding.AwayFromZero) : cantidadFiscal2;
                        cmd.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = cabecera["Impuesto"].ToString();
                        cmd.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = tipoFactorimp;
                        cmd.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = tasaCuota;
                        // Exento rows store 0 even though montoimp was computed. Others store
                        // montoimp rounded away from zero, so at two decimals 27.364 becomes 27.36
                        // and 27.365 becomes 27.37.
                        cmd.Parameters.Add("@Importe", SqlDbType.Decimal).Value = tipoFactorimp == "Exento" ? 0 : Math.Round(montoimp, numDec, MidpointRounding.AwayFromZero);
                        cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                        cmd.Parameters.Add("@Desglosar", SqlDbType.NVarChar).Value = desglosarImp;
                        cmd.Parameters.Add("@AplicarEn", SqlDbType.NVarChar).Value = cabecera["AplicarEn"].ToString();
                        // A DBNull Orden makes Convert.ToInt32 throw, which returns false after
                        // earlier rows were already written on the caller's command.
                        cmd.Parameters.Add("@Orden", SqlDbType.Int).Value = Convert.ToInt32(cabecera["Orden"]);
                        cmd.Parameters.Add("@Identificador", SqlDbType.NVarChar).Value = cabecera["Identificador"].ToString();
                        cmd.ExecuteNonQuery();

                        // Afecta SubTotal rows compound: the subtotal and per-unit price carry
                        // each amount forward. Example: 171 with a 0.16 Trasladado becomes 198.36,
                        // so any later 0.10 Tasa row in either loop computes 19.836 instead of
                        // 17.10.
                        subtotal = timp == "Trasladado" ? subtotal + montoimp : subtotal - montoimp;
                        precioUnitario2 = timp == "Trasladado" ? precioUnitario2 + montoimp2 : precioUnitario2 - montoimp2;
                    }

                    // These rows use the subtotal and unit price left by the first loop but never
                    // change them, so they do not compound on each other. Otherwise each is
                    // computed, folded into the price and stored exactly as in the first loop.
                    foreach (DataRow cabecera in impuestosExceptAfectaSubtotal)
                    {
                        string timp = cabecera["Tipo"].ToString();
                        string tipoFactorimp = cabecera["TipoFactor"].ToString();
                        decimal tasaCuota = Convert.ToDecimal(cabecera["TasaOCuota"]);
                        string desglosarImp = cabecera["Desglosar"].ToString() == "Peticion Cliente/Producto" ? (DesglosarImpuestosCliente || DesglosarImpuestosProducto ? "Desglosar" : "No Desglosar") : cabecera["Desglosar"].ToString();

                        decimal montoimp = tipoFactorimp == "Tasa" ? subtotal * tasaCuota : cantidadFiscal2 * tasaCuota * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;
                        decimal montoimp2 = tipoFactorimp == "Tasa" ? precioUnitario2 * tasaCuota : CantidadFiscal * tasaCuota / pxc * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;

                        if (desglosarImp == "No Desglosar")
                        {
                            nuevoPrecioFinal = timp == "Trasladado" ? nuevoPrecioFinal + montoimp2 : nuevoPrecioFinal - montoimp2;

                            cmd.Parameters.Clear();
                            cmd.CommandText = "ModificarDetallePedido";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = IdDetallePedido;
                            cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = 0;
                            cmd.Parameters.Add("@PrecioUnitario", SqlDbType.Money).Value = Math.Round(nuevoPrecioFinal, numDec, MidpointRounding.AwayFromZero);
                            cmd.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = porcDescuento;
                            cmd.Parameters.Add("@PorcDescuentoCliente", SqlDbType.Decimal).Value = porcDescuentoCliente;
                            cmd.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = observaciones;
                            cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                            cmd.ExecuteNonQuery();
                        }
                        cmd.Parameters.Clear();
                        cmd.CommandText = "AgregarDetallePedidoImpuestoConfImp";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = IdDetallePedido;
                        cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = timp;
                        cmd.Parameters.Add("@Base", SqlDbType.Decimal).Value = tipoFactorimp == "Tasa" || tipoFactorimp == "Exento" ? Math.Round(subtotal, numDec, MidpointRounding.AwayFromZero) : cantidadFiscal2;
                        cmd.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = cabecera["Impuesto"].ToString();
                        cmd.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = tipoFactorimp;
                        cmd.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = tasaCuota;
                        cmd.Parameters.Add("@Importe", SqlDbType.Decimal).Value = tipoFactorimp == "Exento" ? 0 : Math.Round(montoimp, numDec, MidpointRounding.AwayFromZero);
                        cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                        cmd.Parameters.Add("@Desglosar", SqlDbType.NVarChar).Value = desglosarImp;
                        cmd.Parameters.Add("@AplicarEn", SqlDbType.NVarChar).Value = cabecera["AplicarEn"].ToString();
                        cmd.Parameters.Add("@Orden", SqlDbType.Int).Value = Convert.ToInt32(cabecera["Orden"]);
                        cmd.Parameters.Add("@Identificador", SqlDbType.NVarChar).Value = cabecera["Identificador"].ToString();
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                return false;
            }
            // Also reached when IdDetallePedido is 0 or less or there are no configured taxes, so
            // true does not mean any row was written.
            return true;
        }

        /// <summary>
        /// Deletes every tax row of one order line on the caller's command, so the delete joins the
        /// caller's connection and transaction and no recalculation follows. Errors are logged and
        /// reported as false.
        /// </summary>
        internal static bool EliminarDetallePedidoImpuestos(SqlCommand cmd, int idLicencia, int idUsuario, int idDetallePedido)
        {
            bool bRes = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "EliminarDetallePedidoImpuestoPorIdDetallePedido";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@idDetallePedido", SqlDbType.Int).Value = idDetallePedido;
                cmd.ExecuteNonQuery();
                bRes = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// Same delete as the overload above, run through Sql.EjecutarSP without a caller command
        /// and without recalculating line or order. True means the call returned without an
        /// exception.
        /// </summary>
        public static bool EliminarDetallePedidoImpuestos(int idLicencia, int idUsuario, int idDetallePedido)
        {
            try
            {

                Sql.EjecutarSP(idLicencia, "EliminarDetallePedidoImpuestoPorIdDetallePedido", new Sql.Parametro[]
                    {
                        new Sql.Parametro("@idDetallePedido", SqlDbType.Int, idDetallePedido)
                    });

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedido.cs");
                return false;
            }
        }

        /// <summary>
        /// Deletes one tax row, then recalculates its line and then its order in one new
        /// transaction, returning true only on commit. There is no deadlock retry; any failure
        /// rolls back all three steps, is logged and returns false.
        /// </summary>
        public static bool EliminarDetallePedidoImpuesto(int idLicencia, int idUsuario, int idDetallePedidoImpuesto, int idDetallePedido, int idPedido)
        {
            var cmd = new SqlCommand();
            var cnx = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            cnx.Open();
            SqlTransaction trans = cnx.BeginTransaction("EliminarDetallePedidoImpuesto");

            cmd.Transaction = trans;
            cmd.Connection = cnx;
            bool bRes = false;
            try
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "EliminarDetallePedidoImpuesto";
                cmd.CommandType = CommandType.StoredProcedure;
                // Nothing here checks that idPedido owns idDetallePedido; the order recalculation
                // runs for whichever order is passed.
                cmd.Parameters.Add("@IdDetallePedidoImpuesto", SqlDbType.Int).Value = idDetallePedidoImpuesto;
                cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = idDetallePedido;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularDetallePedido";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = idDetallePedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "RecalcularPedido";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                trans.Commit();
                bRes = true;
            }
            catch (Exception ex)
            {
                trans.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
                bRes = false;
            }
            finally
            {
                cnx.Close();
                cmd.Dispose();
            }
            return bRes;
        }

        /// <summary>
        /// Reads every view column for one order line. On failure it logs and returns the DataTable
        /// created above, which has no rows and no columns, so code reading columns by name from it
        /// will throw.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestos(int idLicencia, int idUsuario, int idDetallePedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetallePedidoImpuestos WHERE IdDetallePedido = @IdDetallePedido", new[] {
                            new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, idDetallePedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same view, filtered by the tax row's own id instead of the line id, with the same
        /// empty-table result on error.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuesto(int idLicencia, int idUsuario, int idDetallePedidoImpuesto)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetallePedidoImpuestos WHERE IdDetallePedidoImpuesto = @IdDetallePedidoImpuesto", new[] {
                            new Sql.Parametro("@IdDetallePedidoImpuesto", SqlDbType.Int, idDetallePedidoImpuesto)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same lookup by line against the RH view, with the same error handling.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosRH(int idLicencia, int idUsuario, int idDetallePedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetallePedidoImpuestosRH WHERE IdDetallePedido = @IdDetallePedido", new[] {
                            new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, idDetallePedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Export rows for one line: tax columns read from the table, a ClaveImpuesto computed in
        /// the query and the product's CantidadFiscal. The CASE maps 'ISR' and 'ISR RPT' to '001',
        /// 'IVA' to '002' and any other Impuesto, null included, to '003'. Both joins are inner, so
        /// tax rows whose line or product is missing are left out.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosExportar(int idLicencia, int idUsuario, int idDetallePedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT     
	                                                            dpi.IdDetallePedidoImpuesto, dpi.IdDetallePedido, dpi.Tipo, dpi.Base, dpi.Impuesto, dpi.TipoFactor, dpi.TasaOCuota, dpi.Importe, 
	                                                            dpi.IdUsuarioAlta, dpi.FechaHoraAlta, dpi.IdUsuarioCambio, 
                                                                dpi.FechaHoraCambio, CASE dpi.Impuesto WHEN 'ISR' THEN '001' WHEN 'IVA' THEN '002' WHEN 'ISR RPT' THEN '001' ELSE '003' END AS ClaveImpuesto, dpi.Identificador, 
	                                                            dpi.Desglosar, dpi.AplicarEn, dpi.Orden, P.CantidadFiscal
                                                            FROM dbo.DetallePedidoImpuestos AS dpi
                                                            INNER JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
                                                            INNER JOIN Productos P ON P.IdProducto = dp.IdProducto
                                                            WHERE dpi.IdDetallePedido = @IdDetallePedido", new[] {
                            new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, idDetallePedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Only rows whose Desglosar is exactly 'Desglosar' for one line, read from the view.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosADesglosarPorIdDetalle(int idLicencia, int idUsuario, int idDetallePedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwDetallePedidoImpuestos WHERE Desglosar = 'Desglosar' AND IdDetallePedido = @IdDetallePedido", new[] {
                            new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, idDetallePedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Order-wide version of the Desglosar filter, read from the table with the same
        /// ClaveImpuesto CASE as the export query, but without CantidadFiscal or the Productos
        /// join.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosADesglosarPorPedido(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT     
		                                                            dpi.IdDetallePedidoImpuesto, dpi.IdDetallePedido, dpi.Tipo, dpi.Base, dpi.Impuesto, dpi.TipoFactor, dpi.TasaOCuota, dpi.Importe, 
		                                                            dpi.IdUsuarioAlta, dpi.FechaHoraAlta, dpi.IdUsuarioCambio, 
		                                                            dpi.FechaHoraCambio, CASE dpi.Impuesto WHEN 'ISR' THEN '001' WHEN 'IVA' THEN '002' WHEN 'ISR RPT' THEN '001' ELSE '003' END AS ClaveImpuesto, 
		                                                            dpi.Identificador, dpi.Desglosar, dpi.AplicarEn, dpi.Orden
	                                                            FROM dbo.DetallePedidoImpuestos AS dpi
	                                                            JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido 
                                                            WHERE dpi.Desglosar = 'Desglosar' AND dp.IdPedido = @IdPedido", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }
        /// <summary>
        /// Totals per order, Tipo, ClaveImpuesto and Desglosar, leaving out ISR RPT rows; ISNULL
        /// turns an all-null group into 0. Example: two Trasladado rows with the same ClaveImpuesto
        /// and Desglosar and amounts 16 and 8 give one row of 24.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosResumenPorTipo(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT dp.IdPedido, dpi.Tipo, dpi.ClaveImpuesto, ISNULL(SUM(dpi.Importe), 0) AS Importe, Desglosar
                                                            FROM dbo.vwDetallePedidoImpuestos AS dpi 
                                                            INNER JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
                                                            LEFT JOIN Productos P ON dp.IdProducto = P.IdProducto
                                                            WHERE (dpi.Impuesto <> 'ISR RPT') AND dp.IdPedido = @IdPedido 
                                                            GROUP BY dp.IdPedido, dpi.Tipo, dpi.ClaveImpuesto, Desglosar", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }
        /// <summary>
        /// Same totals restricted to Desglosar rows, so the Desglosar column of every group reads
        /// 'Desglosar'.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosResumenPorTipoADesglosar(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT dp.IdPedido, dpi.Tipo, dpi.ClaveImpuesto, ISNULL(SUM(dpi.Importe), 0) AS Importe, Desglosar
                                                            FROM dbo.vwDetallePedidoImpuestos AS dpi 
                                                            INNER JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
					                                        LEFT JOIN Productos P ON dp.IdProducto = P.IdProducto
                                                            WHERE (dpi.Impuesto <> 'ISR RPT') AND  dpi.Desglosar = 'Desglosar' AND dp.IdPedido = @IdPedido
                                                                GROUP BY dp.IdPedido, dpi.Tipo, dpi.ClaveImpuesto, Desglosar", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Per-order totals grouped on every descriptive column, so rows differing in rate,
        /// AplicarEn, Orden or Identificador stay separate. Unlike the summaries above, ISR RPT
        /// rows are included.
        /// </summary>
        public static DataTable ObtenerTotalesParaExportar(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT     
	                                                            dp.IdPedido, dpi.Impuesto, dpi.Tipo, dpi.TipoFactor, dpi.TasaOCuota, dpi.ClaveImpuesto, 
	                                                            ISNULL(SUM(dpi.Importe), 0) AS Importe, dpi.Desglosar, dpi.AplicarEn, dpi.Orden, dpi.Identificador
                                                            FROM dbo.vwDetallePedidoImpuestos AS dpi 
                                                            INNER JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
                                                            WHERE dp.IdPedido = @IdPedido
                                                            GROUP BY dp.IdPedido, dpi.Impuesto, dpi.Tipo, dpi.TipoFactor, dpi.TasaOCuota, dpi.ClaveImpuesto, dpi.Desglosar, dpi.AplicarEn, dpi.Orden, dpi.Identificador", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Summary by Tipo, ClaveImpuesto, TipoFactor, rate and Desglosar that also sums Base,
        /// leaving out ISR RPT rows. Example: two 0.16 Trasladado rows with bases 100 and 50 and
        /// amounts 16 and 8 give Base 150 and Importe 24.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosResumen(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT dp.IdPedido, dpi.Tipo, dpi.ClaveImpuesto, dpi.TipoFactor, dpi.TasaOCuota, ISNULL(SUM(dpi.Importe), 0) AS Importe, Desglosar, ISNULL(SUM(dpi.Base), 0) AS Base
                                                            FROM dbo.vwDetallePedidoImpuestos AS dpi 
                                                            INNER JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
                                                            LEFT JOIN Productos P ON dp.IdProducto = P.IdProducto
                                                            WHERE dp.IdPedido = @IdPedido AND dpi.Impuesto <> 'ISR RPT'
                                                            GROUP BY dp.IdPedido, dpi.Tipo, dpi.ClaveImpuesto, dpi.TipoFactor, dpi.TasaOCuota, Desglosar", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Same summary restricted to Desglosar rows; it has no ISR RPT exclusion, so such rows
        /// appear when marked Desglosar.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosResumenADesglosar(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT dp.IdPedido, dpi.Tipo, dpi.ClaveImpuesto, dpi.TipoFactor, dpi.TasaOCuota, ISNULL(SUM(dpi.Importe), 0) AS Importe, Desglosar, ISNULL(SUM(dpi.Base), 0) AS Base
                                                            FROM dbo.vwDetallePedidoImpuestos AS dpi 
                                                            INNER JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
                                                            LEFT JOIN Productos P ON dp.IdProducto = P.IdProducto
                                                            WHERE dpi.Desglosar = 'Desglosar' AND dp.IdPedido = @IdPedido
                                                             GROUP BY dp.IdPedido, dpi.Tipo, dpi.ClaveImpuesto, dpi.TipoFactor, dpi.TasaOCuota, Desglosar", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns the per-type totals view for one order as the view defines them.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosTotalPorTipo(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwDetallePedidoImpuestosTotalPorTipo WHERE IdPedido = @IdPedido", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Groups the Desglosar rows of all the order's lines straight from the table. Each Cuota
        /// row is reported and grouped with TasaOCuota 1, so Cuota rows with different quotas but
        /// the same Tipo and Impuesto merge. Example: quotas 2 and 5 with amounts 6 and 10 give one
        /// row with TasaOCuota 1 and Importe 16. Without ISNULL, an all-null group sums to null.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosADesglosar(int idLicencia, int idUsuario, int idPedido)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT Tipo,Impuesto,TipoFactor, CASE TipoFactor WHEN 'Cuota' THEN '1' ELSE TasaOCuota END TasaOCuota,Sum(Importe) Importe
                                                        FROM DetallePedidoImpuestos
                                                        WHERE IdDetallePedido in (SELECT IdDetallePedido FROM DetallePedido WHERE IdPedido = @IdPedido) AND Desglosar = 'Desglosar'
                                                        GROUP BY Tipo,Impuesto,TipoFactor,CASE TipoFactor WHEN 'Cuota' THEN '1' ELSE TasaOCuota END", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido)
                        });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Totals for every order in a global invoice, found through
        /// DetalleFacturaGlobal.IdDocumento. The inner query rounds each order's sum per tax and
        /// per Desglosar to the company's decimals, and the outer query adds those rounded sums.
        /// Base is rebuilt from Importe divided by the rate, rounded to 2, with a rate of 0 treated
        /// as 1. Example: 10.004 and 6.004 at 0.16 round to 10.00 and 6.00, giving Importe 16.00
        /// and Base 62.50 + 37.50 = 100.00.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosResumenPorTipoFacturaGlobal(int idLicencia, int idUsuario, int idFacturaGlobal, bool ValidarClaveObjetoImp)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                                                            SELECT dp.Tipo, dp.ClaveImpuesto, dp.TipoFactor, dp.TasaOCuota, SUM(dp.Importe) AS Importe,
	                                                            SUM(ISNULL(ROUND(dp.Importe / (CASE WHEN dp.TasaOCuota = 0 THEN 1 ELSE dp.TasaOCuota END), 2), 0)) AS Base 
                                                            FROM(
		                                                            SELECT dpi.Tipo, dpi.ClaveImpuesto, dpi.TipoFactor, dpi.TasaOCuota, ROUND(ISNULL(SUM(dpi.Importe), 0), dp.NumeroDecimalesEmpresa) AS Importe,
			                                                            ISNULL(SUM(dpi.Base), 0) AS Base
		                                                            FROM dbo.vwDetallePedidoImpuestos AS dpi 
		                                                            INNER JOIN dbo.vwDetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
		                                                            LEFT JOIN Productos P ON dp.IdProducto = P.IdProducto
		                                                            WHERE dp.IdPedido in (select IdDocumento from DetalleFacturaGlobal where IdFactura = @IdFacturaGlobal)
			                                                            AND ((@ValidarClaveObjetoImp = 1 AND (P.ClaveObjetoImp IS NULL OR P.ClaveObjetoImp = '' OR P.ClaveObjetoImp = '02')) OR @ValidarClaveObjetoImp = 0)
		                                                            GROUP BY dpi.Tipo, dpi.ClaveImpuesto, dpi.TipoFactor, dpi.TasaOCuota, dp.IdPedido, Desglosar, dp.NumeroDecimalesEmpresa) AS dp

		                                                            GROUP BY dp.Tipo, dp.ClaveImpuesto, dp.TipoFactor, dp.TasaOCuota", new[] {
                            new Sql.Parametro("@IdFacturaGlobal", SqlDbType.Int, idFacturaGlobal),
                            new Sql.Parametro("@ValidarClaveObjetoImp", SqlDbType.Bit, ValidarClaveObjetoImp)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Per-order totals of non-Retenido taxes by rate, ClaveImpuesto, TipoFactor and Tipo, with
        /// the Base and Importe sums rounded to 4 decimals. With ValidarClaveObjetoImp true, only
        /// rows whose product has a null, empty or '02' ClaveObjetoImp are kept. Rows with no
        /// matching product also pass, because the LEFT JOIN leaves ClaveObjetoImp null. With
        /// false, no product filter applies.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestosFacturaGlobal(int idLicencia, int idUsuario, int idPedido, bool ValidarClaveObjetoImp)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TasaOCuota, ClaveImpuesto, TipoFactor, tipo, ROUND(sum(Base), 4) as Base, ROUND(sum(dpi.Importe), 4) as Importe FROM vwDetallePedidoImpuestos dpi
                                                            LEFT JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
                                                            LEFT JOIN Productos P ON dp.IdProducto = P.IdProducto
                                                            WHERE dpi.IdDetallePedido in (select IdDetallePedido from DetallePedido where IdPedido =  @IdPedido) AND dpi.Tipo <> 'Retenido'
                                                                AND ((@ValidarClaveObjetoImp = 1 AND (P.ClaveObjetoImp IS NULL OR P.ClaveObjetoImp = '' OR P.ClaveObjetoImp = '02')) OR @ValidarClaveObjetoImp = 0)
                                                            group by TasaOCuota, ClaveImpuesto, TipoFactor, tipo", new[] {
                            new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                            new Sql.Parametro("@ValidarClaveObjetoImp", SqlDbType.Bit, ValidarClaveObjetoImp)
                        });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Adds the No Desglosar, non-Retenido amounts of one order under the same ClaveObjetoImp
        /// filter, rounding each group to 4 places before the sum. Returns 0 when no row matches or
        /// on error.
        /// </summary>
        public static decimal ObtenerImporteImpuestosNoDesglosablesFacturaGlobal(int idLicencia, int idUsuario, int idPedido, bool ValidarClaveObjetoImp)
        {
            decimal importe = 0;
            try
            {
                // One rounded amount per tax group; the outer SUM adds the groups up.
                object valor = Sql.ObtenerEscalar(idLicencia, @"SELECT SUM(g.Importe) FROM (SELECT ROUND(sum(ISNULL(dpi.Importe, 0)), 4) as Importe FROM vwDetallePedidoImpuestos dpi
                                                            LEFT JOIN dbo.DetallePedido AS dp ON dpi.IdDetallePedido = dp.IdDetallePedido
                                                            LEFT JOIN Productos P ON dp.IdProducto = P.IdProducto
                                                            WHERE dpi.IdDetallePedido in (select IdDetallePedido from DetallePedido where IdPedido =  @IdPedido) AND Desglosar = 'No Desglosar' AND dpi.Tipo <> 'Retenido'
                                                                AND ((@ValidarClaveObjetoImp = 1 AND (P.ClaveObjetoImp IS NULL OR P.ClaveObjetoImp = '' OR P.ClaveObjetoImp = '02')) OR @ValidarClaveObjetoImp = 0)
                                                            group by TasaOCuota, ClaveImpuesto, TipoFactor, tipo) AS g", CommandType.Text,
                    new Sql.Parametro("@IdPedido", SqlDbType.Int, idPedido),
                    new Sql.Parametro("@ValidarClaveObjetoImp", SqlDbType.Bit, ValidarClaveObjetoImp)
                    );

                // SUM over no groups yields null, which Convert.ToString turns into an empty
                // string; TryParse then fails and sets importe to 0.
                decimal.TryParse(Convert.ToString(valor), out importe);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return importe;
        }

        public static DataTable ObtenerDetallePedidoImpuestosRangoFechas(int idLicencia, int idUsuario, int idEmpresa, DateTime FechaInicial, DateTime FechaFinal)
        {
            DataTable dt = new DataTable();
            try
            {

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DPI.*, PE.Serie, PE.Folio FROM vwDetallePedidoImpuestos DPI
                                                                LEFT JOIN DetallePedido DP ON DP.IdDetallePedido = DPI.IdDetallePedido
                                                                LEFT JOIN Pedidos PE ON PE.IdPedido = DP.IdPedido
                                                                LEFT JOIN Almacenes alm WITH (NOLOCK) ON PE.IdAlmacen = alm.IdAlmacen 
                                                            WHERE CAST(CONVERT(NVARCHAR(10), DPI.FechaHoraAlta, 112) AS DATETIME) between @fechaIni and @fechaFin 
                                                             AND alm.IdEmpresa = @IdEmpresa", new[] {
                            new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                            new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaInicial),
                            new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFinal)
                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetallePedidoImpuestos.cs");
            }
            return dt;
        }
    }
}
