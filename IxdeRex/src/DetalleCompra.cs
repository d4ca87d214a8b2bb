/*
 * Reads and writes the lines of a purchase in the database that idLicencia selects: it adds them,
 * deletes them, reads them and totals them. Errors are mostly logged through Sql.RegistrarError
 * and turned into neutral return values (false, 0 or a table). The methods that open their own
 * connection do so before their try, so a connection failure there reaches the caller. Adding a
 * line runs the insert procedure, then optional tax rows and price changes, a unit-of-measure
 * update and a purchase recalculation, all on one command inside one transaction, so the whole
 * line is saved or none of it is. AgregarDetalleCompraRetId wraps
 * AgregarDetalleCompraRetId_Interno with one retry on deadlock, while AgregarDetalleCompraRetDT is
 * a shorter add path without taxes that returns the inserted row.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    /// <summary>
    /// Holds no fields. Every method opens its own connection or goes through the Sql helpers keyed
    /// by idLicencia, so the methods can be called independently and in any order.
    /// </summary>
    public static class DetalleCompra
    {

        #region public static bool ActualizarIdDetalleDocumentoCONTPAQ(int idLicencia, int idUsuario, int IdDetalleCompra, int idDetalleDocumentoCONTPAQ)
        /// <summary>
        /// Runs one stored procedure with the line id, the given document-detail id and the user.
        /// It returns true when the call completes and false after logging any exception, so
        /// callers learn of a failure only through the return value.
        /// </summary>
        public static bool ActualizarIdDetalleDocumentoCONTPAQ(int idLicencia, int idUsuario, int IdDetalleCompra, int idDetalleDocumentoCONTPAQ)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarIdDetalleDocumentoCONTPAQCompra"
                    , new Sql.Parametro("@IdDetalleCompra", SqlDbType.Int, IdDetalleCompra)
                    , new Sql.Parametro("@IdDetalleDocumentoCONTPAQ", SqlDbType.Int, idDetalleDocumentoCONTPAQ)
                    , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
                return false;
            }

        }
        #endregion


        #region public static int AgregarDetalleCompraRetId(int idLicencia...
        /// <summary>
        /// Adds a line through AgregarDetalleCompraRetId_Interno and returns the new
        /// IdDetalleCompra, or 0 on failure. Only SQL Server error 1205 (this session was chosen as
        /// a deadlock victim) gets a second attempt, because the internal method rethrows that one
        /// number and handles every other SQL error itself by returning 0.
        /// </summary>
        public static int AgregarDetalleCompraRetId(int idLicencia, int idUsuario, int IdCompra, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioCosto, decimal PorcDescuento, decimal PorcDescuentoGlobal, decimal PorcDescuentoProveedor, decimal IEPS, string Observaciones, decimal MargenUtilidad, bool AgregarImpuestos, bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio, decimal DiferenciaRedondeoTipoCambio, decimal CantidadBase, string ClaveUnidad,
            string ClaveUnidadBase, decimal FactorConversion, decimal PrecioCostoBase)
        {
            // Holds the line id returned by the internal call, not a row count. It stays 0
            // whenever both attempts fail.
            int rowsAffected = 0;
            try
            {
                rowsAffected = AgregarDetalleCompraRetId_Interno(idLicencia, idUsuario, IdCompra, IdAlmacen, IdProducto, Cantidad, PrecioCosto, PorcDescuento, PorcDescuentoGlobal, PorcDescuentoProveedor, IEPS, Observaciones,
                    MargenUtilidad, AgregarImpuestos, DesglosarImpuestosCliente, DesglosarImpuestosProducto, CantidadFiscal, ValorTipoCambio, DiferenciaRedondeoTipoCambio, CantidadBase, ClaveUnidad,
                    ClaveUnidadBase, FactorConversion, PrecioCostoBase);

            }
            catch (SqlException ex) when (ex.Number == 1205)
            {
                // The exception filter lets only deadlocks in here. The first failure is logged
                // with an "Intento 1" suffix before the retry.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message + "----- Intento 1", ex.ToString(), "DetalleCompra.cs");

                try
                {
                    // Waits half a second so the competing transaction can finish, then runs the
                    // whole insert, tax and recalculation sequence again from the start. The
                    // server already rolled back the first attempt's transaction as deadlock
                    // victim, so the retry inserts a fresh line.
                    System.Threading.Thread.Sleep(500);

                    rowsAffected = AgregarDetalleCompraRetId_Interno(idLicencia, idUsuario, IdCompra, IdAlmacen, IdProducto, Cantidad, PrecioCosto, PorcDescuento, PorcDescuentoGlobal,
                        PorcDescuentoProveedor, IEPS, Observaciones,
                    MargenUtilidad, AgregarImpuestos, DesglosarImpuestosCliente, DesglosarImpuestosProducto, CantidadFiscal, ValorTipoCambio, DiferenciaRedondeoTipoCambio, CantidadBase, ClaveUnidad,
                    ClaveUnidadBase, FactorConversion, PrecioCostoBase);
                }
                catch (Exception exCap)
                {
                    // Any failure of the retry, including a second deadlock rethrown by the
                    // internal method, is logged as "Intento 2", and rowsAffected keeps 0.
                    Sql.RegistrarError(idLicencia, idUsuario, exCap.Message + "----- Intento 2", exCap.ToString(), "DetalleCompra.cs");
                }

            }
            catch (Exception ex)
            {
                // Errors raised before the internal method's own try, such as failing to open the
                // connection or begin the transaction, land here and also leave 0.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }

            return rowsAffected;
        }

        /// <summary>
        /// Adds a line without any tax processing and returns the AgregarDetalleCompra result set
        /// as a DataTable rather than just the id. It takes no global discount, tax flags, fiscal
        /// quantity or exchange rate. The insert, unit update and purchase recalculation share one
        /// transaction; on any error it rolls back, logs and returns the table.
        /// </summary>
        public static DataTable AgregarDetalleCompraRetDT(int idLicencia, int idUsuario, int IdCompra, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioCosto, decimal PorcDescuento, decimal PorcDescuentoProveedor, decimal IEPS, string Observaciones, decimal MargenUtilidad,
            decimal DiferenciaRedondeoTipoCambio, decimal CantidadBase, string ClaveUnidad, string ClaveUnidadBase, decimal FactorConversion, decimal PrecioCostoBase)
        {
            DataTable dtAfectadas = new DataTable();
            SqlDataReader rd;
            SqlCommand command = new SqlCommand();
            SqlTransaction transaction;
            // The connection is opened before the try, so a bad connection string or an
            // unreachable server throws straight to the caller instead of being logged.
            SqlConnection conexion = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            conexion.Open();
            // Every procedure below runs on this one command, which is enlisted in this
            // transaction, so a later failure also undoes the insert.
            transaction = conexion.BeginTransaction("AgregarDetalleCompra");
            command.Transaction = transaction;

            command.Connection = conexion;

            try
            {
                command.Parameters.Clear();
                command.CommandText = "AgregarDetalleCompra";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                command.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = IdAlmacen;
                command.Parameters.Add("@IdProducto", SqlDbType.Int).Value = IdProducto;
                command.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = Cantidad;
                command.Parameters.Add("@PrecioCosto", SqlDbType.Money).Value = PrecioCosto;
                command.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.Parameters.Add("@PorcDescuentoProveedor", SqlDbType.Decimal).Value = PorcDescuentoProveedor;
                command.Parameters.Add("@IEPS", SqlDbType.Money).Value = IEPS;
                command.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = Observaciones;
                command.Parameters.Add("@MargenUtilidad", SqlDbType.Decimal).Value = MargenUtilidad;
                command.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = DiferenciaRedondeoTipoCambio;
                // The PrecioCostoBase argument is what goes to @PrecioCostoCapturado; @PrecioCosto
                // gets the captured PrecioCosto.
                command.Parameters.Add("@PrecioCostoCapturado", SqlDbType.Money).Value = PrecioCostoBase;
                command.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;

                // The procedure returns the inserted row, and its IdDetalleCompra and Cantidad are
                // read back from the first row. An empty result makes Rows[0] throw, which rolls
                // the insert back.
                rd = command.ExecuteReader();
                dtAfectadas.Load(rd);
                rd.Close();

                // A base quantity of 0 means none was given and falls back to the captured
                // quantity. It is overwritten below whenever FactorConversion is positive.
                if (CantidadBase == 0) CantidadBase = Cantidad;

                if (FactorConversion > 0)
                {
                    // Converts the quantity stored by the procedure into base units. For example,
                    // 12 stored with factor 12 gives CantidadBase 1; with a factor of 0 or less,
                    // the value from the line above stands.
                    if (FactorConversion > 0) CantidadBase = Convert.ToDecimal(dtAfectadas.Rows[0]["Cantidad"]) / FactorConversion;
                }

                command.Parameters.Clear();
                command.CommandText = "ActualizarUnidadesMedidaDetalleCompra";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = Convert.ToInt32(dtAfectadas.Rows[0]["IdDetalleCompra"]);
                command.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                command.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                command.Parameters.Add("@CantidadBase", SqlDbType.Decimal).Value = CantidadBase;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.ExecuteNonQuery();

                command.Parameters.Clear();
                // Recalculation runs last, after the line and its units are written, so the
                // purchase totals include this line. Because it is inside the transaction, a
                // failure here also removes the line.
                command.CommandText = "RecalcularCompraConfImpu";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.ExecuteNonQuery();
                transaction.Commit();

            }
            catch (SqlException ex)
            {

                transaction.Rollback();
                // 8144 and 201 are SQL Server's too-many-arguments and missing-parameter errors
                // for a stored procedure call, meaning the procedure and this code disagree on
                // parameters. They get a fixed user-facing message, while ex.ToString() keeps the
                // detail.
                if (ex.HResult == -2146232060 && (ex.Number == 8144 || ex.Number == 201))
                {
                    if (ex.Number == 8144)
                        Sql.RegistrarError(idLicencia, idUsuario, "La base de datos del sistema no está actualizada, favor de reportarlo al administrador del sistema", ex.ToString(), "DetalleCompra.cs");
                    else if (ex.Number == 201)
                        Sql.RegistrarError(idLicencia, idUsuario, "El sistema no está actualizado, favor de reportarlo al administrador del sistema", ex.ToString(), "DetalleCompra.cs");
                }
                else
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            catch (Exception ex)
            {
                // Non-SQL errors, such as indexing an empty result or a failed conversion of a
                // returned column, also roll back and are logged.
                transaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            finally
            {
                conexion.Close();
                command.Dispose();
                command = null;
            }
            // Returns the row set the procedure produced, or an empty table when the insert itself
            // failed.
            return dtAfectadas;
        }

        /// <summary>
        /// The full add path. It inserts the line, optionally writes one tax row per configured
        /// product tax while folding non-itemized taxes into the unit price, then updates the units
        /// of measure and recalculates the purchase, all in one transaction. It returns the new
        /// IdDetalleCompra, or 0 after rollback and logging; a deadlock is rethrown so
        /// AgregarDetalleCompraRetId can retry.
        /// </summary>
        public static int AgregarDetalleCompraRetId_Interno(int idLicencia, int idUsuario, int IdCompra, int IdAlmacen, int IdProducto, decimal Cantidad, decimal PrecioCosto, decimal PorcDescuento, decimal PorcDescuentoGlobal, decimal PorcDescuentoProveedor, decimal IEPS, string Observaciones, decimal MargenUtilidad,
            bool AgregarImpuestos, bool DesglosarImpuestosCliente, bool DesglosarImpuestosProducto, decimal CantidadFiscal, decimal ValorTipoCambio, decimal DiferenciaRedondeoTipoCambio, decimal CantidadBase, string ClaveUnidad,
            string ClaveUnidadBase, decimal FactorConversion, decimal PrecioCostoBase)
        {
            // Stays 0 if the procedure returns no rows, and is reset to 0 in the catch blocks so a
            // rolled-back line is never reported as saved.
            int IdDetalleCompra = 0;
            DataTable dt = new DataTable();
            SqlDataReader rd;
            SqlCommand command = new SqlCommand();
            SqlTransaction transaction;
            SqlConnection conexion = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            // Opened outside the try, so a connection failure propagates to the caller's general
            // catch rather than being handled here.
            conexion.Open();
            transaction = conexion.BeginTransaction("AgregarDetalleCompra");
            command.Transaction = transaction;

            command.Connection = conexion;

            try
            {
                command.Parameters.Clear();
                command.CommandText = "AgregarDetalleCompra";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                command.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = IdAlmacen;
                command.Parameters.Add("@IdProducto", SqlDbType.Int).Value = IdProducto;
                command.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = Cantidad;
                command.Parameters.Add("@PrecioCosto", SqlDbType.Money).Value = PrecioCosto;
                command.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.Parameters.Add("@PorcDescuentoProveedor", SqlDbType.Decimal).Value = PorcDescuentoProveedor;
                command.Parameters.Add("@IEPS", SqlDbType.Money).Value = IEPS;
                command.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = Observaciones;
                command.Parameters.Add("@MargenUtilidad", SqlDbType.Decimal).Value = MargenUtilidad;
                command.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = DiferenciaRedondeoTipoCambio;
                command.Parameters.Add("@PrecioCostoCapturado", SqlDbType.Money).Value = PrecioCostoBase;
                command.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;

                rd = command.ExecuteReader();
                dt.Load(rd);
                rd.Close();

                // The first returned row supplies the id that every later procedure in this
                // transaction keys on.
                if (dt.Rows.Count > 0) IdDetalleCompra = Convert.ToInt32(dt.Rows[0]["IdDetalleCompra"]);

                if (CantidadBase == 0) CantidadBase = Cantidad;

                #region De aquí para abajo están los impuestos

                // When AgregarImpuestos is false, the whole tax section is skipped and the line
                // keeps the price sent to AgregarDetalleCompra.
                if (AgregarImpuestos)
                {

                    // Reads the product's tax rules. This call is not given the open connection or
                    // transaction.
                    DataTable dtImpuestos = ProductosImpuestos.ObtenerProductosImpuestosGeneral(idLicencia, idUsuario, IdProducto, "");
                    // Decimal places for all rounding below come from the first tax row,
                    // defaulting to 2 when the product has no taxes; in that case both loops below
                    // do nothing.
                    int iDecimalesProdImpuesto = dtImpuestos.Rows.Count > 0 ? Convert.ToInt32(dtImpuestos.Rows[0]["NumeroDecimales"]) : 2;

                    // A zero CantidadFiscal becomes 1, so the quota base CantidadBase ×
                    // CantidadFiscal and the per-unit quota amount are not zeroed.
                    CantidadFiscal = CantidadFiscal == 0 ? 1 : CantidadFiscal;

                    // A zero FactorConversion becomes 1 to keep the quota division defined.
                    // Because the parameter itself is reassigned, the base-quantity step after the
                    // tax section also runs with factor 1 when taxes are added.
                    FactorConversion = FactorConversion == 0 ? 1 : FactorConversion;

                    // The local base is the discounted line subtotal. The discounts apply in
                    // sequence, each on the already reduced amount: quantity 2 at 100 with 10%
                    // then 5% gives 200 → 180 → 171, not 200 less 15%.
                    decimal TotalImpuestoLocal = Cantidad * PrecioCosto;

                    TotalImpuestoLocal -= TotalImpuestoLocal * (PorcDescuento / 100);
                    TotalImpuestoLocal -= TotalImpuestoLocal * (PorcDescuentoProveedor / 100);
                    TotalImpuestoLocal -= TotalImpuestoLocal * (PorcDescuentoGlobal / 100);

                    // The quota base is a quantity, not money: CantidadBase times CantidadFiscal,
                    // for example 3 × 1 = 3.
                    decimal TotalImpuestoFiscal = CantidadBase * CantidadFiscal;

                    // The per-unit counterpart of the local base is the unit cost after the same
                    // chained discounts, rounded to the product's decimals; 100 with only a 10%
                    // discount gives 90.00.
                    decimal PrecioCostoFiscal = PrecioCosto;

                    PrecioCostoFiscal -= PrecioCostoFiscal * (PorcDescuento / 100);
                    PrecioCostoFiscal -= PrecioCostoFiscal * (PorcDescuentoProveedor / 100);
                    PrecioCostoFiscal -= PrecioCostoFiscal * (PorcDescuentoGlobal / 100);

                    PrecioCostoFiscal = Math.Round(PrecioCostoFiscal, iDecimalesProdImpuesto, MidpointRounding.AwayFromZero);

                    // A zero subtotal is replaced by 0.000001, so a free line still has a non-zero
                    // base; rounded to 2 decimals it is still sent as Base 0.00.
                    if (TotalImpuestoLocal == 0) TotalImpuestoLocal = Convert.ToDecimal("0.000001");

                    // Rows whose AplicarEn is exactly 'Afecta SubTotal' are processed first, and
                    // each compounds on the previous ones; all other tax rows come after them.
                    DataRow[] arrDrProductos = dtImpuestos.Select("AplicarEn = 'Afecta SubTotal'");

                    // Except compares DataRow references, which matches here because Select
                    // returns the same row objects. The result is every tax row not selected
                    // above, in table order.
                    IEnumerable<DataRow> arrProductosIVA = dtImpuestos.AsEnumerable().Except(arrDrProductos);

                    //En este FOR se iteran los impuestos de acuerdo a SU ORDEN 
                    foreach (DataRow drProds in arrDrProductos)
                    {
                        string Tipo = drProds["Tipo"].ToString();
                        string TipoFactor = drProds["TipoFactor"].ToString();
                        decimal TasaOCuota = Convert.ToDecimal(drProds["TasaOCuota"]);
                        // 'Peticion Cliente/Producto' resolves to 'Desglosar' when either the
                        // customer flag or the product flag is set, and to 'No Desglosar'
                        // otherwise; any other stored value is used unchanged.
                        string Desglosar = drProds["Desglosar"].ToString() == "Peticion Cliente/Producto" ? DesglosarImpuestosCliente == true || DesglosarImpuestosProducto == true ? "Desglosar" : "No Desglosar" : drProds["Desglosar"].ToString();

                        // 'Tasa' multiplies the running local base by the rate, so 180 × 0.16 =
                        // 28.8. Any other factor, 'Exento' included, computes quota × quantity
                        // base ÷ ValorTipoCambio, so a zero exchange rate throws
                        // DivideByZeroException and the whole line rolls back to 0.
                        decimal ImporteLocal = TipoFactor == "Tasa" ? TotalImpuestoLocal * TasaOCuota : TotalImpuestoFiscal * TasaOCuota / ValorTipoCambio;
                        // The per-unit tax: with 'Tasa', 90.00 × 0.16 = 14.4; otherwise it is
                        // CantidadFiscal × quota ÷ FactorConversion ÷ ValorTipoCambio.
                        decimal ImporteFiscal = TipoFactor == "Tasa" ? PrecioCostoFiscal * TasaOCuota : CantidadFiscal * TasaOCuota / FactorConversion / ValorTipoCambio;

                        // A non-itemized tax is folded into the unit price: a 'Trasladado' tax
                        // adds and any other type subtracts, so 100 becomes 114.4 in the example.
                        // ModificarDetalleCompra then rewrites the line with that rounded price
                        // and Cantidad 0. PrecioCosto accumulates across rows, so a later
                        // non-itemized tax starts from the already adjusted price.
                        if (Desglosar == "No Desglosar")
                        {
                            PrecioCosto = Tipo == "Trasladado" ? PrecioCosto + ImporteFiscal : PrecioCosto - ImporteFiscal;
                            command.Parameters.Clear();

                            command.CommandText = "ModificarDetalleCompra";
                            command.CommandType = CommandType.StoredProcedure;
                            command.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                            command.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = 0;
                            command.Parameters.Add("@PrecioCosto", SqlDbType.Money).Value = Math.Round(PrecioCosto, iDecimalesProdImpuesto, MidpointRounding.AwayFromZero);
                            command.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
                            command.Parameters.Add("@PorcDescuentoCliente", SqlDbType.Decimal).Value = PorcDescuentoProveedor;
                            command.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = Observaciones;
                            command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                            command.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = DiferenciaRedondeoTipoCambio;
                            command.ExecuteNonQuery();
                        }

                        command.Parameters.Clear();
                        // A tax row is written for every configured tax, itemized or not, and
                        // @Desglosar records which way it was handled.
                        command.CommandText = "AgregarDetalleCompraImpuestoConfImp";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                        command.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = Tipo;
                        // Rate and exempt taxes record the rounded money base, while quota taxes
                        // record the unrounded quantity base.
                        command.Parameters.Add("@Base", SqlDbType.Decimal).Value = TipoFactor == "Tasa" || TipoFactor == "Exento"
                                                                                    ? Math.Round(TotalImpuestoLocal, iDecimalesProdImpuesto, MidpointRounding.AwayFromZero)
                                                                                    : TotalImpuestoFiscal;
                        command.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = drProds["Impuesto"].ToString();
                        command.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = TipoFactor;
                        command.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = TasaOCuota;
                        // Exempt taxes store an importe of 0 even though an amount was computed
                        // above.
                        command.Parameters.Add("@Importe", SqlDbType.Decimal).Value = TipoFactor == "Exento" ? 0 : Math.Round(ImporteLocal, iDecimalesProdImpuesto, MidpointRounding.AwayFromZero);
                        command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                        command.Parameters.Add("@Desglosar", SqlDbType.NVarChar).Value = Desglosar;
                        command.Parameters.Add("@AplicarEn", SqlDbType.NVarChar).Value = drProds["AplicarEn"].ToString();
                        command.Parameters.Add("@Orden", SqlDbType.Int).Value = Convert.ToInt32(drProds["Orden"]);
                        command.ExecuteNonQuery();

                        // The running bases grow by this tax, or shrink for non-'Trasladado' rows,
                        // so the next 'Afecta SubTotal' row taxes the tax. In the example, 180 +
                        // 28.8 = 208.8 becomes the next local base and the fiscal unit price goes
                        // from 90 to 104.4.
                        TotalImpuestoLocal = Tipo == "Trasladado" ? TotalImpuestoLocal + ImporteLocal : TotalImpuestoLocal - ImporteLocal;
                        PrecioCostoFiscal = Tipo == "Trasladado" ? PrecioCostoFiscal + ImporteFiscal : PrecioCostoFiscal - ImporteFiscal;
                    }

                    //En este FOR se iteran los que son de tipo afecta IVA de acuerdo a SU ORDEN
                    foreach (DataRow drProds in arrProductosIVA)
                    {
                        string Tipo = drProds["Tipo"].ToString();
                        string TipoFactor = drProds["TipoFactor"].ToString();
                        decimal TasaOCuota = Convert.ToDecimal(drProds["TasaOCuota"]);
                        string Desglosar = drProds["Desglosar"].ToString() == "Peticion Cliente/Producto" ? DesglosarImpuestosCliente == true || DesglosarImpuestosProducto == true ? "Desglosar" : "No Desglosar" : drProds["Desglosar"].ToString();

                        // These rows all use the bases left after the first loop and never advance
                        // them, so they do not compound with each other. With the example, a 16%
                        // rate here gives 208.8 × 0.16 = 33.408, stored rounded as 33.41.
                        decimal ImporteLocal = TipoFactor == "Tasa" ? TotalImpuestoLocal * TasaOCuota : TotalImpuestoFiscal * TasaOCuota / ValorTipoCambio;
                        decimal ImporteFiscal = TipoFactor == "Tasa" ? PrecioCostoFiscal * TasaOCuota : CantidadFiscal * TasaOCuota / FactorConversion / ValorTipoCambio;

                        if (Desglosar == "No Desglosar")
                        {
                            PrecioCosto = Tipo == "Trasladado" ? PrecioCosto + ImporteFiscal : PrecioCosto - ImporteFiscal;
                            command.Parameters.Clear();

                            command.CommandText = "ModificarDetalleCompra";
                            command.CommandType = CommandType.StoredProcedure;
                            command.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                            command.Parameters.Add("@Cantidad", SqlDbType.Decimal).Value = 0;
                            // The folding works as in the first loop, but here the accumulated
                            // price is sent without Math.Round.
                            command.Parameters.Add("@PrecioCosto", SqlDbType.Money).Value = PrecioCosto;
                            command.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
                            command.Parameters.Add("@PorcDescuentoCliente", SqlDbType.Decimal).Value = PorcDescuentoProveedor;
                            command.Parameters.Add("@Observaciones", SqlDbType.NVarChar).Value = Observaciones;
                            command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                            command.Parameters.Add("@DiferenciaRedondeoTipoCambio", SqlDbType.Decimal).Value = DiferenciaRedondeoTipoCambio;
                            command.ExecuteNonQuery();
                        }

                        command.Parameters.Clear();
                        command.CommandText = "AgregarDetalleCompraImpuestoConfImp";
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                        command.Parameters.Add("@Tipo", SqlDbType.NVarChar).Value = Tipo;
                        // The base and importe follow the same rules as in the first loop.
                        command.Parameters.Add("@Base", SqlDbType.Decimal).Value = TipoFactor == "Tasa" || TipoFactor == "Exento" ? Math.Round(TotalImpuestoLocal, iDecimalesProdImpuesto, MidpointRounding.AwayFromZero) : TotalImpuestoFiscal;
                        command.Parameters.Add("@Impuesto", SqlDbType.NVarChar).Value = drProds["Impuesto"].ToString();
                        command.Parameters.Add("@TipoFactor", SqlDbType.NVarChar).Value = TipoFactor;
                        command.Parameters.Add("@TasaOCuota", SqlDbType.Decimal).Value = TasaOCuota;
                        command.Parameters.Add("@Importe", SqlDbType.Decimal).Value = TipoFactor == "Exento" ? 0 : Math.Round(ImporteLocal, iDecimalesProdImpuesto, MidpointRounding.AwayFromZero);
                        command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                        command.Parameters.Add("@Desglosar", SqlDbType.NVarChar).Value = Desglosar;
                        command.Parameters.Add("@AplicarEn", SqlDbType.NVarChar).Value = drProds["AplicarEn"].ToString();
                        command.Parameters.Add("@Orden", SqlDbType.Int).Value = Convert.ToInt32(drProds["Orden"]);

                        command.ExecuteNonQuery();
                    }
                }

                #endregion

                // When taxes were added, FactorConversion is at least 1 here; without taxes, a
                // zero factor skips this step and CantidadBase stays as given or equal to
                // Cantidad. If the insert returned no rows, Rows[0] throws and the line rolls
                // back.
                if (FactorConversion > 0)
                {
                    if (FactorConversion > 0) CantidadBase = Convert.ToDecimal(dt.Rows[0]["Cantidad"]) / FactorConversion;
                }

                command.Parameters.Clear();
                command.CommandText = "ActualizarUnidadesMedidaDetalleCompra";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                command.Parameters.Add("@ClaveUnidad", SqlDbType.NVarChar).Value = ClaveUnidad;
                command.Parameters.Add("@ClaveUnidadBase", SqlDbType.NVarChar).Value = ClaveUnidadBase;
                command.Parameters.Add("@CantidadBase", SqlDbType.Decimal).Value = CantidadBase;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.ExecuteNonQuery();

                command.Parameters.Clear();
                // The last step before commit, so the purchase totals include the line, its tax
                // rows and any price changes.
                command.CommandText = "RecalcularCompraConfImpu";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.ExecuteNonQuery();
                transaction.Commit();

            }
            catch (SqlException ex)
            {

                // A deadlock is rethrown before Rollback, because SQL Server has already rolled
                // back the victim's transaction; the caller's exception filter catches this number
                // and retries.
                if (ex.Number == 1205) throw;
                transaction.Rollback();
                // Zeroing the id tells the caller that nothing was saved. Errors 8144 and 201 map
                // to the same fixed messages as in AgregarDetalleCompraRetDT.
                IdDetalleCompra = 0;
                if (ex.HResult == -2146232060 && (ex.Number == 8144 || ex.Number == 201))
                {
                    if (ex.Number == 8144)
                        Sql.RegistrarError(idLicencia, idUsuario, "La base de datos del sistema no está actualizada, favor de reportarlo al administrador del sistema", ex.ToString(), "DetalleCompra.cs");
                    else if (ex.Number == 201)
                        Sql.RegistrarError(idLicencia, idUsuario, "El sistema no está actualizado, favor de reportarlo al administrador del sistema", ex.ToString(), "DetalleCompra.cs");
                }
                else
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                IdDetalleCompra = 0;
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            finally
            {
                // Runs on every path, including the rethrown deadlock, so the connection never
                // stays open.
                conexion.Close();
                command.Dispose();
                command = null;
            }
            return IdDetalleCompra;
        }

        #endregion

        #region public static bool EliminarDetalleCompra(int idLicencia, int idUsuario, int IdCompra, int IdDetalleCompra)
        /// <summary>
        /// Deletes one line and recalculates the purchase in one transaction. It returns true only
        /// after commit; otherwise it rolls back, logs and returns false. As in the add methods,
        /// the connection opens before the try, so a connection failure reaches the caller.
        /// </summary>
        public static bool EliminarDetalleCompra(int idLicencia, int idUsuario, int IdCompra, int IdDetalleCompra)
        {
            bool bResultado = false;
            SqlCommand command = new SqlCommand();

            SqlTransaction transaction;
            SqlConnection conexion = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            conexion.Open();
            transaction = conexion.BeginTransaction("EliminarDetalleCompra");
            command.Transaction = transaction;
            command.Connection = conexion;
            try
            {
                command.Parameters.Clear();
                // The delete procedure receives only the purchase id and line id, no user.
                command.CommandText = "EliminarDetalleCompra";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                command.Parameters.Add("@IdDetalleCompra", SqlDbType.Int).Value = IdDetalleCompra;
                command.ExecuteNonQuery();

                command.Parameters.Clear();
                // Recalculating after the delete keeps the purchase totals in step with the
                // remaining lines; if it fails, the delete is undone too.
                command.CommandText = "RecalcularCompraConfImpu";
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
                command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                command.ExecuteNonQuery();

                transaction.Commit();

                bResultado = true;
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            finally
            {
                conexion.Close();
                command.Dispose();
                command = null;
            }
            return bResultado;
        }
        #endregion

        #region public static DataTable ObtenerDetalleCompra(int idLicencia, int idUsuario, int IdCompra)
        /// <summary>
        /// Returns every column of vwDetalleCompra for one purchase. On error it logs and returns
        /// an empty table, which callers cannot tell apart from a purchase with no lines.
        /// </summary>
        public static DataTable ObtenerDetalleCompra(int idLicencia, int idUsuario, int IdCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetalleCompra WHERE IdCompra = @IdCompra"
                    , new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            return dt;
        }
        #endregion

        #region public static DataTable ObtenerDetalleCompraPorIdDetalle(int idLicencia, int idUsuario, int IdDetalleCompra)
        /// <summary>
        /// The same view filtered by line id; empty on error or when no line has that id.
        /// </summary>
        public static DataTable ObtenerDetalleCompraPorIdDetalle(int idLicencia, int idUsuario, int IdDetalleCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetalleCompra WHERE IdDetalleCompra = @IdDetalleCompra"
                    , new Sql.Parametro("@IdDetalleCompra", SqlDbType.Int, IdDetalleCompra)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            return dt;
        }
        #endregion

        #region public static int ObtenertTotalDetallesCompra(int idLicencia, int idUsuario, int idCompra)
        /// <summary>
        /// Counts the purchase's lines with a non-null IdProducto, reading the table directly.
        /// DISTINCT applies to the single count row, so a product on two lines counts twice.
        /// Returns 0 for a purchase with no lines and on error.
        /// </summary>
        public static int ObtenertTotalDetallesCompra(int idLicencia, int idUsuario, int idCompra)
        {
            int iTotalDetallesCompra = 0;
            try
            {
                iTotalDetallesCompra = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, @"SELECT DISTINCT
						                        	COUNT(IdProducto) 
						                        FROM DetalleCompra
						                        WHERE IdCompra = @IdCompra"
                        , CommandType.Text
                        , new Sql.Parametro("@IdCompra", SqlDbType.Int, idCompra)
                        ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            return iTotalDetallesCompra;
        }
        #endregion

        #region public static DataTable ObtenerDesgloseCantidadProductos(int idLicencia, int idUsuario, int idCompra)
        /// <summary>
        /// Totals Cantidad per ClaveUnidad for one purchase, one row per unit. For example, lines
        /// of 2 and 3 in one unit and 5 in another give two rows, 5 and 5. It sums the captured
        /// Cantidad, not CantidadBase, and returns an empty table on error.
        /// </summary>
        public static DataTable ObtenerDesgloseCantidadProductos(int idLicencia, int idUsuario, int idCompra)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT SUM(Cantidad) Cantidad, ClaveUnidad FROM DetalleCompra WHERE IdCompra = @IdCompra GROUP BY ClaveUnidad "
                    , new Sql.Parametro("@IdCompra", SqlDbType.Int, idCompra)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleCompra.cs");
            }
            return dt;
        }
        #endregion
    }
}
