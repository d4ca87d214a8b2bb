/*
 * Records, removes and reads the files attached to an expense, each method being one
 * stored-procedure or query call through Sql. The three Agregar methods run the same
 * AgregarGastoArchivo procedure with the same four parameters. They differ only in how they read
 * its result: as a yes/no on rows returned, as the IdGastoArchivo of the first row, or as the raw
 * table. Every method catches any exception, logs it with Sql.RegistrarError under this file's
 * name, and returns a neutral value (false, 0 or an empty DataTable) instead of rethrowing, so
 * callers learn of a failure only through that value.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using IxdeRex.Entidades;

namespace IxdeRex
{
    public static class GastosArchivos
    {
        /// <summary>
        /// Agrega un archivo aun Gasto
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdGasto"></param>
        /// <param name="RutaArchivo"></param>
        /// <param name="UrlArchivo"></param>
        /// <returns></returns>
        public static bool AgregarGastoArchivo(int idLicencia, int idUsuario, int IdGasto, string RutaArchivo, string UrlArchivo)
        {
            DataTable dtValor = new DataTable();
            try
            {
                // idUsuario goes to the procedure as @IdUsuario along with the file data, besides
                // being used for error logging.
                dtValor = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarGastoArchivo", new Sql.Parametro[]{new Sql.Parametro("@IdGasto", SqlDbType.Int, IdGasto)
                                                                                                       , new Sql.Parametro("@RutaArchivo", SqlDbType.NVarChar, RutaArchivo)
                                                                                                       , new Sql.Parametro("@UrlArchivo", SqlDbType.NVarChar, UrlArchivo)
                                                                                                       , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                                        });

                // True means only that the procedure returned at least one row; a run that returns
                // no rows reports false even though it did not throw.
                if (dtValor.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any failure in the connection, the procedure or the call is logged here and
                // reaches the caller only as false.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GastosArchivos.cs");
                return false;
            }
        }

        /// <summary>
        /// Agrega el archivo a un gasto y lo regresa el id insertado
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdGasto"></param>
        /// <param name="RutaArchivo"></param>
        /// <param name="UrlArchivo"></param>
        /// <returns></returns>
        public static int AgregarGastoArchivoRetId(int idLicencia, int idUsuario, int IdGasto, string RutaArchivo, string UrlArchivo)
        {
            DataTable dtValor = new DataTable();
            // 0 is the answer for every failure: no rows returned, an exception, or a first row
            // whose IdGastoArchivo cannot be converted, since Convert.ToInt32 throws on DBNull and
            // that lands in the catch.
            int id = 0;

            try
            {
                dtValor = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarGastoArchivo", new Sql.Parametro[]{new Sql.Parametro("@IdGasto", SqlDbType.Int, IdGasto)
                                                                                                       , new Sql.Parametro("@RutaArchivo", SqlDbType.NVarChar, RutaArchivo)
                                                                                                       , new Sql.Parametro("@UrlArchivo", SqlDbType.NVarChar, UrlArchivo)
                                                                                                        , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                                        });

                // Only the first row is read; for example, a result of one row with IdGastoArchivo
                // = 57 returns 57, and any further rows are ignored.
                if (dtValor.Rows.Count > 0)                
                    id = Convert.ToInt32(dtValor.Rows[0]["IdGastoArchivo"]);
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GastosArchivos.cs");
                
            }

            return id;
        }


        /// <summary>
        /// Runs the same insert as AgregarGastoArchivo but hands back the whole result table, so
        /// the caller can read any column the procedure returns instead of just a flag or an id.
        /// </summary>
        public static DataTable AgregarGastoArchivoRetDT(int idLicencia, int idUsuario, int IdGasto, string RutaArchivo, string UrlArchivo)
        {
            DataTable dtValor = new DataTable();
            
            try
            {
                dtValor = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarGastoArchivo", new Sql.Parametro[]{new Sql.Parametro("@IdGasto", SqlDbType.Int, IdGasto)
                                                                                                       , new Sql.Parametro("@RutaArchivo", SqlDbType.NVarChar, RutaArchivo)
                                                                                                       , new Sql.Parametro("@UrlArchivo", SqlDbType.NVarChar, UrlArchivo)
                                                                                                       , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                                        });

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GastosArchivos.cs");
                
            }

            // If the call threw, dtValor was never reassigned, so the caller gets the empty table
            // created at the start rather than null.
            return dtValor;
        }
        /// <summary>
        /// Eliminar un archivo de un gasto
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdGastoArchivo"></param>
        /// <returns></returns>
        public static bool BajaGastoArchivo(int idLicencia, int idUsuario, int IdGastoArchivo)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaGastoArchivo", new Sql.Parametro[]{new Sql.Parametro("@IdGastoArchivo", SqlDbType.Int, IdGastoArchivo)
                                                                                                       , new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });

                // True reports only that EjecutarSP did not throw; the number of affected rows is
                // not inspected here.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GastosArchivos.cs");
                return false;
            }
        }
        /// <summary>
        /// Obtener un gasto archivo ´por su id
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdGastoArchivo"></param>
        /// <returns></returns>
        public static DataTable ObtenerGastoArchivo(int idLicencia, int idUsuario, int IdGastoArchivo)
        {
            DataTable dtValor = new DataTable();
            try
            {
                // Filters only by IdGastoArchivo with no Baja condition, unlike
                // ObtenerGastosArchivosPorGasto, so the row is returned whatever its Baja value.
                dtValor = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwGastosArchivos WHERE IdGastoArchivo = @IdGastoArchivo", new Sql.Parametro[]{new Sql.Parametro("@IdGastoArchivo", SqlDbType.Int, IdGastoArchivo)
                                                        });


            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GastosArchivos.cs");
            }

            return dtValor;
        }
        /// <summary>
        /// Obtinene los archivos de un gasto
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdGasto"></param>
        /// <returns></returns>
        public static DataTable ObtenerGastosArchivosPorGasto(int idLicencia, int idUsuario, int IdGasto)
        {
            DataTable dtValor = new DataTable();
            try
            {
                // The LEFT JOIN keeps files that have no BinariosGastos row, giving NULL for Blob,
                // Extension and NombreArchivo, and repeats a file once for each matching
                // BinariosGastos row; Baja = 0 limits the list to files whose Baja is 0.
                dtValor = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT vGA.*, BG.Blob, BG.Extension, BG.NombreArchivo FROM vwGastosArchivos vGA 
                                    LEFT JOIN BinariosGastos BG ON vGA.IdGastoArchivo = BG.IdGastoArchivo WHERE vGA.IdGasto = @IdGasto AND VGA.Baja = 0", new Sql.Parametro[]{new Sql.Parametro("@IdGasto", SqlDbType.Int, IdGasto)
                                                        });

            }
            catch (Exception ex)
            {
                // In the read methods idUsuario only feeds this error log and is never part of the
                // query.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "GastosArchivos.cs");
            }

            return dtValor;
        }
    }
}
