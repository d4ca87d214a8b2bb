/*
 * Business-layer user operations that mostly delegate to the data-access class Usuarios, passing
 * Token.IdLicencia and often Token.IdUsuario as the acting user. Most methods reject a null token
 * or session by throwing ArgumentNullException into an empty catch. Other exceptions are written
 * to LNBitacoras.RegistrarError. In every case the caller gets a default result instead: an empty
 * entity or list, a column-less DataTable, or false. Single-entity lookups map only the first
 * returned row. The nested Empresa class manages user-to-company permissions, returns EResultado
 * and records successful changes in the operation log through
 * LNBitacoras.AgregarBitacoraOperacion.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class LNUsuario
    {
        #region Propiedades y Metodos
        /// <summary>
        /// Loads the caller's own user, taking the id from Token.IdUsuario. A null input, an empty
        /// table or an exception all yield a new EUsuario(), so callers cannot tell a missing user
        /// from a failure.
        /// </summary>
        public static EUsuario ObtenerUsuarioPorId(EToken Token, ESesion Sesion)
        {
            EUsuario usuario = new EUsuario();
            try
            {
                // Throwing here jumps straight to the empty catch below, so missing input returns
                // the default result with no error log entry. The ternary reports "Token" when
                // both are null.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable dtaUsuario = Usuarios.ObtenerUsuarioPorId(Token.IdLicencia, Token.IdUsuario);
                // Only the first row is mapped; any further rows are ignored.
                if (dtaUsuario != null && dtaUsuario.Rows.Count > 0)
                {
                    DataRow dtrUsuario = dtaUsuario.Rows[0];
                    usuario = new EUsuario(dtrUsuario);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.ObtenerUsuarioPorId"); }

            return usuario;
        }
        /// <summary>
        /// Builds the menu view of the current user for the company in Sesion.IdEmpresa.
        /// Token.IdUsuario is passed twice, once as the acting user and once as the user being
        /// read.
        /// </summary>
        public static EUsuarioMenu Obtener(EToken Token, ESesion Sesion, Boolean ConConfiguraciones = false)
        {
            EUsuarioMenu usuario = new EUsuarioMenu();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                DataTable dtaUsuario = Usuarios.ObtenerUsuarioMenu(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, Token.IdUsuario);
                if (dtaUsuario != null && dtaUsuario.Rows.Count > 0)
                {
                    usuario = new EUsuarioMenu(dtaUsuario.Rows[0]);
                    // Configurations are only loaded when requested and a row was found. If this
                    // call throws, the general catch logs the error and the user already built
                    // from the row is still returned, without Configuraciones set here.
                    if (ConConfiguraciones) usuario.Configuraciones = LNConfiguracionesUsuario.Obtener(Token, Sesion, Token.IdUsuario);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.Obtener"); }

            return usuario;
        }
        /// <summary>
        /// Same lookup as the token-based overload, but for any IdUsuario within the token's
        /// license. The acting user is not passed to the data layer.
        /// </summary>
        public static EUsuario ObtenerUsuarioPorId(EToken Token, ESesion Sesion, int IdUsuario)
        {
            EUsuario usuario = new EUsuario();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable dtaUsuario = Usuarios.ObtenerUsuarioPorId(Token.IdLicencia, IdUsuario);
                if (dtaUsuario != null && dtaUsuario.Rows.Count > 0)
                {
                    DataRow dtrUsuario = dtaUsuario.Rows[0];
                    usuario = new EUsuario(dtrUsuario);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.ObtenerUsuarioPorId"); }

            return usuario;
        }
        /// <summary>
        /// Looks a user up by login name inside the token's license; the Usuario string is passed
        /// through unchecked.
        /// </summary>
        public static EUsuario Obtener(EToken Token, ESesion Sesion, string Usuario)
        {
            EUsuario usuario = new EUsuario();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable dtaUsuario = Usuarios.ObtenerUsuarioPorUsuario(Token.IdLicencia, Usuario);
                if (dtaUsuario != null && dtaUsuario.Rows.Count > 0) usuario = new EUsuario(dtaUsuario.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.Obtener"); }

            return usuario;
        }
        /// <summary>
        /// Returns one EUsuario per row, in the order the data layer returns them. An empty or null
        /// table gives an empty list.
        /// </summary>
        public static List<EUsuario> ObtenerUsuarios(EToken Token, ESesion Sesion)
        {
            List<EUsuario> usuarios = new List<EUsuario>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable dtaUsuarios = Usuarios.ObtenerUsuarios(Token.IdLicencia, Token.IdUsuario);
                if (dtaUsuarios != null && dtaUsuarios.Rows.Count > 0)
                {
                    foreach (DataRow dtrUsuario in dtaUsuarios.Rows) usuarios.Add(new EUsuario(dtrUsuario));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.ObtenerUsuarios"); }

            return usuarios;
        }
        /// <summary>
        /// Filters users by role for the acting user. If the data layer returned null, AsEnumerable
        /// would throw ArgumentNullException, which lands in the silent catch, so the caller gets
        /// an empty list with no log entry.
        /// </summary>
        public static List<EUsuario> Obtener(EToken Token, ESesion Sesion, int IdRol)
        {
            List<EUsuario> usuarios = new List<EUsuario>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable dtUsuarios = Usuarios.ObtenerUsuariosPorRol(Token.IdLicencia, Token.IdUsuario, IdRol);
                usuarios = dtUsuarios.AsEnumerable().Select(dr => new EUsuario(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.Obtener"); }

            return usuarios;
        }
        /// <summary>
        /// Runs the same query as ObtenerUsuarios but returns the raw table. On failure the caller
        /// receives a new DataTable with no columns or rows.
        /// </summary>
        public static DataTable ObtenerDTUsuarios(EToken Token, ESesion Sesion)
        {
            DataTable dtUsuarios = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                dtUsuarios = Usuarios.ObtenerUsuarios(Token.IdLicencia, Token.IdUsuario);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.ObtenerUsuarios"); }

            return dtUsuarios;
        }
        /// <summary>
        /// Overload for callers without a token or session, taking the license and user ids
        /// directly. Because there is no token, no null check is done.
        /// </summary>
        public static DataTable ObtenerDTUsuarios(int IdLicencia, int IdUsuario)
        {
            DataTable dtUsuarios = new DataTable();
            // Created before the try so the catch can pass it to RegistrarError. IdSesion 0 marks
            // a log entry made without a real session.
            ESesion Sesion = new ESesion() { IdSesion = 0 };
            try
            {
                dtUsuarios = Usuarios.ObtenerUsuarios(IdLicencia, IdUsuario);
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(new EToken() { IdDispositivo = "", IdLicencia = IdLicencia, IdUsuario = IdUsuario, IP = "" }, Sesion, ex, "LNUsuario.ObtenerUsuarios"); }

            return dtUsuarios;
        }
        /// <summary>
        /// Returns the access-permission table for the given user in the token's license, or an
        /// empty DataTable on null input or error.
        /// </summary>
        public static DataTable ObtenerPermisosDeAcceso(EToken Token, ESesion Sesion, int IdUsuario)
        {
            DataTable dtUsuario = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                dtUsuario = Usuarios.ObtenerPermisosDeAcceso(Token.IdLicencia, IdUsuario);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.ObtenerPermisosDeAcceso"); }

            return dtUsuario;
        }
        /// <summary>
        /// Returns the managers table as produced by the data layer for the acting user.
        /// </summary>
        public static DataTable ObtenerUsuariosGerentes(EToken Token, ESesion Sesion)
        {
            DataTable dtUsuarios = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                dtUsuarios = Usuarios.ObtenerUsuariosGerentes(Token.IdLicencia, Token.IdUsuario);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.ObtenerUsuariosGerentes"); }
            return dtUsuarios;
        }
        /// <summary>
        /// Returns the data layer's boolean. A null input or an exception also gives false, the
        /// same value as a refused request.
        /// </summary>
        public static bool SolicitarCambioContrasena(EToken Token, ESesion Sesion, int IdUsuario)
        {
            bool Exito = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                Exito = Usuarios.SolicitarCambioContrasena(Token.IdLicencia, IdUsuario);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.SolicitarCambioContrasena"); }

            return Exito;
        }
        /// <summary>
        /// IdUsuario is the acting user and IdUsuarioBloquear is the user being locked. The error
        /// log token is built from the acting user.
        /// </summary>
        public static bool BloquearUsuario(Int32 IdLicencia, Int32 IdUsuario, Int32 IdUsuarioBloquear)
        {
            Boolean Exito = false;
            ESesion Sesion = new ESesion() { IdSesion = 0 };
            try
            {
                Exito = Usuarios.BloquearUsuario(IdLicencia, IdUsuario, IdUsuarioBloquear);
            }
            catch (Exception ex) { LNBitacoras.RegistrarError(new EToken() { IdDispositivo = "", IdLicencia = IdLicencia, IdUsuario = IdUsuario, IP = "" }, Sesion, ex, "LNUsuario.BloquearUsuario"); }
            return Exito;
        }
        /// <summary>
        /// Changes which company the target user is working in. On success, the user and company
        /// are re-read only to compose the operation log message.
        /// </summary>
        public static bool ModificarIdEmpresaEnUsoUsuario(EToken Token, ESesion Sesion, Int32 IdUsuarioModificar, Int32 IdEmpresaEnUso)
        {
            Boolean Exito = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                Exito = Usuarios.ModificarIdEmpresaEnUsoUsuario(Token.IdLicencia, Token.IdUsuario, IdUsuarioModificar, IdEmpresaEnUso);
                if (Exito)
                {
                    // Read after the update, so Usuario.IdEmpresaEnUso is the value now stored.
                    // Both lookups swallow their own errors and return default entities, so the
                    // log text can hold default values. An exception thrown while logging is
                    // caught below, but Exito is already true and is returned unchanged.
                    EUsuario Usuario = LNUsuario.ObtenerUsuarioPorId(Token, Sesion, IdUsuarioModificar);
                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Usuario.IdEmpresaEnUso);
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNUsuario.ModificarIdEmpresaEnUsoUsuario", "El usuario :" + Usuario.Usuario + " cambio de empresa a : " + Empresa.Nombre);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.ModificarIdEmpresaEnUsoUsuario"); }
            return Exito;
        }
        /// <summary>
        /// Reads the EsGerente column of the user's first row. If the value is DBNull, the column
        /// is missing or the table is null, the resulting exception is logged and false is
        /// returned.
        /// </summary>
        public static bool EsGerente(EToken Token, ESesion Sesion, int IdUsuario)
        {
            bool Exito = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable dtUsuario = Usuarios.ObtenerUsuarioPorId(Token.IdLicencia, IdUsuario);
                if (dtUsuario.Rows.Count > 0)
                {
                    Exito = Convert.ToBoolean(dtUsuario.Rows[0]["EsGerente"]);
                }

            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.EsGerente"); }

            return Exito;
        }
        /// <summary>
        /// Passes only when a non-empty stored ClaveGerente exactly matches the supplied value,
        /// using case-sensitive ordinal string equality. Convert.ToString turns DBNull into "", so
        /// a user with no stored key never validates. For example, stored "" and supplied "" gives
        /// false, while stored "A1" and supplied "a1" also gives false.
        /// </summary>
        public static bool ValidarClaveGerenteUsuario(EToken Token, ESesion Sesion, int IdUsuarioGerente, string ClaveGerente)
        {
            bool Exito = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                DataTable dtUsuario = Usuarios.ObtenerUsuarioPorId(Token.IdLicencia, IdUsuarioGerente);
                if (dtUsuario.Rows.Count > 0)
                {
                    string ClaveAlmacenada = Convert.ToString(dtUsuario.Rows[0]["ClaveGerente"]);
                    Exito = !String.IsNullOrEmpty(ClaveAlmacenada) && ClaveAlmacenada == ClaveGerente;
                }

            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.ValidarClaveGerenteUsuario"); }

            return Exito;
        }
        #endregion

        #region Subclase(s)

        /// <summary>
        /// Manages links between users and companies. List methods clear their result on any
        /// exception, and change methods report success through EResultado.
        /// </summary>
        public static class Empresa
        {
            #region Metodo(s)

            /// <summary>
            /// Returns every user-company link visible to the acting user.
            /// </summary>
            public static List<EUsuarioEmpresa> Obtener(EToken Token, ESesion Sesion)
            {
                List<EUsuarioEmpresa> lstUsuariosEmpresas = new List<EUsuarioEmpresa>();
                try
                {
                    if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                    DataTable dtbUsuariosEmpresas = Usuarios.ObtenerUsuariosEmpresas(Token.IdLicencia, Token.IdUsuario);
                    if (dtbUsuariosEmpresas != null && dtbUsuariosEmpresas.Rows.Count > 0)
                        lstUsuariosEmpresas = dtbUsuariosEmpresas.AsEnumerable().Select(dr => new EUsuarioEmpresa(dr)).ToList();
                }
                catch (ArgumentNullException) { lstUsuariosEmpresas.Clear(); }
                catch (Exception ex) { lstUsuariosEmpresas.Clear(); LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.Empresa.Obtener.cs"); }

                return lstUsuariosEmpresas;
            }
            /// <summary>
            /// Same mapping as Obtener, but restricted to the links of IdUsuarioObtener.
            /// </summary>
            public static List<EUsuarioEmpresa> ObtenerPorUsuario(EToken Token, ESesion Sesion, Int32 IdUsuarioObtener)
            {
                List<EUsuarioEmpresa> lstUsuariosEmpresas = new List<EUsuarioEmpresa>();
                try
                {
                    if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                    DataTable dtbUsuariosEmpresas = Usuarios.ObtenerUsuariosEmpresasPorUsuario(Token.IdLicencia, Token.IdUsuario, IdUsuarioObtener);
                    if (dtbUsuariosEmpresas != null && dtbUsuariosEmpresas.Rows.Count > 0)
                        lstUsuariosEmpresas = dtbUsuariosEmpresas.AsEnumerable().Select(dr => new EUsuarioEmpresa(dr)).ToList();
                }
                catch (ArgumentNullException) { lstUsuariosEmpresas.Clear(); }
                catch (Exception ex) { lstUsuariosEmpresas.Clear(); LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.Empresa.ObtenerPorUsuario.cs"); }

                return lstUsuariosEmpresas;
            }
            /// <summary>
            /// Links IdUsuarioAgregar to a company, passing a null IdEmpresa through to the data
            /// layer as is. The out parameter stays null unless the data layer returns the new row,
            /// and that row is the only path that sets Exito to true.
            /// </summary>
            public static EResultado Agregar(EToken Token, ESesion Sesion, Int32 IdUsuarioAgregar, Int32? IdEmpresa, out EUsuarioEmpresa UsuarioEmpresa)
            {
                EResultado Resultado = new EResultado(); UsuarioEmpresa = null;
                // Set to empty before the try, so a null token or session returns an empty
                // message. That distinguishes it from the error text set on failure.
                Resultado.Info.Mensaje = "";
                try
                {
                    if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                    DataTable dtbUsuarioEmpresa = Usuarios.AgregarUsuarioEmpresa(Token.IdLicencia, Token.IdUsuario, IdUsuarioAgregar, IdEmpresa);
                    if (dtbUsuarioEmpresa != null && dtbUsuarioEmpresa.Rows.Count > 0)
                    {
                        Resultado.Exito = true;
                        UsuarioEmpresa = new EUsuarioEmpresa(dtbUsuarioEmpresa.Rows[0]);
                        // The log text uses the returned row, so UsuarioEmpresa.Empresa must be
                        // populated. If building this text throws, the catch sets the error
                        // message while Exito and the out value stay set.
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNUsuario.Empresa.Agregar", "El usuario :" + Token.NombreUsuario + " agregó permisos de empresa al usuario : " + UsuarioEmpresa.Usuario + ", Empresa Agregada = " + UsuarioEmpresa.Empresa.Nombre);
                    }
                    else Resultado.Info.Mensaje = "Ocurrió un error al agregar el registro, para másinformación revise la bitacora de errores.";
                }
                catch (ArgumentNullException) { }
                catch (Exception ex) { Resultado.Info.Mensaje = "Ocurrió un error al agregar el registro, para másinformación revise la bitacora de errores."; LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.Empresa.ObtenerPorUsuario.cs"); }

                return Resultado;
            }
            public static EResultado Eliminar(EToken Token, ESesion Sesion, Int32 IdUsuarioEmpresa)
            {
                EResultado Resultado = new EResultado();
                try
                {
                    if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                    // The link is read before it is deleted so the log can still name the user and
                    // company afterwards.
                    DataTable dtbUsuarioEmpresa = Usuarios.ObtenerUsuarioEmpresa(Token.IdLicencia, Token.IdUsuario, IdUsuarioEmpresa);
                    EUsuarioEmpresa UsuarioEmpresa = null;
                    if (dtbUsuarioEmpresa != null && dtbUsuarioEmpresa.Rows.Count > 0) UsuarioEmpresa = new EUsuarioEmpresa(dtbUsuarioEmpresa.Rows[0]);

                    // Deletion success comes only from the data layer's result. The lookup above
                    // does not decide whether the delete runs.
                    Resultado.Exito = Usuarios.EliminarUsuarioEmpresa(Token.IdLicencia, Token.IdUsuario, IdUsuarioEmpresa);
                    if (!Resultado.Exito) Resultado.Info.Mensaje = "Ocurrió un error al eliminar el registro, para másinformación revise la bitacora de errores.";
                    else LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNUsuario.Empresa.Eliminar", "El usuario :" + Token.NombreUsuario + " eliminó permisos de empresa al usuario : " + (UsuarioEmpresa?.Usuario ?? IdUsuarioEmpresa.ToString()) + (UsuarioEmpresa != null ? ", Empresa = " + UsuarioEmpresa.Empresa.Nombre : ""));
                }
                catch (ArgumentNullException) { }
                catch (Exception ex) { Resultado.Info.Mensaje = "Ocurrió un error al eliminar el registro, para másinformación revise la bitacora de errores."; LNBitacoras.RegistrarError(Token, Sesion, ex, "LNUsuario.Empresa.ObtenerPorUsuario.cs"); }

                return Resultado;
            }

            #endregion
        }
        #endregion

    }

}
