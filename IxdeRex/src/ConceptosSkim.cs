/*
 * Wraps the stored procedures and queries for skim concept records of one license: adding,
 * changing, deactivating, checking existence and listing. Each method passes idLicencia to the Sql
 * helper first, so every call works against the data selected for that license. idUsuario is sent
 * to the write procedures and to the error log. No method lets an exception escape: each one
 * catches it, records it through Sql.RegistrarError tagged with this file name, and returns false,
 * 0 or a DataTable. A caller therefore cannot tell a failure from an empty result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;



namespace IxdeRex
{
    public static class ConceptosSkim
    {
        #region ALTA de CONCEPTOS SKIM
        /// <summary>
        /// Reports success only when the AgregarConceptoSkim procedure returns at least one row. A
        /// procedure run that selects nothing makes this method return false.
        /// </summary>
        public static bool AgregarConceptoSkim(int idLicencia, int idUsuario, string ConceptoSkim, int IdTipoSkim)
        {
            DataTable dtres = new DataTable();
            try
            {
                dtres = Sql.ObtenerDTDesdeSP(idLicencia,
                                    "AgregarConceptoSkim",
                                    new Sql.Parametro("@ConceptoSkim", SqlDbType.NVarChar, ConceptoSkim),
                                    new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                if (dtres.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");
                return false;
            }
        }
        /// <summary>
        /// Runs the same procedure as AgregarConceptoSkim and reads the new key from the
        /// IdConceptoSkim column of the first returned row. It returns 0 when no row comes back or
        /// when the call or the conversion fails, so callers must treat 0 as "not created".
        /// </summary>
        public static int AgregarConceptoSkimRetId(int idLicencia, int idUsuario, string ConceptoSkim, int IdTipoSkim)
        {
            DataTable dtres = new DataTable();
            int op = 0;
            try
            {
                dtres = Sql.ObtenerDTDesdeSP(idLicencia,
                                    "AgregarConceptoSkim",
                                    new Sql.Parametro("@ConceptoSkim", SqlDbType.NVarChar, ConceptoSkim),
                                    new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                if (dtres.Rows.Count > 0)
                    op = Convert.ToInt32(dtres.Rows[0]["IdConceptoSkim"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");
            }
            return op;            
        }
        /// <summary>
        /// Runs the same insert but returns the whole result set, so the caller can read any column
        /// the procedure gives back. On failure it returns the empty table created at the start,
        /// which has no columns.
        /// </summary>
        public static DataTable AgregarConceptoSkimRetDT(int idLicencia, int idUsuario, string ConceptoSkim, int IdTipoSkim)
        {
            DataTable dtres = new DataTable();
            try
            {
                dtres = Sql.ObtenerDTDesdeSP(idLicencia,
                                    "AgregarConceptoSkim",
                                    new Sql.Parametro("@ConceptoSkim", SqlDbType.NVarChar, ConceptoSkim),
                                    new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");                
            }
            return dtres;
        }
        #endregion      
        #region EDICION de CONCEPTOS SKIM
        /// <summary>
        /// Returns true as soon as the procedure runs without throwing. It does not check whether
        /// any row had that IdConceptoSkim, so an unknown id still yields true.
        /// </summary>
        public static bool ModificarConceptoSkim(int idLicencia, int idUsuario, int IdConceptoSkim, string ConceptoSkim, int IdTipoSkim)
        {
            try
            {
                Sql.EjecutarSP(idLicencia,
                               "ModificarConceptoSkim",
                               new Sql.Parametro("@IdConceptoSkim", SqlDbType.Int, IdConceptoSkim),
                               new Sql.Parametro("@ConceptoSkim", SqlDbType.NVarChar, ConceptoSkim),
                               new Sql.Parametro("@IdTipoSkim", SqlDbType.Int, IdTipoSkim),
                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");
                return false;
            }
        }
        #endregion
        #region BAJA de CONCEPTOS SKIM
        /// <summary>
        /// As with ModificarConceptoSkim, true only means the BajaConceptoSkim call did not throw.
        /// </summary>
        public static bool BajaConceptoSkim(int idLicencia, int idUsuario, int IdConceptoSkim)
        {
            try
            {
                Sql.EjecutarSP(idLicencia,
                               "BajaConceptoSkim",
                               new Sql.Parametro("@IdConceptoSkim", SqlDbType.Int, IdConceptoSkim),
                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");
                return false;
            }
        }
        #endregion
        #region CONSULTAS
        /// <summary>
        /// Only the concept text is sent to the procedure; idUsuario is used only for error
        /// logging. Convert.ToBoolean turns a null scalar into false. A value it cannot convert
        /// throws, and the catch also turns that into false.
        /// </summary>
        public static bool ExisteConceptoSkim(int idLicencia, int idUsuario, string ConceptoSkim)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia,
                                                            "ExisteConceptoSkim",
                                                            CommandType.StoredProcedure,
                                                            new Sql.Parametro("@ConceptoSkim", SqlDbType.NVarChar, ConceptoSkim)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");
                return false;
            }
        }
        public static DataTable ObtenerConceptosSkim(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // The Baja = 0 filter lists only records not marked as deactivated.
                // ObtenerConceptosSkimCualquierEstatus below drops that filter and returns every
                // record.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConceptosSkim WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");
            }
            return dt;
        }
        public static DataTable ObtenerConceptosSkimCualquierEstatus(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConceptosSkim");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");
            }
            return dt;
        }
        public static DataTable ObtenerConceptoSkim(int idLicencia, int idUsuario, int IdConceptoSkim)
        {
            DataTable dt = new DataTable();
            try
            {
                // The id is passed as a parameter, not concatenated into the SQL. No Baja filter
                // is applied, so a deactivated record is still returned. An unknown id gives a
                // table with zero rows.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConceptosSkim WHERE IdConceptoSkim = @IdConceptoSkim",
                                             new Sql.Parametro("@IdConceptoSkim", SqlDbType.Int, IdConceptoSkim));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConceptosSkim.cs");
            }
            return dt;
        }
        #endregion
    }
}
