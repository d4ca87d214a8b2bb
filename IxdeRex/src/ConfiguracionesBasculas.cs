/*
 * Reads and writes scale configurations (ConfiguracionesBasculas) for a license's database through
 * the Sql helper. Inserts and updates go through stored procedures, while existence checks and
 * listings run inline SQL against the table or the vwConfiguracionesBasculas view. Every method
 * catches any exception, logs it with Sql.RegistrarError under this file name, and returns a
 * neutral value instead of throwing: 0 for the new id, false for the write and existence calls,
 * and an empty DataTable for the reads. A failure therefore looks the same to the caller as a
 * not-found result. The existence checks and the company listings consider only rows with Baja =
 * 0, while the lookups by id or by IdAlmacen do not filter on Baja.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ConfiguracionesBasculas
    {
        /// <summary>
        /// Inserts a configuration through the AgregarConfiguracionBascula procedure and returns
        /// the new IdConfiguracionBascula read from the first row of its result. The result is 0
        /// when the call threw, when no rows came back, or when the value does not parse as an int,
        /// so callers should treat 0 as no id obtained. IdUnidadMedida is nullable and is handed to
        /// Sql.Parametro as is.
        /// </summary>
        public static int AgregarConfiguracionBasculaRetId(int idLicencia, int IdUsuario, int IdAlmacen, int IdTipoCodigoBarras, string Prefijo, bool ImprimePrecio, bool ImprimePeso, string DigitoVerificador,
                                                        string Mascara, int NumeroDecimalesPrecio, int NumeroDecimalesPeso, int? IdUnidadMedida)
        {
            DataTable dtRetorno = new DataTable();
            int idRetorno = 0;
            try
            {
                dtRetorno = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionBascula", new[] { new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                                                                        new Sql.Parametro("@IdTipoCodigoBarras", SqlDbType.Int, IdTipoCodigoBarras),
                                                                                                        new Sql.Parametro("@Prefijo", SqlDbType.NVarChar, Prefijo),
                                                                                                        new Sql.Parametro("@ImprimePrecio", SqlDbType.Bit, ImprimePrecio),
                                                                                                        new Sql.Parametro("@ImprimePeso", SqlDbType.Bit, ImprimePeso),
                                                                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                                                                        new Sql.Parametro("@DigitoVerificador", SqlDbType.NVarChar, DigitoVerificador),
                                                                                                        new Sql.Parametro("@Mascara", SqlDbType.NVarChar, Mascara),
                                                                                                        new Sql.Parametro("@NumeroDecimalesPrecio", SqlDbType.Int, NumeroDecimalesPrecio),
                                                                                                        new Sql.Parametro("@NumeroDecimalesPeso", SqlDbType.Int, NumeroDecimalesPeso),
                                                                                                        new Sql.Parametro("@IdUnidadMedida", SqlDbType.Int, IdUnidadMedida)});

                // The id is read as text and parsed with int.TryParse, so a DBNull or non-numeric
                // cell makes the parse fail and leaves idRetorno at 0 without throwing or logging.
                // Rows after the first are ignored.
                if (dtRetorno != null && dtRetorno.Rows.Count > 0)
                    int.TryParse(dtRetorno.Rows[0]["IdConfiguracionBascula"].ToString(), out idRetorno);
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
            }
            return idRetorno;
        }

        /// <summary>
        /// Sends the full set of editable fields, keyed by IdConfiguracionBascula, to the
        /// ModificarConfiguracionBascula procedure. The boolean reflects only whether EjecutarSP
        /// threw, not how many rows changed.
        /// </summary>
        public static bool ModificarConfiguracionBascula(int idLicencia, int IdUsuario, int IdConfiguracionBascula, int IdAlmacen, int IdTipoCodigoBarras, string Prefijo, bool ImprimePrecio, bool ImprimePeso, string DigitoVerificador,
                                                        string Mascara, int NumeroDecimalesPrecio, int NumeroDecimalesPeso, int? IdUnidadMedida)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionBascula", new[] { new Sql.Parametro("@IdConfiguracionBascula", SqlDbType.Int, IdConfiguracionBascula),
                                                                                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                                                    new Sql.Parametro("@IdTipoCodigoBarras", SqlDbType.Int, IdTipoCodigoBarras),
                                                                                    new Sql.Parametro("@Prefijo", SqlDbType.NVarChar, Prefijo),
                                                                                    new Sql.Parametro("@ImprimePrecio", SqlDbType.Bit, ImprimePrecio),
                                                                                    new Sql.Parametro("@ImprimePeso", SqlDbType.Bit, ImprimePeso),
                                                                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                                                    new Sql.Parametro("@DigitoVerificador", SqlDbType.NVarChar, DigitoVerificador),
                                                                                    new Sql.Parametro("@Mascara", SqlDbType.NVarChar, Mascara),
                                                                                    new Sql.Parametro("@NumeroDecimalesPrecio", SqlDbType.Int, NumeroDecimalesPrecio),
                                                                                    new Sql.Parametro("@NumeroDecimalesPeso", SqlDbType.Int, NumeroDecimalesPeso),
                                                                                    new Sql.Parametro("@IdUnidadMedida", SqlDbType.Int, IdUnidadMedida)});
                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
                return false;
            }
        }

        /// <summary>
        /// Checks whether a configuration with Baja = 0 already exists for the same IdAlmacen and
        /// IdTipoCodigoBarras. The inline T-SQL returns 1 or 0, and Convert.ToBoolean maps these to
        /// true or false. On any exception the result stays false, which reads the same as no
        /// match.
        /// </summary>
        public static bool ExisteConfiguracionBascula(int idLicencia, int IdUsuario, int IdAlmacen, int IdTipoCodigoBarras)
        {
            bool bExisteCodigoConfiguracionBascula = false;

            try
            {
                bExisteCodigoConfiguracionBascula = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, @"IF EXISTS (SELECT * FROM ConfiguracionesBasculas WHERE 
		                                                                        IdAlmacen = @IdAlmacen AND
		                                                                        IdTipoCodigoBarras = @IdTipoCodigoBarras AND
		                                                                        Baja = 0
	                                                                        )
		                                                                        SELECT 1
	                                                                        ELSE
		                                                                        SELECT 0", CommandType.Text,
                                                                                        new[] { new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                                                                new Sql.Parametro("@IdTipoCodigoBarras", SqlDbType.Int, IdTipoCodigoBarras)}));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
            }

            return bExisteCodigoConfiguracionBascula;
        }

        /// <summary>
        /// Second duplicate check, keyed on IdAlmacen plus the Mascara and Prefijo pair rather than
        /// on the barcode type, again over Baja = 0 rows only. Under standard SQL equality a null
        /// Mascara or Prefijo compares as unknown and never matches, so passing null yields false.
        /// </summary>
        public static bool ExisteConfiguracionBascula(int idLicencia, int IdUsuario, string Mascara, string Prefijo, int IdAlmacen)
        {
            bool bExisteCodigoConfiguracionBascula = false;

            try
            {
                bExisteCodigoConfiguracionBascula = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, @"IF EXISTS (SELECT * FROM ConfiguracionesBasculas WHERE 
                                                                                IdAlmacen = @IdAlmacen AND
		                                                                        Mascara = @Mascara AND
		                                                                        Prefijo = @Prefijo AND
		                                                                        Baja = 0
	                                                                        )
		                                                                        SELECT 1
	                                                                        ELSE
		                                                                        SELECT 0", CommandType.Text,
                                                                                        new[] { new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                                                                new Sql.Parametro("@Mascara", SqlDbType.NVarChar, Mascara),
                                                                                                new Sql.Parametro("@Prefijo", SqlDbType.NVarChar, Prefijo)}));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
            }

            return bExisteCodigoConfiguracionBascula;
        }


        /// <summary>
        /// Calls the BajaConfiguracionBascula procedure with the record id and the acting user.
        /// True means only that the call did not throw.
        /// </summary>
        public static bool BajaConfiguracionBascula(int idLicencia, int IdUsuario, int IdConfiguracionBascula)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaConfiguracionBascula", new[] { new Sql.Parametro("@IdConfiguracionBascula", SqlDbType.Int, IdConfiguracionBascula),
                                                                               new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)});
                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
                return false;
            }
        }

        /// <summary>
        /// Lists configurations with Baja = 0 for one company. The listing widens to every company
        /// when the role holds the ConsultarInfoTodasEmpresasWeb web permission.
        /// </summary>
        public static DataTable ObtenerConfiguracionesBasculas(int idLicencia, int IdUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dtConfiguracionesBasculas = new DataTable();
            try
            {
                // A granted permission overwrites IdEmpresa with 0, which the query below treats
                // as no company filter. If ValidaPermisoWeb itself throws, the query is skipped
                // and the empty table is returned.
                bool bPermisoWeb = Permisos.ValidaPermisoWeb(idLicencia, IdUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);

                if (bPermisoWeb)
                    IdEmpresa = 0;

                // ISNULL folds a null IdEmpresa to 0. With @IdEmpresa = 0 each row's value is
                // compared with itself, so every row passes, including rows with no company. With
                // @IdEmpresa = 5 only rows whose IdEmpresa is 5 pass, and a null-company row, read
                // as 0, is excluded.
                dtConfiguracionesBasculas = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwConfiguracionesBasculas
                                                            WHERE Baja = 0 
                                                            AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END"
                                                        , new[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
            }
            return dtConfiguracionesBasculas;
        }

        /// <summary>
        /// Fetches one configuration by id from the view with no Baja condition, so the row is
        /// returned whatever its Baja value. An unknown id or an error gives an empty table.
        /// </summary>
        public static DataTable ObtenerConfiguracionBascula(int idLicencia, int IdUsuario, int IdConfiguracionBascula)
        {
            DataTable dtConfiguracionesBasculas = new DataTable();
            try
            {
                dtConfiguracionesBasculas = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesBasculas WHERE IdConfiguracionBascula = @IdConfiguracionBascula", new[] { new Sql.Parametro("@IdConfiguracionBascula", SqlDbType.Int, IdConfiguracionBascula) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
            }
            return dtConfiguracionesBasculas;
        }

        /// <summary>
        /// Looks up configurations for an IdAlmacen, with IdTipoCodigoBarras = 0 acting as a
        /// wildcard because the CASE then compares the column with itself. For example, IdAlmacen 3
        /// with type 0 returns every configuration in 3, while type 2 returns only those of type 2.
        /// No Baja filter is applied here, unlike in ExisteConfiguracionBascula.
        /// </summary>
        public static DataTable ObtenerConfiguracionBascula(int idLicencia, int IdUsuario, int IdAlmacen, int IdTipoCodigoBarras)
        {
            DataTable dtConfiguracionesBasculas = new DataTable();
            try
            {
                dtConfiguracionesBasculas = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwConfiguracionesBasculas 
                                                            WHERE IdAlmacen = @IdAlmacen 
                                                            AND IdTipoCodigoBarras = (CASE @IdTipoCodigoBarras WHEN 0 THEN IdTipoCodigoBarras ELSE @IdTipoCodigoBarras END)"
                                            , new[] { new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                      new Sql.Parametro("@IdTipoCodigoBarras", SqlDbType.Int, IdTipoCodigoBarras)});
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
            }
            return dtConfiguracionesBasculas;
        }

        /// <summary>
        /// Uses the same company filter as the role-based overload, but the caller supplies
        /// IdEmpresa directly and no permission is consulted. Pass 0 to list every company,
        /// including rows with a null IdEmpresa.
        /// </summary>
        public static DataTable ObtenerConfiguracionesBasculas(int idLicencia, int IdUsuario, int IdEmpresa)
        {
            DataTable dtConfiguracionesBasculas = new DataTable();
            try
            {
                dtConfiguracionesBasculas = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwConfiguracionesBasculas
                                                            WHERE Baja = 0 
                                                            AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END"
                                                        , new[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa) });
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, e.Message, e.ToString(), "ConfiguracionesBasculas.cs");
            }
            return dtConfiguracionesBasculas;
        }
    }
}
