/*
 * Stores and reads company-linked binaries in BinariosEmpresas through the Sql helper. Readers
 * return the raw rows, or an empty DataTable when the query throws. The insert goes through the
 * AgregarBinarioEmpresa procedure and the update is an inline UPDATE statement. Both writers
 * return false after logging any exception.
 */
using System;
using System.Data;

namespace IxdeRex
{
	public static class BinariosEmpresa
	{

		/// <summary>
		/// Takes the company id before the license id, the reverse of the writers below.
		/// </summary>
		public static DataTable ObtenerPorIdEmpresa(int idEmpresa, int idLicencia)
		{
			DataTable dt = new DataTable();
			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosEmpresas WHERE IdEmpresa = @IdEmpresa",
					new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosEmpresas.ObtenerPorIdEmpresa");
			}
			return dt;
		}

		public static DataTable Obtener(int idLicencia)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosEmpresas");
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosEmpresas.Obtener");
			}

			return dt;
		}
		/// <summary>
		/// The parameter order differs from ModificarBinarioEmpresa, since here ext comes before
		/// archivo. The method stamps idUsuario and DateTime.Now as both creation and change data.
		/// </summary>
		public static bool AgregarBinarioEmpresa(int idLicencia, int idUsuario, int idEmpresa, string ext, string archivo, byte[] imagen, int tipoBinario)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "AgregarBinarioEmpresa",
					new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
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
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.AgregarBinarioEmpresa");
				return false;
			}

		}
		public static bool ModificarBinarioEmpresa(int idLicencia, int idUsuario, int idBinarioEmpresa, string archivo, string ext, byte[] imagen, int tipoBinario)
		{
			try
			{
				// The statement matches on both IdBinarioEmpresa and IdTipoBinario, so a type that
				// differs from the stored row updates nothing. The method still returns true,
				// because the affected-row count is not checked. The creation fields and the type
				// itself are never changed here.
				Sql.EjecutarQuery(idLicencia, @"UPDATE BinariosEmpresas SET
		                                    NombreArchivo = @NombreArchivo,
		                                    Extension = @Extension,
		                                    Blob = @Blob,
		                                    IdUsuarioCambio = @IdUsuarioCambio,
		                                    FechaHoraCambio = @FechaHoraCambio
	                                    WHERE IdBinarioEmpresa = @IdBinarioEmpresa AND IdTipoBinario = @IdTipoBinario",
					  new Sql.Parametro("@IdBinarioEmpresa", SqlDbType.Int, idBinarioEmpresa),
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
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.ModificarBinarioEmpresa");
				return false;
			}

		}


	}
}
