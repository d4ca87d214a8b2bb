using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Clase para manejo de Binarios de la bitacora de timbrado
    /// </summary>
    public static class BinariosBitacoraTimbrado
    {
        /// <summary>
        /// Obtiene el o los binarios de la bitacora de timbrado
        /// </summary>
        /// <param name="idBitacoraTimbrado">Valor identificador de la bitacora de timbrado</param>
        /// <param name="idTipoBinario">valor identificador del tipo de binario</param>
        public static DataTable Obtener(int idBitacoraTimbrado, int idTipoBinario)
        {
            // Returns an empty table, not null, when the query fails.
            DataTable tbBinarios = new DataTable();
            try
            {
                // Table is named with its database and schema, so this read always targets
                // ContPAQMelriVik whatever database the connection opens by default.
                tbBinarios = Sql.ObtenerDTDesdeQuery(0, "SELECT * FROM ContPAQMelriVik.dbo.BinariosBitacoraTimbrado WHERE idBitacoraTimbrado = @IdBitacoraTimbrado\r\n                        AND idTipoBinario = @IdTipoBinario",
                    new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, idBitacoraTimbrado),new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, idTipoBinario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosBitacoraTimbrado.Obtener");
            }
            return tbBinarios;
        }

        /// <summary>
        /// Registrar binario a una bitacora de timbrado
        /// </summary>
        /// <param name="idUsuario">Usuario que realizo el movimiento</param>
        /// <param name="extension">Extension del archivo a guardar</param>
        /// <param name="nombreArchivo">Nombre del archivo a guardat</param>
        /// <param name="idBitacoraTimbrado">Valor identificador de la bitacora de timbrado</param>
        /// <param name="archivo">Archivo en byte a guardar</param>
        /// <param name="tipoBinario">valor identificador del tipo de binario a registrar</param>
        public static bool RegistrarBinario(int idUsuario,string extension,string nombreArchivo ,int idBitacoraTimbrado,  byte[] archivo, int tipoBinario)
        {
            try
            {
                // The insert is done by the stored procedure, which takes both Alta and Cambio
                // audit values. Both timestamps come from the client clock at call time.
                Sql.EjecutarSP(0, "AgregarBinarioBitacoraTimbrado", new Sql.Parametro("@IdBitacoraTimbrado", SqlDbType.Int, idBitacoraTimbrado),
                                                                     new Sql.Parametro("@IdTipoBinario",SqlDbType.Int,tipoBinario),
                                                                     new Sql.Parametro("@NombreArchivo",SqlDbType.NVarChar,nombreArchivo),
                                                                     new Sql.Parametro("@Extension",SqlDbType.NVarChar,extension),
                                                                     new Sql.Parametro("@Blob", SqlDbType.VarBinary, archivo),
                                                                     new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuario),
                                                                     new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, DateTime.Now),
                                                                     new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                                                                     new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
            }   
            catch (Exception ex)
            {
                // Errors are logged with license 0 and no user, even though idUsuario is known
                // here.
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosBitacoraTimbrado.RegistrarBinario");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Actualiza un archivo binarioE extistente en la bitacora de timbrado
        /// </summary>
        /// <param name="idUsuario">Usuario que realizo el movimiento</param>
        /// <param name="nombreArchivo">Nombre del archivo a guardat</param>
        /// <param name="archivo">Archivo en byte a guardar</param>
        /// <param name="idBinarioConcepto">Valor identificador del binario</param>
        public static bool Actualizar(int idUsuario, int idTipoBinario, string nombreArchivo, byte[] archivo, string extension, int idBinarioConcepto)
        {
            try
            {
                // The row is picked by @IdBinarioConcepto inside the stored procedure. Returns
                // true whenever no exception is raised, whether or not a row changed.
                Sql.EjecutarSP(0, "ActualizarBinarioBitacoraTimbrado", new Sql.Parametro("@IdBinarioConcepto", SqlDbType.Int, idBinarioConcepto),
                                                                        new Sql.Parametro("@IdTipoBinario",SqlDbType.Int,idTipoBinario),
                                                                        new Sql.Parametro("@NombreArchivo",SqlDbType.NVarChar,nombreArchivo),
                                                                        new Sql.Parametro("@Extension", SqlDbType.NVarChar, extension),
                                                                        new Sql.Parametro("@Blob", SqlDbType.VarBinary, archivo),
                                                                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                                                                        new Sql.Parametro("@FechaHoraCambio", SqlDbType.DateTime, DateTime.Now));
            }   
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "BinariosBitacoraTimbrado.Actualizar");
                return false;
            }

            return true;
        }
    }
    
}
