/*
 * Gives the rest of the program static access to test certificate records. Adding, modifying and
 * retiring go through stored procedures, and the read methods run parameterized SELECT statements
 * against the CertificadosPrueba table. Each method passes the license id first to the Sql
 * helpers, and uses the user id both as a procedure parameter and for error logging. No method
 * lets an exception escape: failures are written with Sql.RegistrarError and turned into 0, false
 * or an empty DataTable, so callers must check those values instead of catching. The list and name
 * reads skip rows with Baja set, while the reads by id and by binary id do not.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class CertificadosPrueba
    {
        /// <summary>
        /// The procedure's scalar result is turned into text and parsed as an int. A result that is
        /// not an integer makes TryParse yield 0, and a null result makes ToString throw, which the
        /// catch also turns into 0. So 0 is the only failure signal, and a caller cannot tell a
        /// failed insert from a procedure that returned 0.
        /// </summary>
        public static int AgregarCertificadoPrueba(int idLicencia, int idUsuario, string NombreCertificado, int IdBinarioCertificado, int IdBinarioLlave, string ClavePrivada)
        {
            try
            {
                int.TryParse(Sql.ObtenerEscalar(idLicencia, "AgregarCertificadoPrueba", CommandType.StoredProcedure,
                    new Sql.Parametro("@NombreCertificado", SqlDbType.NVarChar, NombreCertificado),
                    new Sql.Parametro("@IdBinarioCertificado", SqlDbType.Int, IdBinarioCertificado),
                    new Sql.Parametro("@IdBinarioLlave", SqlDbType.Int, IdBinarioLlave),
                    new Sql.Parametro("@ClavePrivada", SqlDbType.NVarChar, ClavePrivada),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                ).ToString(), out int newIdUsuario);
                return newIdUsuario;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CertificadosPrueba.AgregarCertificadoPrueba");
                return 0;
            }
        }

        /// <summary>
        /// Returns true whenever EjecutarSP completes without throwing. The result does not show
        /// whether any row matched IdCertificadoPrueba; only an exception produces false.
        /// </summary>
        public static bool ModificarCertificadoPrueba(int idLicencia, int idUsuario, int IdCertificadoPrueba, string NombreCertificado, int IdBinarioCertificado, int IdBinarioLlave, string ClavePrivada)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCertificadoPrueba",
                    new Sql.Parametro("@IdCertificadoPrueba", SqlDbType.Int, IdCertificadoPrueba),
                    new Sql.Parametro("@NombreCertificado", SqlDbType.NVarChar, NombreCertificado),
                    new Sql.Parametro("@IdBinarioCertificado", SqlDbType.Int, IdBinarioCertificado),
                    new Sql.Parametro("@IdBinarioLlave", SqlDbType.Int, IdBinarioLlave),
                    new Sql.Parametro("@ClavePrivada", SqlDbType.NVarChar, ClavePrivada),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CertificadosPrueba.ModificarCertificadoPrueba");
                return false;
            }
        }

        /// <summary>
        /// Only the certificate id and the user id reach the procedure. As with modify, true means
        /// only that no exception was raised, not that a row with that id existed.
        /// </summary>
        public static bool BajaCertificadoPrueba(int idLicencia, int idUsuario, int IdCertificadoPrueba)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaCertificadoPrueba",
                    new Sql.Parametro("@IdCertificadoPrueba", SqlDbType.Int, IdCertificadoPrueba),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CertificadosPrueba.BajaCertificadoPrueba");
                return false;
            }
        }

        public static DataTable ObtenerCertificadosPrueba(int idLicencia, int idUsuario)
        {
            // Created before the try, so a failed query returns an empty table with no columns
            // instead of null; the other read methods here follow the same pattern.
            DataTable dt = new DataTable();

            try
            {
                // Returns every certificate with Baja = 0 for the license. No ORDER BY is applied,
                // so row order is not guaranteed.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM CertificadosPrueba WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CertificadosPrueba.ObtenerCertificadosPrueba");
            }

            return dt;
        }

        public static DataTable ObtenerCertificadosPruebaPorTipoRFC(int idLicencia, int idUsuario, string tipoRFC)
        {
            DataTable dt = new DataTable();

            try
            {
                // The RFC type is bound as a parameter rather than concatenated into the text. An
                // unmatched tipoRFC gives an empty table, not an error.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM CertificadosPrueba WHERE Baja = 0 AND TipoRFC = @TipoRFC",
                    new Sql.Parametro("@TipoRFC", SqlDbType.NVarChar, tipoRFC));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CertificadosPrueba.ObtenerCertificadosPrueba");
            }

            return dt;
        }

        public static DataTable ObtenerCertificadoPrueba(int idLicencia, int idUsuario, int IdCertificadoPrueba)
        {
            DataTable dt = new DataTable();

            try
            {
                // No Baja filter, so a retired certificate is still returned when asked for by its
                // id.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM CertificadosPrueba WHERE IdCertificadoPrueba = @IdCertificadoPrueba",
                    new Sql.Parametro("@IdCertificadoPrueba", SqlDbType.Int, IdCertificadoPrueba)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CertificadosPrueba.ObtenerCertificadoPrueba");
            }

            return dt;
        }

        public static DataTable ObtenerCertificadoPruebaPorIdBinario(int idLicencia, int idUsuario, int idBinario)
        {
            DataTable dt = new DataTable();

            try
            {
                // Matches only IdBinarioCertificado. A binary stored as IdBinarioLlave is not
                // found here, and Baja is not checked.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM CertificadosPrueba WHERE IdBinarioCertificado = @IdBinarioCer",
                    new Sql.Parametro("@IdBinarioCer", SqlDbType.Int, idBinario)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CertificadosPrueba.ObtenerCertificadoPrueba");
            }

            return dt;
        }

        /// <summary>
        /// Overload chosen when the third argument is a string. It matches the exact name among
        /// rows with Baja = 0, and it returns several rows if that name repeats.
        /// </summary>
        public static DataTable ObtenerCertificadoPrueba(int idLicencia, int idUsuario, string NombreCertificadoPrueba)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM CertificadosPrueba WHERE Baja = 0 AND NombreCertificadoPrueba = @NombreCertificadoPrueba",
                    new Sql.Parametro("@NombreCertificadoPrueba", SqlDbType.NVarChar, NombreCertificadoPrueba));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CertificadosPrueba.ObtenerCertificadoPrueba");
            }

            return dt;
        }
    }
}
