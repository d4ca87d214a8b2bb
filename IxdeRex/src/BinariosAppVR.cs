/*
 * Reads and writes file blobs in the BinariosAppVR table for AppVR configurations, passing
 * idLicencia to Sql as the first argument of each call. Reads return an empty DataTable rather
 * than null when the query throws. Writes report success as a bool and log failures through
 * Sql.RegistrarError.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Clase para manejo de Binarios de la configuración AppVR
    /// </summary>
    public static class BinariosAppVR
    {
        /// <summary>
        /// Obtiene el o los binarios de la configuración VeR
        /// </summary>
        public static DataTable Obtener(int idLicencia)
        {
            // Starts as an empty table so that a failed query returns zero rows instead of null.
            DataTable dtBinarios = new DataTable();
            try
            {
                // Returns every row of the table with all its columns, blobs included, for all
                // configurations.
                dtBinarios = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosAppVR");
            }
            catch (Exception ex)
            {
                // Logs with licence 0 and a null user.
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosAppVR.Obtener");
            }
            return dtBinarios;
        }

        /// <summary>
        /// Obtiene los binarios de la configuración VeR
        /// </summary>
        public static DataTable ObtenerPorIdConfig(int idLicencia, int idConfigAppVR)
        {
            DataTable dtBinarios = new DataTable();
            try
            {
                // Filters to one configuration; an id with no binaries returns an empty table.
                dtBinarios = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM BinariosAppVR WHERE IdConfigAppVR = @IdConfigAppVR", 
                    new Sql.Parametro("@IdConfigAppVR", SqlDbType.Int, idConfigAppVR));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosAppVR.Obtener");
            }
            return dtBinarios;
        }

        /// <summary>
        /// Agregar binario
        /// </summary>
        public static bool AgregarBinarioAppVR(int idLicencia, int idConfigAppVR, int idUsuario, string ext, string archivo, byte[] imagen, int tipoBinario)
        {
            try
            {                
                // Parameters are bound by name, so their order need not follow the column list.
                // The creation fields and the change fields both get idUsuario and the local
                // DateTime.Now, which is read twice, so the two timestamps can differ slightly.
                Sql.EjecutarQuery(idLicencia, "INSERT INTO BinariosAppVR (IdConfigAppVR, IdTipoBinario, NombreArchivo, Extension, Blob, IdUsuarioAlta, FechaHoraAlta, IdUsuarioCambio, FechaHoraCambio)" +
                "\r\n" +
                "\tVALUES (@IdConfigAppVR, @IdTipoBinario, @NombreArchivo, @Extension, @Blob, @IdUsuarioAlta, @FechaHoraAlta, @IdUsuarioCambio, @FechaHoraCambio)", new Sql.Parametro("@IdConfigAppVR", SqlDbType.Int, idConfigAppVR),
                                                                     new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, tipoBinario),
                                                                     new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, archivo),
                                                                     new Sql.Parametro("@Blob", SqlDbType.VarBinary, imagen),
                                                                     new Sql.Parametro("@Extension", SqlDbType.NVarChar, ext),
                                                                     new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuario),
                                                                     new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, DateTime.Now),
                                                                     new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                                                                     new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
            }   
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosAppVR.AgregarBinarioAppVR");
                // false means the insert threw and was logged; the final true only means that no
                // exception occurred.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Modificar binario existente
        /// </summary>
        public static bool ModificarBinarioAppVR(int idLicencia, int idUsuario, int idBinariosAppVR, string archivo, string ext, byte[] imagen, int tipoBinario)
        {
            try
            {
                // tipoBinario is part of the WHERE filter, not a new value. The stored type never
                // changes, and the row is updated only when both the id and the type match.
                // IdUsuarioAlta and FechaHoraAlta are left as they were.
                Sql.EjecutarQuery(idLicencia, "UPDATE BinariosAppVR SET"+
			"\r\n"+
		    "\t\t                NombreArchivo = @NombreArchivo," +
			"\r\n"+
		    "\t\t                Extension = @Extension," +
			"\r\n"+
		    "\t\t                Blob = @Blob," +
			"\r\n"+
		    "\t\t                IdUsuarioCambio = @IdUsuarioCambio," +
			"\r\n"+
		    "\t\t                FechaHoraCambio = @FechaHoraCambio" +
		"\r\n"+
	    "\t                WHERE IdBinarioAppVR = @IdBinarioAppVR AND IdTipoBinario = @IdTipoBinario", new Sql.Parametro("@IdBinarioAppVR", SqlDbType.Int, idBinariosAppVR),
                                                              new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, tipoBinario),
                                                              new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, archivo),
                                                              new Sql.Parametro("@Blob", SqlDbType.VarBinary, imagen),
                                                              new Sql.Parametro("@Extension", SqlDbType.NVarChar, ext),
                                                              new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                                                              new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosAppVR.ModificarBinarioAppVR");
                // false means the update threw and was logged.
                return false;
            }

            return true;
        }
    }
    
}
