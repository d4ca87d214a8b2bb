/*
 * Reads and writes the binaries attached to route-visit notes in BinariosNotaRutaVisita through
 * the Sql helper. Two readers return DataTables and two writers call stored procedures and return
 * a success flag. Exceptions are logged through Sql.RegistrarError and replaced by an empty table
 * or false.
 */
using System;
using System.Data;

namespace IxdeRex
{
	public static class BinariosNotasRutasVisitas
	{

		/// <summary>
		/// The note id comes before the license id. It returns all binaries of one route-visit
		/// note.
		/// </summary>
		public static DataTable ObtenerPorIdNotaRutaVisita(int idNotaRutaVisita, int idLicencia)
		{
			DataTable dt = new DataTable();
			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosNotaRutaVisita WHERE IdNotaRutaVisita = @IdNotaRutaVisita",
					new Sql.Parametro("@IdNotaRutaVisita", SqlDbType.Int, idNotaRutaVisita));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosNotasRutasVisitas.ObtenerPorIdNotaRutaVisita");
			}
			return dt;
		}

		/// <summary>
		/// Returns every row of the table, with no filter.
		/// </summary>
		public static DataTable Obtener(int idLicencia)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosNotaRutaVisita");
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosNotaRutaVisita.Obtener");
			}

			return dt;
		}
		/// <summary>
		/// Inserts one file for a note, using idUsuario and DateTime.Now as both creation and
		/// change data. True means only that no exception was raised.
		/// </summary>
		public static bool AgregarBinarioNotaRutaVisita(int idLicencia, int idNotaRutaVisita, int idUsuario, string ext, string archivo, byte[] imagen, int tipoBinario)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "AgregarBinarioNotaRutaVisita", 
					new Sql.Parametro("@IdNotaRutaVisita", SqlDbType.Int, idNotaRutaVisita),
					new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, tipoBinario),
					new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, archivo),
					new Sql.Parametro("@Blob", SqlDbType.VarBinary, imagen),
					new Sql.Parametro("@Extension", SqlDbType.NVarChar, ext),
					new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, DateTime.Now),					
					new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosNotasRutasVisitas.AgregarBinarioNotaRutaVisita");
				return false;
			}

		}
		/// <summary>
		/// Sends the row id, type, name, bytes, extension and change stamp to the procedure named
		/// in the call below. It returns true when that call completes without an exception and
		/// false after logging one.
		/// </summary>
		public static bool ModificarBinarioNotaRutaVisita(int idLicencia, int idUsuario, int idBinarioNotaRutaVisita, string archivo, string ext, byte[] imagen, int tipoBinario)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ActualizarBinarioGasto",
					new Sql.Parametro("@IdBinarioNotaRutaVisita", SqlDbType.Int, idBinarioNotaRutaVisita),
					new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, tipoBinario), 
					new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, archivo),
					new Sql.Parametro("@Blob", SqlDbType.VarBinary, imagen),
					new Sql.Parametro("@Extension", SqlDbType.NVarChar, ext),
					new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
				return true;
			}

			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosNotasRutasVisitas.ModificarBinarioNotaRutaVisita");
				return false;
			}

		}


	}
}
