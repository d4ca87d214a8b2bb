/*
 * Wraps reads and writes of the ConfiguracionesInventarios table. Insert, update and soft-delete
 * go through stored procedures, while existence checks, listings and folio assignment run inline
 * T-SQL through the Sql helper. Every method catches any exception, passes its message and full
 * text to Sql.RegistrarError with a class.method tag and the acting user, and returns a neutral
 * value instead of rethrowing: an empty DataTable, false or 0. A caller can therefore tell a
 * failure from "nothing found" only by that value. The existence checks, listings and folio
 * queries consider only rows with Baja = 0, but the lookup by key does not filter on Baja.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
    public static partial class Inventarios
    {
        /// <summary>
        /// Groups the configuration operations as static methods with no shared state. It is nested
        /// in the partial Inventarios class, so callers reach it as
        /// Inventarios.ConfiguracionesInventarios.
        /// </summary>
        public static class ConfiguracionesInventarios
        {
            public static DataTable AgregarConfiguracionInventarios(int idLicencia, int idUsuarioAlta, int? IdRol,
                                                                    int? IdUsuario, int ListaPrecioImportes, bool ColTeoricoEnSelectivos, bool ColDiferenciasEnSelectivos,
                                                                    bool TotalesEnSelectivos, string UsuarioInventarioFinal, string ContrasenaInventarioFinal,
                                                                    int IdEmpresa, string IdsAlmacenes, int IdConceptoDoctoCONTPAQSalida, string CodigoConceptoDoctoCONTPAQSalida,
                                                                    string SerieSalida, int FolioSalida, int IdConceptoDoctoCONTPAQEntrada, string CodigoConceptoDoctoCONTPAQEntrada,
                                                                    string SerieEntrada, int FolioEntrada, bool usaDisenador, int? idReporteSelectivo, int? idReportesTotales,
                                                                    int numeroImpresionesSelectivos, int numeroImpresionesTotales, int numeroReImpresionesSelectivos, int numeroReImpresionesTotales,
                                                                    string urlImpresionDirecta, bool usaDisenadorTotales)
            {
                // Starts as an empty table, so a failing call still returns a non-null table, one
                // with no rows and no columns.
                DataTable dt = new DataTable();
                try
                {
                    // IdsAlmacenes travels as one NVarChar text value. Blank or whitespace-only
                    // text is sent as null rather than as an empty string. For example, "  "
                    // becomes null, while "3,7" goes through unchanged.
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionInventarios",
                                                         new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                                                         new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                         new Sql.Parametro("@ListaPrecioImportes", SqlDbType.Int, ListaPrecioImportes),
                                                         new Sql.Parametro("@ColTeoricoEnSelectivos", SqlDbType.Bit, ColTeoricoEnSelectivos),
                                                         new Sql.Parametro("@ColDiferenciasEnSelectivos", SqlDbType.Bit, ColDiferenciasEnSelectivos),
                                                         new Sql.Parametro("@TotalesEnSelectivos", SqlDbType.Bit, TotalesEnSelectivos),
                                                         new Sql.Parametro("@UsuarioInventarioFinal", SqlDbType.NVarChar, UsuarioInventarioFinal),
                                                         new Sql.Parametro("@ContrasenaInventarioFinal", SqlDbType.NVarChar, ContrasenaInventarioFinal),
                                                         new Sql.Parametro("@IdUsuarioAlta", SqlDbType.Int, idUsuarioAlta),
                                                         new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                         new Sql.Parametro("@IdsAlmacenes", SqlDbType.NVarChar, string.IsNullOrWhiteSpace(IdsAlmacenes) ? null : IdsAlmacenes),
                                                         new Sql.Parametro("@IdConceptoDoctoCONTPAQSalida", SqlDbType.Int, IdConceptoDoctoCONTPAQSalida),
                                                         new Sql.Parametro("@CodigoConceptoDoctoCONTPAQSalida", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQSalida),
                                                         new Sql.Parametro("@SerieSalida", SqlDbType.NVarChar, SerieSalida),
                                                         new Sql.Parametro("@FolioSalida", SqlDbType.Int, FolioSalida),
                                                         new Sql.Parametro("@IdConceptoDoctoCONTPAQEntrada", SqlDbType.Int, IdConceptoDoctoCONTPAQEntrada),
                                                         new Sql.Parametro("@CodigoConceptoDoctoCONTPAQEntrada", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQEntrada),
                                                         new Sql.Parametro("@SerieEntrada", SqlDbType.NVarChar, SerieEntrada),
                                                         new Sql.Parametro("@FolioEntrada", SqlDbType.Int, FolioEntrada),
                                                         new Sql.Parametro("@UsaDisenador", SqlDbType.Bit, usaDisenador),
                                                         new Sql.Parametro("@IdReporteSelectivos", SqlDbType.Int, idReporteSelectivo),
                                                         new Sql.Parametro("@IdReporteTotales", SqlDbType.Int, idReportesTotales),
                                                         new Sql.Parametro("@NumeroImpresionesSelectivos", SqlDbType.Int, numeroImpresionesSelectivos),
                                                         new Sql.Parametro("@NumeroImpresionesTotales", SqlDbType.Int, numeroImpresionesTotales),
                                                         new Sql.Parametro("@NumeroReImpresionesSelectivos", SqlDbType.Int, numeroReImpresionesSelectivos),
                                                         new Sql.Parametro("@NumeroReImpresionesTotales", SqlDbType.Int, numeroReImpresionesTotales),
                                                         new Sql.Parametro("@UrlImpresionDirecta", SqlDbType.NVarChar, urlImpresionDirecta),
                                                         new Sql.Parametro("@UsaDisenadorTotales", SqlDbType.Bit, usaDisenadorTotales));
                }
                catch (Exception ex)
                {
                    // Logs under the creating user. The caller still receives the empty table
                    // built above, not null.
                    Sql.RegistrarError(idLicencia, idUsuarioAlta, ex.Message, ex.ToString(),
                        "ConfiguracionesInventarios.AgregarConfiguracionInventarios");
                }
                return dt;
            }

            public static bool ModificarConfiguracionInventarios(int idLicencia, int idUsuarioCambio, int IdConfiguracionInventarios, int? IdRol,
                                                                    int? IdUsuario, int ListaPrecioImportes, bool ColTeoricoEnSelectivos, bool ColDiferenciasEnSelectivos,
                                                                    bool TotalesEnSelectivos, string UsuarioInventarioFinal, string ContrasenaInventarioFinal,
                                                                    int IdEmpresa, string IdsAlmacenes, int IdConceptoDoctoCONTPAQSalida, string CodigoConceptoDoctoCONTPAQSalida,
                                                                    string SerieSalida, int FolioSalida, int IdConceptoDoctoCONTPAQEntrada, string CodigoConceptoDoctoCONTPAQEntrada,
                                                                    string SerieEntrada, int FolioEntrada, bool usaDisenador, int? idReporteSelectivo, int? idReportesTotales,
                                                                    int numeroImpresionesSelectivos, int numeroImpresionesTotales, int numeroReImpresionesSelectivos, int numeroReImpresionesTotales,
                                                                    string urlImpresionDirecta, bool usaDisenadorTotales)
            {
                try
                {
                    // IdsAlmacenes gets the same blank-to-null conversion as in the add method, so
                    // both paths send an empty warehouse list in the same form.
                    Sql.EjecutarSP(idLicencia, "ModificarConfiguracionInventarios",
                                                         new Sql.Parametro("@IdConfiguracionInventarios", SqlDbType.Int, IdConfiguracionInventarios),
                                                         new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                                                         new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                         new Sql.Parametro("@ListaPrecioImportes", SqlDbType.Int, ListaPrecioImportes),
                                                         new Sql.Parametro("@ColTeoricoEnSelectivos", SqlDbType.Bit, ColTeoricoEnSelectivos),
                                                         new Sql.Parametro("@ColDiferenciasEnSelectivos", SqlDbType.Bit, ColDiferenciasEnSelectivos),
                                                         new Sql.Parametro("@TotalesEnSelectivos", SqlDbType.Bit, TotalesEnSelectivos),
                                                         new Sql.Parametro("@UsuarioInventarioFinal", SqlDbType.NVarChar, UsuarioInventarioFinal),
                                                         new Sql.Parametro("@ContrasenaInventarioFinal", SqlDbType.NVarChar, ContrasenaInventarioFinal),
                                                         new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuarioCambio),
                                                         new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                         new Sql.Parametro("@IdsAlmacenes", SqlDbType.NVarChar, string.IsNullOrWhiteSpace(IdsAlmacenes) ? null : IdsAlmacenes),
                                                         new Sql.Parametro("@IdConceptoDoctoCONTPAQSalida", SqlDbType.Int, IdConceptoDoctoCONTPAQSalida),
                                                         new Sql.Parametro("@CodigoConceptoDoctoCONTPAQSalida", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQSalida),
                                                         new Sql.Parametro("@SerieSalida", SqlDbType.NVarChar, SerieSalida),
                                                         new Sql.Parametro("@FolioSalida", SqlDbType.Int, FolioSalida),
                                                         new Sql.Parametro("@IdConceptoDoctoCONTPAQEntrada", SqlDbType.Int, IdConceptoDoctoCONTPAQEntrada),
                                                         new Sql.Parametro("@CodigoConceptoDoctoCONTPAQEntrada", SqlDbType.NVarChar, CodigoConceptoDoctoCONTPAQEntrada),
                                                         new Sql.Parametro("@SerieEntrada", SqlDbType.NVarChar, SerieEntrada),
                                                         new Sql.Parametro("@FolioEntrada", SqlDbType.Int, FolioEntrada),
                                                         new Sql.Parametro("@UsaDisenador", SqlDbType.Bit, usaDisenador),
                                                         new Sql.Parametro("@IdReporteSelectivos", SqlDbType.Int, idReporteSelectivo),
                                                         new Sql.Parametro("@IdReporteTotales", SqlDbType.Int, idReportesTotales),
                                                         new Sql.Parametro("@NumeroImpresionesSelectivos", SqlDbType.Int, numeroImpresionesSelectivos),
                                                         new Sql.Parametro("@NumeroImpresionesTotales", SqlDbType.Int, numeroImpresionesTotales),
                                                         new Sql.Parametro("@NumeroReImpresionesSelectivos", SqlDbType.Int, numeroReImpresionesSelectivos),
                                                         new Sql.Parametro("@NumeroReImpresionesTotales", SqlDbType.Int, numeroReImpresionesTotales),
                                                         new Sql.Parametro("@UrlImpresionDirecta", SqlDbType.NVarChar, urlImpresionDirecta),
                                                         new Sql.Parametro("@UsaDisenadorTotales", SqlDbType.Bit, usaDisenadorTotales));

                    // Reached only when EjecutarSP returns without throwing.
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuarioCambio, ex.Message, ex.ToString(),
                                       "ConfiguracionesInventarios.ModificarConfiguracionInventarios");
                    // A logged failure surfaces to the caller only as false, with no exception
                    // detail.
                    return false;
                }
            }

            /// <summary>
            /// Sends the key and idUsuarioCambio to the BajaConfiguracionInventarios procedure.
            /// True means the call completed, and false means it threw and was logged.
            /// </summary>
            public static bool BajaConfiguracionInventarios(int idLicencia, int idUsuarioCambio, int IdConfiguracionInventarios)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "BajaConfiguracionInventarios",
                                                         new Sql.Parametro("@IdConfiguracionInventarios", SqlDbType.Int, IdConfiguracionInventarios),
                                                         new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuarioCambio));

                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuarioCambio, ex.Message, ex.ToString(),
                                       "ConfiguracionesInventarios.IdConfiguracionInventarios");
                    return false;
                }
            }

            /// <summary>
            /// Answers whether the given company already has a configuration with Baja = 0 for this
            /// role. idUsuario is not part of the query and only identifies the caller in the error
            /// log.
            /// </summary>
            public static bool ExisteConfiguracionInventariosPorIdRol(int idLicencia, int idUsuario, int? IdRol, int IdEmpresa)
            {
                try
                {
                    // This is a lifted comparison: with a null IdRol, IdRol <= 0 is false. A null
                    // id therefore does not return here and goes on to the query. Zero or a
                    // negative id returns false without a trip to the database.
                    if (IdRol <= 0)
                        return false;

                    // The IF EXISTS form yields one scalar, 1 or 0, whether or not any row
                    // matches. Convert.ToBoolean turns it into true or false.
                    return Convert.ToBoolean(
                        Sql.ObtenerEscalar(idLicencia, @"IF EXISTS(SELECT IdRol FROM ConfiguracionesInventarios WHERE IdRol = @IdRol and IdEmpresa = @IdEmpresa and Baja = 0) SELECT 1 ELSE SELECT 0", CommandType.Text,
                                           new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                                           new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)));
                }
                catch (Exception ex)
                {
                    // A failure reads the same as a genuine miss, so a database error can let a
                    // caller go on to create a second configuration for the role.
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesInventarios.ExisteConfiguracionInventariosPorIdRol");
                    return false;
                }
            }

            /// <summary>
            /// Performs the same check keyed on a user instead of a role. IdUsuarioBuscar is the
            /// user being searched for, while idUsuario is the caller and appears only in the error
            /// log.
            /// </summary>
            public static bool ExisteConfiguracionInventariosPorIdUsuario(int idLicencia, int idUsuario, int? IdUsuarioBuscar, int IdEmpresa)
            {
                try
                {
                    // As with the role check, only a non-null id at or below zero short-circuits
                    // to false. A null id goes on to the query.
                    if (IdUsuarioBuscar <= 0)
                        return false;

                    return Convert.ToBoolean(
                        Sql.ObtenerEscalar(idLicencia, @"IF EXISTS(SELECT IdUsuario FROM ConfiguracionesInventarios WHERE IdUsuario = @IdUsuario and IdEmpresa = @IdEmpresa and Baja = 0) SELECT 1 ELSE SELECT 0", CommandType.Text,
                                           new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioBuscar),
                                           new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)));
                }
                catch (Exception ex)
                {
                    // A failure returns false, indistinguishable from "no configuration for this
                    // user".
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesInventarios.ExisteConfiguracionInventariosPorIdUsuario");
                    return false;
                }
            }

            /// <summary>
            /// Lists configurations with Baja = 0 together with the company name and, where one is
            /// linked, the user name and role name. A caller holding the
            /// ConsultarInfoTodasEmpresasWeb permission gets every company whatever IdEmpresa is
            /// passed. Other callers are limited to their IdEmpresa.
            /// </summary>
            public static DataTable ObtenerConfiguracionesInventarios(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
            {
                DataTable dt = new DataTable();
                try
                {
                    // The permission check runs inside the try. If it throws, the error is logged
                    // and the empty table is returned without querying.
                    bool consultarTodas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                    // Zero is the query's "all companies" value, because the CASE below compares
                    // each row's company with itself when @IdEmpresa = 0. With the permission,
                    // IdEmpresa 5 becomes 0 and rows of every company come back. Without it, only
                    // company 5 comes back. A caller that passes 0 also gets every company, with
                    // or without the permission.
                    if (consultarTodas)
                        IdEmpresa = 0;

                    // The inner JOIN on Empresas drops configurations whose company row is
                    // missing. The LEFT JOINs keep configurations with no user or no role, and
                    // ISNULL turns the missing name into an empty string.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
	                                                                I.*,
	                                                                E.IdEmpresa,
	                                                                E.Nombre NombreEmpresa,
																	ISNULL(U.Usuario, '') Usuario,
																	ISNULL(R.Rol, '') Rol
                                                                FROM ConfiguracionesInventarios I
                                                                JOIN Empresas E ON E.IdEmpresa = I.IdEmpresa
																LEFT JOIN Usuarios U ON U.IdUsuario = I.IdUsuario
																LEFT JOIN Roles R ON R.IdRol = I.IdRol
                                                                WHERE I.Baja = 0 AND ISNULL(I.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(I.IdEmpresa,0) ELSE @IdEmpresa END",
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesInventarios.ObtenerConfiguracionesInventarios");
                }
                return dt;
            }

            /// <summary>
            /// Loads one configuration by key with the same joined names as the listing. There is
            /// no Baja filter, so a row with Baja set is still returned. The inner join means
            /// nothing comes back when the configuration's company row is missing.
            /// </summary>
            public static DataTable ObtenerConfiguracionInventarios(int idLicencia, int idUsuario, int IdConfiguracionInventarios)
            {
                DataTable dt = new DataTable();
                try
                {
                    // TOP 1 limits the result to at most one row. An unknown key yields an empty
                    // table with the selected columns rather than an error.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TOP 1 
                                                                    I.*,
	                                                                E.IdEmpresa,
	                                                                E.Nombre NombreEmpresa,
																	ISNULL(U.Usuario, '') Usuario,
																	ISNULL(R.Rol, '') Rol
                                                                FROM ConfiguracionesInventarios I
                                                                JOIN Empresas E ON E.IdEmpresa = I.IdEmpresa
																LEFT JOIN Usuarios U ON U.IdUsuario = I.IdUsuario
																LEFT JOIN Roles R ON R.IdRol = I.IdRol
                                                                WHERE IdConfiguracionInventarios = @IdConfiguracionInventarios",
                                                        new Sql.Parametro("@IdConfiguracionInventarios", SqlDbType.Int, IdConfiguracionInventarios));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesInventarios.ObtenerConfiguracionInventarios");
                }
                return dt;
            }

            /// <summary>
            /// Resolves the configuration that applies to a user within a company. A configuration
            /// assigned to the user directly wins. Otherwise the method returns the configuration
            /// assigned to the user's role, which it reads from Usuarios. idUsuarioConsulta is only
            /// the user written to the error log.
            /// </summary>
            public static DataTable ObtenerConfiguracionInventariosPorIdUsuario(int idLicencia, int idUsuarioConsulta, int IdEmpresa, int IdUsuario)
            {
                DataTable dt = new DataTable();
                try
                {
                    // The IF EXISTS test ignores IdEmpresa, while both SELECTs filter on it. So a
                    // user with a direct configuration (Baja = 0) only in company 2, asked about
                    // company 1, takes the first branch and gets no rows; the role fallback never
                    // runs. When the user's Usuarios row has a null IdRol or does not exist, the
                    // subquery gives NULL and the second branch also returns nothing.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"IF EXISTS(SELECT IdUsuario FROM ConfiguracionesInventarios WHERE IdUsuario = @IdUsuario AND Baja = 0)
		                                                        SELECT TOP 1 
                                                                    I.*,
	                                                                E.IdEmpresa,
	                                                                E.Nombre NombreEmpresa,
																	ISNULL(U.Usuario, '') Usuario,
																	ISNULL(R.Rol, '') Rol
                                                                FROM ConfiguracionesInventarios I
                                                                JOIN Empresas E ON E.IdEmpresa = I.IdEmpresa
																LEFT JOIN Usuarios U ON U.IdUsuario = I.IdUsuario
																LEFT JOIN Roles R ON R.IdRol = I.IdRol
                                                                WHERE I.IdUsuario = @IdUsuario AND I.Baja = 0 AND I.IdEmpresa = @IdEmpresa
	                                                        ELSE
		                                                        SELECT TOP 1 
                                                                    I.*,
	                                                                E.IdEmpresa,
	                                                                E.Nombre NombreEmpresa,
																	ISNULL(U.Usuario, '') Usuario,
																	ISNULL(R.Rol, '') Rol
                                                                FROM ConfiguracionesInventarios I
                                                                JOIN Empresas E ON E.IdEmpresa = I.IdEmpresa
																LEFT JOIN Usuarios U ON U.IdUsuario = I.IdUsuario
																LEFT JOIN Roles R ON R.IdRol = I.IdRol 
                                                                WHERE I.IdRol = (SELECT IdRol FROM Usuarios WHERE IdUsuario = @IdUsuario) AND I.Baja = 0 AND I.IdEmpresa = @IdEmpresa",
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuarioConsulta, ex.Message, ex.ToString(), "ConfiguracionesInventarios.ObtenerConfiguracionInventariosPorIdUsuario");
                }
                return dt;
            }

            /// <summary>
            /// Takes any number of configuration ids as strings and joins them with commas into one
            /// NVarChar parameter. For example, ("4", "9") becomes "4,9", and the procedure
            /// receives the list as that text. Called with no arguments, the list is an empty
            /// string. An explicit null array makes string.Join throw, which is logged and yields
            /// the empty table.
            /// </summary>
            public static DataTable ObtenerAlmacenes(int idLicencia, int idUsuario, params string[] IdConfiguracionInventarios)
            {
                DataTable dt = new DataTable();
                try
                {
                    string Ids = string.Join(",", IdConfiguracionInventarios);
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerConfiguracionesInventariosAlmacenesPorConfiguracionInventario",
                                            new Sql.Parametro("@IdsConfiguracionInventarios", SqlDbType.NVarChar, Ids));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesInventarios.ObtenerConfiguracionInventarios");
                }
                return dt;
            }

            /// <summary>
            /// Assigns the next exit folio for a series and returns it. The batch takes the highest
            /// FolioSalida among configurations with Baja = 0 and that SerieSalida, and adds one;
            /// ISNULL makes an unused series start at 1. It then writes that number to every active
            /// configuration sharing the series and selects it. For example, folios 7 and 12 on one
            /// series give 13, and both rows now hold 13. The counter is therefore shared per
            /// series, not kept per configuration.
            /// </summary>
            public static int ObtenerNuevoFolioSalida(int idLicencia, int idUsuario, int IdConfiguracionInventario, string SerieSalida)
            {
                // Remains 0 if the call throws. The batch does not produce 0 while stored folios
                // are non-negative, so 0 marks a failure.
                int Folio = 0;
                try
                {
                    // The final SELECT returns the new folio as the command's scalar, and
                    // Convert.ToInt32 turns it into the int returned.
                    Folio = Convert.ToInt32(
                        Sql.ObtenerEscalar(idLicencia, @"DECLARE @FolioSalida INT
    	                                                                        SELECT @FolioSalida = ISNULL(MAX(FolioSalida), 0) + 1
	                                                                            FROM ConfiguracionesInventarios
	                                                                            WHERE Baja = 0
		                                                                            AND SerieSalida = @SerieSalida
	
	                                                                            UPDATE ConfiguracionesInventarios
	                                                                            SET FolioSalida = @FolioSalida
	                                                                            WHERE Baja = 0
		                                                                            AND SerieSalida = @SerieSalida
	
	                                                                            SELECT @FolioSalida", CommandType.Text,
                                                                        new Sql.Parametro("@IdConfiguracionInventario", SqlDbType.Int, IdConfiguracionInventario),
                                                                        new Sql.Parametro("@SerieSalida", SqlDbType.NVarChar, SerieSalida)));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesInventarios.ObtenerNuevoFolioSalida");
                }
                return Folio;
            }

            /// <summary>
            /// Mirrors the exit-folio method on FolioEntrada and SerieEntrada. Entry and exit
            /// numbering are therefore independent even when both use the same series text. For
            /// example, exit folio 13 and entry folio 4 on series "A" advance separately.
            /// </summary>
            public static int ObtenerNuevoFolioEntrada(int idLicencia, int idUsuario, int IdConfiguracionInventario, string SerieEntrada)
            {
                int Folio = 0;
                try
                {
                    Folio = Convert.ToInt32(
                        Sql.ObtenerEscalar(idLicencia, @"DECLARE @FolioEntrada INT
    	                                                                        SELECT @FolioEntrada = ISNULL(MAX(FolioEntrada), 0) + 1
	                                                                            FROM ConfiguracionesInventarios
	                                                                            WHERE Baja = 0
		                                                                            AND SerieEntrada = @SerieEntrada
	
	                                                                            UPDATE ConfiguracionesInventarios
	                                                                            SET FolioEntrada = @FolioEntrada
	                                                                            WHERE Baja = 0
		                                                                            AND SerieEntrada = @SerieEntrada
	
	                                                                            SELECT @FolioEntrada", CommandType.Text,
                                                                        new Sql.Parametro("@IdConfiguracionInventario", SqlDbType.Int, IdConfiguracionInventario),
                                                                        new Sql.Parametro("@SerieEntrada", SqlDbType.NVarChar, SerieEntrada)));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesInventarios.ObtenerNuevoFolioSalida");
                }
                return Folio;
            }
        }
    }
}
