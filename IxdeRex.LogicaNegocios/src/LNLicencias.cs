using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;
using IxdeRex;

namespace IxdeRex.LogicaNegocios
{
	/// <summary>
	/// Reads license data and whether the electronic invoicing add-on is active. On any failure
	/// each method returns an empty result instead of throwing.
	/// </summary>
	public static class LNLicencias
	{
		/// <summary>
		/// Método para obtener los datos de una licencia
		/// </summary>
		/// <param name="Token">Información del token</param>
		/// <param name="Sesion">Información de la sesión</param>
		/// <returns>Entidad con los datos de la licencia</returns>
		public static ELicencia ObtenerLicencia(EToken Token, ESesion Sesion)
		{
			// On a missing token or an empty result the caller gets a default ELicencia, never
			// null.
			ELicencia L = new ELicencia();
			try
			{
				if (Token == null)
					throw new ArgumentNullException("Token");

				DataTable DT = Licencias.ObtenerLicencia(Token.IdLicencia);
				if (DT != null && DT.Rows.Count > 0)
				{
					DataRow R = DT.Rows[0];
					L = new ELicencia(R);
				}
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.ObtenerLicencia");
			}
			return L;
		}
		/// <summary>
		/// Método para obtener los datos de las licencias
		/// </summary>
		/// <param name="Token">Información del token</param>
		/// <param name="Sesion">Información de la sesión</param>
		/// <returns>Entidad con los datos de la licencia</returns>
		public static List<ELicencia> ObtenerLicencias(EToken Token, ESesion Sesion)
		{
			List<ELicencia> L = new List<ELicencia>();
			try
			{
				// No token check is made here, so the error log may receive a null token.
				DataTable DT = Licencias.ObtenerLicencias();
				if (DT != null && DT.Rows.Count > 0)
				{
					foreach (DataRow R in DT.Rows)
						L.Add(new ELicencia(R));
				}
			}
			catch (Exception ex)
			{
				// The error is logged under the single-license method name, so both methods share
				// one log label.
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.ObtenerLicencia");
			}
			return L;
		}

		/// <summary>
		/// Método para obtener los datos de una licencia
		/// </summary>
		/// <param name="IdLicencia">El identificador de la licencia</param>
		/// <returns>Entidad con los datos de la licencia</returns>
		public static ELicencia ObtenerLicencia(int IdLicencia)
		{
			ELicencia L = new ELicencia();
			// Overload for callers without a session: it builds a token for the error log with
			// user 0 and a device label that carries the license id.
			EToken Token = new EToken { IdLicencia = IdLicencia, IdUsuario = 0, IdDispositivo = "MelriVikWEB(IdLicencia:" + IdLicencia.ToString() + ")", IP = "" };
			ESesion Sesion = new ESesion { IdSesion = 0 };
			try
			{
				DataTable DT = Licencias.ObtenerLicencia(IdLicencia);
				if (DT != null && DT.Rows.Count > 0)
				{
					DataRow R = DT.Rows[0];
					L = new ELicencia(R);
				}
			}
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.ObtenerLicencia");
			}
			return L;
		}

		/// <summary>
		/// Método para obtener los datos de la licencia relacionada a un usuario
		/// </summary>
		/// <param name="Token">Información del token</param>
		/// <param name="Sesion">Información de la sesión</param>
		/// <returns>La entidad con los datos de la licencia</returns>
		public static ELicencia ObtenerDatosLicenciaPorIdLicencia(EToken Token, ESesion Sesion)
		{
			ELicencia L = new ELicencia();
			try
			{
				if (Token == null)
					throw new ArgumentNullException("Token");
				DataTable DT = IxdeRex.Seguridad.ObtenerDatosLicenciaPorIdLicencia(Token.IdLicencia);
				if (DT != null && DT.Rows.Count > 0)
				{
					DataRow R = DT.Rows[0];
					L = new ELicencia(R);
				}
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.ObtenerDatosLicenciaPorIdLicencia");
			}
			return L;
		}

		/// <summary>
		/// Método público para obtener el resultado de búsqueda de la licencia por NickName.
		/// </summary>
		/// <param name="Token">El objeto para control de acceso de la persona que hace la solicitud de lectura</param>
		/// <param name="Sesion">Información del inicio de sesión del usuario</param>
		/// <param name="NickName">El identificador público de una licencia</param>
		/// <returns>Un DataTable con los resultados de búsqueda</returns>
		public static System.Data.DataTable ObtenerLicenciaPorNickName(EToken Token, ESesion Sesion, string NickName)
		{
			// Starts as an empty table so a failed query still returns a table, not null. The
			// token is never checked, since it is used only for logging.
			DataTable DT = new DataTable();
			try
			{
				DT = Licencias.ObtenerLicenciaPorNickName(NickName);
			}
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.ObtenerLicenciaPorNickName");
			}
			return DT;
		}
		/// <summary>
		/// Método para verificar si la licencia tiene cople timbrado PRO
		/// </summary>
		/// <param name="Token">Información del token</param>
		/// <param name="Sesion">Información de la sesión</param>
		/// <returns>Resultado de la operación</returns>
		public static bool TieneCopleTimbrado(EToken Token, ESesion Sesion)
		{
			// Defaults to false, so a missing token or a failed query reads as the add-on being
			// inactive.
			bool R = false;
			try
			{
				if (Token == null)
					throw new ArgumentNullException("Token");

				R = Licencias.TieneCopleTimbrado(Token.IdLicencia,Token.IdUsuario);
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.TieneCopleTimbrado");
			}
			return R;
		}
		/// <summary>
		/// Método para obtener los datos de la licencia relacionada a un usuario
		/// </summary>
		/// <param name="IdLicencia">El identificador de la licencia</param>
		/// <returns>La entidad con los datos de la licencia</returns>
		public static ELicencia ObtenerDatosLicenciaPorIdLicencia(int IdLicencia)
		{
			ELicencia L = new ELicencia();
			// Unlike the other int overload, this token has an empty device label, so its log
			// entries cannot be traced back to the license.
			EToken Token = new EToken { IdLicencia = IdLicencia, IdUsuario = 0, IdDispositivo = "", IP = "" };
			ESesion Sesion = new ESesion { IdSesion = 0 };
			try
			{
				DataTable DT = IxdeRex.Seguridad.ObtenerDatosLicenciaPorIdLicencia(IdLicencia);
				if (DT != null && DT.Rows.Count > 0)
				{
					DataRow R = DT.Rows[0];
					L = new ELicencia(R);
				}
			}
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.ObtenerDatosLicenciaPorIdLicencia");
			}
			return L;
		}
	}
}
