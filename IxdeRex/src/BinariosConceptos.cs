/*
 * Inserts, updates, deletes and reads the rows behind vwBinariosConceptos through the static Sql
 * helper, passing the license id first on every call. Writes go through stored procedures. Reads
 * are parameterized text queries on the view, except ObtenerFormatosGenericos, which reads the
 * BinariosConceptos table. Every method catches any exception, logs it with Sql.RegistrarError
 * under the tag "BinariosConceptos.cs" and returns a neutral value instead of rethrowing: an empty
 * DataTable for reads and false for the bool methods. Callers therefore cannot tell a failed read
 * from one that simply matched nothing.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class BinariosConceptos
    {
        /// <summary>
        /// Overload for content already held as a string. It sends Blob as NVarChar to the
        /// AgregarBinarioConceptoCifrado procedure, whereas the byte[] overload calls
        /// AgregarBinarioConcepto with VarBinary. The returned table is whatever result set the
        /// procedure produces, and it stays empty if the call throws.
        /// </summary>
        public static DataTable AgregarBinarioConcepto(int IdLicencia, int IdUsuario, TiposBinarios TipoBinario, string NombreArchivo, string Extension, string Blob)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarBinarioConceptoCifrado",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, (int)TipoBinario),
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, NombreArchivo),
                    new Sql.Parametro("@Extension", SqlDbType.NVarChar, Extension),
                    new Sql.Parametro("@Blob", SqlDbType.NVarChar, Blob));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }

        /// <summary>
        /// Byte-array overload. Overload resolution picks it when Blob is a byte[], so the same
        /// call site switches procedure just by the argument type. A literal null Blob fits both
        /// overloads equally, so such a call is ambiguous and will not compile without a cast.
        /// </summary>
        public static DataTable AgregarBinarioConcepto(int IdLicencia, int IdUsuario, TiposBinarios TipoBinario, string NombreArchivo, string Extension, byte[] Blob)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(IdLicencia, "AgregarBinarioConcepto",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, (int)TipoBinario),
                    new Sql.Parametro("@NombreArchivo", SqlDbType.NVarChar, NombreArchivo),
                    new Sql.Parametro("@Extension", SqlDbType.NVarChar, Extension),
                    new Sql.Parametro("@Blob", SqlDbType.VarBinary, Blob));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }
        
        /// <summary>
        /// Removes one attachment through EliminarBinarioConcepto, identified by type,
        /// IdConfiguracionCFD and IdBinarioConcepto together. It returns true as soon as the
        /// procedure runs without throwing and does not report how many rows were affected.
        /// </summary>
        public static bool EliminarBinarioConcepto(int IdLicencia, int IdUsuario, TiposBinarios TipoBinario, int IdConfiguracionCFD, int IdBinarioConcepto)
        {
            try
            {
                Sql.EjecutarSP(IdLicencia, "EliminarBinarioConcepto",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, (int)TipoBinario),
                    new Sql.Parametro("@IdConfiguracionCFD", SqlDbType.Int, IdConfiguracionCFD),
                    new Sql.Parametro("@IdBinarioConcepto", SqlDbType.Int, IdBinarioConcepto));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
                return false;
            }
        }

        /// <summary>
        /// Overwrites the stored bytes and the Actualizado bit of one row. IdUsuario is only used
        /// for error logging and is not sent to the procedure.
        /// </summary>
        public static bool ActualizarBinarioConcepto(int IdLicencia, int IdUsuario, int IdBinarioConcepto, bool Actualizado, byte[] Blob)
        {
            try
            {
                Sql.EjecutarSP(IdLicencia, "ActualizarBinarioConcepto",
                    new Sql.Parametro("@IdBinarioConcepto", SqlDbType.Int, IdBinarioConcepto),
                    new Sql.Parametro("@Actualizado", SqlDbType.Bit, Actualizado),
                    new Sql.Parametro("@Blob", SqlDbType.VarBinary, Blob));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
                return false;
            }
        }

        /// <summary>
        /// Reads the Actualizado bit of one row. The result starts as false, so it stays false when
        /// the scalar query throws or the value cannot be converted, and a null scalar also
        /// converts to false. Only the exception path is logged.
        /// </summary>
        public static bool ObtenerActualizadoBinarioConcepto(int idLicencia, int idUsuario, int IdBinarioConcepto)
        {
            bool Actualizado = false;
            try
            {
                Actualizado = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "SELECT Actualizado FROM vwBinariosConceptos WHERE IdBinarioConcepto = @IdBinarioConcepto", CommandType.Text, new Sql.Parametro("@IdBinarioConcepto", SqlDbType.Int, IdBinarioConcepto)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }
            return Actualizado;
        }

        /// <summary>
        /// Returns every column of every row of the given type. The enum is cast to int to match
        /// IdTipoBinario.
        /// </summary>
        public static DataTable ObtenerBinariosConceptosPorTipo(int idLicencia, int idUsuario, TiposBinarios tipoBinario)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwBinariosConceptos WHERE IdTipoBinario = @IdTipoBinario",
                    new Sql.Parametro("@IdTipoBinario", SqlDbType.Int, (int)tipoBinario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }

        public static DataTable ObtenerBinarioConcepto(int idLicencia, int idUsuario, int idBinarioConcepto)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwBinariosConceptos WHERE idBinarioConcepto = @idBinarioConcepto",
                    new Sql.Parametro("@idBinarioConcepto", SqlDbType.Int, idBinarioConcepto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }

        public static DataTable ObtenerFormatoGenerico(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                // Exact name match on 'FormatoGenerico'. TOP 1 with ORDER BY 1 sorts on the view's
                // first column, so if two matching rows have 7 and 3 there, the row with 3 is
                // returned. An empty table means no row carries that name.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP 1 * FROM vwBinariosConceptos WHERE NombreArchivo = 'FormatoGenerico' ORDER BY 1 ASC");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }

        public static DataTable ObtenerFormatosGenericos(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                // Reads the table rather than the view and returns only id and name. The first
                // LIKE already matches every name that begins with 'FormatoGenerico', including
                // the 'Rep' and '4.0' names. Only rows whose Actualizado is 0 are kept.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdBinarioConcepto, NombreArchivo FROM BinariosConceptos WHERE (NombreArchivo like 'FormatoGenerico%' OR NombreArchivo like 'FormatoGenericoRep%') AND Actualizado = 0 ORDER BY 1 ASC");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }

        public static DataTable ObtenerFormatoGenericoRep(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                // Same single-row lookup as ObtenerFormatoGenerico, for the exact name
                // 'FormatoGenericoRep'. A name such as 'FormatoGenericoRep2' does not match.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP 1 * FROM vwBinariosConceptos WHERE NombreArchivo = 'FormatoGenericoRep' ORDER BY 1 ASC");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }

        public static DataTable ObtenerFormatoGenerico40(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                // Exact match on 'FormatoGenerico4.0'. Here the dot is a literal character,
                // because the comparison uses = and not LIKE.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP 1 * FROM vwBinariosConceptos WHERE NombreArchivo = 'FormatoGenerico4.0' ORDER BY 1 ASC");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }

        public static DataTable ObtenerFormatoGenericoRep40(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                // Exact match on 'FormatoGenericoRep4.0', again taking the row with the lowest
                // first-column value.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT TOP 1 * FROM vwBinariosConceptos WHERE NombreArchivo = 'FormatoGenericoRep4.0' ORDER BY 1 ASC");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "BinariosConceptos.cs");
            }

            return dt;
        }

    }
}
