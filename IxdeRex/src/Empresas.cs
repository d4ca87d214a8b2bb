/*
 * Wraps database work on companies (the Empresas table and the tables around it) in static
 * methods. Each method takes a license id and a user id and sends parameters to a stored procedure
 * or inline SQL through the Sql helper. Most failures end in Sql.RegistrarError and a neutral
 * return (0, false or an empty DataTable) rather than an exception. Most methods run against the
 * connection chosen by the license id. The clone and backup methods open their own connection with
 * index 0 and a transaction. The two purge methods hold one transaction on each of the two
 * connections and commit only after both procedures report success.
 */
using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Has no fields, so calls share no state beyond what lives in the databases, and the methods
    /// do not depend on being called in any order.
    /// </summary>
    public static class Empresas
    {
        /// <summary>
        /// Inserts a company through the AgregarEmpresa procedure and returns the IdEmpresa column
        /// of the first row it sends back. A return of 0 covers three cases: the call threw, the
        /// result had no rows, or the value did not parse as an int. Unlike ModificarEmpresa, no
        /// currency, second currency or price-currency ids are sent here.
        /// </summary>
        public static int AgregarEmpresaRetId(int idLicencia, int idUsuario, string nombre, string razonSocial, string RFC, string calle,
               string noExt, string noInt, string colonia, int idCiudad, string municipio, string cp, string telefono1, string telefono2,
               string telefono3, string nombreContacto, string correoContacto, int idCategoriaEmpresa, decimal importeAnualFacturado, string referenciaDomicilio,
               string regimenFiscal, string claveRegimenFiscal, int IdTipoLicencia, bool conexionCONTPAQi, bool FacturacionGlobal, int NumeroDecimales)
        {
            DataTable dt = new DataTable();
            // TryParse also writes 0 when it fails, so id stays 0 for a non-numeric or empty
            // value. It becomes the new id only when parsing succeeds.
            int id = 0;
            // The procedure call and the read of its first row are both inside this try. A failure
            // in either ends in the catch instead of reaching the caller.
            try
            {
                // Each name must match a parameter declared by the procedure. The amount travels
                // as Money and the two flags as Bit. The order here does not matter, because
                // parameters are matched by name.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarEmpresa",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@IdCiudad", SqlDbType.Int, idCiudad),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, telefono2),
                    new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, telefono3),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, nombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdCategoriaEmpresa", SqlDbType.Int, idCategoriaEmpresa),
                    new Sql.Parametro("@ImporteAnualFacturado", SqlDbType.Money, importeAnualFacturado),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@RegimenFiscal", SqlDbType.NVarChar, regimenFiscal),
                    new Sql.Parametro("@ClaveRegimenFiscal", SqlDbType.NVarChar, claveRegimenFiscal),
                    new Sql.Parametro("@IdTipoLicencia", SqlDbType.Int, IdTipoLicencia),
                    new Sql.Parametro("@ConexionCONTPAQi", SqlDbType.Bit, conexionCONTPAQi),
                    new Sql.Parametro("@FacturacionGlobal", SqlDbType.Bit, FacturacionGlobal),
                    new Sql.Parametro("@NumeroDecimales", SqlDbType.Int, NumeroDecimales)
                    );

                // Reads row 0 only. An empty result makes Rows[0] throw, which the catch logs,
                // leaving id at 0. A DBNull cell becomes an empty string, TryParse fails, and id
                // stays 0. Example: a cell holding 42 gives "42", which parses to 42.
                Int32.TryParse(dt.Rows[0]["IdEmpresa"].ToString(), out id);
            }
            catch (Exception e)
            {
                // Logs the short message and the full exception text under the file name tag.
                // Nothing is rethrown, so callers only see the 0 return.
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
            }

            // Callers must treat 0 as "no company created", since no other failure signal leaves
            // the method.
            return id;
        }

        /// <summary>
        /// Updates every editable company field in one ModificarEmpresa procedure call. This
        /// includes the main currency, an optional second currency, the ten product-price currency
        /// ids and the BuscarImpuestosEn setting. Returns true when the call finishes without an
        /// exception and false after logging one. No transaction is opened here, so whether a
        /// failed update leaves partial changes depends on the procedure.
        /// </summary>
        public static bool ModificarEmpresa(int idLicencia, int idUsuario, int idEmpresa, string nombre, string razonSocial, string RFC, string calle,
               string noExt, string noInt, string colonia, int idCiudad, string municipio, string cp, string telefono1, string telefono2,
               string telefono3, string nombreContacto, string correoContacto, int idCategoriaEmpresa, decimal importeAnualFacturado, string referenciaDomicilio,
               string regimenFiscal, string claveRegimenFiscal, int idTipoLicencia, bool conexionCONTPAQi, bool FacturacionGlobal, int IdMoneda, int NumeroDecimales,

               int IdMonedaPrecioProducto1, int IdMonedaPrecioProducto2, int IdMonedaPrecioProducto3, int IdMonedaPrecioProducto4, int IdMonedaPrecioProducto5,
               int IdMonedaPrecioProducto6, int IdMonedaPrecioProducto7, int IdMonedaPrecioProducto8, int IdMonedaPrecioProducto9, int IdMonedaPrecioProducto10,
               int? IdMoneda2, string BuscarImpuestosEn
               )
        {
            try
            {
                // IdMoneda2 is the only value translated before sending. Because it is int?
                // compared with 0, both null and 0 go out as null: 0 becomes null, 3 stays 3, null
                // stays null. IdMoneda and the ten IdMonedaPrecioProducto values go out as given,
                // 0 included.
                Sql.EjecutarSP(idLicencia, "ModificarEmpresa",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, razonSocial),
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, RFC),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@IdCiudad", SqlDbType.Int, idCiudad),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, telefono2),
                    new Sql.Parametro("@Telefono3", SqlDbType.NVarChar, telefono3),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, nombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, correoContacto),
                    new Sql.Parametro("@IdCategoriaEmpresa", SqlDbType.Int, idCategoriaEmpresa),
                    new Sql.Parametro("@ImporteAnualFacturado", SqlDbType.Money, importeAnualFacturado),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@RegimenFiscal", SqlDbType.NVarChar, regimenFiscal),
                    new Sql.Parametro("@ClaveRegimenFiscal", SqlDbType.NVarChar, claveRegimenFiscal),
                    new Sql.Parametro("@IdTipoLicencia", SqlDbType.Int, idTipoLicencia),
                    new Sql.Parametro("@ConexionCONTPAQi", SqlDbType.Bit, conexionCONTPAQi),
                    new Sql.Parametro("@FacturacionGlobal", SqlDbType.Bit, FacturacionGlobal),
                    new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
                    new Sql.Parametro("@NumeroDecimales", SqlDbType.Int, NumeroDecimales),
                    new Sql.Parametro("@IdMonedaPrecioProducto1", SqlDbType.Int, IdMonedaPrecioProducto1),
                    new Sql.Parametro("@IdMonedaPrecioProducto2", SqlDbType.Int, IdMonedaPrecioProducto2),
                    new Sql.Parametro("@IdMonedaPrecioProducto3", SqlDbType.Int, IdMonedaPrecioProducto3),
                    new Sql.Parametro("@IdMonedaPrecioProducto4", SqlDbType.Int, IdMonedaPrecioProducto4),
                    new Sql.Parametro("@IdMonedaPrecioProducto5", SqlDbType.Int, IdMonedaPrecioProducto5),
                    new Sql.Parametro("@IdMonedaPrecioProducto6", SqlDbType.Int, IdMonedaPrecioProducto6),
                    new Sql.Parametro("@IdMonedaPrecioProducto7", SqlDbType.Int, IdMonedaPrecioProducto7),
                    new Sql.Parametro("@IdMonedaPrecioProducto8", SqlDbType.Int, IdMonedaPrecioProducto8),
                    new Sql.Parametro("@IdMonedaPrecioProducto9", SqlDbType.Int, IdMonedaPrecioProducto9),
                    new Sql.Parametro("@IdMonedaPrecioProducto10", SqlDbType.Int, IdMonedaPrecioProducto10),
                    new Sql.Parametro("@IdMoneda2", SqlDbType.Int, IdMoneda2 == 0 ? null : IdMoneda2),
                    new Sql.Parametro("@BuscarImpuestosEn", SqlDbType.NVarChar, BuscarImpuestosEn)
                    );
                // True means only that EjecutarSP returned without throwing. The number of rows
                // the procedure changed is not checked, so an unknown idEmpresa can still report
                // true.
                return true;
            }
            catch (Exception e)
            {
                // Same logging path as the insert, tagged with the file name. The exception stops
                // here.
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
                // False is the caller's only sign that the update did not go through.
                return false;
            }
        }

        /// <summary>
        /// Stores a map position for one company through the ModificarLatLonEmpresa procedure.
        /// Returns true when no exception occurs and false after logging one.
        /// </summary>
        public static bool ModificarLatLonEmpresa(int idLicencia, int idUsuario, int idEmpresa, float Lat, float Lon)
        {
            try
            {
                // Lat and Lon arrive as float but are sent as SqlDbType.Float, an 8-byte type.
                // Each value is widened from single precision, so its trailing digits can differ
                // from the decimal text it was parsed from.
                Sql.EjecutarSP(idLicencia, "ModificarLatLonEmpresa",
                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                                new Sql.Parametro("@Lat", SqlDbType.Float, Lat),
                                new Sql.Parametro("@Lon", SqlDbType.Float, Lon));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
                // Same false-on-exception contract as the other update methods in this class.
                return false;
            }
        }

        /// <summary>
        /// Saves the connection settings used for the CONTPAQi link (license, database name and an
        /// identifier) in one procedure call. The Guid goes as UniqueIdentifier. The on/off flag is
        /// not part of this call; ModificarConexionCONTPAQi sends that separately.
        /// </summary>
        public static bool ModificarConexionCONTPAQEmpresa(int idLicencia, int idUsuario, int idEmpresa, string LicenciaTransfer, string NombreBDTransfer, Guid GUIDDSLComercialPremium)
        {
            try
            {
                // A Guid.Empty argument is sent as that value, not as null, because the parameter
                // is a non-nullable Guid.
                Sql.EjecutarSP(idLicencia, "ModificarConexionCONTPAQEmpresa",
                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                                new Sql.Parametro("@LicenciaTransfer", SqlDbType.NVarChar, LicenciaTransfer),
                                new Sql.Parametro("@NombreBDTransfer", SqlDbType.NVarChar, NombreBDTransfer),
                    new Sql.Parametro("@GUIDDSLComercialPremium", SqlDbType.UniqueIdentifier, GUIDDSLComercialPremium));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs a procedure named AplicarSaldoCeroEmpresa on two databases. The first is reached
        /// with the license id and receives the numeric user id. The second is reached with index 0
        /// and receives the NickName. Each side runs in its own transaction, and both commits
        /// happen only after both procedures return a true scalar. Returns the last flag read. It
        /// is false when either procedure reported false or when the first one threw.
        /// </summary>
        public static bool AplicarSaldoCeroEmpresa(int idLicencia, int idUsuario, string NickName, int idEmpresa)
        {
            // The using blocks dispose both commands and connections on every exit path. Open and
            // BeginTransaction sit before the try, so a failure to connect or start the
            // transaction propagates to the caller instead of being logged.
            using (var command = new System.Data.SqlClient.SqlCommand())
            using (var connection = new System.Data.SqlClient.SqlConnection(IxdeRex.Sql.obtenerCadConexion(idLicencia)))
            {
                //Abrir conexion y comenzar transaccion
                connection.Open();
                // Starts a named local transaction on the license-side connection. It stays open
                // until the commit or rollback below, or until disposal.
                System.Data.SqlClient.SqlTransaction transaction = connection.BeginTransaction("AplicarSaldoCeroEmpresa");
                // SqlClient rejects a command on a connection with a pending local transaction
                // unless the command carries that transaction, so this assignment must precede any
                // execution.
                command.Transaction = transaction;
                // The connection is attached after the transaction; both must be set before
                // ExecuteScalar.
                command.Connection = connection;

                // The second connection uses obtenerCadConexion(0) instead of the license id. The
                // exception thrown below calls this side the main database ("BD Principal").
                using (var command2 = new System.Data.SqlClient.SqlCommand())
                using (var connection2 = new System.Data.SqlClient.SqlConnection(IxdeRex.Sql.obtenerCadConexion(0)))
                {
                    //Abrir conexion y comenzar transaccion
                    connection2.Open();
                    // Opened and put in a transaction before either procedure runs, so the single
                    // catch below can roll back both sides.
                    System.Data.SqlClient.SqlTransaction transaction2 = connection2.BeginTransaction("AplicarSaldoCeroEmpresa2");
                    // Same requirement as on the first connection: every command on this
                    // connection must carry its pending transaction.
                    command2.Transaction = transaction2;
                    command2.Connection = connection2;


                    // 1200 seconds is 20 minutes per execution, against SqlClient's default of 30
                    // seconds. A longer run raises a timeout SqlException, which goes through the
                    // rollback-and-log path.
                    command.CommandTimeout = 1200;
                    command2.CommandTimeout = 1200;

                    // Holds the flag of whichever procedure ran last and is what the method
                    // returns. A false from the first procedure is returned without touching the
                    // second database.
                    bool resultado = false;
                    // Covers both procedure calls and both commits. Any exception from them
                    // reaches the single rollback below.
                    try
                    {
                        //Ejecutar la consulta

                        command.Parameters.Clear();
                        // With CommandType.StoredProcedure, CommandText is taken as the procedure
                        // name and the parameters bind by name.
                        command.CommandText = "AplicarSaldoCeroEmpresa";
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        // The license-side procedure identifies the acting user by numeric id. The
                        // index-0 side below identifies the user by NickName.
                        command.Parameters.Add("@IdUsuario", System.Data.SqlDbType.Int).Value = idUsuario;
                        command.Parameters.Add("@IdEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;
                        // Convert.ToBoolean maps a numeric scalar such as 1 to true and 0 to
                        // false. A null scalar (no result set) becomes false. A DBNull value
                        // throws and goes to the catch.
                        resultado = Convert.ToBoolean(command.ExecuteScalar());
                        // When the first procedure reports false, nothing is thrown. Neither
                        // transaction is committed, and the using blocks dispose the connections
                        // with both transactions still uncommitted. The method returns false
                        // without logging.
                        if (resultado)
                        {
                            // Inner try whose catch only rethrows, so the outer catch handles
                            // rollback and logging for both steps.
                            try
                            {
                                //Ejecutar la consulta
                                command2.Parameters.Clear();
                                // Runs on the index-0 connection inside transaction2. The
                                // procedure has the same name as on the license side but takes
                                // different parameters.
                                command2.CommandText = "AplicarSaldoCeroEmpresa";
                                command2.CommandType = System.Data.CommandType.StoredProcedure;
                                // The NickName must be the one known to the index-0 database. An
                                // unknown value is decided by the procedure, not by this code.
                                command2.Parameters.Add("@NickName", System.Data.SqlDbType.NVarChar).Value = NickName;
                                command2.Parameters.Add("@IdEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;
                                // Overwrites the first flag, so when both procedures ran, the
                                // returned value is the second one's.
                                resultado = Convert.ToBoolean(command2.ExecuteScalar());
                                // Both flags must be true to reach the commits. A false here is
                                // turned into an exception so that the outer catch rolls back the
                                // license-side work as well.
                                if (resultado)
                                {
                                    // Commits the license-side transaction first, then the index-0
                                    // side. Both commits come only after both procedures returned
                                    // true.
                                    transaction.Commit();
                                    transaction2.Commit();
                                }
                                else
                                    throw new Exception("Error al eliminar registros de la BD Principal.");
                            }
                            catch (Exception e)
                            {
                                // Rethrows into the outer catch, so a failure on the index-0 side
                                // rolls back both transactions and is logged once, by the outer
                                // handler.
                                throw e;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        //Revertir la operación
                        transaction.Rollback();
                        // Rolls back the index-0 transaction after the license-side one. This
                        // undoes both sides whether the first procedure, the second procedure or
                        // the thrown "false" caused the exception.
                        transaction2.Rollback();
                        // Logged under a method-qualified tag, unlike the simpler methods, which
                        // use the file name.
                        Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.AplicarSaldoCeroEmpresa");
                    }

                    // Also returned when the first procedure said false, in which case nothing was
                    // logged.
                    return resultado;
                }
            }
        }

        /// <summary>
        /// Same two-connection, two-transaction sequence as AplicarSaldoCeroEmpresa. The
        /// license-side step runs the EliminarEmpresa procedure with the user id and company id.
        /// The index-0 step runs the procedure named on its command below with NickName and the
        /// company id. Both commits happen only after both steps return a true scalar.
        /// </summary>
        public static bool EliminarEmpresa(int idLicencia, int idUsuario, string NickName, int idEmpresa)
        {
            // As in AplicarSaldoCeroEmpresa, connecting and starting the transaction happen
            // outside the try. Failures there reach the caller instead of being logged.
            using (var command = new System.Data.SqlClient.SqlCommand())
            using (var connection = new System.Data.SqlClient.SqlConnection(IxdeRex.Sql.obtenerCadConexion(idLicencia)))
            {
                //Abrir conexion y comenzar transaccion
                connection.Open();
                // Transaction name differs from the purge method's; only the pairing of this
                // transaction with command matters for execution.
                System.Data.SqlClient.SqlTransaction transaction = connection.BeginTransaction("EliminarEmpresa");
                command.Transaction = transaction;
                command.Connection = connection;

                using (var command2 = new System.Data.SqlClient.SqlCommand())
                using (var connection2 = new System.Data.SqlClient.SqlConnection(IxdeRex.Sql.obtenerCadConexion(0)))
                {
                    //Abrir conexion y comenzar transaccion
                    connection2.Open();
                    // The index-0 side gets its own named transaction, begun before any procedure
                    // runs so the catch can roll it back.
                    System.Data.SqlClient.SqlTransaction transaction2 = connection2.BeginTransaction("EliminarEmpresa2");
                    command2.Transaction = transaction2;
                    command2.Connection = connection2;


                    // Both commands get 20 minutes (1200 seconds) instead of SqlClient's 30-second
                    // default. A timeout ends in the rollback-and-log path.
                    command.CommandTimeout = 1200;
                    command2.CommandTimeout = 1200;

                    // Returned as is. A false from the license-side procedure exits without
                    // touching the index-0 database.
                    bool resultado = false;
                    try
                    {
                        //Ejecutar la consulta

                        command.Parameters.Clear();
                        // License-side procedure that receives the acting user id and the company
                        // id.
                        command.CommandText = "EliminarEmpresa";
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.Add("@IdUsuario", System.Data.SqlDbType.Int).Value = idUsuario;
                        command.Parameters.Add("@IdEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;
                        // A numeric 1 becomes true and 0 false. A null scalar becomes false;
                        // DBNull throws into the catch.
                        resultado = Convert.ToBoolean(command.ExecuteScalar());
                        // A false result leaves both transactions uncommitted until the
                        // connections are disposed, and nothing is logged.
                        if (resultado)
                        {
                            try
                            {
                                //Ejecutar la consulta
                                command2.Parameters.Clear();
                                // Procedure run on the index-0 connection for this deletion, with
                                // the NickName and company id bound by name.
                                command2.CommandText = "AplicarSaldoCeroEmpresa";
                                command2.CommandType = System.Data.CommandType.StoredProcedure;
                                command2.Parameters.Add("@NickName", System.Data.SqlDbType.NVarChar).Value = NickName;
                                command2.Parameters.Add("@IdEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;
                                // Replaces the license-side flag, so the returned value is the
                                // second procedure's when both ran.
                                resultado = Convert.ToBoolean(command2.ExecuteScalar());
                                if (resultado)
                                {
                                    // Reached only when both procedures returned true. The
                                    // license-side commit happens first, then the index-0 one.
                                    transaction.Commit();
                                    transaction2.Commit();
                                }
                                else
                                    throw new Exception("Error al eliminar registros de la BD Principal.");
                            }
                            catch (Exception e)
                            {
                                // Passes the exception to the outer catch so that both
                                // transactions are rolled back together.
                                throw e;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        //Revertir la operación
                        transaction.Rollback();
                        // Undoes the index-0 side after the license side on any exception from
                        // either step.
                        transaction2.Rollback();
                        // Tagged with the method name so these failures can be told apart from the
                        // purge method's.
                        Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.EliminarEmpresa");
                    }

                    // False when either procedure reported false or the first one threw.
                    return resultado;
                }
            }
        }

        /// <summary>
        /// Sets or clears the scheduled-deletion flag and its date for one company. The date is
        /// sent as SqlDbType.Date, so any time of day is dropped. A null date is handed to
        /// Sql.Parametro as null. ObtenerConEliminacionProgramada later reads rows whose flag is 1
        /// and whose date is on or before a given day.
        /// </summary>
        public static bool ModificarEliminacionProgramadaEmpresa(int idLicencia, int idUsuario, int idEmpresa, bool EliminacionProgramada, DateTime? FechaParaEliminacion)
        {
            try
            {
                // Flag and date are sent together. Clearing the flag with a non-null date, or
                // setting it with a null date, is left to the procedure to accept or reject.
                Sql.EjecutarSP(idLicencia, "ModificarEliminacionProgramadaEmpresa",
                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                                new Sql.Parametro("@EliminacionProgramada", SqlDbType.Bit, EliminacionProgramada),
                                new Sql.Parametro("@FechaParaEliminacion", SqlDbType.Date, FechaParaEliminacion));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.ModificarEliminacionProgramadaEmpresa");
                return false;
            }
        }

        /// <summary>
        /// Runs the ClonarEmpresa procedure on the index-0 connection in a single transaction. The
        /// clone is described by the source company, the two flags and the source and destination
        /// nicknames. idLicencia and idUsuario serve only for the error log here. A false result is
        /// thrown as an exception so that rollback and logging share one path.
        /// </summary>
        public static bool ClonarEmpresa(int idLicencia, int idUsuario, int idEmpresa, bool CopiarUsuarios, bool ClonarCompleta, string NickNameOrigen, string NickNameDestino)
        {
            // Only one connection, the index-0 one, is involved. The license id does not select
            // the database for this call.
            using (var command = new System.Data.SqlClient.SqlCommand())
            using (var connection = new System.Data.SqlClient.SqlConnection(IxdeRex.Sql.obtenerCadConexion(0)))
            {
                //Abrir conexion y comenzar transaccion
                connection.Open();
                // The transaction is begun outside the try, so a failure to open or begin reaches
                // the caller unlogged.
                System.Data.SqlClient.SqlTransaction transaction = connection.BeginTransaction("ClonarEmpresa");
                command.Transaction = transaction;
                command.Connection = connection;



                // 1200 seconds (20 minutes) for the single procedure call, against SqlClient's
                // 30-second default.
                command.CommandTimeout = 1200;

                // Stays false unless the procedure's scalar converts to true.
                bool resultado = false;
                try
                {
                    //Ejecutar la consulta

                    command.Parameters.Clear();
                    // CommandText is the procedure name because CommandType is set to
                    // StoredProcedure on the next line.
                    command.CommandText = "ClonarEmpresa";
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    // The source is chosen by IdEmpresa together with NickNameOrigen; the copy is
                    // created for NickNameDestino.
                    command.Parameters.Add("@IdEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;
                    command.Parameters.Add("@CopiarUsuarios", System.Data.SqlDbType.Bit).Value = CopiarUsuarios;
                    command.Parameters.Add("@ClonarCompleta", System.Data.SqlDbType.Bit).Value = ClonarCompleta;
                    command.Parameters.Add("@NickNameOrigen", System.Data.SqlDbType.NVarChar).Value = NickNameOrigen;
                    command.Parameters.Add("@NickNameDestino", System.Data.SqlDbType.NVarChar).Value = NickNameDestino;
                    // 1 becomes true and 0 false; a null scalar becomes false; DBNull throws into
                    // the catch.
                    resultado = Convert.ToBoolean(command.ExecuteScalar());
                    // Only a true flag commits. Any other outcome goes through the rollback in the
                    // catch.
                    if (resultado)
                    {
                        // The commit is the last step inside the try. If it throws, the catch
                        // attempts a rollback and logs.
                        transaction.Commit();
                    }
                    else
                        throw new Exception("Error al clonar la empresa.");
                }
                catch (Exception e)
                {
                    //Revertir la operación
                    transaction.Rollback();

                    //Mostrar el error
                    string detalleMensaje = e.ToString();
                    // The as cast yields null for any other exception type, including the one
                    // thrown for a false result, so only real SqlExceptions add detail.
                    System.Data.SqlClient.SqlException sqlException = e as System.Data.SqlClient.SqlException;
                    if (sqlException != null && sqlException.Errors.Count > 0)
                    {
                        // Each error is put in front of the text built so far, so the errors end
                        // up listed last-to-first above the full exception. With errors A then B
                        // the text reads "B ------- ", newline, "A ------- ", newline, then
                        // e.ToString().
                        for (int i = 0; i < sqlException.Errors.Count; i++)
                            detalleMensaje = sqlException.Errors[i] + " ------- \r\n" + detalleMensaje;
                    }
                    // The short message stays e.Message, while the detail carries the stacked SQL
                    // errors, so the log shows every server-side error, not only the first.
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, detalleMensaje, "Empresas.ClonarEmpresa");
                }

                // False when the procedure said false or the call threw before a value was read.
                return resultado;
            }
        }

        /// <summary>
        /// Lists the other users whose IdEmpresaEnUso points at this company and whose status is
        /// the one named "Activo". The calling user and a fixed set of account names are left out.
        /// An empty table means either that none were found or that a step failed and was logged.
        /// </summary>
        public static DataTable EnUsoPorOtrosUsuarios(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // Looks up the "Activo" status id by name on every call instead of relying on a
                // fixed number. Convert.ToInt32 turns a null scalar into 0, in which case only
                // users with IdStatusUsuario 0 would match.
                int IdEstatusUsuario = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT IdStatusUsuario FROM StatusUsuarios WHERE StatusUsuario = 'Activo'", CommandType.Text));

                // SELECT * returns every Usuarios column. The NOT IN list compares the Usuario
                // login name against the listed strings, so an account renamed away from them is
                // no longer excluded.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * 
                                                                    FROM Usuarios 
                                                                    WHERE IdEmpresaEnUso = @IdEmpresa AND IdUsuario <> @IdUsuario
                                                                    AND Usuario NOT IN('SUPER', 'Admin', 'Demo.Web', 'Demo.Desconectado', 'UsuarioServicioSincIdeaTransfer', 
                                                                    'Soporte.Interno', 'Demo.VR', 'Demo.Catalogo') AND IdStatusUsuario = @IdEstatusUsuario",
                                                                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                                                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                                    new Sql.Parametro("@IdEstatusUsuario", SqlDbType.Int, IdEstatusUsuario)
                                                                    );
            }
            catch (Exception e)
            {

                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.EstaEnUsoPorOtrosUsuarios");
            }

            // On any failure the empty table created at the start is returned, because dt is
            // reassigned only when the query succeeds.
            return dt;
        }

        /// <summary>
        /// Sends only the CONTPAQi on/off flag for one company, not the connection settings that
        /// ModificarConexionCONTPAQEmpresa stores. Returns false after logging an exception.
        /// </summary>
        public static bool ModificarConexionCONTPAQi(int idLicencia, int idUsuario, int idEmpresa, bool ConexionCONTPAQi)
        {
            try
            {
                // The flag is sent as Bit, so true and false arrive as 1 and 0.
                Sql.EjecutarSP(idLicencia, "ModificarConexionCONTPAQi",
                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                                new Sql.Parametro("@ConexionCONTPAQi", SqlDbType.Bit, ConexionCONTPAQi));

                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns one company by id with its city name, state id and name, country id and name,
        /// and the main currency's columns. The LEFT JOINs keep the company row when a lookup is
        /// missing, with the joined columns null. The state is reached through the city, so a
        /// company without a city also gets null state and country. Currency columns carry suffixed
        /// aliases such as ClaveMoneda so they cannot clash with names in E.*.
        /// </summary>
        public static DataTable ObtenerEmpresa(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // IdMonedaCONTPAQiMoneda appears here but not in ObtenerEmpresaExtras. Callers
                // reading it must use this method.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
		                                                    E.*, C.Nombre AS Ciudad, S.IdEstado, S.Nombre AS Estado, P.IdPais, P.Nombre AS Pais,
		                                                    M.IdMoneda IdMonedaMoneda, M.IdMonedaCONTPAQi AS IdMonedaCONTPAQiMoneda, M.IdEmpresa IdEmpresaMoneda, M.Clave ClaveMoneda, 
		                                                    M.Descripcion DescripcionMoneda,M.ParaCobro ParaCobroMoneda, 
		                                                    M.ParaCambio ParaCambioMoneda, M.IdUsuarioAlta IdUsuarioAltaMoneda, 
		                                                    M.FechaHoraAlta FechaHoraAltaMoneda,M.IdUsuarioCambio IdUsuarioCambioMoneda, 
		                                                    M.FechaHoraCambio FechaHoraCambioMoneda, M.Baja BajaMoneda
                                                        FROM Empresas E 
		                                                    LEFT JOIN Ciudades C ON C.IdCiudad = E.IdCiudad 
		                                                    LEFT JOIN Estados S ON S.IdEstado = C.IdEstado
		                                                    LEFT JOIN Paises P ON P.IdPais = S.IdPais
		                                                    LEFT JOIN Monedas M ON M.IdMoneda = E.IdMoneda
                                                        WHERE E.IdEmpresa = @IdEmpresa ",
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                                                       );
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
            }

            // The empty table from the start comes back on error, so callers should check
            // Rows.Count before reading row 0.
            return dt;
        }

        /// <summary>
        /// Returns the same company row as ObtenerEmpresa, widened with the second currency, the
        /// EmpresasExtras row (including BuscarImpuestosEn) and ten product-price currencies. Each
        /// price currency is flattened into columns suffixed PrecioProducto1 through
        /// PrecioProducto10, so the names callers read must follow that pattern.
        /// </summary>
        public static DataTable ObtenerEmpresaExtras(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // Each price-currency join also requires Monedas.IdEmpresa to equal the company.
                // An id pointing at another company's currency therefore yields nulls for that
                // slot; M and M2 have no such check. The scalar subquery repeats the first
                // FormasPago id named "Efectivo" on the row, or null if there is none. Several
                // EmpresasExtras rows for one company would repeat the company row once per extras
                // row.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
		                                                    E.*, C.Nombre AS Ciudad, S.IdEstado, S.Nombre AS Estado, P.IdPais, P.Nombre AS Pais,
		                                                    M.IdMoneda IdMonedaMoneda, M.IdEmpresa IdEmpresaMoneda, M.Clave ClaveMoneda, 
		                                                    M.Descripcion DescripcionMoneda,M.ParaCobro ParaCobroMoneda, 
		                                                    M.ParaCambio ParaCambioMoneda, M.IdUsuarioAlta IdUsuarioAltaMoneda, 
		                                                    M.FechaHoraAlta FechaHoraAltaMoneda,M.IdUsuarioCambio IdUsuarioCambioMoneda, 
		                                                    M.FechaHoraCambio FechaHoraCambioMoneda, M.Baja BajaMoneda, (SELECT TOP 1 IdFormaPago FROM FormasPago WHERE FormaPago = 'Efectivo') IdFormaPagoMoneda, 
                                                            M2.IdMoneda IdMonedaMoneda2, M2.IdEmpresa IdEmpresaMoneda2, M2.Clave ClaveMoneda2, 
		                                                    M2.Descripcion DescripcionMoneda2, M2.ParaCobro ParaCobroMoneda2, M2.Baja BajaMoneda2, 
		                                                    EX.IdEmpresaExtra, EX.BuscarImpuestosEn,
		                                                    MP1.IdMoneda IdMonedaMonedaPrecioProducto1, MP1.IdEmpresa IdEmpresaMonedaPrecioProducto1, MP1.Clave ClaveMonedaPrecioProducto1, MP1.Descripcion DescripcionMonedaPrecioProducto1, 
		                                                    MP1.ParaCobro ParaCobroMonedaPrecioProducto1, MP1.ParaCambio ParaCambioMonedaPrecioProducto1, MP1.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto1, MP1.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto1, 
		                                                    MP1.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto1, MP1.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto1, MP1.Baja BajaMonedaPrecioProducto1,

		                                                    MP2.IdMoneda IdMonedaMonedaPrecioProducto2, MP2.IdEmpresa IdEmpresaMonedaPrecioProducto2, MP2.Clave ClaveMonedaPrecioProducto2, MP2.Descripcion DescripcionMonedaPrecioProducto2, 
		                                                    MP2.ParaCobro ParaCobroMonedaPrecioProducto2, MP2.ParaCambio ParaCambioMonedaPrecioProducto2, MP2.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto2, MP2.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto2, 
		                                                    MP2.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto2, MP2.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto2, MP2.Baja BajaMonedaPrecioProducto2,

		                                                    MP3.IdMoneda IdMonedaMonedaPrecioProducto3, MP3.IdEmpresa IdEmpresaMonedaPrecioProducto3, MP3.Clave ClaveMonedaPrecioProducto3, MP3.Descripcion DescripcionMonedaPrecioProducto3, 
		                                                    MP3.ParaCobro ParaCobroMonedaPrecioProducto3, MP3.ParaCambio ParaCambioMonedaPrecioProducto3, MP3.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto3, MP3.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto3, 
		                                                    MP3.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto3, MP3.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto3, MP3.Baja BajaMonedaPrecioProducto3,

		                                                    MP4.IdMoneda IdMonedaMonedaPrecioProducto4, MP4.IdEmpresa IdEmpresaMonedaPrecioProducto4, MP4.Clave ClaveMonedaPrecioProducto4, MP4.Descripcion DescripcionMonedaPrecioProducto4, 
		                                                    MP4.ParaCobro ParaCobroMonedaPrecioProducto4, MP4.ParaCambio ParaCambioMonedaPrecioProducto4, MP4.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto4, MP4.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto4, 
		                                                    MP4.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto4, MP4.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto4, MP4.Baja BajaMonedaPrecioProducto4,

		                                                    MP5.IdMoneda IdMonedaMonedaPrecioProducto5, MP5.IdEmpresa IdEmpresaMonedaPrecioProducto5, MP5.Clave ClaveMonedaPrecioProducto5, MP5.Descripcion DescripcionMonedaPrecioProducto5, 
		                                                    MP5.ParaCobro ParaCobroMonedaPrecioProducto5, MP5.ParaCambio ParaCambioMonedaPrecioProducto5, MP5.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto5, MP5.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto5, 
		                                                    MP5.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto5, MP5.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto5, MP5.Baja BajaMonedaPrecioProducto5,

		                                                    MP6.IdMoneda IdMonedaMonedaPrecioProducto6, MP6.IdEmpresa IdEmpresaMonedaPrecioProducto6, MP6.Clave ClaveMonedaPrecioProducto6, MP6.Descripcion DescripcionMonedaPrecioProducto6, 
		                                                    MP6.ParaCobro ParaCobroMonedaPrecioProducto6, MP6.ParaCambio ParaCambioMonedaPrecioProducto6, MP6.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto6, MP6.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto6, 
		                                                    MP6.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto6, MP6.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto6, MP6.Baja BajaMonedaPrecioProducto6,

		                                                    MP7.IdMoneda IdMonedaMonedaPrecioProducto7, MP7.IdEmpresa IdEmpresaMonedaPrecioProducto7, MP7.Clave ClaveMonedaPrecioProducto7, MP7.Descripcion DescripcionMonedaPrecioProducto7, 
		                                                    MP7.ParaCobro ParaCobroMonedaPrecioProducto7, MP7.ParaCambio ParaCambioMonedaPrecioProducto7, MP7.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto7, MP7.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto7, 
		                                                    MP7.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto7, MP7.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto7, MP7.Baja BajaMonedaPrecioProducto7,

		                                                    MP8.IdMoneda IdMonedaMonedaPrecioProducto8, MP8.IdEmpresa IdEmpresaMonedaPrecioProducto8, MP8.Clave ClaveMonedaPrecioProducto8, MP8.Descripcion DescripcionMonedaPrecioProducto8, 
		                                                    MP8.ParaCobro ParaCobroMonedaPrecioProducto8, MP8.ParaCambio ParaCambioMonedaPrecioProducto8, MP8.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto8, MP8.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto8, 
		                                                    MP8.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto8, MP8.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto8, MP8.Baja BajaMonedaPrecioProducto8,

		                                                    MP9.IdMoneda IdMonedaMonedaPrecioProducto9, MP9.IdEmpresa IdEmpresaMonedaPrecioProducto9, MP9.Clave ClaveMonedaPrecioProducto9, MP9.Descripcion DescripcionMonedaPrecioProducto9, 
		                                                    MP9.ParaCobro ParaCobroMonedaPrecioProducto9, MP9.ParaCambio ParaCambioMonedaPrecioProducto9, MP9.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto9, MP9.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto9, 
		                                                    MP9.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto9, MP9.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto9, MP9.Baja BajaMonedaPrecioProducto9,

		                                                    MP10.IdMoneda IdMonedaMonedaPrecioProducto10, MP10.IdEmpresa IdEmpresaMonedaPrecioProducto10, MP10.Clave ClaveMonedaPrecioProducto10, MP10.Descripcion DescripcionMonedaPrecioProducto10, 
		                                                    MP10.ParaCobro ParaCobroMonedaPrecioProducto10, MP10.ParaCambio ParaCambioMonedaPrecioProducto10, MP10.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto10, MP10.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto10, 
		                                                    MP10.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto10, MP10.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto10, MP10.Baja BajaMonedaPrecioProducto10
                                                        FROM Empresas E 
		                                                    LEFT JOIN Ciudades C ON C.IdCiudad = E.IdCiudad 
		                                                    LEFT JOIN Estados S ON S.IdEstado = C.IdEstado
		                                                    LEFT JOIN Paises P ON P.IdPais = S.IdPais
		                                                    LEFT JOIN Monedas M ON M.IdMoneda = E.IdMoneda
                                                            LEFT JOIN Monedas M2 ON M2.IdMoneda = E.IdMoneda2
		                                                    LEFT JOIN EmpresasExtras EX ON EX.IdEmpresa = E.IdEmpresa
                                                            LEFT JOIN Monedas MP1 ON MP1.IdMoneda = EX.IdMonedaPrecioProducto1 AND MP1.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP2 ON MP2.IdMoneda = EX.IdMonedaPrecioProducto2 AND MP2.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP3 ON MP3.IdMoneda = EX.IdMonedaPrecioProducto3 AND MP3.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP4 ON MP4.IdMoneda = EX.IdMonedaPrecioProducto4 AND MP4.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP5 ON MP5.IdMoneda = EX.IdMonedaPrecioProducto5 AND MP5.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP6 ON MP6.IdMoneda = EX.IdMonedaPrecioProducto6 AND MP6.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP7 ON MP7.IdMoneda = EX.IdMonedaPrecioProducto7 AND MP7.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP8 ON MP8.IdMoneda = EX.IdMonedaPrecioProducto8 AND MP8.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP9 ON MP9.IdMoneda = EX.IdMonedaPrecioProducto9 AND MP9.IdEmpresa = EX.IdEmpresa
		                                                    LEFT JOIN Monedas MP10 ON MP10.IdMoneda = EX.IdMonedaPrecioProducto10 AND MP10.IdEmpresa = EX.IdEmpresa
                                                        WHERE E.IdEmpresa = @IdEmpresa ",
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                                                       );
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
            }

            // Empty on error, since the assignment inside the try never completed.
            return dt;
        }

        /// <summary>
        /// Lists the non-deleted (Baja = 0) companies available to IdUsuarioObtener; idUsuario
        /// identifies the caller only for the error log. Without Extras it delegates to the
        /// ObtenerEmpresasPorUsuario procedure, whose column set is its own. With Extras it runs an
        /// inline batch returning company, category, city, main currency, second currency and
        /// price-currency columns.
        /// </summary>
        public static DataTable ObtenerEmpresasPorUsuario(int idLicencia, int idUsuario, int IdUsuarioObtener, bool Extras = false)
        {
            DataTable dt;
            // The Extras batch first looks for a UsuariosEmpresas row with a null IdEmpresa for
            // the user, which grants every non-deleted company. If it finds one, all of them are
            // returned; otherwise the inner join keeps only companies linked to the user. More
            // than one null-company row makes the DECLARE subquery fail, ending in the catch. Two
            // links to the same company repeat that company's row.
            try
            {
                // Default path: the procedure decides which companies and columns come back.
                if (!Extras)
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerEmpresasPorUsuario", new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioObtener));
                else

                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE @IdUsuarioEmpresaTodas INT = (SELECT IdUsuarioEmpresa FROM UsuariosEmpresas WHERE IdUsuario = @IdUsuario AND IdEmpresa IS NULL)

	                                                            IF @IdUsuarioEmpresaTodas IS NOT NULL
	                                                            BEGIN
		                                                            SELECT 
			                                                            E.IdEmpresa ,E.Nombre ,E.RazonSocial, E.Rfc, E.Calle, E.NoExt,
			                                                            E.NoInt, E.Colonia, E.IdCiudad, E.Municipio, E.CP, E.Telefono1, E.Telefono2,
			                                                            E.Telefono3, E.NombreContacto, E.CorreoContacto, E.IdCategoriaEmpresa,
			                                                            E.ImporteAnualFacturado, G.IdGiroEmpresa, CD.Nombre AS Ciudad, C.CategoriaEmpresa, 
			                                                            E.LicenciaTransfer, E.NombreBDTransfer, E.GUIDDSLComercialPremium, 
			                                                            E.NumeroProductoTransfer, E.IdEmpresaTransfer, E.IdTipoLicencia, E.ConexionCONTPAQi,			
			                                                            E.RegimenFiscal, E.FacturacionGlobal, E.NumeroDecimales, E.EliminacionProgramada, E.FechaParaEliminacion, M.IdMoneda IdMonedaMoneda, 
			                                                            M.IdEmpresa IdEmpresaMoneda, M.Clave ClaveMoneda, M.Descripcion DescripcionMoneda,
			                                                            M.ParaCobro ParaCobroMoneda, M.ParaCambio ParaCambioMoneda, 
			                                                            M.IdUsuarioAlta IdUsuarioAltaMoneda, M.FechaHoraAlta FechaHoraAltaMoneda,
			                                                            M.IdUsuarioCambio IdUsuarioCambioMoneda, M.FechaHoraCambio FechaHoraCambioMoneda, 
			                                                            M.Baja BajaMoneda, 
		                                                                M2.IdMoneda IdMonedaMoneda2, M2.IdEmpresa IdEmpresaMoneda2, M2.Clave ClaveMoneda2, 
		                                                                M2.Descripcion DescripcionMoneda2, M2.ParaCobro ParaCobroMoneda2, M2.Baja BajaMoneda2,
			                                                            EX.IdEmpresaExtra,
			                                                            MP1.IdMoneda IdMonedaMonedaPrecioProducto1, MP1.IdEmpresa IdEmpresaMonedaPrecioProducto1, MP1.Clave ClaveMonedaPrecioProducto1, MP1.Descripcion DescripcionMonedaPrecioProducto1, 
			                                                            MP1.ParaCobro ParaCobroMonedaPrecioProducto1, MP1.ParaCambio ParaCambioMonedaPrecioProducto1, MP1.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto1, MP1.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto1, 
			                                                            MP1.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto1, MP1.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto1, MP1.Baja BajaMonedaPrecioProducto1,

			                                                            MP2.IdMoneda IdMonedaMonedaPrecioProducto2, MP2.IdEmpresa IdEmpresaMonedaPrecioProducto2, MP2.Clave ClaveMonedaPrecioProducto2, MP2.Descripcion DescripcionMonedaPrecioProducto2, 
			                                                            MP2.ParaCobro ParaCobroMonedaPrecioProducto2, MP2.ParaCambio ParaCambioMonedaPrecioProducto2, MP2.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto2, MP2.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto2, 
			                                                            MP2.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto2, MP2.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto2, MP2.Baja BajaMonedaPrecioProducto2,

			                                                            MP3.IdMoneda IdMonedaMonedaPrecioProducto3, MP3.IdEmpresa IdEmpresaMonedaPrecioProducto3, MP3.Clave ClaveMonedaPrecioProducto3, MP3.Descripcion DescripcionMonedaPrecioProducto3, 
			                                                            MP3.ParaCobro ParaCobroMonedaPrecioProducto3, MP3.ParaCambio ParaCambioMonedaPrecioProducto3, MP3.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto3, MP3.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto3, 
			                                                            MP3.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto3, MP3.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto3, MP3.Baja BajaMonedaPrecioProducto3,

			                                                            MP4.IdMoneda IdMonedaMonedaPrecioProducto4, MP4.IdEmpresa IdEmpresaMonedaPrecioProducto4, MP4.Clave ClaveMonedaPrecioProducto4, MP4.Descripcion DescripcionMonedaPrecioProducto4, 
			                                                            MP4.ParaCobro ParaCobroMonedaPrecioProducto4, MP4.ParaCambio ParaCambioMonedaPrecioProducto4, MP4.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto4, MP4.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto4, 
			                                                            MP4.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto4, MP4.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto4, MP4.Baja BajaMonedaPrecioProducto4,

			                                                            MP5.IdMoneda IdMonedaMonedaPrecioProducto5, MP5.IdEmpresa IdEmpresaMonedaPrecioProducto5, MP5.Clave ClaveMonedaPrecioProducto5, MP5.Descripcion DescripcionMonedaPrecioProducto5, 
			                                                            MP5.ParaCobro ParaCobroMonedaPrecioProducto5, MP5.ParaCambio ParaCambioMonedaPrecioProducto5, MP5.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto5, MP5.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto5, 
			                                                            MP5.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto5, MP5.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto5, MP5.Baja BajaMonedaPrecioProducto5,

			                                                            MP6.IdMoneda IdMonedaMonedaPrecioProducto6, MP6.IdEmpresa IdEmpresaMonedaPrecioProducto6, MP6.Clave ClaveMonedaPrecioProducto6, MP6.Descripcion DescripcionMonedaPrecioProducto6, 
			                                                            MP6.ParaCobro ParaCobroMonedaPrecioProducto6, MP6.ParaCambio ParaCambioMonedaPrecioProducto6, MP6.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto6, MP6.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto6, 
			                                                            MP6.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto6, MP6.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto6, MP6.Baja BajaMonedaPrecioProducto6,

			                                                            MP7.IdMoneda IdMonedaMonedaPrecioProducto7, MP7.IdEmpresa IdEmpresaMonedaPrecioProducto7, MP7.Clave ClaveMonedaPrecioProducto7, MP7.Descripcion DescripcionMonedaPrecioProducto7, 
			                                                            MP7.ParaCobro ParaCobroMonedaPrecioProducto7, MP7.ParaCambio ParaCambioMonedaPrecioProducto7, MP7.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto7, MP7.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto7, 
			                                                            MP7.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto7, MP7.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto7, MP7.Baja BajaMonedaPrecioProducto7,

			                                                            MP8.IdMoneda IdMonedaMonedaPrecioProducto8, MP8.IdEmpresa IdEmpresaMonedaPrecioProducto8, MP8.Clave ClaveMonedaPrecioProducto8, MP8.Descripcion DescripcionMonedaPrecioProducto8, 
			                                                            MP8.ParaCobro ParaCobroMonedaPrecioProducto8, MP8.ParaCambio ParaCambioMonedaPrecioProducto8, MP8.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto8, MP8.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto8, 
			                                                            MP8.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto8, MP8.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto8, MP8.Baja BajaMonedaPrecioProducto8,

			                                                            MP9.IdMoneda IdMonedaMonedaPrecioProducto9, MP9.IdEmpresa IdEmpresaMonedaPrecioProducto9, MP9.Clave ClaveMonedaPrecioProducto9, MP9.Descripcion DescripcionMonedaPrecioProducto9, 
			                                                            MP9.ParaCobro ParaCobroMonedaPrecioProducto9, MP9.ParaCambio ParaCambioMonedaPrecioProducto9, MP9.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto9, MP9.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto9, 
			                                                            MP9.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto9, MP9.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto9, MP9.Baja BajaMonedaPrecioProducto9,

			                                                            MP10.IdMoneda IdMonedaMonedaPrecioProducto10, MP10.IdEmpresa IdEmpresaMonedaPrecioProducto10, MP10.Clave ClaveMonedaPrecioProducto10, MP10.Descripcion DescripcionMonedaPrecioProducto10, 
			                                                            MP10.ParaCobro ParaCobroMonedaPrecioProducto10, MP10.ParaCambio ParaCambioMonedaPrecioProducto10, MP10.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto10, MP10.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto10, 
			                                                            MP10.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto10, MP10.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto10, MP10.Baja BajaMonedaPrecioProducto10
		                                                            FROM Empresas E
		                                                            LEFT JOIN CategoriasEmpresas C ON C.IdCategoriaEmpresa = E.IdCategoriaEmpresa
		                                                            LEFT JOIN GirosEmpresas G ON G.IdGiroEmpresa = C.IdGiroEmpresa
		                                                            LEFT JOIN Ciudades CD ON CD.IdCiudad = E.IdCiudad
		                                                            LEFT JOIN Monedas M ON M.IdMoneda = E.IdMoneda
		                                                            LEFT JOIN Monedas M2 ON M2.IdMoneda = E.IdMoneda2
		                                                            LEFT JOIN EmpresasExtras EX ON EX.IdEmpresa = E.IdEmpresa
		                                                            LEFT JOIN Monedas MP1 ON MP1.IdMoneda = EX.IdMonedaPrecioProducto1 AND MP1.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP2 ON MP2.IdMoneda = EX.IdMonedaPrecioProducto2 AND MP2.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP3 ON MP3.IdMoneda = EX.IdMonedaPrecioProducto3 AND MP3.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP4 ON MP4.IdMoneda = EX.IdMonedaPrecioProducto4 AND MP4.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP5 ON MP5.IdMoneda = EX.IdMonedaPrecioProducto5 AND MP5.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP6 ON MP6.IdMoneda = EX.IdMonedaPrecioProducto6 AND MP6.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP7 ON MP7.IdMoneda = EX.IdMonedaPrecioProducto7 AND MP7.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP8 ON MP8.IdMoneda = EX.IdMonedaPrecioProducto8 AND MP8.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP9 ON MP9.IdMoneda = EX.IdMonedaPrecioProducto9 AND MP9.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP10 ON MP10.IdMoneda = EX.IdMonedaPrecioProducto10 AND MP10.IdEmpresa = EX.IdEmpresa
		                                                            WHERE E.Baja = 0
	                                                            END

	                                                            ELSE
	                                                            BEGIN
		                                                            SELECT 
			                                                            E.IdEmpresa ,E.Nombre ,E.RazonSocial, E.Rfc, E.Calle, E.NoExt,
			                                                            E.NoInt, E.Colonia, E.IdCiudad, E.Municipio, E.CP, E.Telefono1, E.Telefono2,
			                                                            E.Telefono3, E.NombreContacto, E.CorreoContacto, E.IdCategoriaEmpresa,
			                                                            E.ImporteAnualFacturado, G.IdGiroEmpresa, CD.Nombre AS Ciudad, C.CategoriaEmpresa, 
			                                                            E.LicenciaTransfer, E.NombreBDTransfer, E.GUIDDSLComercialPremium, 
			                                                            E.NumeroProductoTransfer, E.IdEmpresaTransfer, E.IdTipoLicencia, E.ConexionCONTPAQi, 
			                                                            E.RegimenFiscal, E.FacturacionGlobal, E.NumeroDecimales, E.EliminacionProgramada, E.FechaParaEliminacion, M.IdMoneda IdMonedaMoneda, 
			                                                            M.IdEmpresa IdEmpresaMoneda, M.Clave ClaveMoneda, M.Descripcion DescripcionMoneda,
			                                                            M.ParaCobro ParaCobroMoneda, M.ParaCambio ParaCambioMoneda, 
			                                                            M.IdUsuarioAlta IdUsuarioAltaMoneda, M.FechaHoraAlta FechaHoraAltaMoneda,
			                                                            M.IdUsuarioCambio IdUsuarioCambioMoneda, M.FechaHoraCambio FechaHoraCambioMoneda, 
			                                                            M.Baja BajaMoneda, 
		                                                                M2.IdMoneda IdMonedaMoneda2, M2.IdEmpresa IdEmpresaMoneda2, M2.Clave ClaveMoneda2, 
		                                                                M2.Descripcion DescripcionMoneda2, M2.ParaCobro ParaCobroMoneda2, M2.Baja BajaMoneda2,		    
			                                                            EX.IdEmpresaExtra,
			                                                            MP1.IdMoneda IdMonedaMonedaPrecioProducto1, MP1.IdEmpresa IdEmpresaMonedaPrecioProducto1, MP1.Clave ClaveMonedaPrecioProducto1, MP1.Descripcion DescripcionMonedaPrecioProducto1, 
			                                                            MP1.ParaCobro ParaCobroMonedaPrecioProducto1, MP1.ParaCambio ParaCambioMonedaPrecioProducto1, MP1.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto1, MP1.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto1, 
			                                                            MP1.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto1, MP1.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto1, MP1.Baja BajaMonedaPrecioProducto1,

			                                                            MP2.IdMoneda IdMonedaMonedaPrecioProducto2, MP2.IdEmpresa IdEmpresaMonedaPrecioProducto2, MP2.Clave ClaveMonedaPrecioProducto2, MP2.Descripcion DescripcionMonedaPrecioProducto2, 
			                                                            MP2.ParaCobro ParaCobroMonedaPrecioProducto2, MP2.ParaCambio ParaCambioMonedaPrecioProducto2, MP2.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto2, MP2.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto2, 
			                                                            MP2.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto2, MP2.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto2, MP2.Baja BajaMonedaPrecioProducto2,

			                                                            MP3.IdMoneda IdMonedaMonedaPrecioProducto3, MP3.IdEmpresa IdEmpresaMonedaPrecioProducto3, MP3.Clave ClaveMonedaPrecioProducto3, MP3.Descripcion DescripcionMonedaPrecioProducto3, 
			                                                            MP3.ParaCobro ParaCobroMonedaPrecioProducto3, MP3.ParaCambio ParaCambioMonedaPrecioProducto3, MP3.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto3, MP3.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto3, 
			                                                            MP3.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto3, MP3.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto3, MP3.Baja BajaMonedaPrecioProducto3,

			                                                            MP4.IdMoneda IdMonedaMonedaPrecioProducto4, MP4.IdEmpresa IdEmpresaMonedaPrecioProducto4, MP4.Clave ClaveMonedaPrecioProducto4, MP4.Descripcion DescripcionMonedaPrecioProducto4, 
			                                                            MP4.ParaCobro ParaCobroMonedaPrecioProducto4, MP4.ParaCambio ParaCambioMonedaPrecioProducto4, MP4.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto4, MP4.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto4, 
			                                                            MP4.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto4, MP4.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto4, MP4.Baja BajaMonedaPrecioProducto4,

			                                                            MP5.IdMoneda IdMonedaMonedaPrecioProducto5, MP5.IdEmpresa IdEmpresaMonedaPrecioProducto5, MP5.Clave ClaveMonedaPrecioProducto5, MP5.Descripcion DescripcionMonedaPrecioProducto5, 
			                                                            MP5.ParaCobro ParaCobroMonedaPrecioProducto5, MP5.ParaCambio ParaCambioMonedaPrecioProducto5, MP5.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto5, MP5.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto5, 
			                                                            MP5.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto5, MP5.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto5, MP5.Baja BajaMonedaPrecioProducto5,

			                                                            MP6.IdMoneda IdMonedaMonedaPrecioProducto6, MP6.IdEmpresa IdEmpresaMonedaPrecioProducto6, MP6.Clave ClaveMonedaPrecioProducto6, MP6.Descripcion DescripcionMonedaPrecioProducto6, 
			                                                            MP6.ParaCobro ParaCobroMonedaPrecioProducto6, MP6.ParaCambio ParaCambioMonedaPrecioProducto6, MP6.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto6, MP6.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto6, 
			                                                            MP6.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto6, MP6.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto6, MP6.Baja BajaMonedaPrecioProducto6,

			                                                            MP7.IdMoneda IdMonedaMonedaPrecioProducto7, MP7.IdEmpresa IdEmpresaMonedaPrecioProducto7, MP7.Clave ClaveMonedaPrecioProducto7, MP7.Descripcion DescripcionMonedaPrecioProducto7, 
			                                                            MP7.ParaCobro ParaCobroMonedaPrecioProducto7, MP7.ParaCambio ParaCambioMonedaPrecioProducto7, MP7.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto7, MP7.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto7, 
			                                                            MP7.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto7, MP7.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto7, MP7.Baja BajaMonedaPrecioProducto7,

			                                                            MP8.IdMoneda IdMonedaMonedaPrecioProducto8, MP8.IdEmpresa IdEmpresaMonedaPrecioProducto8, MP8.Clave ClaveMonedaPrecioProducto8, MP8.Descripcion DescripcionMonedaPrecioProducto8, 
			                                                            MP8.ParaCobro ParaCobroMonedaPrecioProducto8, MP8.ParaCambio ParaCambioMonedaPrecioProducto8, MP8.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto8, MP8.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto8, 
			                                                            MP8.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto8, MP8.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto8, MP8.Baja BajaMonedaPrecioProducto8,

			                                                            MP9.IdMoneda IdMonedaMonedaPrecioProducto9, MP9.IdEmpresa IdEmpresaMonedaPrecioProducto9, MP9.Clave ClaveMonedaPrecioProducto9, MP9.Descripcion DescripcionMonedaPrecioProducto9, 
			                                                            MP9.ParaCobro ParaCobroMonedaPrecioProducto9, MP9.ParaCambio ParaCambioMonedaPrecioProducto9, MP9.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto9, MP9.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto9, 
			                                                            MP9.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto9, MP9.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto9, MP9.Baja BajaMonedaPrecioProducto9,

			                                                            MP10.IdMoneda IdMonedaMonedaPrecioProducto10, MP10.IdEmpresa IdEmpresaMonedaPrecioProducto10, MP10.Clave ClaveMonedaPrecioProducto10, MP10.Descripcion DescripcionMonedaPrecioProducto10, 
			                                                            MP10.ParaCobro ParaCobroMonedaPrecioProducto10, MP10.ParaCambio ParaCambioMonedaPrecioProducto10, MP10.IdUsuarioAlta IdUsuarioAltaMonedaPrecioProducto10, MP10.FechaHoraAlta FechaHoraAltaMonedaPrecioProducto10, 
			                                                            MP10.IdUsuarioCambio IdUsuarioCambioMonedaPrecioProducto10, MP10.FechaHoraCambio FechaHoraCambioMonedaPrecioProducto10, MP10.Baja BajaMonedaPrecioProducto10
		                                                            FROM Empresas E
		                                                            LEFT JOIN CategoriasEmpresas C ON C.IdCategoriaEmpresa = E.IdCategoriaEmpresa
		                                                            LEFT JOIN GirosEmpresas G ON G.IdGiroEmpresa = C.IdGiroEmpresa
		                                                            LEFT JOIN Ciudades CD ON CD.IdCiudad = E.IdCiudad
		                                                            INNER JOIN UsuariosEmpresas UE ON UE.IdEmpresa= E.IdEmpresa
		                                                            LEFT JOIN Monedas M ON M.IdMoneda = E.IdMoneda
		                                                            LEFT JOIN Monedas M2 ON M2.IdMoneda = E.IdMoneda2
		                                                            LEFT JOIN EmpresasExtras EX ON EX.IdEmpresa = E.IdEmpresa
		                                                            LEFT JOIN Monedas MP1 ON MP1.IdMoneda = EX.IdMonedaPrecioProducto1 AND MP1.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP2 ON MP2.IdMoneda = EX.IdMonedaPrecioProducto2 AND MP2.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP3 ON MP3.IdMoneda = EX.IdMonedaPrecioProducto3 AND MP3.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP4 ON MP4.IdMoneda = EX.IdMonedaPrecioProducto4 AND MP4.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP5 ON MP5.IdMoneda = EX.IdMonedaPrecioProducto5 AND MP5.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP6 ON MP6.IdMoneda = EX.IdMonedaPrecioProducto6 AND MP6.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP7 ON MP7.IdMoneda = EX.IdMonedaPrecioProducto7 AND MP7.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP8 ON MP8.IdMoneda = EX.IdMonedaPrecioProducto8 AND MP8.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP9 ON MP9.IdMoneda = EX.IdMonedaPrecioProducto9 AND MP9.IdEmpresa = EX.IdEmpresa
		                                                            LEFT JOIN Monedas MP10 ON MP10.IdMoneda = EX.IdMonedaPrecioProducto10 AND MP10.IdEmpresa = EX.IdEmpresa
		                                                            WHERE E.Baja = 0 AND UE.IdUsuario = @IdUsuario
	                                                            END",
                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioObtener)
                                                       );
            }
            catch (Exception e)
            {
                // dt has no initial value, so the catch assigns a fresh empty table to give the
                // return a defined result.
                dt = new DataTable();
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
            }

            // Callers get either the full result or an empty table, never null.
            return dt;
        }
        /// <summary>
        /// Returns every non-deleted company with its category, activity group, city name and main
        /// currency columns, with no per-user filter. Price currencies are not included. On error
        /// the log records a null user.
        /// </summary>
        public static DataTable ObtenerTodas(int idLicencia, int idUsuario)
        {
            DataTable dt;
            try
            {
                // The LEFT JOINs keep companies that lack a category, city or currency, with those
                // columns null. The activity group is reached through the category, so a missing
                // category also nulls IdGiroEmpresa.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                                                        E.IdEmpresa ,E.Nombre ,E.RazonSocial, E.Rfc, E.Calle, E.NoExt,
	                                                        E.NoInt, E.Colonia, E.IdCiudad, E.Municipio, E.CP, E.Telefono1, E.Telefono2,
	                                                        E.Telefono3, E.NombreContacto, E.CorreoContacto, E.IdCategoriaEmpresa,
	                                                        E.ImporteAnualFacturado, G.IdGiroEmpresa, CD.Nombre AS Ciudad, C.CategoriaEmpresa, 
	                                                        E.LicenciaTransfer, E.NombreBDTransfer, E.GUIDDSLComercialPremium, E.NumeroProductoTransfer, 
	                                                        E.IdEmpresaTransfer, E.IdTipoLicencia, E.ConexionCONTPAQi, E.RegimenFiscal, 
	                                                        E.FacturacionGlobal, E.NumeroDecimales, E.EliminacionProgramada, E.FechaParaEliminacion, M.IdMoneda IdMonedaMoneda, M.IdEmpresa IdEmpresaMoneda, 
	                                                        M.Clave ClaveMoneda, M.Descripcion DescripcionMoneda, M.ParaCobro ParaCobroMoneda, 
	                                                        M.ParaCambio ParaCambioMoneda, M.IdUsuarioAlta IdUsuarioAltaMoneda, 
	                                                        M.FechaHoraAlta FechaHoraAltaMoneda, M.IdUsuarioCambio IdUsuarioCambioMoneda, 
	                                                        M.FechaHoraCambio FechaHoraCambioMoneda, M.Baja BajaMoneda
                                                        FROM Empresas E
                                                        LEFT JOIN CategoriasEmpresas C ON C.IdCategoriaEmpresa = E.IdCategoriaEmpresa
                                                        LEFT JOIN GirosEmpresas G ON G.IdGiroEmpresa = C.IdGiroEmpresa
                                                        LEFT JOIN Ciudades CD ON CD.IdCiudad = E.IdCiudad
                                                        LEFT JOIN Monedas M ON M.IdMoneda = E.IdMoneda
                                                        WHERE E.Baja = 0"
                                                       );
            }
            catch (Exception e)
            {
                // dt has no initial value, so the catch supplies an empty table.
                dt = new DataTable();
                Sql.RegistrarError(idLicencia, null, e.Message, e.ToString(), "Empresas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Returns companies flagged for scheduled deletion whose deletion date falls on or before
        /// Fecha. It carries the same columns as ObtenerTodas. The error log records a null user.
        /// </summary>
        public static DataTable ObtenerConEliminacionProgramada(int idLicencia, int idUsuario, DateTime Fecha)
        {
            DataTable dt;

            try
            {
                // Both sides are cast to date, so times are ignored: a company scheduled for the
                // same calendar day as Fecha qualifies, whatever the hour on either side. No Baja
                // filter applies, so already-deleted companies that are still flagged are returned
                // too.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                                                        E.IdEmpresa ,E.Nombre ,E.RazonSocial, E.Rfc, E.Calle, E.NoExt,
	                                                        E.NoInt, E.Colonia, E.IdCiudad, E.Municipio, E.CP, E.Telefono1, E.Telefono2,
	                                                        E.Telefono3, E.NombreContacto, E.CorreoContacto, E.IdCategoriaEmpresa,
	                                                        E.ImporteAnualFacturado, G.IdGiroEmpresa, CD.Nombre AS Ciudad, C.CategoriaEmpresa, 
	                                                        E.LicenciaTransfer, E.NombreBDTransfer, E.GUIDDSLComercialPremium, E.NumeroProductoTransfer, 
	                                                        E.IdEmpresaTransfer, E.IdTipoLicencia, E.ConexionCONTPAQi, E.RegimenFiscal, 
	                                                        E.FacturacionGlobal, E.NumeroDecimales, E.EliminacionProgramada, E.FechaParaEliminacion, M.IdMoneda IdMonedaMoneda, M.IdEmpresa IdEmpresaMoneda, 
	                                                        M.Clave ClaveMoneda, M.Descripcion DescripcionMoneda, M.ParaCobro ParaCobroMoneda, 
	                                                        M.ParaCambio ParaCambioMoneda, M.IdUsuarioAlta IdUsuarioAltaMoneda, 
	                                                        M.FechaHoraAlta FechaHoraAltaMoneda, M.IdUsuarioCambio IdUsuarioCambioMoneda, 
	                                                        M.FechaHoraCambio FechaHoraCambioMoneda, M.Baja BajaMoneda
                                                        FROM Empresas E
                                                        LEFT JOIN CategoriasEmpresas C ON C.IdCategoriaEmpresa = E.IdCategoriaEmpresa
                                                        LEFT JOIN GirosEmpresas G ON G.IdGiroEmpresa = C.IdGiroEmpresa
                                                        LEFT JOIN Ciudades CD ON CD.IdCiudad = E.IdCiudad
                                                        LEFT JOIN Monedas M ON M.IdMoneda = E.IdMoneda
                                                        WHERE E.EliminacionProgramada = 1 AND CAST(E.FechaParaEliminacion AS date) <= CAST(@Fecha AS date)",
                                                        new Sql.Parametro("@Fecha", SqlDbType.Date, Fecha)
                                                       );
            }
            catch (Exception e)
            {
                // An empty table on error means a caller acting on the result processes nothing
                // that time.
                dt = new DataTable();
                Sql.RegistrarError(idLicencia, null, e.Message, e.ToString(), "Empresas.ObtenerConEliminacionProgramada");
            }

            return dt;
        }
        /// <summary>
        /// Asks the ExisteEmpresaPorRFC procedure whether a company with this RFC exists. A failed
        /// call also returns false, so a false result alone cannot tell a missing RFC from a failed
        /// lookup.
        /// </summary>
        public static bool ExisteRFCEmpresa(int idLicencia, int idUsuario, string rfc)
        {
            try
            {
                // 1 becomes true and 0 false. A null scalar becomes false; DBNull throws into the
                // catch.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteEmpresaPorRFC", CommandType.StoredProcedure,
                    new Sql.Parametro("@RFC", SqlDbType.NVarChar, rfc)));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
                // Logged, then reported as "does not exist".
                return false;
            }
        }

        /// <summary>
        /// Checks for a non-deleted company whose Nombre equals the argument. Matching follows the
        /// column's collation. The query does not look at the RFC.
        /// </summary>
        public static bool ExisteEmpresa(int idLicencia, int idUsuario, string Nombre)
        {
            try
            {
                // IF EXISTS always produces exactly one scalar, 1 or 0, which Convert.ToBoolean
                // maps to true or false. The query therefore never yields a null.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "IF EXISTS(SELECT IdEmpresa FROM Empresas WHERE Nombre = @Nombre AND Baja = 0) SELECT 1 ELSE SELECT 0", CommandType.Text,
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre)));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
                return false;
            }
        }
        /// <summary>
        /// Unlike ObtenerTodas, this has no Baja filter, so deleted companies are included. It adds
        /// the ten raw EmpresasExtras price-currency ids without resolving them to Monedas rows. A
        /// company without an EmpresasExtras row still appears, with those ids null.
        /// </summary>
        public static DataTable ObtenerTodasLasEmpresas(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // Two or more EmpresasExtras rows for one company would repeat that company once
                // per row.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                    E.IdEmpresa ,E.Nombre ,E.RazonSocial, E.Rfc, E.Calle, E.NoExt,
	                    E.NoInt, E.Colonia, E.IdCiudad, E.Municipio, E.CP, E.Telefono1, E.Telefono2,
	                    E.Telefono3, E.NombreContacto, E.CorreoContacto, E.IdCategoriaEmpresa,
	                    E.ImporteAnualFacturado, G.IdGiroEmpresa, CD.Nombre AS Ciudad, C.CategoriaEmpresa, 
	                    E.LicenciaTransfer, E.NombreBDTransfer, E.GUIDDSLComercialPremium, E.NumeroProductoTransfer, 
	                    E.IdEmpresaTransfer, E.IdTipoLicencia, E.ConexionCONTPAQi, E.RegimenFiscal, 
	                    E.FacturacionGlobal, E.NumeroDecimales, E.EliminacionProgramada, E.FechaParaEliminacion, M.IdMoneda IdMonedaMoneda, M.IdEmpresa IdEmpresaMoneda, 
	                    M.Clave ClaveMoneda, M.Descripcion DescripcionMoneda, M.ParaCobro ParaCobroMoneda, 
	                    M.ParaCambio ParaCambioMoneda, M.IdUsuarioAlta IdUsuarioAltaMoneda, 
	                    M.FechaHoraAlta FechaHoraAltaMoneda, M.IdUsuarioCambio IdUsuarioCambioMoneda, 
	                    M.FechaHoraCambio FechaHoraCambioMoneda, M.Baja BajaMoneda, 
		                EX.IdMonedaPrecioProducto1, EX.IdMonedaPrecioProducto2, EX.IdMonedaPrecioProducto3, EX.IdMonedaPrecioProducto4, EX.IdMonedaPrecioProducto5,
		                EX.IdMonedaPrecioProducto6, EX.IdMonedaPrecioProducto7, EX.IdMonedaPrecioProducto8, EX.IdMonedaPrecioProducto9, EX.IdMonedaPrecioProducto10
                    FROM Empresas E
                    LEFT JOIN CategoriasEmpresas C ON C.IdCategoriaEmpresa = E.IdCategoriaEmpresa
                    LEFT JOIN GirosEmpresas G ON G.IdGiroEmpresa = C.IdGiroEmpresa
                    LEFT JOIN Ciudades CD ON CD.IdCiudad = E.IdCiudad
                    LEFT JOIN Monedas M ON M.IdMoneda = E.IdMoneda
                    LEFT JOIN EmpresasExtras EX ON EX.IdEmpresa = E.IdEmpresa"
                );
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
            }

            // Returns the initial empty table when the query throws.
            return dt;
        }

        /// <summary>
        /// Reads active companies with this RFC from the vwEmpresas view rather than from the
        /// Empresas table, so the columns are whatever the view exposes. Several active companies
        /// sharing an RFC give several rows.
        /// </summary>
        public static DataTable ObtenerEmpresaPorRFC(int idLicencia, int idUsuario, string rfc)
        {
            DataTable dt = new DataTable();
            try
            {
                // SELECT * ties callers to the view's column list; a change to the view changes
                // the table returned here.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwEmpresas WHERE RFC = @rfc AND Baja = 0",
                    new Sql.Parametro("@rfc", SqlDbType.NVarChar, rfc));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Returns vwEmpresas rows with IdTipoLicencia 2, either for one company or for all of
        /// them. Holders of the "ConsultarInfoTodasEmpresasWeb" permission get all of them. Others
        /// get the company passed in. On error the empty table created first is returned.
        /// </summary>
        public static DataTable ObtenerEmpresasSync(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {

                // The permission is checked before the query, and its result only decides whether
                // IdEmpresa is replaced.
                bool ObtenerTodasLasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb",2);
                // Setting IdEmpresa to 0 is what removes the company filter in the SQL below.
                if(ObtenerTodasLasEmpresas)
                    IdEmpresa = 0;

                // When @IdEmpresa is 0, the CASE compares each row's ISNULL(IdEmpresa,0) with
                // itself, which always matches; otherwise only that id matches. Example: IdEmpresa
                // 7 without the permission gives company 7 only. A caller passing 0 gets the same
                // unfiltered list whether or not the permission is held.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwEmpresas WHERE IdTipoLicencia = 2 
                                                        AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                );
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Returns the EmpresasExtras rows for one company, all columns. The result is empty when
        /// the company has none or the query fails.
        /// </summary>
        public static DataTable ObtenerEmpresasExtras(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // No Baja or other filter applies; every extras row for the id comes back.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM EmpresasExtras
                                                        WHERE IdEmpresa = @IdEmpresa ",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.cs");
            }

            return dt;
        }
        /// <summary>
        /// Returns only the id, name and license type of one company, enough for a caller that
        /// needs no other fields. There is no Baja filter, so a deleted company is still found.
        /// </summary>
        public static DataTable ObtenerParaMenu(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // At most the rows whose IdEmpresa equals the argument; an unknown id gives an
                // empty table.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT
	                                                        IdEmpresa,
	                                                        Nombre,
	                                                        IdTipoLicencia
                                                        FROM Empresas
                                                        WHERE IdEmpresa = @IdEmpresa",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.ObtenerParaMenu");
            }

            return dt;
        }

        /// <summary>
        /// Returns the non-deleted tax rows of one company from EmpresasImpuestos, with every
        /// column.
        /// </summary>
        public static DataTable ObtenerEmpresasImpuestosParaDesconectado(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt;
            try
            {
                // The Baja = 0 filter leaves out deleted tax rows, so a company with only deleted
                // taxes yields an empty table.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EmpresasImpuestos WHERE Baja = 0 AND  IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                );
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Empresas.ObtenerEmpresasImpuestosParaDesconectado");
                // dt has no initial value, so the catch assigns an empty table after logging.
                dt = new DataTable();
            }

            return dt;
        }

        /// <summary>
        /// Runs the GenerarBackupEmpresa procedure on the index-0 connection with a database name
        /// and a path. The work happens inside a transaction that is committed only when the
        /// procedure returns true. A false result is thrown as an exception so that rollback and
        /// logging share one path. Failures are logged with the same stacked SQL error detail as
        /// ClonarEmpresa.
        /// </summary>
        public static bool GenerarBackUp(int idLicencia, int idUsuario, string NombreBase, string Ruta)
        {
            // Connecting and beginning the transaction happen before the try, so failures there
            // reach the caller unlogged.
            using (var command = new System.Data.SqlClient.SqlCommand())
            using (var connection = new System.Data.SqlClient.SqlConnection(IxdeRex.Sql.obtenerCadConexion(0)))
            {
                //Abrir conexion y comenzar transaccion
                connection.Open();
                // Named transaction on the index-0 connection. The command must carry it to run.
                System.Data.SqlClient.SqlTransaction transaction = connection.BeginTransaction("GenerarBackupEmpresa");
                command.Transaction = transaction;
                command.Connection = connection;



                // 1200 seconds (20 minutes) for the procedure, against SqlClient's 30-second
                // default.
                command.CommandTimeout = 1200;

                bool resultado = false;
                try
                {
                    //Ejecutar la consulta

                    command.Parameters.Clear();
                    command.CommandText = "GenerarBackupEmpresa";
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.Parameters.Add("@NombreBase", System.Data.SqlDbType.NVarChar).Value = NombreBase;
                    command.Parameters.Add("@Ruta", System.Data.SqlDbType.NVarChar).Value = Ruta;
                    // 1 becomes true and 0 false. A null scalar becomes false; DBNull throws into
                    // the catch.
                    resultado = Convert.ToBoolean(command.ExecuteScalar());
                    // Only true commits; false becomes an exception that rolls back and logs.
                    if (resultado)
                    {
                        transaction.Commit();
                    }
                    else
                        throw new Exception("Error al generar backup.");
                }
                catch (Exception e)
                {
                    //Revertir la operación
                    transaction.Rollback();

                    //Mostrar el error
                    string detalleMensaje = e.ToString();
                    // Non-SQL exceptions, including the one thrown for a false result, leave
                    // detalleMensaje as plain e.ToString().
                    System.Data.SqlClient.SqlException sqlException = e as System.Data.SqlClient.SqlException;
                    if (sqlException != null && sqlException.Errors.Count > 0)
                    {
                        // Prepends each SQL error, so they appear last-to-first above the full
                        // exception text, each followed by " ------- " and a line break.
                        for (int i = 0; i < sqlException.Errors.Count; i++)
                            detalleMensaje = sqlException.Errors[i] + " ------- \r\n" + detalleMensaje;
                    }
                    // Tagged with the method name; the caller sees only the returned false.
                    Sql.RegistrarError(idLicencia, idUsuario, e.Message, detalleMensaje, "Empresas.GenerarBackUp");
                }

                // False when the procedure said false or threw before a value was read.
                return resultado;
            }
        }
    }
}
