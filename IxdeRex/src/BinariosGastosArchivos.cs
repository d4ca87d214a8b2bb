/*
 * Reads and writes expense binaries in BinariosGastos through the Sql helper. Readers return the
 * raw rows, while the writers call the AgregarBinarioGasto and ActualizarBinarioGasto procedures
 * and return a success flag. Any exception is logged through Sql.RegistrarError and turned into an
 * empty table or false.
 */
using System;
using System.Data;

namespace IxdeRex
{
	public static class BinariosGastosArchivos
	{

		public static DataTable ObtenerPorIdGasto(int idGasto, int idLicencia)
		{
			DataTable dt = new DataTable();
			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosGastos WHERE IdGasto = @IdGastos",
					new Sql.Parametro("@IdGastos", SqlDbType.Int, idGasto));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosGastosArchivos.ObtenerPorIdBinarioGasto");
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
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosGastos");
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosGastosArchivos.Obtener");
			}

			return dt;
		}
		/// <summary>
		/// Besides the usual creation and change stamps, this forwards idGastoArchivo to
		/// AgregarBinarioGasto. True means only that the procedure raised no exception.
		/// </summary>
		public static bool AgregarBinarioGastosArchivos(int idLicencia, int idGasto, int idUsuario, string ext, string archivo, byte[] imagen, int tipoBinario, int idGastoArchivo)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "AgregarBinarioGasto", 
					new Sql.Parametro("@IdGasto", SqlDbType.Int, idGasto),
					new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, tipoBinario),
					new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, archivo),
					new Sql.Parametro("@Blob", SqlDbType.VarBinary, imagen),
					new Sql.Parametro("@Extension", SqlDbType.NVarChar, ext),
					new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, DateTime.Now),					
					new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now),
					new Sql.Parametro("@IdGastoArchivo", SqlDbType.Int, idGastoArchivo));
				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosGastosArchivos.AgregarBinarioGastosArchivos");
				return false;
			}

		}
		/// <summary>
		/// Updates one row by IdBinarioGasto. Only the change user and time are sent, so the
		/// creation data is not passed.
		/// </summary>
		public static bool ModificarBinarioGastosArchivos(int idLicencia, int idUsuario, int idBinarioGastos, string archivo, string ext, byte[] imagen, int tipoBinario)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ActualizarBinarioGasto",
					new Sql.Parametro("@IdBinarioGasto", SqlDbType.Int, idBinarioGastos),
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
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosGastosArchivos.ModificarBinarioGastosArchivos");
				return false;
			}

		}


    }
}
