/*
 * Adds, removes, clears and reads the capture details of a total inventory, mostly as extension
 * methods on EInventarioTotal. Each method checks token, session and inventory, calls the
 * DetallesCapturaInventarioTotal data layer, and on success records the operation with
 * LNBitacoras.AgregarBitacoraOperacion. Unexpected exceptions go to LNBitacoras.RegistrarError.
 * Validation text builds up in the EResultado's Info.Mensaje, and the remove and clear methods
 * rewrite the inventory's DetallesCaptura list in memory to follow the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using IxdeRex;
using static IxdeRex.Inventarios;
using Newtonsoft.Json;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
	public static class LNDetallesCapturaInventariosTotales
	{
		/// <summary>
		/// Método para agrega un detalle de captura de inventarios Totales
		/// </summary>
		/// <param name="Inventario">El inventario Total al cual se le agregará el detalle de captura</param>
		/// <param name="Token">Información del Token</param>
		/// <param name="Sesion">Información de la sesión</param>
		/// <param name="Detalle">Captura del inventario Total</param>
		/// <returns>Resultado de la operación</returns>
		public static EResultado AgregarDetalleCaptura(this EInventarioTotal Inventario, EToken Token, ESesion Sesion, EDetalleCapturaInventarioTotal Detalle)
		{
			EResultado R = new EResultado();
			try
			{
				if (Token == null || Detalle == null || Sesion == null || Inventario == null)
					throw new ArgumentNullException(Token == null ? "Token" : Detalle == null ? "Detalle" : Inventario == null ? "Inventario" : "Sesión");

				// The detail must point at this inventory and carry a positive id. A detail with
				// IdInventarioTotal 7 on inventory 7 passes, while 0 fails even when the inventory
				// is also 0.
				if (Detalle.IdInventarioTotal != Inventario.IdInventarioTotal || Detalle.IdInventarioTotal <= 0)
				{
					R.Info.Mensaje += "El Detalle no es válido.\n";
				}
				if (Detalle.IdProducto <= 0)
				{
					R.Info.Mensaje += "Un Producto del detalle no es válido.\n";
				}

				// Both checks append to the message rather than returning, so the caller sees
				// every problem at once. Any non-blank message stops here with Exito false, before
				// the database is touched.
				if (!string.IsNullOrWhiteSpace(R.Info.Mensaje.ToString()))
				{
					R.Exito = false;
					return R;
				}

				DataTable DT = DetallesCapturaInventarioTotal.AgregarDetalleCapturaInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal, Detalle.IdProducto, Detalle.Seccion, Detalle.Dispositivo, Detalle.CantidadCapturada,Detalle.FechaHoraCaptura);
				if (DT != null && DT.Rows.Count > 0)
				{
					// The new id comes from the first returned row and is written back into the
					// caller's Detalle, so the serialized detail in the log already includes it.
					Detalle.IdDetalleCapturaInventarioTotal = Convert.ToInt32(DT.Rows[0]["IdDetalleCapturaInventarioTotal"]);
					R.Exito = true;
					LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.LNDetallesCapturaInventariosTotales.AgregarDetalle", "El usuario :" + Token.IdUsuario.ToString() + " agregó el detalle del inventarios Total:\n\n" + JsonConvert.SerializeObject(Detalle));
				}
				else
				{
					// A null or empty table is a failure without an exception, so Info.Estado is
					// not set on this path, unlike the catch branches.
					R.Exito = false;
					R.Info.Mensaje = "Ocurrió un error al agregar el detalle captura al inventario Total. Consulte la bitácora de errores para más detalles.";
				}
			}
			catch (ArgumentNullException ex)
			{
				// Argument and invalid-operation errors return their own message without being
				// logged. Any other exception is logged and replaced by the generic text below.
				R.Info.Estado = EstadoEntidad.Error;
				R.Info.Mensaje = ex.Message;
			}
			catch (InvalidOperationException ex)
			{
				R.Info.Estado = EstadoEntidad.Error;
				R.Info.Mensaje = ex.Message;
			}
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.LNDetallesCapturaInventariosTotales.AgregarDetalle");
				R.Info.Estado = EstadoEntidad.Error;
				R.Info.Mensaje = "Ocurrió un error al agregar el detalle captura al inventario Total. Consulte la bitácora de errores para más detalles.";
			}
			return R;
		}

		/// <summary>
		/// Método para remover un detalle de un inventario Total
		/// </summary>
		public static EResultado EliminarDetalleCaptura(this EInventarioTotal Inventario, EToken Token, ESesion Sesion, int IdDetalleCapturaInventarioTotal)
		{
			EResultado R = new EResultado();
			try
			{
				if (Token == null || Sesion == null || Inventario == null)
					throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

				// Guarantees a non-null list before it is read or replaced further down.
				Inventario.DetallesCaptura = Inventario.DetallesCaptura ?? new List<EDetalleCapturaInventarioTotal>();

				if (Inventario.IdInventarioTotal <= 0)
				{
					R.Info.Mensaje = "" + R.Info.Mensaje + "El Inventario Total no es válido.\n";
				}
				if (!string.IsNullOrWhiteSpace(R.Info.Mensaje.ToString()))
				{
					R.Exito = false;
					return R;
				}
				// Only the inventory id is validated; the detail id is passed unchanged to the
				// data layer.
				DataTable DT = DetallesCapturaInventarioTotal.EliminarDetalleCapturaInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdDetalleCapturaInventarioTotal);

				if (DT != null)
				{
					R.Exito = true;

					// The returned table replaces the inventory's whole detail list, and every row
					// is built with order 0. A null table leaves Exito unset and writes no log
					// entry.
					Inventario.DetallesCaptura = DT.AsEnumerable().Select(dr => new EDetalleCapturaInventarioTotal(dr,0)).ToList();

					LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallesCapturaInventariosTotales.EliminarDetalle", "El usuario :" + Token.IdUsuario.ToString() + " eliminó el detalle del inventario Total:\n\n" + IdDetalleCapturaInventarioTotal.ToString());
				}
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallesCapturaInventariosTotales.EliminarDetalle");
			}
			// After a null argument or a caught exception, R comes back without Exito having been
			// set and without a message.
			return R;
		}

		/// <summary>
		/// Método para eliminar los detalles de inventarios Totales
		/// </summary>
		/// <param name="Inventario">el inventario </param>
		/// <param name="Token">Información del token</param>
		/// <param name="Sesion">Información de sesión</param>
		/// <returns>Resultado de la operación</returns>
		public static EResultado LimpiarDetallesCaptura(this EInventarioTotal Inventario, EToken Token, ESesion Sesion,string Dispositivo)
		{
			EResultado R = new EResultado();
			try
			{
				if (Token == null || Sesion == null || Inventario == null)
					throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

				Inventario.DetallesCaptura = Inventario.DetallesCaptura ?? new List<EDetalleCapturaInventarioTotal>();

				if (Inventario.IdInventarioTotal <= 0)
				{
					R.Info.Mensaje = "" + R.Info.Mensaje + "El inventario Total no es válido.\n";
				}
				if (!string.IsNullOrWhiteSpace(R.Info.Mensaje.ToString()))
				{
					R.Exito = false;
					return R;
				}

				// The check reads both Detalles and DetallesCaptura. When both are empty, no database
				// call is made and the result still counts as success.
				if (Inventario.Detalles.Count > 0 || Inventario.DetallesCaptura.Count > 0)
				{
					// The Dispositivo argument is passed through as given to the data layer.
					bool LimpioCorrectamente = DetallesCapturaInventarioTotal.LimpiarDetallesCapturaInventarioTotal(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioTotal,Dispositivo);

					if (LimpioCorrectamente)
					{
						R.Exito = true;
						// The in-memory list is emptied only when the database reports success. On
						// false, Exito is not set and nothing is logged.
						Inventario.DetallesCaptura.Clear();
						LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallesCapturaInventariosTotales.LimpiarDetalles", "El usuario :" + Token.IdUsuario.ToString() + " limpio los detalles de plantilla:\n\n" + Inventario.Nombre);
					}
				}
				else
				{
					R.Exito = true;
				}
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallesCapturaInventariosTotales.LimpiarDetalles");
			}
			return R;
		}

		/// <summary>
		/// Método para obtener los detalles de captura inventarios totales
		/// </summary>
		/// <param name="Token">Información del token</param>
		/// <param name="Sesion">Información de lasesión</param>
		/// <param name="IdInventarioTotal">El identificador del documento</param>
		/// <returns>La lista de detalles</returns>
		public static List<EDetalleCapturaInventarioTotal> Obtener(EToken Token, ESesion Sesion, int IdInventarioTotal)
		{
			List<EDetalleCapturaInventarioTotal> L = new List<EDetalleCapturaInventarioTotal>();
			try
			{
				if (Token == null || Sesion == null)
					throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

				DataTable DT = DetallesCapturaInventarioTotal.ObtenerDetallesCapturaInventarioTotal(Token.IdLicencia, Token.IdUsuario, IdInventarioTotal);
				// The lambda captures orden and increments it per row, so rows get orders 0, 1, 2
				// in table order during the single ToList pass.
				int orden = 0;
				if (DT != null && DT.Rows.Count > 0)
					L = DT.AsEnumerable().Select(dr => new EDetalleCapturaInventarioTotal(dr,orden++)).ToList();
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallesCapturaInventariosTotales.Obtener");
			}
			// An empty list, never null, is returned for null arguments, a missing table or any
			// caught exception, since L is only reassigned after ToList completes.
			return L;
		}
	}
}
