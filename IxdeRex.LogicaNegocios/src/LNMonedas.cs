/*
 * Business-layer wrapper around the Monedas data calls for currencies. Each read method checks
 * Token and Sesion, passes the license and user ids from Token plus its own filters to Monedas,
 * and maps the returned DataTable rows to EMoneda or EMonedaVenta objects. Reads do not throw to
 * the caller: a null Token or Sesion silently gives an empty list or null, and any other exception
 * is logged through LNBitacoras.RegistrarError and also gives an empty result. Agregar, Modificar
 * and Baja return an EResultado carrying validation text, and on success they write an operation
 * entry with the currency data. The class keeps no state, so its methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using Newtonsoft;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    public static class LNMonedas
    {
        /// <summary>
        /// Filters by role and by the company taken from Sesion.IdEmpresa, not from a parameter, so
        /// the caller's session decides which company's currencies are returned.
        /// </summary>
        public static List<EMoneda> ObtenerPorPermiso(EToken Token, ESesion Sesion, int IdRol)
        {
            var lista = new List<EMoneda>();

            try
            {
                // The exception is thrown only to reach the ArgumentNullException catch below,
                // which empties the list without logging. Its parameter name is "Token" when Token
                // is null, otherwise "Sesión".
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var data = Monedas.Obtener(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa);
                // A null table or a table with zero rows leaves the empty list in place. Otherwise
                // each DataRow becomes one EMoneda through its row constructor, in the table's
                // order.
                if (data != null && data.Rows.Count > 0)
                    lista = data.AsEnumerable().Select(dr => new EMoneda(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                // Null input returns an empty list and is not logged. Other failures below are
                // logged and still return an empty list, so callers cannot tell "no currencies"
                // from "error" by the result alone.
                lista.Clear();
            }
            catch (Exception ex)
            {
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return lista;
        }

        /// <summary>
        /// Queries by license and user only. Sesion is checked for null and used for logging, but
        /// adds no filter here.
        /// </summary>
        public static List<EMoneda> Obtener(EToken Token, ESesion Sesion)
        {
            var lista = new List<EMoneda>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var data = Monedas.Obtener(Token.IdLicencia, Token.IdUsuario);
                if (data != null && data.Rows.Count > 0)
                    lista = data.AsEnumerable().Select(dr => new EMoneda(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                lista.Clear();
            }
            catch (Exception ex)
            {
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return lista;
        }

        /// <summary>
        /// Returns the first matching row as an EMoneda, or null when there is no row, when input
        /// is null, or when an error occurs. Agregar and Modificar run the same Monedas.Obtener
        /// query directly to detect duplicate keys.
        /// </summary>
        public static EMoneda Obtener(EToken Token, ESesion Sesion, int IdEmpresa, string Clave)
        {
            EMoneda moneda = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var data = Monedas.Obtener(Token.IdLicencia, Token.IdUsuario, IdEmpresa, Clave);
                if (data != null && data.Rows.Count > 0)
                    moneda = new EMoneda(data.Rows[0]);

            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return moneda;
        }

        /// <summary>
        /// Same pattern as ObtenerPorPermiso, but the company comes from the IdEmpresa argument and
        /// no role filter is applied.
        /// </summary>
        public static List<EMoneda> ObtenerPorEmpresa(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            var lista = new List<EMoneda>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var data = Monedas.ObtenerPorEmpresa(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
                if (data != null && data.Rows.Count > 0)
                    lista = data.AsEnumerable().Select(dr => new EMoneda(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                lista.Clear();
            }
            catch (Exception ex)
            {
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return lista;
        }

		/// <summary>
		/// Uses the Monedas query for express sales and builds EMonedaVenta objects instead of
		/// EMoneda.
		/// </summary>
		public static List<EMonedaVenta> ObtenerParaVentaExpress(EToken Token, ESesion Sesion, int IdEmpresa)
		{
			var lista = new List<EMonedaVenta>();

			try
			{
				if (Token == null || Sesion == null)
					throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

				var data = Monedas.ObtenerPorEmpresaVentaExpress(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
				if (data != null && data.Rows.Count > 0)
					lista = data.AsEnumerable().Select(dr => new EMonedaVenta(dr)).ToList();
			}
			catch (ArgumentNullException)
			{
				lista.Clear();
			}
			catch (Exception ex)
			{
				lista.Clear();
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
			}

			return lista;
		}

        /// <summary>
        /// The ParaCobro flag is passed straight to Monedas.ObtenerParaCobro, so that query decides
        /// how true and false filter the rows.
        /// </summary>
        public static List<EMoneda> ObtenerParaCobro(EToken Token, ESesion Sesion, int IdEmpresa, bool ParaCobro)
        {
            var lista = new List<EMoneda>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var data = Monedas.ObtenerParaCobro(Token.IdLicencia, Token.IdUsuario, IdEmpresa, ParaCobro);
                if (data != null && data.Rows.Count > 0)
                    lista = data.AsEnumerable().Select(dr => new EMoneda(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                lista.Clear();
            }
            catch (Exception ex)
            {
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return lista;
        }

		/// <summary>
		/// Runs the same Monedas.ObtenerParaCobro query as ObtenerParaCobro, but maps each row to
		/// EMonedaVenta.
		/// </summary>
		public static List<EMonedaVenta> ObtenerParaCobroVentaExpress(EToken Token, ESesion Sesion, int IdEmpresa, bool ParaCobro)
		{
			var lista = new List<EMonedaVenta>();

			try
			{
				if (Token == null || Sesion == null)
					throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

				var data = Monedas.ObtenerParaCobro(Token.IdLicencia, Token.IdUsuario, IdEmpresa, ParaCobro);
				if (data != null && data.Rows.Count > 0)
					lista = data.AsEnumerable().Select(dr => new EMonedaVenta(dr)).ToList();
			}
			catch (ArgumentNullException)
			{
				lista.Clear();
			}
			catch (Exception ex)
			{
				lista.Clear();
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
			}

			return lista;
		}

		/// <summary>
		/// Looks up one currency by its id. Modificar uses this overload for the "before" snapshot.
		/// The result is null on no row, on null input or on error.
		/// </summary>
		public static EMoneda Obtener(EToken Token, ESesion Sesion, int IdMoneda)
        {
            EMoneda moneda = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var data = Monedas.Obtener(Token.IdLicencia, Token.IdUsuario, IdMoneda);
                if (data != null && data.Rows.Count > 0)
                    moneda = new EMoneda(data.Rows[0]);

            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return moneda;
        }

        /// <summary>
        /// Finds a currency by its CONTPAQi id within a company. When several rows match, only the
        /// first row of the table is used.
        /// </summary>
        public static EMoneda ObtenerConIdCONTPAQ(EToken Token, ESesion Sesion, int IdEmpresa, int IdMonedaCONTPAQi)
        {
            EMoneda moneda = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var data = Monedas.ObtenerConIdCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdMonedaCONTPAQi);
                if (data != null && data.Rows.Count > 0)
                    moneda = new EMoneda(data.Rows[0]);

            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return moneda;
        }

        /// <summary>
        /// List overload of the CONTPAQi lookup. On null input the list is still the empty one
        /// created above, because the assignment inside the try was never reached.
        /// </summary>
        public static List<EMoneda> ObtenerConIdCONTPAQ(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            var lista = new List<EMoneda>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var data = Monedas.ObtenerConIdCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
                if (data != null && data.Rows.Count > 0)
                    lista = data.AsEnumerable().Select(dr => new EMoneda(dr)).ToList();
            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return lista;
        }

        /// <summary>
        /// Validates the new currency, inserts it, stores the generated id back into the caller's
        /// object and logs the operation. Validation failures return Exito false, with messages in
        /// Info.Mensaje, and nothing is saved.
        /// </summary>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EMoneda Moneda)
        {
            var resultado = new EResultado();

            try
            {
                if (Token == null || Moneda == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Moneda == null ? "Moneda" : "Sesión");

                // Duplicate check by company and key. A match counts as a conflict only when
                // IdMonedaCONTPAQi is 0 or negative. For example, key "USD" already in company 3
                // is rejected when IdMonedaCONTPAQi is 0, but accepted when it is 7.
                var otraMoneda = Monedas.Obtener(Token.IdLicencia, Token.IdUsuario, Moneda.IdEmpresa, Moneda.Clave);
                if (otraMoneda.Rows.Count > 0 && Moneda.IdMonedaCONTPAQi <= 0)
                    resultado.Info.Mensaje += "La Moneda ya existe en la empresa seleccionada.\n";

                if (Moneda.IdEmpresa <= 0)
                    resultado.Info.Mensaje += "La empresa de la moneda no es válida.\n";

                // Trim runs before the whitespace test, so a key of only spaces fails. Each failed
                // check appends its own line to the message.
                if (string.IsNullOrWhiteSpace(Moneda.Clave.Trim()))
                    resultado.Info.Mensaje += "La clave de la moneda no es válida.\n";

                if (string.IsNullOrWhiteSpace(Moneda.Descripcion.Trim()))
                    resultado.Info.Mensaje += "La descripción de la moneda no es válida.\n";

                // Any accumulated text stops the insert. For example, IdEmpresa 0 plus a blank
                // description yields two message lines, Exito false, and Info.Estado left
                // unchanged.
                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                // All entity fields go to the insert, including the ParaCobro and ParaCambio flags
                // and the CONTPAQi id.
                var data = Monedas.Agregar(Token.IdLicencia, Token.IdUsuario, Moneda.IdEmpresa, Moneda.Clave, Moneda.Descripcion, Moneda.DescripcionPlural, Moneda.ParaCobro, Moneda.ParaCambio, Moneda.IdMonedaCONTPAQi);

                // The insert is expected to return the new row. A table with zero rows is reported
                // as a failure, with the generic message and no log entry.
                if (data.Rows.Count > 0)
                {
                    resultado.Exito = true;
                    // Assigning the id to the caller's object happens before serialization, so the
                    // logged JSON and the caller both see the new IdMoneda.
                    Moneda.IdMoneda = Convert.ToInt32(data.Rows[0]["IdMoneda"]);
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNMonedas.Agregar", "El usuario :" + Token.IdUsuario.ToString() + " agregó la moneda:" + Moneda.Clave + "\n\n" + JsonConvert.SerializeObject(Moneda));
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al agregar la moneda. Consulte la bitácora de errores para más detalles.";
                }

            }
            catch (ArgumentNullException ex)
            {
                // Null-argument errors send the exception message back to the caller with Estado
                // Error and are not logged.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                // InvalidOperationException is handled the same way, with its message returned as
                // is and no log entry.
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                // Any other exception is logged under "LNMonedas.Agregar", and the caller gets a
                // generic message that points to the error log.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.Agregar");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al agregar la moneda. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Validates and updates an existing currency, then logs both the before and after state as
        /// JSON.
        /// </summary>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EMoneda Moneda)
        {
            var resultado = new EResultado();

            try
            {
                if (Token == null || Moneda == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Moneda == null ? "Moneda" : "Sesión");

                // The snapshot is taken before any change. It drives the duplicate test below and
                // the "antes" part of the log.
                var monedaAntes = Obtener(Token, Sesion, Moneda.IdMoneda);
                var otraMoneda = Monedas.Obtener(Token.IdLicencia, Token.IdUsuario, Moneda.IdEmpresa, Moneda.Clave);
                // A key match is a conflict only when the key has changed. For example, renaming
                // "MXN" to "USD" is rejected if "USD" already exists in that company, while
                // keeping "MXN" passes even though the query finds the currency itself.
                if (otraMoneda.Rows.Count > 0 && monedaAntes.Clave != Moneda.Clave)
                    resultado.Info.Mensaje += "La Moneda ya existe en la empresa seleccionada.\n";

                if (Moneda.IdEmpresa <= 0)
                    resultado.Info.Mensaje += "La empresa de la moneda no es válida.\n";

                if (string.IsNullOrWhiteSpace(Moneda.Clave.Trim()))
                    resultado.Info.Mensaje += "La clave de la moneda no es válida.\n";

                if (string.IsNullOrWhiteSpace(Moneda.Descripcion.Trim()))
                    resultado.Info.Mensaje += "La descripción de la moneda no es válida.\n";

                // Same accumulate-then-stop rule as Agregar: any validation text returns Exito
                // false before the update runs.
                if (!string.IsNullOrWhiteSpace(resultado.Info.Mensaje.ToString()))
                {
                    resultado.Exito = false;
                    return resultado;
                }

                // Only the id, descriptions and the two flags are sent to the update. Clave and
                // IdEmpresa are validated above but are not passed here.
                bool data = Monedas.Modificar(Token.IdLicencia, Token.IdUsuario, Moneda.IdMoneda, Moneda.Descripcion, Moneda.DescripcionPlural, Moneda.ParaCobro, Moneda.ParaCambio);

                // A false result from Monedas.Modificar gives the generic error message and no
                // operation log.
                if (data)
                {
                    resultado.Exito = true;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNMonedas.Modificar", "El usuario :" + Token.IdUsuario.ToString() + " modificó la moneda:" + Moneda.Clave + "\n\nantes: " + JsonConvert.SerializeObject(monedaAntes) + "\n\n Después:" + JsonConvert.SerializeObject(Moneda));
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al modificar la moneda. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.Modificar");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al modificar la moneda. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Marks a currency as removed through Monedas.Baja. On success it reads the key back only
        /// to include it in the operation log.
        /// </summary>
        public static EResultado Baja(EToken Token, ESesion Sesion, int IdMoneda)
        {
            var resultado = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                bool data = Monedas.Baja(Token.IdLicencia, Token.IdUsuario, IdMoneda);

                if (data)
                {
                    resultado.Exito = true;

                    // The read happens after the removal. A null table or zero rows makes the
                    // logged key an empty string instead of throwing.
                    var monedaTable = Monedas.Obtener(Token.IdLicencia, Token.IdUsuario, IdMoneda);
                    var clave = (monedaTable?.Rows.Count ?? 0) > 0 ? monedaTable.Rows[0]["Clave"].ToString() : "";

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNMonedas.Baja", "El usuario :" + Token.IdUsuario.ToString() + " dio de baja la moneda:" + clave);
                }
                else
                {
                    // A false result from Monedas.Baja sets Exito false with a generic message and
                    // writes nothing to the log.
                    resultado.Exito = false;
                    resultado.Info.Mensaje = "Ocurrió un error al modificar la moneda. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.Baja");
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = "Ocurrió un error al modificar la moneda. Consulte la bitácora de errores para más detalles.";
            }

            return resultado;
        }

        /// <summary>
        /// Extension method that compares company, key, singular description and plural
        /// description. It ignores IdMoneda, the two flags and the CONTPAQi id, and it returns
        /// false whenever either side is null, even when both are null.
        /// </summary>
        public static bool IgualA(this EMoneda Moneda1, EMoneda Moneda2)
        {
            if (Moneda1 == null || Moneda2 == null)
                return false;
            else
                return Moneda1.IdEmpresa == Moneda2.IdEmpresa && Moneda1.Clave == Moneda2.Clave && Moneda1.Descripcion == Moneda2.Descripcion && Moneda1.DescripcionPlural == Moneda2.DescripcionPlural;
        }

        /// <summary>
        /// Checks a key against the SAT currency catalogue rather than the company's own
        /// currencies. It returns false on null input, on no match, or on any logged error.
        /// </summary>
        public static bool Valida(EToken Token, ESesion Sesion, string ClaveMoneda)
        {
            var res = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // The whole catalogue is loaded on every call, and the filter runs in memory.
                var data = SAT.ObtenerMoneda(Token.IdLicencia, Token.IdUsuario);

                // The match is an exact, case-sensitive string comparison on the c_Moneda column.
                // For example, "usd" does not match "USD".
                var monedaExiste = data.AsEnumerable().Where(r => r["c_Moneda"].ToString() == ClaveMoneda);
                if (monedaExiste.Any())
                    res = true;
            }
            catch (ArgumentNullException)
            {

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
            }

            return res;
        }

		/// <summary>
		/// Passes the list of keys straight to Monedas.ObtenerPorClave and maps each returned row
		/// to EMonedaVenta. Rows come back in the order the query returns them, not in the order of
		/// the keys.
		/// </summary>
		public static List<EMonedaVenta> ObtenerPorClave(EToken Token, ESesion Sesion, List<string> ClavesMonedas)
		{
			var lista = new List<EMonedaVenta>();

			try
			{
				if (Token == null || Sesion == null)
					throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

				// A null list of keys is passed through unchecked, and how it is handled depends
				// on Monedas.ObtenerPorClave. Any exception it raises is logged and results in an
				// empty list.
				var data = Monedas.ObtenerPorClave(Token.IdLicencia, Token.IdUsuario, ClavesMonedas);
				if (data != null && data.Rows.Count > 0)
					lista = data.AsEnumerable().Select(dr => new EMonedaVenta(dr)).ToList();
			}
			catch (ArgumentNullException)
			{
				lista.Clear();
			}
			catch (Exception ex)
			{
				lista.Clear();
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMonedas.cs.Obtener");
			}

			return lista;
		}
    }
}
