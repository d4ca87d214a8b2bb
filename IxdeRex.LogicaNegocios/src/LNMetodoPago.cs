using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
	/// <summary>
	/// Lists the tax authority's payment methods.
	/// </summary>
	public static class LNMetodoPago
	{
		/// <summary>
		/// Método para obtener una lista de Métodos de Pagos del SAT
		/// </summary>
		/// <param name="Token">Información del token</param>
		/// <param name="Sesion">Información de la sesión</param>
		/// <returns>Lista de los métodos de pago</returns>
		public static List<EMetodoPagoSAT> ObtenerMetodosPagoSAT(EToken Token, ESesion Sesion)
		{
			List<EMetodoPagoSAT> L= new List<EMetodoPagoSAT>();
			try
			{
				if (Token == null || Sesion == null)
					throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

				DataTable DT = SAT.ObtenerMetodosPago(Token.IdLicencia, Token.IdUsuario);
				if (DT != null && DT.Rows.Count > 0)
				{
					foreach (DataRow R in DT.Rows)
						L.Add(new EMetodoPagoSAT(R));
				}
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				// Discards rows read before the failure, so the caller gets either the whole list
				// or an empty one.
				L.Clear();
				Console.WriteLine(ex.ToString());
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNMetodoPago.ObtenerMetodosPagoSAT");
			}
			return L;
		}
	}
}
