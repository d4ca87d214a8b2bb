/*
 * Reads and writes BinariosConfiguracionTicket rows through the Sql helper. Two readers return
 * DataTables, and two writers call stored procedures and report success as a bool. Failures are
 * caught and logged through Sql.RegistrarError with license 0 and a null user rather than the ids
 * passed in, then turned into an empty table or false.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
	public static class BinariosConfiguracionTicket
	{
		/// <summary>
		/// Note the argument order: the configuration id comes first and the license second. It
		/// returns every binary attached to one ticket configuration.
		/// </summary>
		public static DataTable Obtener(int idConfiguracionTicket, int idLicencia)
		{
            DataTable dt = new DataTable();

            try
			{				
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosConfiguracionTicket WHERE IdConfiguracionTicket = @IdConfiguracionTicket",
					new Sql.Parametro("@IdConfiguracionTicket", SqlDbType.Int, idConfiguracionTicket));
			}
			catch (Exception ex)
			{
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosBitacoraTimbrado.Obtener");
			}

			return dt;
		}

        /// <summary>
        /// Unfiltered read of the whole table for the given license.
        /// </summary>
        public static DataTable Obtener(int idLicencia)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosConfiguracionTicket");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosBitacoraTimbrado.Obtener");
            }

            return dt;
        }


        /// <summary>
        /// Inserts one file for a ticket configuration and records idUsuario as both creator and
        /// last modifier. DateTime.Now is read twice, so the creation and change stamps can differ
        /// by a few ticks. The method returns true whenever the procedure runs without an
        /// exception.
        /// </summary>
        public static bool RegistrarBinarioTicket(int idUsuario, int idLicencia, string extension, string nombreArchivo, int idConfiguracionTicket, byte[] archivo, int tipoBinario)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarBinarioConfiguracionTicket",
                    new Sql.Parametro("@IdConfiguracionTicket", SqlDbType.Int, idConfiguracionTicket),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, tipoBinario),
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, nombreArchivo),
                    new Sql.Parametro("@Extension", SqlDbType.NVarChar, extension),
                    new Sql.Parametro("@Blob", SqlDbType.VarBinary, archivo),
                    new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, DateTime.Now),
                    new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosBitacoraTimbrado.RegistrarBinario");
                return false;
            }
        }

        /// <summary>
        /// Updates the row identified by idBinarioConfiguracionTicket, including its type, name,
        /// extension and bytes. Only the change user and time are sent; the creation user and time
        /// are not passed.
        /// </summary>
        public static bool ActualizarBinarioTicket(int idUsuario, int idLicencia, int idTipoBinario, string nombreArchivo, byte[] archivo, string extension, int idBinarioConfiguracionTicket)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarBinarioConfiguracionTicket",
                    new Sql.Parametro("@IdBinarioConfiguracionTicket", SqlDbType.Int, idBinarioConfiguracionTicket),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, idTipoBinario),
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, nombreArchivo),
                    new Sql.Parametro("@Extension", SqlDbType.NVarChar, extension),
                    new Sql.Parametro("@Blob", SqlDbType.VarBinary, archivo),
                    new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosConfiguracionTicket.ActualizarBinarioTicket");
                return false;
            }
        }

	}
}
