/*
 * Reads and updates rows of the Licencias table, reads the Paquetes and TiposLicencia catalogs,
 * and creates licenses and their databases through stored procedures. All calls go through the
 * shared Sql helper except the two AgregarLicencia overloads, which open their own SqlConnection
 * from Sql.MelriVik. In each method the database work sits inside a try block. Its catch passes
 * the message and stack trace to Sql.RegistrarError, tagged with this file name, and returns a
 * fallback instead of throwing: an empty DataTable for reads, false for checks and writes. Callers
 * therefore cannot tell a failed query from an empty result or a false flag.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class Licencias
    {
        /// <summary>
        /// Returns the rows matching the id. On error the DataTable created below is returned
        /// untouched, so an empty table means either no such license or a logged failure.
        /// </summary>
        public static DataTable ObtenerLicencia(int idLicencia)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM Licencias WHERE IdLicencia = @IdLicencia", new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia));
            }
            catch (Exception ex)
            {
                // The license id is logged as the failure's context, and the user as null because
                // this method receives no user id.
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return dt;
        }
        /// <summary>
        /// Reads the whole Licencias table without a filter. It falls back to the same empty table
        /// on error, logged with license 0 and no user.
        /// </summary>
        public static DataTable ObtenerLicencias()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM Licencias");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return dt;
        }
        /// <summary>
        /// Reads the CopleTimbrado column of one license and converts it with Convert.ToBoolean.
        /// idUsuario is used only to log a failure, and a failure makes the result false.
        /// </summary>
        public static bool TieneCopleTimbrado(int idLicencia, int idUsuario)
        {
            bool resultado = false;
            try
            {
                resultado = Convert.ToBoolean(Sql.ObtenerEscalar(0, "SELECT CopleTimbrado FROM Licencias WHERE IdLicencia = @IdLicencia", CommandType.Text, new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return resultado;
        }
        public static bool ModificarConexionCONTPAQi(int idLicencia, int idUsuario, string Valor)
        {
            string MelriVik = Sql.MelriVik;
            bool registro = false;
            try
            {
                // Only the exact string "1" turns the connection on. "true", " 1" or null all
                // store 0, because the == comparison is ordinal and the string is not trimmed.
                bool ConexionCONTPAQi = Valor == "1";
                // The id and the new bit go in as typed parameters, so Valor itself never reaches
                // the SQL text.
                registro = Convert.ToBoolean(Sql.ObtenerEscalar(0, "UPDATE Licencias SET ConexionCONTPAQi = @Valor WHERE IdLicencia = @IdLicencia",
                    CommandType.Text, new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia), new Sql.Parametro("@Valor", SqlDbType.Bit, ConexionCONTPAQi)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return registro;
        }
        /// <summary>
        /// Returns the licenses selected by the WHERE clause below, with the usual empty-table
        /// fallback and a log entry under license 0.
        /// </summary>
        public static DataTable ObtenerLicenciasActivasConConexionCONTPAQi()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM Licencias WHERE ConexionCONTPAQi = 1 or LicenciaIdeaTransfer <> '' and Estatus = 1");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return dt;
        }
        /// <summary>
        /// Same pattern, filtered to Estatus = 1, which is the value RenovarLicencia writes when it
        /// reactivates a license.
        /// </summary>
        public static DataTable ObtenerLicenciasActivas()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM Licencias WHERE  Estatus = 1");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return dt;
        }
        /// <summary>
        /// Looks up licenses by their IdeaTransfer key, sent as an NVarChar parameter. Every
        /// matching row is returned, so duplicates in that column yield several rows.
        /// </summary>
        public static DataTable ObtenerLicenciaPorLicenciaIdeaTrasfer(string licenciaIdeaTransfer)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM Licencias WHERE LicenciaIdeaTransfer = @LicenciaIdeaTransfer",
                    new Sql.Parametro("@LicenciaIdeaTransfer", SqlDbType.NVarChar, licenciaIdeaTransfer));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return dt;
        }
        /// <summary>
        /// Looks up licenses by Nickname, the value AgregarLicencia stores and ExisteNickname
        /// checks. Errors are logged under license 0 because no id is known here.
        /// </summary>
        public static DataTable ObtenerLicenciaPorNickName(string nickName)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM Licencias WHERE Nickname = @NickName",
                    new Sql.Parametro("@NickName", SqlDbType.NVarChar, nickName));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return dt;
        }
        public static bool AgregarLicencia(string Nickname, string Servidor, string BaseDatos, string Nombre, int IdPaquete, string LicenciaIdeaTransfer, int TipoLicencia, int Concurrencias, bool ConexionCONTPAQi, bool VentaEnRuta, bool PuntoVentaDesconectado, string NombreBDCONTPAQi, string SerieIdeaTransfer, string RazonSocialEmpresa, string NombreComercialEmpresa, string NombreCortoEmpresa, string NombreContactoEmpresa, string CorreoContactoEmpresa, string TelefonoContactoEmpresa, string NombreDistribuidor, string NombreDistribuidorAsociado)
        {
            string MelriVik = Sql.MelriVik;
            SqlConnection conexion = new SqlConnection(MelriVik);
            SqlCommand comando = new SqlCommand("AgregarLicencia", conexion);
            comando.CommandType = CommandType.StoredProcedure;
            comando.Parameters.Add("@Nickname", SqlDbType.NVarChar).Value = Nickname;
            comando.Parameters.Add("@Servidor", SqlDbType.NVarChar).Value = Servidor;
            comando.Parameters.Add("@BaseDatos", SqlDbType.NVarChar).Value = BaseDatos;
            comando.Parameters.Add("@UsuarioBD", SqlDbType.NVarChar).Value = "DB_USER_PLACEHOLDER";
            comando.Parameters.Add("@ContrasenaBD", SqlDbType.NVarChar).Value = "DB_PASSWORD_PLACEHOLDER";
            // Every new license starts with Status "A", sent as Char; neither overload lets the
            // caller choose it.
            comando.Parameters.Add("@Status", SqlDbType.Char).Value = "A";
            comando.Parameters.Add("@Nombre", SqlDbType.NVarChar).Value = Nombre;
            comando.Parameters.Add("@IdPaquete", SqlDbType.Int).Value = IdPaquete;
            comando.Parameters.Add("@LicenciaIdeaTransfer", SqlDbType.NVarChar).Value = LicenciaIdeaTransfer;
            comando.Parameters.Add("@TipoLicencia", SqlDbType.Int).Value = TipoLicencia;
            comando.Parameters.Add("@Concurrencias", SqlDbType.Int).Value = Concurrencias;
            comando.Parameters.Add("@ConexionCONTPAQi", SqlDbType.Bit).Value = ConexionCONTPAQi;
            comando.Parameters.Add("@VentaEnRuta", SqlDbType.Bit).Value = VentaEnRuta;
            comando.Parameters.Add("@PuntoVentaDesconectado", SqlDbType.Bit).Value = PuntoVentaDesconectado;
            comando.Parameters.Add("@NombreBDCONTPAQi", SqlDbType.NVarChar).Value = NombreBDCONTPAQi;
            comando.Parameters.Add("@SerieIdeaTransfer", SqlDbType.NVarChar).Value = SerieIdeaTransfer;
            comando.Parameters.Add("@RazonSocialEmpresa", SqlDbType.NVarChar).Value = RazonSocialEmpresa;
            comando.Parameters.Add("@NombreComercialEmpresa", SqlDbType.NVarChar).Value = NombreComercialEmpresa;
            comando.Parameters.Add("@NombreCortoEmpresa", SqlDbType.NVarChar).Value = NombreCortoEmpresa;
            comando.Parameters.Add("@NombreContactoEmpresa", SqlDbType.NVarChar).Value = NombreContactoEmpresa;
            comando.Parameters.Add("@CorreoContactoEmpresa", SqlDbType.NVarChar).Value = CorreoContactoEmpresa;
            comando.Parameters.Add("@TelefonoContactoEmpresa", SqlDbType.NVarChar).Value = TelefonoContactoEmpresa;
            comando.Parameters.Add("@NombreDistribuidor", SqlDbType.NVarChar).Value = NombreDistribuidor;
            comando.Parameters.Add("@NombreDistribuidorAsociado", SqlDbType.NVarChar).Value = NombreDistribuidorAsociado;
            // This overload always requests CopleTimbrado. Use the other overload and pass false
            // to create a license without it.
            comando.Parameters.Add("@CopleTimbrado", SqlDbType.Bit).Value = true;
            try
            {
                // Because Open is inside the try, a connection that cannot be opened is also
                // logged and reported as false rather than thrown.
                conexion.Open();
                comando.ExecuteNonQuery();
                conexion.Close();
            }
            catch (Exception ex)
            {
                // Close does not throw on a connection that never opened, so this line works
                // whether Open or ExecuteNonQuery failed.
                conexion.Close();
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
                return false;
            }

            // True means ExecuteNonQuery finished without an exception; the count of affected rows
            // it returns is discarded.
            conexion.Dispose(); conexion = null; comando.Dispose(); comando = null;
            return true;
        }
        /// <summary>
        /// Calls the same procedure with the same parameter list as the overload above, but derives
        /// the database password per license and takes CopleTimbrado from the caller.
        /// </summary>
        public static bool AgregarLicencia(string Nickname, string Servidor, string BaseDatos, string Nombre, int IdPaquete, string LicenciaIdeaTransfer, int TipoLicencia, int Concurrencias, bool ConexionCONTPAQi, bool VentaEnRuta, bool PuntoVentaDesconectado, string NombreBDCONTPAQi, string SerieIdeaTransfer, string RazonSocialEmpresa, string NombreComercialEmpresa, string NombreCortoEmpresa, string NombreContactoEmpresa, string CorreoContactoEmpresa, string TelefonoContactoEmpresa, string NombreDistribuidor, string NombreDistribuidorAsociado, bool CopleTimbrado)
        {
            string MelriVik = Sql.MelriVik;
            // The password is the output of Seguridad.Cifrar on "1", the license name, the current
            // year and "Idea" joined together. For example, Nombre "Tienda" in year Y gives the
            // input "1TiendaYIdea", so the same name produces a different value in a different
            // year.
            string password = Seguridad.Cifrar("1" + Nombre + DateTime.Now.Year.ToString() + "Idea", "ENCRYPTION_KEY_PLACEHOLDER");
            SqlConnection conexion = new SqlConnection(MelriVik);
            SqlCommand comando = new SqlCommand("AgregarLicencia", conexion);
            comando.CommandType = CommandType.StoredProcedure;
            comando.Parameters.Add("@Nickname", SqlDbType.NVarChar).Value = Nickname;
            comando.Parameters.Add("@Servidor", SqlDbType.NVarChar).Value = Servidor;
            comando.Parameters.Add("@BaseDatos", SqlDbType.NVarChar).Value = BaseDatos;
            // The database user name is the fixed prefix "MelriVik" followed by the nickname.
            // Example: nickname "tienda1" becomes "MelriViktienda1".
            comando.Parameters.Add("@UsuarioBD", SqlDbType.NVarChar).Value = "MelriVik" + Nickname;
            // Stores the ciphered value computed above, not the plain joined text.
            comando.Parameters.Add("@ContrasenaBD", SqlDbType.NVarChar).Value = password;
            comando.Parameters.Add("@Status", SqlDbType.Char).Value = "A";
            comando.Parameters.Add("@Nombre", SqlDbType.NVarChar).Value = Nombre;
            comando.Parameters.Add("@IdPaquete", SqlDbType.Int).Value = IdPaquete;
            comando.Parameters.Add("@LicenciaIdeaTransfer", SqlDbType.NVarChar).Value = LicenciaIdeaTransfer;
            comando.Parameters.Add("@TipoLicencia", SqlDbType.Int).Value = TipoLicencia;
            comando.Parameters.Add("@Concurrencias", SqlDbType.Int).Value = Concurrencias;
            comando.Parameters.Add("@ConexionCONTPAQi", SqlDbType.Bit).Value = ConexionCONTPAQi;
            comando.Parameters.Add("@VentaEnRuta", SqlDbType.Bit).Value = VentaEnRuta;
            comando.Parameters.Add("@PuntoVentaDesconectado", SqlDbType.Bit).Value = PuntoVentaDesconectado;
            comando.Parameters.Add("@NombreBDCONTPAQi", SqlDbType.NVarChar).Value = NombreBDCONTPAQi;
            comando.Parameters.Add("@SerieIdeaTransfer", SqlDbType.NVarChar).Value = SerieIdeaTransfer;
            comando.Parameters.Add("@RazonSocialEmpresa", SqlDbType.NVarChar).Value = RazonSocialEmpresa;
            comando.Parameters.Add("@NombreComercialEmpresa", SqlDbType.NVarChar).Value = NombreComercialEmpresa;
            comando.Parameters.Add("@NombreCortoEmpresa", SqlDbType.NVarChar).Value = NombreCortoEmpresa;
            comando.Parameters.Add("@NombreContactoEmpresa", SqlDbType.NVarChar).Value = NombreContactoEmpresa;
            comando.Parameters.Add("@CorreoContactoEmpresa", SqlDbType.NVarChar).Value = CorreoContactoEmpresa;
            comando.Parameters.Add("@TelefonoContactoEmpresa", SqlDbType.NVarChar).Value = TelefonoContactoEmpresa;
            comando.Parameters.Add("@NombreDistribuidor", SqlDbType.NVarChar).Value = NombreDistribuidor;
            comando.Parameters.Add("@NombreDistribuidorAsociado", SqlDbType.NVarChar).Value = NombreDistribuidorAsociado;
            // The caller's flag is stored here and is later read back by TieneCopleTimbrado.
            comando.Parameters.Add("@CopleTimbrado", SqlDbType.Bit).Value = CopleTimbrado;
            try
            {
                conexion.Open();
                comando.ExecuteNonQuery();
                conexion.Close();
            }
            catch (Exception ex)
            {
                conexion.Close();
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
                return false;
            }

            conexion.Dispose(); conexion = null; comando.Dispose(); comando = null;
            return true;
        }
        /// <summary>
        /// Asks the ExisteNickname procedure whether a nickname is taken; unlike the other lookups,
        /// it passes idLicencia as the first Sql argument. A failure returns false, which looks the
        /// same as "not taken" to a caller checking before AgregarLicencia.
        /// </summary>
        public static bool ExisteNickname(int idLicencia, int idUsuario, string Nickname)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(
                    idLicencia, "ExisteNickname", CommandType.StoredProcedure, new Sql.Parametro("@Nickname", SqlDbType.NVarChar, Nickname)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Licencias.cs");
                return false;
            }
        }
        /// <summary>
        /// Returns every row of the Paquetes catalog, with the empty-table fallback on error.
        /// </summary>
        public static DataTable ObtenerPaquetes(string licenciaIdeaTransfer)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM Paquetes");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return dt;
        }
        /// <summary>
        /// Returns every row of TiposLicencia, with the same empty-table fallback on error.
        /// </summary>
        public static DataTable ObtenerTiposLicencia()
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM TiposLicencia");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return dt;
        }
        /// <summary>
        /// Runs the ClonarBDModel procedure with a base name and a path. True only means the call
        /// returned without an exception; failures are logged under license 0.
        /// </summary>
        public static bool ClonarBDModel(string NombreBase, string Ruta)
        {
            try
            {
                Sql.EjecutarSP(0, "ClonarBDModel", new Sql.Parametro("@NombreBase", SqlDbType.NVarChar, NombreBase),
                    new Sql.Parametro("@Ruta", SqlDbType.NVarChar, Ruta));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
                return false;
            }
        }
        /// <summary>
        /// Runs the AgregarLogin procedure with a database name and a password, reporting success
        /// the same way as ClonarBDModel.
        /// </summary>
        public static bool AgregarLogin(string NombreBD, string PassLogin)
        {
            try
            {
                Sql.EjecutarSP(0, "AgregarLogin", new Sql.Parametro("@NombreBD", SqlDbType.NVarChar, NombreBD),
                    new Sql.Parametro("@PassLogin", SqlDbType.NVarChar, PassLogin));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
                return false;
            }
        }
        /// <summary>
        /// Both ModificarBDContPAQ overloads call the same procedure name but send different
        /// parameter sets. This one sends the CONTPAQi database name and the transfer license,
        /// keyed by idLicencia.
        /// </summary>
        public static bool ModificarBDContPAQ(int idLicencia, string NombreBDContPAQi, string LicenciaTransfer)
        {
            try
            {
                Sql.EjecutarSP(0, "ModificarBDContPAQ", new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia), new Sql.Parametro("@NombreBDContPAQi", SqlDbType.NVarChar, NombreBDContPAQi),
                    new Sql.Parametro("@LicenciaTransfer", SqlDbType.NVarChar, LicenciaTransfer));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
                return false;
            }
        }
        public static bool ModificarBDContPAQ(int idLicencia, int IdUsuario, int IdEmpresa, string NombreBDTransfer, string LicenciaTransfer)
        {
            try
            {
                Sql.EjecutarSP(0, "ModificarBDContPAQ", new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa), new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@NombreBDTransfer", SqlDbType.NVarChar, NombreBDTransfer),
                    new Sql.Parametro("@LicenciaTransfer", SqlDbType.NVarChar, LicenciaTransfer));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
                return false;
            }
        }
        /// <summary>
        /// Sets the Premium bit of one license through its procedure and returns true whenever the
        /// call does not throw.
        /// </summary>
        public static bool ActualizarPremiumLicencia(int idLicencia, bool Premium)
        {
            try
            {
                Sql.EjecutarSP(0, "ActualizarPremiumLicencia",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                    new Sql.Parametro("@Premium", SqlDbType.Bit, Premium));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "Licencias.cs");
                return false;
            }
        }
        /// <summary>
        /// Reactivates a license in one UPDATE. It sets Estatus to 1, which ObtenerLicenciasActivas
        /// filters on, stores the new FechaVigencia and sets IdPaquete to 2 whatever the current
        /// package is.
        /// </summary>
        public static bool RenovarLicencia(int idLicencia, int idUsuario, DateTime FechaVigencia)
        {
            bool registro = false;
            try
            {
                Sql.EjecutarQuery(0, "UPDATE Licencias SET Estatus = 1, FechaVigencia = @FechaVigencia, IdPaquete = 2 WHERE IdLicencia = @IdLicencia",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, idLicencia),
                    new Sql.Parametro("@FechaVigencia", SqlDbType.DateTime, FechaVigencia));
                // Reached only when EjecutarQuery returns without throwing, so an id that matches
                // no row also ends here unless the helper throws on that case.
                registro = true;
            }
            catch (Exception ex)
            {
                // Unlike most methods here, the failure is logged with the caller's license and
                // user ids.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Licencias.cs");
            }

            return registro;
        }
    }
}
