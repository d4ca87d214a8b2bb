/*
 * Computes and stores the tax rows for one quotation detail line, and reads those rows back in
 * several groupings. AgregarDetalleCotizacionImpuestos works on a SqlCommand supplied by the
 * caller. It loads the product's tax configuration and derives a discounted taxable base. It then
 * processes the taxes marked 'Afecta SubTotal' first and the rest afterwards, inserting one row
 * per tax, and for taxes that are not broken out it also rewrites the detail's unit price.
 * EliminarDetalleCotizacionImpuesto opens its own connection and transaction: it deletes one tax,
 * recalculates the detail and then the quotation, and commits or rolls back all three together.
 * The read methods each run one parameterized query through Sql.ObtenerDTDesdeQuery, log failures
 * with Sql.RegistrarError and return the table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    /// <summary>
    /// Manipula dtos de la tabla DetalleCotizacionImpuestos
    /// </summary>
    static public class DetalleCotizacionImpuestos
    {

        #region Metodos Privados

        /// <summary>
        /// Inserta un registro en la tabla DetalleCotizacionImpuestos
        /// </summary>
        /// <param name="cmd">SqlCommand</param>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="IdDetalleCotizacion">int</param>
        /// <param name="IdProducto">int</param>
        /// <param name="Cantidad">decimal</param>
        /// <param name="PrecioUnitario">decimal</param>
        /// <param name="PorcDescuento">decimal</param>
        /// <param name="PorcDescuentoCliente">decimal</param>
        /// <param name="PorcDescuentoGlobal">decimal</param>
        /// <param name="Observaciones">string</param>
        /// <param name="DesglosarImpuestosCliente">bool</param>
        /// <param name="DesglosarImpuestosProducto">bool</param>
        /// <param name="CantidadFiscal">decimal</param>
        /// <param name="ValorTipoCambio">decimal</param>
        /// <param name="CantidadBase">decimal</param>
        /// <param name="ValorTipoCambioPrecioPrecioProducto">decimal</param>
        /// <param name="RFCCliente">string</param>
        /// <returns>bool</returns>
        static internal bool AgregarDetalleCotizacionImpuestos(SqlCommand cmd, int idLicencia, int idUsuario,
                                                              int IdDetalleCotizacion,
                                                              int IdProducto, decimal Cantidad,
                                                              decimal PrecioUnitario,
                                                              decimal PorcDescuento,
                                                              decimal PorcDescuentoCliente,
                                                              decimal PorcDescuentoGlobal,
                                                              string Observaciones,
                                                              bool DesglosarImpuestosCliente,
                                                              bool DesglosarImpuestosProducto,
                                                              decimal CantidadFiscal,
                                                              decimal ValorTipoCambio,
                                                              decimal CantidadBase,
                                                              decimal ValorTipoCambioPrecioPrecioProducto,
                                                              string RFCCliente)
        {
            // Any exception here returns false without logging. Statements that already ran
            // through cmd are not undone by this method, so whether earlier inserts or price
            // updates survive depends on the connection and transaction the caller attached to
            // cmd.
            try
            {
                // A detail id of zero or less skips all work, and the method still returns true.
                if (IdDetalleCotizacion > 0)
                {

                    // Each row is one configured tax for the product and customer RFC, carrying
                    // Tipo, TipoFactor, TasaOCuota, Desglosar, AplicarEn, Orden, Identificador and
                    // Impuesto. The loops below take the rows in the order the table yields them,
                    // and that order matters because each 'Afecta SubTotal' tax changes the base
                    // of the next one.
                    DataTable dtPI = ProductosImpuestos.ObtenerProductosImpuestosGeneral(idLicencia, idUsuario, IdProducto, RFCCliente);

                    // The rounding precision comes from the first tax row only. The fallback of 2
                    // is reached only with an empty table, and then neither loop runs, so it never
                    // affects any value.
                    int decimales = dtPI.Rows.Count > 0 ? Convert.ToInt32(dtPI.Rows[0]["NumeroDecimales"]) : 2;

                    // A zero fiscal quantity is replaced by 1 so that cantidadBaseFiscal and the
                    // per-unit cuota amounts are not forced to zero.
                    CantidadFiscal = CantidadFiscal == 0 ? 1 : CantidadFiscal;

                    // The three discounts compound, each applied to what remains after the
                    // previous one. For example, Cantidad 2 at 100 with 10% line discount and 5%
                    // customer discount: 200 - 20 = 180, then 180 - 9 = 171, and a 0% global
                    // discount leaves 171.
                    decimal baseImpuesto = (Cantidad * PrecioUnitario) - (Cantidad * PrecioUnitario * (PorcDescuento / 100));
                    baseImpuesto = baseImpuesto - (baseImpuesto * (PorcDescuentoCliente / 100));
                    baseImpuesto = baseImpuesto - (baseImpuesto * (PorcDescuentoGlobal / 100));

                    // A CantidadBase of zero throws a division error, which the catch turns into
                    // false. A zero ratio (Cantidad 0) is replaced by 1 so the per-unit cuota
                    // formula below never divides by zero. Example: Cantidad 6 with CantidadBase 3
                    // gives 2.
                    decimal relacionUnidadMedidaFiscal = Cantidad / CantidadBase;
                    relacionUnidadMedidaFiscal = relacionUnidadMedidaFiscal == 0 ? 1 : relacionUnidadMedidaFiscal;

                    // This quantity, not a money amount, is the base for every non-Tasa tax and is
                    // what gets stored as @Base for cuota rows.
                    decimal cantidadBaseFiscal = CantidadBase * CantidadFiscal;

                    // Same compounded discounts applied to a single unit, then rounded away from
                    // zero to the configured decimals. Example: 100 with 10% and 5% gives 90, then
                    // 85.5, which stays 85.5 at 2 decimals.
                    decimal precioConDescuento = PrecioUnitario - (PrecioUnitario * (PorcDescuento / 100));
                    precioConDescuento = precioConDescuento - (precioConDescuento * (PorcDescuentoCliente / 100));
                    precioConDescuento = precioConDescuento - (precioConDescuento * (PorcDescuentoGlobal / 100));
                    precioConDescuento = Math.Round(precioConDescuento, decimales, MidpointRounding.AwayFromZero);

                    // A zero base, from a zero quantity, zero price or full discount, is lifted to
                    // 0.000001. At 2 decimals the stored @Base still reads 0.00, and a Tasa
                    // importe on it rounds to 0.
                    if (baseImpuesto == 0)
                        baseImpuesto = Convert.ToDecimal("0.000001");

                    // Se calculan los impuestos que afectan subtotal
                    DataRow[] d_AfectaSubTotal = dtPI.Select("AplicarEn = 'Afecta SubTotal'");
                    // Holds the rows whose AplicarEn is not 'Afecta SubTotal'. DataRow uses
                    // reference equality, so Except works because both sequences hold the same row
                    // instances. The query is evaluated lazily when the second loop starts.
                    var impuestosNoAfectanSubtotal = dtPI.AsEnumerable().Except(d_AfectaSubTotal);
                    // Starts from the undiscounted unit price and accumulates, across both loops,
                    // the per-unit amount of every tax that is not broken out. Each such tax
                    // writes the running total back as the detail's price.
                    decimal baseDesglose = PrecioUnitario;
                    foreach (DataRow drImpuesto in d_AfectaSubTotal)
                    {
                        var tipo = drImpuesto["Tipo"].ToString();
                        var tipoFactor = drImpuesto["TipoFactor"].ToString();
                        var tasaOCuota = Convert.ToDecimal(drImpuesto["TasaOCuota"]);
                        // 'Peticion Cliente/Producto' resolves to 'Desglosar' when either the
                        // customer or the product flag is true, and otherwise to 'No Desglosar'.
                        // Any other configured value passes through unchanged and is compared
                        // literally below.
                        var desglosar = drImpuesto["Desglosar"].ToString() == "Peticion Cliente/Producto"
                                            ? DesglosarImpuestosCliente || DesglosarImpuestosProducto ? "Desglosar" : "No Desglosar"
                                            : drImpuesto["Desglosar"].ToString();

                        // Tasa multiplies the running money base by the rate. Every other factor,
                        // including Exento, uses quantity times rate converted by the ratio of the
                        // two exchange values, and a zero ValorTipoCambio throws and yields false.
                        // Example: Tasa 0.16 on 171 gives 27.36; Cuota 2 on quantity 3 with both
                        // exchange values at 1 gives 6.
                        decimal importe = tipoFactor == "Tasa"
                                            ? baseImpuesto * tasaOCuota
                                            : cantidadBaseFiscal * tasaOCuota * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;

                        // Se Calcula el importe considerando el precio con descuento, esto es para calcular Impuestos desglosados
                        decimal importeConPrecioDescuento = tipoFactor == "Tasa"
                                                            ? precioConDescuento * tasaOCuota
                                                            : CantidadFiscal * tasaOCuota / relacionUnidadMedidaFiscal * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;

                        // Si el impuesto está marcado como No Desglosado se actualiza el precio unitario del detalle
                        if (desglosar == "No Desglosar")
                        {
                            // Trasladado taxes raise the running unit price and any other Tipo
                            // lowers it. Example: PrecioUnitario 100 and a discounted price of
                            // 85.5 with Tasa 0.16 add 13.68, so 113.68 is written as the new
                            // price.
                            baseDesglose = tipo == "Trasladado"
                                               ? baseDesglose + importeConPrecioDescuento
                                               : baseDesglose - importeConPrecioDescuento;

                            // Se actualiza el detalle con el nuevo precio
                            cmd.Parameters.Clear();
                            // The shared command is rebuilt for each statement, which is why its
                            // parameters are cleared first. This update runs once per
                            // non-broken-out tax, so the last one leaves the cumulative
                            // baseDesglose on the detail.
                            cmd.CommandText = "ModificarDetalleCotizacion";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@IdDetalleCotizacion", SqlDbType.Int).Value = IdDetalleCotizacion;
                            cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = 0; //--- Si se manda cero no modifica este dato
                            // Rounded to the same decimals as the tax amounts before being sent as
                            // Money.
                            cmd.Parameters.Add("@PrecioUnitario", SqlDbType.Money).Value = Math.Round(baseDesglose, decimales, MidpointRounding.AwayFromZero);
                            cmd.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
                            cmd.Parameters.Add("@PorcDescuentoCliente", SqlDbType.Decimal).Value = PorcDescuentoCliente;
                            cmd.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = Observaciones;
                            cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                            cmd.ExecuteNonQuery();
                        }

                        // Se inserta en calculo del impuesto
                        cmd.Parameters.Clear();
                        // Inserts one tax row per configured tax, whether or not it is broken out.
                        // The earlier price update must have its parameters cleared first, because
                        // both statements share the command.
                        cmd.CommandText = "AgregarDetalleCotizacionImpuestoConfImp";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@IdDetalleCotizacion", SqlDbType.Int).Value = IdDetalleCotizacion;
                        cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = tipo;
                        // Tasa and Exento rows store the rounded money base. Cuota rows store the
                        // unrounded fiscal quantity instead, so @Base holds a different kind of
                        // value depending on TipoFactor.
                        cmd.Parameters.Add("@Base", SqlDbType.Decimal).Value = tipoFactor == "Tasa" || tipoFactor == "Exento"
                                                                                 ? Math.Round(baseImpuesto, decimales, MidpointRounding.AwayFromZero)
                                                                                 : cantidadBaseFiscal;
                        cmd.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = drImpuesto["Impuesto"].ToString();
                        cmd.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = tipoFactor;
                        cmd.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = tasaOCuota;
                        // Exento rows always store an importe of 0, even though the cuota-style
                        // importe was computed for them above.
                        cmd.Parameters.Add("@Importe", SqlDbType.Decimal).Value = tipoFactor == "Exento"
                                                                                   ? 0
                                                                                   : Math.Round(importe, decimales, MidpointRounding.AwayFromZero);
                        cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                        cmd.Parameters.Add("@Desglosar", SqlDbType.NVarChar).Value = desglosar;
                        cmd.Parameters.Add("@AplicarEn", SqlDbType.NVarChar).Value = drImpuesto["AplicarEn"].ToString();
                        // A null Orden makes Convert.ToInt32 throw, which ends the method with
                        // false.
                        cmd.Parameters.Add("@Orden", SqlDbType.Int).Value = Convert.ToInt32(drImpuesto["Orden"]);
                        cmd.Parameters.Add("@Identificador", SqlDbType.NVarChar).Value = drImpuesto["Identificador"].ToString();
                        cmd.ExecuteNonQuery();

                        // Se actualiza la base del impuesto, considerando los impuestos anteriore que afectan subtotal
                        baseImpuesto = tipo == "Trasladado"
                                           ? baseImpuesto + importe
                                           : baseImpuesto - importe;
                        // Both running values cascade, so each later 'Afecta SubTotal' tax is
                        // computed on the base plus or minus the earlier ones. Example: 171 +
                        // 27.36 = 198.36, and a following Tasa of 0.08 gives 15.8688. The cascaded
                        // discounted price is not re-rounded.
                        precioConDescuento = tipo == "Trasladado"
                                                 ? precioConDescuento + importeConPrecioDescuento
                                                 : precioConDescuento - importeConPrecioDescuento;
                    }

                    // Se calculan los impuestos que ya no afectan subtotal
                    foreach (DataRow drIA in impuestosNoAfectanSubtotal)
                    {
                        // Taxes in this group see the base exactly as the first loop left it, and
                        // the base is no longer updated, so every tax here is computed on the same
                        // amount.
                        var tipo = drIA["Tipo"].ToString();
                        var tipoFactor = drIA["TipoFactor"].ToString();
                        var tasaOCuota = Convert.ToDecimal(drIA["TasaOCuota"]);
                        var desglosar = drIA["Desglosar"].ToString() == "Peticion Cliente/Producto"
                                            ? DesglosarImpuestosCliente || DesglosarImpuestosProducto ? "Desglosar" : "No Desglosar"
                                            : drIA["Desglosar"].ToString();

                        // For a Tasa tax the base now includes every 'Afecta SubTotal' tax.
                        // Continuing the example, a 0.10 retention on 198.36 gives 19.836, which
                        // is stored as 19.84.
                        decimal importe = tipoFactor == "Tasa"
                                            ? baseImpuesto * tasaOCuota
                                            : cantidadBaseFiscal * tasaOCuota * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;

                        // Se Calcula el importe considerando el precio con descuento, esto es para calcular Impuestos desglosados
                        decimal importeConPrecioDescuento = tipoFactor == "Tasa"
                                                            ? precioConDescuento * tasaOCuota
                                                            : CantidadFiscal * tasaOCuota / relacionUnidadMedidaFiscal * ValorTipoCambioPrecioPrecioProducto / ValorTipoCambio;

                        // A non-broken-out tax in this group still moves baseDesglose and rewrites
                        // the detail price, continuing from the total the first loop produced.
                        if (desglosar == "No Desglosar")
                        {
                            baseDesglose = tipo == "Trasladado"
                                               ? baseDesglose + importeConPrecioDescuento
                                               : baseDesglose - importeConPrecioDescuento;

                            // Se actualiza el detalle con el nuevo precio
                            cmd.Parameters.Clear();
                            cmd.CommandText = "ModificarDetalleCotizacion";
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add("@IdDetalleCotizacion", SqlDbType.Int).Value = IdDetalleCotizacion;
                            cmd.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = 0;
                            cmd.Parameters.Add("@PrecioUnitario", SqlDbType.Money).Value = Math.Round(baseDesglose, decimales, MidpointRounding.AwayFromZero);
                            cmd.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
                            cmd.Parameters.Add("@PorcDescuentoCliente", SqlDbType.Decimal).Value = PorcDescuentoCliente;
                            cmd.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = Observaciones;
                            cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                            cmd.ExecuteNonQuery();
                        }

                        // Se inserta en calculo del impuesto
                        cmd.Parameters.Clear();
                        // Same insert as in the first loop, but the importe was computed without
                        // changing the base for the taxes that follow.
                        cmd.CommandText = "AgregarDetalleCotizacionImpuestoConfImp";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add("@IdDetalleCotizacion", SqlDbType.Int).Value = IdDetalleCotizacion;
                        cmd.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = tipo;
                        // For Tasa and Exento rows, the stored base here already includes the
                        // first group's taxes.
                        cmd.Parameters.Add("@Base", SqlDbType.Decimal).Value = tipoFactor == "Tasa" || tipoFactor == "Exento"
                                                                                 ? Math.Round(baseImpuesto, decimales, MidpointRounding.AwayFromZero)
                                                                                 : cantidadBaseFiscal;
                        cmd.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = drIA["Impuesto"].ToString();
                        cmd.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = tipoFactor;
                        cmd.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = tasaOCuota;
                        cmd.Parameters.Add("@Importe", SqlDbType.Decimal).Value = tipoFactor == "Exento"
                                                                                   ? 0
                                                                                   : Math.Round(importe, decimales, MidpointRounding.AwayFromZero);
                        cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                        cmd.Parameters.Add("@Desglosar", SqlDbType.NVarChar).Value = desglosar;
                        cmd.Parameters.Add("@AplicarEn", SqlDbType.NVarChar).Value = drIA["AplicarEn"].ToString();
                        cmd.Parameters.Add("@Orden", SqlDbType.Int).Value = Convert.ToInt32(drIA["Orden"]);
                        cmd.Parameters.Add("@Identificador", SqlDbType.NVarChar).Value = drIA["Identificador"].ToString();
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
                // No error is logged on this path, unlike the other methods in the class.
                return false;
            }
            // Also reached when the detail id is not positive or the product has no configured
            // taxes.
            return true;
        }

        /// <summary>
        /// Elimina los impuestos asociados a un detalle cotizacion
        /// </summary>
        /// <param name="cmd">SqlCommand</param>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="IdDetalleCotizacion">int</param>
        /// <returns>bool</returns>
        static internal bool EliminarDetalleCotizacionImpuestos(SqlCommand cmd, int idLicencia, int idUsuario,
                                                               int IdDetalleCotizacion)
        {
            // Runs on the caller's command, so the delete belongs to whatever connection and
            // transaction the caller attached. idLicencia and idUsuario are used only for error
            // logging.
            try
            {
                cmd.Parameters.Clear();
                // Removes every tax row of the detail. Deleting zero rows is not an error, so the
                // method still returns true.
                cmd.CommandText = @"DELETE [DetalleCotizacionImpuestos]
                                    WHERE IdDetalleCotizacion = @IdDetalleCotizacion";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("@IdDetalleCotizacion", SqlDbType.Int).Value = IdDetalleCotizacion;
                cmd.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                // Logs the failure and returns false. The exception does not reach the caller, so
                // a caller using a transaction must check the result to decide whether to roll
                // back.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
                return false;
            }
        }
        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Elimina un registro de DetalleCotizacionImpuestos
        /// </summary>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="IdDetalleCotizacionImpuesto">int</param>
        /// <param name="IdDetalleCotizacion">int</param>
        /// <param name="IdCotizacion">int</param>
        /// <returns>bool</returns>
        static public bool EliminarDetalleCotizacionImpuesto(int idLicencia, int idUsuario, int IdDetalleCotizacionImpuesto, int IdDetalleCotizacion, int IdCotizacion)
        {
            // Stays false unless all three statements succeed and the commit completes.
            bool regresar = false;

            SqlCommand cmd = new SqlCommand();

            // Opening the connection happens outside the try, so a connection failure propagates
            // to the caller as an exception instead of returning false.
            SqlConnection con = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            con.Open();

            // The three stored procedures below run in this one transaction, so the tax deletion
            // and both recalculations either all persist or none do.
            SqlTransaction transaccion = con.BeginTransaction("EliminarDetCotizacionImpuesto");
            cmd.Transaction = transaccion;
            cmd.Connection = con;

            try
            {
                cmd.Parameters.Clear();
                // Identifies the tax row by its own id together with its detail id.
                cmd.CommandText = "EliminarDetalleCotizacionImpuesto";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetalleCotizacionImpuesto", SqlDbType.Int).Value = IdDetalleCotizacionImpuesto;
                cmd.Parameters.Add("@IdDetalleCotizacion", SqlDbType.Int).Value = IdDetalleCotizacion;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                // Runs after the delete and before the quotation recalculation, so within the
                // transaction each step sees the previous step's changes.
                cmd.CommandText = "RecalcularDetalleCotizacion";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdDetalleCotizacion", SqlDbType.Int).Value = IdDetalleCotizacion;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                // Works from the quotation id supplied by the caller, which is not checked here
                // against the detail id.
                cmd.CommandText = "RecalcularCotizacion";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdCotizacion", SqlDbType.Int).Value = IdCotizacion;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();

                transaccion.Commit();
                regresar = true;
            }
            catch (Exception ex)
            {
                // Undoes the delete and any recalculation already run, then logs the error.
                transaccion.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            finally
            {
                // Runs on both success and failure, closing the connection this method opened and
                // disposing the command.
                con.Close();
                cmd.Dispose();
                cmd = null;
            }

            return regresar;
        }

        /// <summary>
        /// Obtiene los registros de la tabla DetalleCotizacionImpuestos
        /// </summary>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="IdDetalleCotizacion">int</param>
        /// <returns>DataTable</returns>
        static public DataTable ObtenerDetalleCotizacionImpuestos(int idLicencia, int idUsuario, int IdDetalleCotizacion)
        {
            // Starts as an empty table, so a failed query returns an empty DataTable rather than
            // null.
            DataTable dt = new DataTable();
            try
            {
                // One row from the view per tax of the given detail. Errors are logged and leave
                // the empty table.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                          @"SELECT * FROM vwDetalleCotizacionImpuestos WHERE IdDetalleCotizacion = @IdDetalleCotizacion",
                   new Sql.Parametro("@IdDetalleCotizacion", SqlDbType.Int, IdDetalleCotizacion));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Regresa los retenidos y trasladados considerando si desglosar los impuestos
        /// </summary>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="idCotizacion">int</param>
        /// <returns>DataTable</returns>
        static public DataTable ObtenerDetalleCotizacionImpuestosADesglosarPorCotizacion(int idLicencia, int idUsuario, int idCotizacion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Covers every detail of the quotation through the join, but only rows marked
                // 'Desglosar'. Cuota rows report TasaOCuota as 1 instead of their configured
                // amount.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                             @"SELECT dci.IdDetalleCotizacion, dci.Tipo, dci.Impuesto, dci.TipoFactor, dci.Base, dci.ClaveImpuesto,
                                                            CASE dci.TipoFactor WHEN 'Cuota' THEN '1' ELSE dci.TasaOCuota END TasaOCuota, dci.Importe
                                                        FROM vwDetalleCotizacionImpuestos dci
                                                            JOIN DetalleCotizacion AS dc ON dci.IdDetalleCotizacion = dc.IdDetalleCotizacion 
                                                        WHERE dc.IdCotizacion = @idCotizacion AND Desglosar = 'Desglosar'",
                                             new Sql.Parametro("@idCotizacion", SqlDbType.Int, idCotizacion)
                                             );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Regresa los retenidos y trasladados considerando si desglosar los impuestos
        /// </summary>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="idCotizacion">int</param>
        /// <returns>DataTable</returns>
        static public DataTable ObtenerDetalleCotizacionImpuestosADesglosar(int idLicencia, int idUsuario, int idCotizacion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Reads the base table directly and sums Importe per detail, Tipo, Impuesto,
                // TipoFactor and reported rate, so two Tasa IVA rows at 0.16 on the same detail
                // collapse into one row. Unlike the previous method, it returns no Base column.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                             @"SELECT IdDetalleCotizacion,Tipo,Impuesto,TipoFactor, CASE TipoFactor WHEN 'Cuota' THEN '1' ELSE TasaOCuota END TasaOCuota,Sum(Importe) Importe
                                                        FROM DetalleCotizacionImpuestos
                                                        WHERE IdDetalleCotizacion in (SELECT IdDetalleCotizacion FROM DetalleCotizacion WHERE IdCotizacion = @idCotizacion) AND Desglosar = 'Desglosar'
                                                        GROUP BY IdDetalleCotizacion,Tipo,Impuesto,TipoFactor,CASE TipoFactor WHEN 'Cuota' THEN '1' ELSE TasaOCuota END",
                                             new Sql.Parametro("@idCotizacion", SqlDbType.Int, idCotizacion)
                                             );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Obtiene los detalles de impuestos para poder exportarlos en XML con Cfdi y Complemento pagos 2.0
        /// </summary>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="idDetalleCotizacion">int</param>
        /// <returns>DataTable</returns>
        static public DataTable ObtenerDetalleCotizacionImpuestosExportar(int idLicencia, int idUsuario, int idDetalleCotizacion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Maps Impuesto to a ClaveImpuesto code: ISR and 'ISR RPT' share one code, IVA has
                // its own, and any other name gets a third. CantidadFiscal is the product's value
                // times the detail quantity; for example, 0.5 times 4 gives 2. The inner joins
                // drop tax rows whose detail or product row is missing.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                            @"SELECT     
	                                                            dpi.IdDetalleCotizacionImpuestos, dpi.IdDetalleCotizacion, dpi.Tipo, dpi.Base, dpi.Impuesto, dpi.TipoFactor, dpi.TasaOCuota, dpi.Importe, 
	                                                            dpi.IdUsuarioAlta, dpi.FechaHoraAlta, dpi.IdUsuarioCambio, 
	                                                            dpi.FechaHoraCambio, CASE dpi.Impuesto WHEN 'ISR' THEN '001' WHEN 'IVA' THEN '002' WHEN 'ISR RPT' THEN '001' ELSE '003' END AS ClaveImpuesto, dpi.Identificador, 
	                                                            dpi.Desglosar, dpi.AplicarEn, dpi.Orden, P.CantidadFiscal * dp.Cantidad CantidadFiscal
	                                                        FROM dbo.DetalleCotizacionImpuestos AS dpi
	                                                        INNER JOIN dbo.DetalleCotizacion AS dp ON dpi.IdDetalleCotizacion = dp.IdDetalleCotizacion
	                                                        INNER JOIN Productos P ON P.IdProducto = dp.IdProducto
	                                                        WHERE dpi.IdDetalleCotizacion = @IdDetalleCotizacion",
                                            new Sql.Parametro("@IdDetalleCotizacion", SqlDbType.Int, idDetalleCotizacion)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// /Obtiene los totales de impuestos de los detalles de una cotización para exportarlos
        /// </summary>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="idCotizacion">int</param>
        /// <returns>DataTable</returns>
        static public DataTable ObtenerTotalesParaExportar(int idLicencia, int idUsuario, int idCotizacion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Totals across all details of the quotation, broken-out or not. Rows that differ
                // in any grouped column, including Orden or Identificador, stay separate, and
                // ISNULL turns an all-null sum into 0.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                            @"SELECT     
	                                                            dp.IdCotizacion, dpi.Impuesto, dpi.Tipo, dpi.TipoFactor, dpi.TasaOCuota, dpi.ClaveImpuesto, 
	                                                            ISNULL(SUM(dpi.Importe), 0) AS Importe, dpi.Desglosar, dpi.AplicarEn, dpi.Orden, dpi.Identificador
	                                                        FROM dbo.vwDetalleCotizacionImpuestos AS dpi 
	                                                        INNER JOIN dbo.DetalleCotizacion AS dp ON dpi.IdDetalleCotizacion = dp.IdDetalleCotizacion
	                                                        WHERE dp.IdCotizacion = @IdCotizacion
	                                                        GROUP BY dp.IdCotizacion, dpi.Impuesto, dpi.Tipo, dpi.TipoFactor, dpi.TasaOCuota, dpi.ClaveImpuesto, dpi.Desglosar, dpi.AplicarEn, dpi.Orden, dpi.Identificador",
                                            new Sql.Parametro("@IdCotizacion", SqlDbType.Int, idCotizacion)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Regresa la suma de los retenidos y trasladados considerando si desglosar los impuestos
        /// </summary>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="idCotizacion">int</param>
        /// <returns>DataTable</returns>
        static public DataTable ObtenerDetalleCotizacionImpuestosResumenADesglosar(int idLicencia, int idUsuario, int idCotizacion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Filters the summary view to broken-out taxes of one quotation. Errors leave the
                // empty table.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                             @"SELECT * FROM vwDetalleCotizacionImpuestosResumen WHERE  Desglosar = 'Desglosar' AND IdCotizacion = @IdCotizacion",
                                             new Sql.Parametro("@IdCotizacion", SqlDbType.Int, idCotizacion)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Regresa la suma de los retenidos y trasladados considerando si desglosar los impuestos
        /// </summary>
        /// <param name="idLicencia">int</param>
        /// <param name="idUsuario">int</param>
        /// <param name="IdCotizacion">int</param>
        /// <returns>DataTable</returns>
        static public DataTable ObtenerDetalleCotizacionImpuestosResumenPorTipoADesglosar(int idLicencia, int idUsuario, int IdCotizacion)
        {
            DataTable dt = new DataTable();
            try
            {
                // Same filter applied to the per-type summary view. A failed query is logged and
                // returns the empty table.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia,
                                             @"SELECT * FROM vwDetalleCotizacionImpuestosResumenPorTipo WHERE  Desglosar = 'Desglosar' AND IdCotizacion = @IdCotizacion",
                                             new Sql.Parametro("@IdCotizacion", SqlDbType.Int, IdCotizacion)
                                             );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCotizacionImpuestos.cs");
            }
            return dt;
        }

        #endregion
    }
}
