/*
 * Reads and writes payroll records in a per-license SQL Server database, mostly through views,
 * catalog tables and stored procedures, using the shared Sql helpers for connections, parameters
 * and error logging. A payroll run flows from the company configuration and the employee
 * (AgregarNominaEmpleado returns its id) to the payroll header (AgregarNomina returns idNomina).
 * That idNomina is the key that the overtime, disability, perception and deduction adders, the
 * detail readers, RecalcularTotalesNomina and RegistrarFolioNomina all take. No state is held
 * between calls. Failures caught inside each try block are logged with Sql.RegistrarError and
 * become a fallback result: an empty DataTable, false, 0 or an empty string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using IdeaTransferContPAQi;

namespace IxdeRex
{
    /// <summary>
    /// Stateless static facade: every member takes idLicencia, which picks the database through the
    /// Sql helpers, and idUsuario, which is used for error logging and, in the write procedures, is
    /// passed on as a parameter.
    /// </summary>
    public static class Nominas
    {
        /// <summary>
        /// Returns the vwNominas rows for one payroll of one company; both ids must match, so a
        /// payroll id from another company gives an empty table.
        /// </summary>
        public static DataTable ObtenerNomina(int idLicencia, int idUsuario, int idEmpresa, int idNomina)
        {
            // Starting with an empty table means callers get a table with no rows, not null, when
            // the query throws.
            DataTable dt = new DataTable();
            try
            {
                // Values travel as typed SQL parameters, not through string concatenation, so the
                // query text stays fixed whatever ids are passed.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominas WHERE IdEmpresa = @IdEmpresa and IdNomina = @IdNomina",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdNomina", SqlDbType.Int, idNomina));
            }
            catch (Exception ex)
            {
                // The message, full exception text and this file name are written to the error
                // log; the exception is not rethrown.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            // A failed query and a query with no matches look the same to the caller: both return
            // a table with zero rows.
            return dt;
        }

        /// <summary>
        /// Lists one company's payrolls whose Timbrada column is 0, that is, rows not yet marked
        /// with the Timbrada flag.
        /// </summary>
        public static DataTable ObtenerNominasNoTimbradas(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominas WHERE IdEmpresa = @IdEmpresa and Timbrada = 0",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the company's payroll configuration rows from vwNominasConfiguracion; the id of
        /// that configuration is what AgregarNomina later takes as idNominaConfiguracion.
        /// </summary>
        public static DataTable ObtenerConfiguracion(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasConfiguracion WHERE IdEmpresa = @IdEmpresa", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the whole NominasRiesgosPuesto catalog with no filter, so the result is the same
        /// for every company in the license database.
        /// </summary>
        public static DataTable ObtenerRiesgosPuesto(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM NominasRiesgosPuesto");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the whole NominasPeriodicidadesPago catalog; its ids are what AgregarNomina
        /// receives as idNominaPeriodicidadPago.
        /// </summary>
        public static DataTable ObtenerPeriodicidadesPago(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM NominasPeriodicidadesPago");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Stores the company payroll configuration through the AgregarNominaConfiguracion
        /// procedure; true only means the call did not throw, and rows affected are not checked.
        /// </summary>
        public static bool AgregarNominaConfiguracion(int idLicencia, int idUsuario, int idEmpresa, string numRegPatronal, int idNominaRiesgoPuesto, string versionComplemento)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarNominaConfiguracion",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@NumeroRegistroPatronal", SqlDbType.NVarChar, numRegPatronal),
                    new Sql.Parametro("@IdNominaRiesgoPuesto", SqlDbType.Int, idNominaRiesgoPuesto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@VersionComplemento", SqlDbType.NVarChar, versionComplemento));
                // Reaching this line means EjecutarSP returned without an exception.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                // Any failure, including a database error raised by the procedure, is reported as
                // false after logging.
                return false;
            }
        }

        public static int AgregarNominaEmpleado(int idLicencia, int idUsuario, int idEmpresa, string numEmpleado, string curp,
            int idNominaRegimenContratacion, string numSegSocial, string departamento, string clabe, int idNominaBanco,
            string fechaIniRelLaboral, string puesto, string tipoContrato, string tipoJornada, decimal salarioBaseCotApor,
            int idNominaRiesgoPuesto, decimal salarioDiarioIntegrado, string razonSocial, string rfc, string calle,
            string noExt, string noInt, string colonia, int idCiudad, string municipio, string cp, string telefono1, string correo)
        {
            SqlCommand cmd = new SqlCommand();
            // The connection string is resolved per license, so the employee lands in that
            // license's database.
            SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            cmd.Connection = conn;
            cmd.CommandText = "AgregarNominaEmpleado";
            cmd.CommandType = CommandType.StoredProcedure;
            // Stays 0 unless the procedure runs and its output converts, so callers can test for 0
            // to detect failure.
            int idNominaEmpleado = 0;
            try
            {
                // Parameters bind by name because CommandType is StoredProcedure, so the order of
                // the Add calls does not have to match the procedure's declaration order.
                cmd.Parameters.Add("@idEmpresa", SqlDbType.Int).Value = idEmpresa;
                cmd.Parameters.Add("@numEmpleado", SqlDbType.NVarChar).Value = numEmpleado;
                cmd.Parameters.Add("@curp", SqlDbType.NVarChar).Value = curp;
                cmd.Parameters.Add("@idNominaRegimenContratacion", SqlDbType.Int).Value = idNominaRegimenContratacion;
                cmd.Parameters.Add("@numSegSocial", SqlDbType.NVarChar).Value = numSegSocial;
                cmd.Parameters.Add("@departamento", SqlDbType.NVarChar).Value = departamento;
                cmd.Parameters.Add("@clabe", SqlDbType.NVarChar).Value = clabe;
                cmd.Parameters.Add("@idNominaBanco", SqlDbType.Int).Value = idNominaBanco;
                // The date arrives as a string and is given to a DateTime parameter, so its text
                // must be in a form SQL Server can convert when the command runs.
                cmd.Parameters.Add("@fechaIniRelLaboral", SqlDbType.DateTime).Value = fechaIniRelLaboral;
                cmd.Parameters.Add("@puesto", SqlDbType.NVarChar).Value = puesto;
                cmd.Parameters.Add("@tipoContrato", SqlDbType.NVarChar).Value = tipoContrato;
                cmd.Parameters.Add("@tipoJornada", SqlDbType.NVarChar).Value = tipoJornada;
                cmd.Parameters.Add("@salarioBaseCotApor", SqlDbType.Money).Value = salarioBaseCotApor;
                cmd.Parameters.Add("@idNominaRiesgoPuesto", SqlDbType.Int).Value = idNominaRiesgoPuesto;
                cmd.Parameters.Add("@salarioDiarioIntegrado", SqlDbType.Money).Value = salarioDiarioIntegrado;
                cmd.Parameters.Add("@razonSocial", SqlDbType.NVarChar).Value = razonSocial;
                cmd.Parameters.Add("@rfc", SqlDbType.NVarChar).Value = rfc;
                cmd.Parameters.Add("@calle", SqlDbType.NVarChar).Value = calle;
                cmd.Parameters.Add("@noExt", SqlDbType.NVarChar).Value = noExt;
                cmd.Parameters.Add("@noInt", SqlDbType.NVarChar).Value = noInt;
                cmd.Parameters.Add("@colonia", SqlDbType.NVarChar).Value = colonia;
                cmd.Parameters.Add("@idCiudad", SqlDbType.Int).Value = idCiudad;
                cmd.Parameters.Add("@municipio", SqlDbType.NVarChar).Value = municipio;
                cmd.Parameters.Add("@cp", SqlDbType.NVarChar).Value = cp;
                cmd.Parameters.Add("@telefono1", SqlDbType.NVarChar).Value = telefono1;
                cmd.Parameters.Add("@idUsuario", SqlDbType.Int).Value = idUsuario;
                // Output-only parameter with no value set; the procedure fills it and it is read
                // after ExecuteNonQuery.
                cmd.Parameters.Add("@idNominaEmpleado", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@correo", SqlDbType.NVarChar).Value = correo;
                // The connection is opened inside the try block, so a connection failure is logged
                // and yields 0 instead of escaping.
                conn.Open();
                cmd.ExecuteNonQuery();
                // Convert.ToInt32 throws on DBNull, so if the procedure leaves the output unset
                // the exception is caught below and 0 is returned.
                idNominaEmpleado = Convert.ToInt32(cmd.Parameters["@idNominaEmpleado"].Value);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            finally
            {
                // Runs on success and failure alike; closing a connection that never opened does
                // not throw.
                conn.Close();
            }
            return idNominaEmpleado;
        }

        public static int AgregarNomina(int idLicencia, int idUsuario, int idEmpresa, int idNominaConfiguracion,
            int idNominaEmpleado, string fechaPago, string fechaInicialPago, string fechaFinalPago,
            decimal totalGravadoPercepciones, decimal totalExeptoPercepciones, decimal totalGravadoDeducciones,
            decimal totalExeptoDeducciones, string numeroNomina, string metodoPago, string numCtaPago, string formaDePago, decimal numDiasPagados,
            int idNominaPeriodicidadPago)
        {
            SqlCommand cmd = new SqlCommand();
            SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            cmd.Connection = conn;
            cmd.CommandText = "AgregarNomina";
            cmd.CommandType = CommandType.StoredProcedure;
            // 0 doubles as the failure value; callers must check it before adding perceptions,
            // deductions, overtime or disability rows.
            int idNomina = 0;
            try
            {
                cmd.Parameters.Add("@idEmpresa", SqlDbType.Int).Value = idEmpresa;
                cmd.Parameters.Add("@idNominaConfiguracion", SqlDbType.Int).Value = idNominaConfiguracion;
                cmd.Parameters.Add("@idNominaEmpleado", SqlDbType.Int).Value = idNominaEmpleado;
                // The three dates are strings sent as DateTime parameters and are converted by the
                // database at execution time.
                cmd.Parameters.Add("@fechaPago", SqlDbType.DateTime).Value = fechaPago;
                cmd.Parameters.Add("@fechaInicialPago", SqlDbType.DateTime).Value = fechaInicialPago;
                cmd.Parameters.Add("@fechaFinalPago", SqlDbType.DateTime).Value = fechaFinalPago;
                // The gravado and exento totals are sent as given by the caller;
                // RecalcularTotalesNomina is a separate call.
                cmd.Parameters.Add("@totalGravadoPercepciones", SqlDbType.Money).Value = totalGravadoPercepciones;
                cmd.Parameters.Add("@totalExeptoPercepciones", SqlDbType.Money).Value = totalExeptoPercepciones;
                cmd.Parameters.Add("@totalGravadoDeducciones", SqlDbType.Money).Value = totalGravadoDeducciones;
                cmd.Parameters.Add("@totalExeptoDeducciones", SqlDbType.Money).Value = totalExeptoDeducciones;
                cmd.Parameters.Add("@numeroNomina", SqlDbType.NVarChar).Value = numeroNomina;
                cmd.Parameters.Add("@metodoPago", SqlDbType.NVarChar).Value = metodoPago;
                cmd.Parameters.Add("@numCtaPago", SqlDbType.NVarChar).Value = numCtaPago;
                cmd.Parameters.Add("@idUsuario", SqlDbType.Int).Value = idUsuario;
                // Declared as output; the value is assigned by the AgregarNomina procedure and
                // read after execution.
                cmd.Parameters.Add("@idNomina", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@formaDePago", SqlDbType.NVarChar).Value = formaDePago;
                // Days paid is a decimal, so partial days such as 7.5 can be passed.
                cmd.Parameters.Add("@numDiasPagados", SqlDbType.Decimal).Value = numDiasPagados;
                cmd.Parameters.Add("@idNominaPeriodicidadPago", SqlDbType.Int).Value = idNominaPeriodicidadPago;
                conn.Open();
                cmd.ExecuteNonQuery();
                // A DBNull output makes Convert.ToInt32 throw, which is caught and leaves idNomina
                // at 0.
                idNomina = Convert.ToInt32(cmd.Parameters["@idNomina"].Value);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            finally
            {
                // The connection is closed on every path that reaches the try block.
                conn.Close();
            }
            return idNomina;
        }

        /// <summary>
        /// Adds one overtime row to an existing payroll; idNomina should be a value returned by
        /// AgregarNomina.
        /// </summary>
        public static bool AgregarHorasExtras(int idLicencia, int idUsuario, int idNomina, int diasHorasExtra, string tipoHorasExtra,
            int horasExtra, decimal importePagadoHorasExtra)
        {
            try
            {
                // Call this once per overtime entry; the method does not check for an identical
                // row already stored.
                Sql.EjecutarSP(idLicencia, "AgregarNominaHorasExtra",
                    new Sql.Parametro("@idNomina", SqlDbType.Int, idNomina),
                    new Sql.Parametro("@diasHorasExtra", SqlDbType.Int, diasHorasExtra),
                    new Sql.Parametro("@tipoHorasExtra", SqlDbType.NVarChar, tipoHorasExtra),
                    new Sql.Parametro("@horasExtra", SqlDbType.Int, horasExtra),
                    new Sql.Parametro("@importePagadoHorasExtra", SqlDbType.Money, importePagadoHorasExtra),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                // true means only that the procedure call completed without an exception.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Adds one disability row to a payroll; the discount is sent as Money and the disability
        /// type as a catalog id.
        /// </summary>
        public static bool AgregarIncapacidad(int idLicencia, int idUsuario, int idNomina, int diasIncapacidad,
            int idNominaTipoIncapacidad, decimal descuentoIncapacidad)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarNominaIncapacidad",
                    new Sql.Parametro("@idNomina", SqlDbType.Int, idNomina),
                    new Sql.Parametro("@diasIncapacidad", SqlDbType.Int, diasIncapacidad),
                    new Sql.Parametro("@idNominaTipoIncapacidad", SqlDbType.Int, idNominaTipoIncapacidad),
                    new Sql.Parametro("@descuentoIncapacidad", SqlDbType.Money, descuentoIncapacidad),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                // As with the other adders, success is judged only by the absence of an exception.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Adds one perception line to a payroll; idNominaClavePercepcion can come from
        /// ObtenerIdClavePercepcionPorClaveContable.
        /// </summary>
        public static bool AgregarPercepcion(int idLicencia, int idUsuario, int idNomina, int idNominaClavePercepcion,
            decimal importeGravadoPercepcion, decimal importeExentoPercepcion)
        {
            try
            {
                // Taxed and exempt amounts go in separate Money parameters, one perception line
                // per call.
                Sql.EjecutarSP(idLicencia, "AgregarNominaPercepcion",
                    new Sql.Parametro("@idNomina", SqlDbType.Int, idNomina),
                    new Sql.Parametro("@idNominaClavePercepcion", SqlDbType.Int, idNominaClavePercepcion),
                    new Sql.Parametro("@importeGravadoPercepcion", SqlDbType.Money, importeGravadoPercepcion),
                    new Sql.Parametro("@importeExentoPercepcion", SqlDbType.Money, importeExentoPercepcion),
                    new Sql.Parametro("@idUsuario", SqlDbType.NVarChar, idUsuario)
                    );
                // true after the procedure returns, false after a logged exception.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Adds one deduction line to a payroll; idNominaClaveDeduccion can come from
        /// ObtenerIdClaveDeduccionPorClaveContable.
        /// </summary>
        public static bool AgregarDeduccion(int idLicencia, int idUsuario, int idNomina, int idNominaClaveDeduccion,
            decimal importeGravadoDeduccion, decimal importeExentoDeduccion)
        {
            try
            {
                // Taxed and exempt amounts are separate Money parameters, one deduction line per
                // call.
                Sql.EjecutarSP(idLicencia, "AgregarNominaDeduccion",
                    new Sql.Parametro("@idNomina", SqlDbType.Int, idNomina),
                    new Sql.Parametro("@idNominaClaveDeduccion", SqlDbType.Int, idNominaClaveDeduccion),
                    new Sql.Parametro("@importeGravadoDeduccion", SqlDbType.Money, importeGravadoDeduccion),
                    new Sql.Parametro("@importeExentoDeduccion", SqlDbType.Money, importeExentoDeduccion),
                    new Sql.Parametro("@idUsuario", SqlDbType.NVarChar, idUsuario)
                    );
                // Returns true only when the call does not throw.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Turns a contract-regime description into its id through a scalar procedure.
        /// Convert.ToInt32 gives 0 for a null result, and DBNull throws and is caught, so 0 means
        /// not found or failed.
        /// </summary>
        public static int ObtenerIdRegimenContratacionPorDescripcion(int idLicencia, int idUsuario, string descripcion)
        {
            try
            {
                // ObtenerEscalar is given CommandType.StoredProcedure, so the string is a
                // procedure name, not SQL text.
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerRegimenContratacionPorDescripcion",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@descripcion", SqlDbType.NVarChar, descripcion)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                // The caller cannot tell a lookup error from a missing description; both give 0.
                return 0;
            }
        }

        /// <summary>
        /// Turns a bank short name into its id; 0 when the name is not found or the lookup fails.
        /// </summary>
        public static int ObtenerIdBancoPorNombreCorto(int idLicencia, int idUsuario, string nombreCorto)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerIdBancoPorNombreCorto",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@nombreCorto", SqlDbType.NVarChar, nombreCorto)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return 0;
            }
        }

        /// <summary>
        /// Turns a job-risk description into its id; 0 when the description is not found or the
        /// lookup fails.
        /// </summary>
        public static int ObtenerIdRiesgoPuestoPorDescripcion(int idLicencia, int idUsuario, string descripcion)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerIdRiesgoPuestoPorDescripcion",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@descripcion", SqlDbType.NVarChar, descripcion)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return 0;
            }
        }

        /// <summary>
        /// Turns a perception type key into its catalog id; the key is sent as NVarChar, so it is
        /// matched as text.
        /// </summary>
        public static int ObtenerIdTipoPercepcionPorClave(int idLicencia, int idUsuario, string clave)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerIdTipoPercepcionPorClave",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@clave", SqlDbType.NVarChar, clave)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return 0;
            }
        }

        /// <summary>
        /// Turns a deduction type key into its catalog id; 0 when the key is not found or the
        /// lookup fails.
        /// </summary>
        public static int ObtenerIdTipoDeduccionPorClave(int idLicencia, int idUsuario, string clave)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerIdTipoDeduccionPorClave",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@clave", SqlDbType.NVarChar, clave)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return 0;
            }
        }

        /// <summary>
        /// Assigns the next folio to a payroll inside one transaction: it increments the company's
        /// counter for the document type, reads the counter back and stores that value on the
        /// payroll. It returns the folio text, or an empty string on failure. For example, a
        /// counter at 41 becomes 42, and "42" is written to the payroll and returned.
        /// </summary>
        public static string RegistrarFolioNomina(int idLicencia, int idUsuario, int idEmpresa, int idTipoDocumento,
            int idNomina, int tipoDocumentoIdea)
        {
            // Empty string is the failure value callers receive from the catch block.
            string fol = "";
            SqlCommand cmd = new SqlCommand();
            SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            // The connection is opened before the try block because the transaction below needs an
            // open connection.
            conn.Open();
            // Local transaction covering all three procedure calls, so the increment and the
            // assignment commit or roll back together.
            SqlTransaction tr = conn.BeginTransaction("RegistrarFolioNomina");
            // SqlClient requires a command on a connection with a pending local transaction to
            // carry that transaction, or ExecuteNonQuery throws.
            cmd.Transaction = tr;
            cmd.Connection = conn;
            try
            {
                //Incremento en 1 el folio consecutivo del tipo de documento seleccionado
                cmd.CommandText = "IncrementarEnUnoFolioDocumentoCFDPorTipoDocIdea";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                cmd.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                cmd.ExecuteNonQuery();
                // The same command object is reused, so the previous parameters must be cleared or
                // they would be sent to the next procedure as well.
                cmd.Parameters.Clear();
                //Obtengo el folio consecutivo
                cmd.CommandText = "ObtenerUltimoFolioDocumentoCFDPorTipoDocIdea";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                cmd.Parameters.Add("@IdTipoDocumento", SqlDbType.Int).Value = idTipoDocumento;
                cmd.Parameters.Add("@TipoDocumentoIdea", SqlDbType.Int).Value = tipoDocumentoIdea;
                // The folio comes back as an Int output parameter.
                cmd.Parameters.Add("@Folio", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                // The integer output is turned into text here because the payroll procedure
                // receives the folio as NVarChar.
                fol = cmd.Parameters["@Folio"].Value.ToString();
                cmd.Parameters.Clear();
                //Registro el folio en la nómina
                cmd.CommandText = "RegistrarFolioNomina";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@IdEmpresa", SqlDbType.Int).Value = idEmpresa;
                cmd.Parameters.Add("@IdNomina", SqlDbType.Int).Value = idNomina;
                // The text produced above is what is stored on the payroll and also what the
                // method returns.
                cmd.Parameters.Add("@Folio", SqlDbType.NVarChar).Value = fol;
                cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                cmd.ExecuteNonQuery();
                // Commit happens only after all three steps succeed; any earlier exception skips
                // it and goes to rollback.
                tr.Commit();
                return fol;
            }
            catch (Exception ex)
            {
                try
                {
                    // Undoing the increment means a failed registration does not use up a folio
                    // number.
                    tr.Rollback();
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                }
                catch
                {
                    // Runs if Rollback itself throws, for example when the connection is already
                    // broken, so the original exception is still logged.
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                }
                // Callers detect failure by the empty string.
                return "";
            }
            finally
            {
                // The connection is closed and the command disposed whether the transaction
                // committed or rolled back.
                conn.Close();
                cmd.Dispose();
                cmd = null;
            }
        }

        /// <summary>
        /// Reads the retained-tax rows for one payroll from vwImpRetenidosNominas.
        /// </summary>
        public static DataTable ObtenerImpRetenidosPorNomina(int idLicencia, int idUsuario, int idNomina)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwImpRetenidosNominas WHERE IdNomina = @IdNomina",
                    new Sql.Parametro("@IdNomina", SqlDbType.Int, idNomina));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the whole perception-type catalog; its ids are what AgregarClavePercepcion takes
        /// as idNominaTipoPercepcion.
        /// </summary>
        public static DataTable ObtenerTiposPercepciones(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM NominasTiposPercepcion");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the whole deduction-type catalog; its ids are what AgregarClaveDeduccion takes as
        /// idNominaTipoDeduccion.
        /// </summary>
        public static DataTable ObtenerTiposDeducciones(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM NominasTiposDeduccion");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists all perception keys through vwNominasClavesPercepciones, with no company filter.
        /// </summary>
        public static DataTable ObtenerClavesPercepciones(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasClavesPercepciones");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Lists all deduction keys through vwNominasClavesDeducciones, with no company filter.
        /// </summary>
        public static DataTable ObtenerClavesDeducciones(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasClavesDeducciones");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Creates a perception key under a perception type; true if the procedure call does not
        /// throw.
        /// </summary>
        public static bool AgregarClavePercepcion(int idLicencia, int idUsuario, int idNominaTipoPercepcion,
            string claveContablePercepcion, string descripcionConceptoPercepcion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarClavePercepcion",
                    new Sql.Parametro("@idNominaTipoPercepcion", SqlDbType.Int, idNominaTipoPercepcion),
                    new Sql.Parametro("@claveContablePercepcion", SqlDbType.NVarChar, claveContablePercepcion),
                    new Sql.Parametro("@descripcionConceptoPercepcion", SqlDbType.NVarChar, descripcionConceptoPercepcion),
                    new Sql.Parametro("@idUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Updates an existing perception key identified by idNominaClavePercepcion; true if the
        /// procedure call does not throw, whether or not a row matched.
        /// </summary>
        public static bool ModificarClavePercepcion(int idLicencia, int idUsuario, int idNominaClavePercepcion,
                                                    int idNominaTipoPercepcion, string claveContablePercepcion, string descripcionConceptoPercepcion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarClavePercepcion",
                    new Sql.Parametro("@idNominaClavePercepcion", SqlDbType.Int, idNominaClavePercepcion),
                    new Sql.Parametro("@idNominaTipoPercepcion", SqlDbType.Int, idNominaTipoPercepcion),
                    new Sql.Parametro("@claveContablePercepcion", SqlDbType.NVarChar, claveContablePercepcion),
                    new Sql.Parametro("@descripcionConceptoPercepcion", SqlDbType.NVarChar, descripcionConceptoPercepcion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the single perception key row, or an empty table when the id matches nothing or
        /// the query fails.
        /// </summary>
        public static DataTable ObtenerClavePercepcion(int idLicencia, int idUsuario, int idNominaClavePercepcion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasClavesPercepciones WHERE idNominaClavePercepcion = @idNominaClavePercepcion",
                    new Sql.Parametro("@idNominaClavePercepcion", SqlDbType.Int, idNominaClavePercepcion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Creates a deduction key under a deduction type; true if the procedure call does not
        /// throw.
        /// </summary>
        public static bool AgregarClaveDeduccion(int idLicencia, int idUsuario, int idNominaTipoDeduccion,
            string claveContableDeduccion, string descripcionConceptoDeduccion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarClaveDeduccion",
                    new Sql.Parametro("@idNominaTipoDeduccion", SqlDbType.Int, idNominaTipoDeduccion),
                    new Sql.Parametro("@claveContableDeduccion", SqlDbType.NVarChar, claveContableDeduccion),
                    new Sql.Parametro("@descripcionConceptoDeduccion", SqlDbType.NVarChar, descripcionConceptoDeduccion),
                    new Sql.Parametro("@idUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Updates an existing deduction key identified by idNominaClaveDeduccion; true if the call
        /// does not throw, whether or not a row matched.
        /// </summary>
        public static bool ModificarClaveDeduccion(int idLicencia, int idUsuario, int idNominaClaveDeduccion,
                                                    int idNominaTipoDeduccion, string claveContableDeduccion, string descripcionConceptoDeduccion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarClaveDeduccion",
                    new Sql.Parametro("@idNominaClaveDeduccion", SqlDbType.Int, idNominaClaveDeduccion),
                    new Sql.Parametro("@idNominaTipoDeduccion", SqlDbType.Int, idNominaTipoDeduccion),
                    new Sql.Parametro("@claveContableDeduccion", SqlDbType.NVarChar, claveContableDeduccion),
                    new Sql.Parametro("@descripcionConceptoDeduccion", SqlDbType.NVarChar, descripcionConceptoDeduccion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the single deduction key row, or an empty table when the id matches nothing or
        /// the query fails.
        /// </summary>
        public static DataTable ObtenerClaveDeduccion(int idLicencia, int idUsuario, int idNominaClaveDeduccion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasClavesDeducciones WHERE idNominaClaveDeduccion = @idNominaClaveDeduccion",
                    new Sql.Parametro("@idNominaClaveDeduccion", SqlDbType.Int, idNominaClaveDeduccion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the perception lines stored for one payroll by AgregarPercepcion.
        /// </summary>
        public static DataTable ObtenerDetallePercepciones(int idLicencia, int idUsuario, int idNomina)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasPercepciones WHERE IdNomina = @IdNomina",
                    new Sql.Parametro("@IdNomina", SqlDbType.Int, idNomina));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the deduction lines stored for one payroll by AgregarDeduccion.
        /// </summary>
        public static DataTable ObtenerDetalleDeducciones(int idLicencia, int idUsuario, int idNomina)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasDeducciones WHERE IdNomina = @IdNomina",
                    new Sql.Parametro("@IdNomina", SqlDbType.Int, idNomina));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the disability rows stored for one payroll by AgregarIncapacidad.
        /// </summary>
        public static DataTable ObtenerDetalleIncapacidades(int idLicencia, int idUsuario, int idNomina)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasIncapacidades WHERE IdNomina = @IdNomina",
                    new Sql.Parametro("@IdNomina", SqlDbType.Int, idNomina));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the overtime rows straight from the NominasHorasExtras table instead of a view.
        /// </summary>
        public static DataTable ObtenerDetalleHorasExtras(int idLicencia, int idUsuario, int idNomina)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM NominasHorasExtras WHERE IdNomina = @IdNomina",
                    new Sql.Parametro("@IdNomina", SqlDbType.Int, idNomina));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Reads the same view as ObtenerDetalleDeducciones but keeps only rows whose
        /// IdNominaTipoDeduccion is 2.
        /// </summary>
        public static DataTable ObtenerDetalleImpuestosRetenidos(int idLicencia, int idUsuario, int idNomina)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominasDeducciones WHERE IdNomina = @IdNomina and IdNominaTipoDeduccion = 2",
                    new Sql.Parametro("@IdNomina", SqlDbType.Int, idNomina));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Maps a deduction accounting key to its idNominaClaveDeduccion; 0 when the key is not
        /// found or the lookup fails.
        /// </summary>
        public static int ObtenerIdClaveDeduccionPorClaveContable(int idLicencia, int idUsuario, string claveContable)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerIdClaveDeduccionPorClaveContable",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@ClaveContableDeduccion", SqlDbType.NVarChar, claveContable)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return 0;
            }
        }

        /// <summary>
        /// Maps a perception accounting key to its idNominaClavePercepcion; 0 when the key is not
        /// found or the lookup fails.
        /// </summary>
        public static int ObtenerIdClavePercepcionPorClaveContable(int idLicencia, int idUsuario, string claveContable)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerIdClavePercepcionPorClaveContable",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@ClaveContablePercepcion", SqlDbType.NVarChar, claveContable)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return 0;
            }
        }

        /// <summary>
        /// Runs the RecalcularTotalesNomina procedure for one payroll. It returns no totals, so
        /// callers reread the payroll with ObtenerNomina to see the result.
        /// </summary>
        public static bool RecalcularTotalesNomina(int idLicencia, int idUsuario, int idNomina)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "RecalcularTotalesNomina",
                    new Sql.Parametro("@idNomina", SqlDbType.Int, idNomina),
                    new Sql.Parametro("@idUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return false;
            }
        }

        /// <summary>
        /// Lists payrolls through a procedure taking only a date range. There is no company
        /// parameter, so the result depends only on the dates and the license database.
        /// </summary>
        public static DataTable ObtenerNominasPorRangoFechas(int idLicencia, int idUsuario, string fechaInicial, string fechaFinal)
        {
            DataTable dt = new DataTable();
            try
            {
                // The date strings are passed as DateTime parameters, so they must be text SQL
                // Server can convert.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerNominasPorRangoFechas",
                    new Sql.Parametro("@fechaInicial", SqlDbType.DateTime, fechaInicial),
                    new Sql.Parametro("@fechaFinal", SqlDbType.DateTime, fechaFinal)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Runs a procedure keyed only by company and returns whatever table it yields; an empty
        /// table also stands for failure.
        /// </summary>
        public static DataTable ObtenerUltimasFechasHoraGeneraTxt(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerUltimasFechasHoraGeneraTxtNominas",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns the procedure's result for the company as a DataTable; callers must handle zero
        /// rows, which also occurs on error.
        /// </summary>
        public static DataTable ObtenerUltimoMetodoCuentaPago(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerUltimoMetodoCuentaPagoNomina",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Finds payrolls of one company by payroll number; the number is matched as text, so "7"
        /// and "007" are different values.
        /// </summary>
        public static DataTable ObtenerNominasPorNumeroNomina(int idLicencia, int idUsuario, int idEmpresa, string numeroNomina)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwNominas WHERE IdEmpresa = @IdEmpresa and NumeroNomina = @NumeroNomina",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@NumeroNomina", SqlDbType.NVarChar, numeroNomina)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Maps a payment-periodicity description to its id for AgregarNomina; 0 when the
        /// description is not found or the lookup fails.
        /// </summary>
        public static int ObtenerIdPeriodicidadPagoPorDescripcion(int idLicencia, int idUsuario, string periodicidadPago)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerIdPeriodicidadPagoPorDescripcion",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@periodicidadPago", SqlDbType.NVarChar, periodicidadPago)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Nominas.cs");
                return 0;
            }

        }

    }
}
