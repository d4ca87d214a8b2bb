/*
 * Wraps the warehouse data-access calls so that callers get ready-to-use results instead of
 * exceptions. Every public method first checks that Token and Sesion are present, then passes
 * Token.IdLicencia and Token.IdUsuario to the matching Almacenes call. Query methods return an
 * empty or default value when an argument is missing or the call fails, and only the failure case
 * is logged through LNBitacoras.RegistrarError. The two write operations report through an
 * EResultado instead, and record successful runs in the operations log via
 * LNBitacoras.AgregarBitacoraOperacion.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNAlmacen
    {
        #region Operaciones
        /// <summary>
        /// Entrega una lista de almacenes 
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static List<EAlmacen> ObtenerAlmacenes(EToken Token, ESesion Sesion)
        {
            // The list is created before the try so the method can always return a list. It is
            // never null, even when the arguments are missing or the query fails.
            List<EAlmacen> Resultado = new List<EAlmacen>();
            try
            {
                // The exception is used only to jump to its own empty catch below. With a null
                // Token or Sesion the caller gets an empty list, and nothing is logged.
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Almacenes.ObtenerAlmacenes(Token.IdLicencia, Token.IdUsuario);
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    // Builds one EAlmacen per row, so the list keeps the row order of the table. A
                    // null or empty table leaves the list empty.
                    foreach (DataRow item in tbl.Rows)
                        Resultado.Add(new EAlmacen(item));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // Removes any rows already added before the failure, so the caller gets an empty
                // list and not a partial one.
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ObtenerAlmacenes");
            }
            return Resultado;
        }

        /// <summary>
        /// Same flow as ObtenerAlmacenes, but limited to one company through idEmpresa. Every row
        /// still becomes a full EAlmacen built by the same row constructor.
        /// </summary>
        public static List<EAlmacen> ObtenerNombreAlmacenes(EToken Token, ESesion Sesion, int idEmpresa)
        {
            List<EAlmacen> Resultado = new List<EAlmacen>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Almacenes.ObtenerNombreAlmacenes(Token.IdLicencia, Token.IdUsuario, idEmpresa);
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    foreach (DataRow item in tbl.Rows)
                        Resultado.Add(new EAlmacen(item));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // Partial results are discarded on failure, the same way as in the other list
                // methods.
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ObtenerNombreAlmacenes");
            }
            return Resultado;
        }

        /// <summary>
        /// Overload of ObtenerAlmacenes that adds the company filter. It logs under the same label
        /// as the overload without a company, so log entries do not show which overload failed.
        /// </summary>
        public static List<EAlmacen> ObtenerAlmacenes(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            List<EAlmacen> Resultado = new List<EAlmacen>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Almacenes.ObtenerAlmacenes(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    foreach (DataRow item in tbl.Rows)
                        Resultado.Add(new EAlmacen(item));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ObtenerAlmacenes");
            }
            return Resultado;
        }

        /// <summary>
        /// Entrega la información de un almacen 
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idAlmacen"></param>
        /// <returns></returns>
        public static EAlmacen ObtenerAlmacen(EToken Token, ESesion Sesion, int idAlmacen)
        {
            // Starts as a blank EAlmacen, so a missing argument, a missing row or a failure all
            // return an object and never null. Callers have to tell "not found" apart from a real
            // warehouse by its contents.
            EAlmacen Resultado = new EAlmacen();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Almacenes.ObtenerAlmacen(Token.IdLicencia, Token.IdUsuario, idAlmacen);
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    // Only the first row is used. Any further rows the query returns are ignored.
                    DataRow row = tbl.Rows[0];
                    Resultado = new EAlmacen(row);
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // The blank instance created at the start is returned after logging.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ObtenerAlmacen");
            }
            return Resultado;
        }
        /// <summary>
        /// Obtiene los datos para imprimir etiquetas de un alamcen
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idAlmacen"></param>
        /// <returns></returns>
        public static EAlmacenImprimir ObtenerImprimir(EToken Token, ESesion Sesion, int idAlmacen)
        {
            // Uses the same Almacenes.ObtenerAlmacen query as ObtenerAlmacen, but maps the first
            // row to the printing entity. A missing row or a failure returns a blank
            // EAlmacenImprimir.
            EAlmacenImprimir Resultado = new EAlmacenImprimir();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Almacenes.ObtenerAlmacen(Token.IdLicencia, Token.IdUsuario, idAlmacen);
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    DataRow row = tbl.Rows[0];
                    Resultado = new EAlmacenImprimir(row);
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ObtenerImprimir");
            }
            return Resultado;
        }
        /// <summary>
        /// Entrega todas las propiedades de un almacén como DataTable.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idAlmacen"></param>
        /// <returns></returns>
        public static DataTable ObtenerDTAlmacen(EToken Token, ESesion Sesion, int idAlmacen)
        {
            DataTable Resultado = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                // The table from the data layer replaces the empty one created above. If that call
                // returns null, the method returns null. The empty table is returned only when an
                // argument is missing or an exception occurs.
                Resultado = Almacenes.ObtenerAlmacen(Token.IdLicencia, Token.IdUsuario, idAlmacen);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // On failure the empty DataTable created at the start is returned, with no columns
                // and no rows.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ObtenerDTAlmacen");
            }
            return Resultado;
        }
        /// <summary>
        /// Entrega el identificador del almacen AdminPAQ mediante el almacen del sistema.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idAlmacen"></param>
        /// <returns>Si hay un error regresa 0, si no, regresa el identificador.</returns>

        public static int ObtenerIdAlmacenAdminPAQ(EToken Token, ESesion Sesion, int idAlmacen)
        {
            // Zero is the value returned for a missing argument and for a failure, so callers
            // cannot tell either case apart from a stored identifier of 0.
            int Resultado = 0;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                Resultado = Almacenes.ObtenerIdAlmacenAdminPAQ(Token.IdLicencia, Token.IdUsuario, idAlmacen);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ObtenerIdAlmacenAdminPAQ");
            }
            return Resultado;
        }
        /// <summary>
        /// Valida que la clave de gerente pertenezca a un almacen
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idAlmacen"></param>
        /// <param name="ClaveGerente"></param>
        /// <returns></returns>
        public static bool ValidarClaveGerente(EToken Token, ESesion Sesion, int idAlmacen, string ClaveGerente)
        {
            // False covers three cases: a key that does not match, missing arguments, and a failed
            // query. A true result is only possible when the data layer confirms the key.
            bool Resultado = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                // ClaveGerente is passed through unchanged. No trimming or null check is done on
                // it here.
                Resultado = Almacenes.ValidarClaveGerente(Token.IdLicencia, Token.IdUsuario, idAlmacen, ClaveGerente);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ValidarClaveGerente");
            }
            return Resultado;
        }
        /// <summary>
        /// Valida que la clave de supervisor pertenezca a un almacen
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idAlmacen"></param>
        /// <param name="ClaveSupervisor"></param>
        /// <returns></returns>
        public static bool ValidarClaveSupervisor(EToken Token, ESesion Sesion, int idAlmacen, string ClaveSupervisor)
        {
            // Works like ValidarClaveGerente. A false result does not show whether the key was
            // rejected or the check could not run.
            bool Resultado = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                Resultado = Almacenes.ValidarClaveSupervisor(Token.IdLicencia, Token.IdUsuario, idAlmacen, ClaveSupervisor);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ValidarClaveSupervisor");
            }
            return Resultado;
        }
        /// <summary>
        /// Entrega una lista de almacenes con el nombre de la lista de precios.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static List<EAlmacenNombreLista> ObtenerAlmacenesConNombreListaPrecios(EToken Token, ESesion Sesion)
        {
            // Follows the same list pattern as ObtenerAlmacenes, but builds EAlmacenNombreLista
            // from each row.
            List<EAlmacenNombreLista> Resultado = new List<EAlmacenNombreLista>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Almacenes.ObtenerAlmacenesConNombreListaPrecios(Token.IdLicencia, Token.IdUsuario);
                if (tbl != null && tbl.Rows.Count > 0)
                {
                    foreach (DataRow item in tbl.Rows)
                        Resultado.Add(new EAlmacenNombreLista(item));
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                // Clears any rows mapped before the exception, so a failure always yields an empty
                // list.
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacen.ObtenerAlmacenesConNombreListaPrecios");
            }
            return Resultado;
        }

        /// <summary>
        /// Establece a saldo 0 todos los articulos de un almacen
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="Almacen"></param>
        /// <returns></returns>
        public static EResultado AplicarSaldoCeroAlmacen(EToken Token, ESesion Sesion, EAlmacen Almacen)
        {
            // Mensaje starts empty, so on success the caller sees an empty message. Failure paths
            // overwrite it.
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = "";
            try
            {
                // Almacen is checked as well, because its IdAlmacen and Almacen members are read
                // below. The first null found, in the order Token, Almacen, Sesion, names the
                // parameter in the exception.
                if (Token == null || Almacen == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : ((Almacen == null) ? "Almacen" : "Sesión")));
                bool OperacionExitosa = Almacenes.AplicarSaldoCeroAlmacen(Token.IdLicencia, Token.IdUsuario, Almacen.IdAlmacen);
                // The data layer reports the outcome as a bool. Only true leads to a log entry in
                // the operations log.
                if (OperacionExitosa)
                {
                    Resultado.Exito = true;
                    // Exito is set before this log entry is written. If writing the entry throws,
                    // the general catch below runs with Exito already true, while Info.Estado
                    // becomes Error.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.AplicarSaldoCeroAlmacen", "El usuario :" + Token.IdUsuario.ToString() + " aplicó saldo cero en al almacén:" + Almacen.Almacen);
                }
                else
                {
                    // On a false result only Exito and the message are set. Info.Estado is not set
                    // to Error here, unlike in the catch blocks.
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al aplicar saldo cero en el almacén. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex1)
            {
                // A missing argument is reported back through the .NET exception message, which
                // includes the parameter name. It is not written to the error log.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex1.Message;
            }
            catch (InvalidOperationException ex2)
            {
                // An InvalidOperationException from the data layer is also returned as its own
                // message without logging.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex2.Message;
            }
            catch (Exception ex)
            {
                // Any other exception is logged, and the caller gets a generic message that points
                // to the error log instead of the exception text.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.AplicarSaldoCeroAlmacen");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al aplicar saldo cero en el almacén. Consulte la bitácora de errores para más detalles.";
            }
            return Resultado;
        }

        /// <summary>
        /// Deletes the warehouse identified by Almacen.IdAlmacen. It follows the same EResultado
        /// flow as AplicarSaldoCeroAlmacen, including the null checks, the operations log entry on
        /// success and the three catch cases.
        /// </summary>
        public static EResultado EliminaAlmacen(EToken Token, ESesion Sesion, EAlmacen Almacen)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = "";
            try
            {
                if (Token == null || Almacen == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : ((Almacen == null) ? "Almacen" : "Sesión")));
                bool OperacionExitosa = Almacenes.EliminarAlmacen(Token.IdLicencia, Token.IdUsuario, Almacen.IdAlmacen);
                if (OperacionExitosa)
                {
                    Resultado.Exito = true;
                    // The log text contains the user id and the warehouse's Almacen value read
                    // from the argument, not from the database.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNAlmacenes.EliminarAlmacen", "El usuario :" + Token.IdUsuario.ToString() + " Eliminó el almacen:" + Almacen.Almacen);
                }
                else
                {
                    // Like the zero-balance case, a false result leaves Info.Estado unchanged and
                    // only sets the message.
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al eliminar el almacen. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex1)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex1.Message;
            }
            catch (InvalidOperationException ex2)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex2.Message;
            }
            catch (Exception ex)
            {
                // An ArgumentNullException or InvalidOperationException does not reach this catch,
                // so only other failures are logged.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenes.EliminarAlmacen");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al eliminar el almacen. Consulte la bitácora de errores para más detalles.";
            }
            return Resultado;
        }
        #endregion
    }
}
