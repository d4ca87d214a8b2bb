/*
 * Static data access for tax associations and tax packages, with each method making one call into
 * the Sql helper. Most calls run a stored procedure, and the rest run a parameterized query,
 * always scoped by the license id. Each method catches any exception, records it with
 * Sql.RegistrarError under the license and user, and does not rethrow. Readers return an empty
 * DataTable on failure, and writers return false. An empty result or false therefore does not tell
 * a caller whether the operation failed or simply found nothing. The overloads that take Desglosar
 * and AplicarEn call the procedures whose names end in ConfImp, which receive those two extra
 * values.
 */
using IxdeRex.Entidades;
using System;
using System.Data;

namespace IxdeRex {
    public static class Impuestos {
        public class Asociaciones {
            /// <summary>
            /// Returns the associations of a single company, as produced by the procedure
            /// ObtenerAsociacionesImpuestosPorEmpresa. No permission check is made here.
            /// </summary>
            public static DataTable ObtenerTodos( int idLicencia, int IdUsuario, int IdEmpresa ) {
                // Starting from an empty table means that a caught exception leaves callers with
                // zero rows instead of null.
                DataTable ret = new DataTable();
                try {
                    ret = Sql.ObtenerDTDesdeSP(
                            idLicencia,
                            "ObtenerAsociacionesImpuestosPorEmpresa",
                            new Sql.Parametro( "@IdEmpresa", SqlDbType.Int, IdEmpresa ) );
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.ObtenerTodos.cs" );
                }
                return ret;
            }

            /// <summary>
            /// Unlike the other overload, this one can widen the result to every company when the
            /// user's role has the ConsultarInfoTodasEmpresasWeb permission.
            /// </summary>
            public static DataTable ObtenerTodos( int idLicencia, int IdUsuario, int IdRol, int IdEmpresa ) {
                DataTable ret = new DataTable();
                try {
                    bool poderConsultarInfoTodasEmpresas = Permisos.ValidaPermisoWeb( idLicencia, IdUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null );
                    if ( poderConsultarInfoTodasEmpresas ) {
                        // Zero is the value that the query below treats as "no company filter", so
                        // setting it overrides whatever company the caller passed in.
                        IdEmpresa = 0;
                    }

                    // When @IdEmpresa is 0, the CASE returns each row's own company, so every row
                    // matches. When it is, for example, 5, only rows for company 5 match. The
                    // INNER JOIN also drops any association whose company has no row in Empresas,
                    // including rows with a NULL IdEmpresa.
                    ret = Sql.ObtenerDTDesdeQuery(
                            idLicencia,
                            @"SELECT A.*, e.Nombre NombreEmpresa 
                                                                FROM AsociacionesImpuestos  A
                                                                INNER JOIN Empresas E ON E.IdEmpresa = A.IdEmpresa
                                                                WHERE ISNULL(A.IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(A.IdEmpresa, 0) ELSE @IdEmpresa END",
                            new Sql.Parametro( "@IdEmpresa", SqlDbType.Int, IdEmpresa ) );
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.ObtenerTodos.cs" );
                }
                return ret;
            }

            /// <summary>
            /// Looks up associations by their IdAsociacionImpuesto with a direct SELECT, returning
            /// all columns of the table.
            /// </summary>
            public static DataTable Obtener( int idLicencia, int IdUsuario, int IdAsociacionImpuesto ) {
                DataTable ret = new DataTable();
                try {
                    ret = Sql.ObtenerDTDesdeQuery(
                            idLicencia,
                            "SELECT * FROM AsociacionesImpuestos WHERE IdAsociacionImpuesto = @IdAsociacionImpuesto",
                            new Sql.Parametro( "@IdAsociacionImpuesto", SqlDbType.Int, IdAsociacionImpuesto ) );
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.ObtenerTodos.cs" );
                }
                return ret;
            }

            /// <summary>
            /// Finds a company's associations by the external name, using the procedure
            /// ObtenerAsociacionesImpuestosPorNombreExterno.
            /// </summary>
            public static DataTable Obtener( int idLicencia, int IdUsuario, int IdEmpresa, string NombreExterno ) {
                DataTable ret = new DataTable();
                try {
                    ret = Sql.ObtenerDTDesdeSP(
                            idLicencia,
                            "ObtenerAsociacionesImpuestosPorNombreExterno",
                            new Sql.Parametro( "@IdEmpresa", SqlDbType.Int, IdEmpresa ),
                            new Sql.Parametro( "@NombreExterno", SqlDbType.NVarChar, NombreExterno ) );
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.Obtener.cs" );
                }
                return ret;
            }

            /// <summary>
            /// Creates an association and returns whatever rows the procedure selects back. The
            /// user id is passed to the procedure along with the association data.
            /// </summary>
            public static DataTable Agregar( int idLicencia, int IdUsuario, int IdEmpresa, string NombreExterno, string NombreInterno, string Tipo, string Identificador ) {
                DataTable ret = new DataTable();
                try {
                    ret = Sql.ObtenerDTDesdeSP(
                            idLicencia,
                            "AgregarAsociacionImpuesto",
                            new Sql.Parametro( "@IdEmpresa", SqlDbType.Int, IdEmpresa ),
                            new Sql.Parametro( "@NombreExterno", SqlDbType.NVarChar, NombreExterno ),
                            new Sql.Parametro( "@NombreInterno", SqlDbType.NVarChar, NombreInterno ),
                            new Sql.Parametro( "@Tipo", SqlDbType.NVarChar, Tipo ),
                            new Sql.Parametro( "@Identificador", SqlDbType.NVarChar, Identificador ),
                            new Sql.Parametro( "@IdUsuario", SqlDbType.Int, IdUsuario ) );
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.Agregar.cs" );
                }
                return ret;
            }

            /// <summary>
            /// Same as the shorter Agregar, but it calls AgregarAsociacionImpuestoConfImp and also
            /// sends Desglosar and AplicarEn.
            /// </summary>
            public static DataTable Agregar( int idLicencia, int IdUsuario, int IdEmpresa, string NombreExterno, string NombreInterno, string Tipo, string Identificador,string Desglosar, string AplicarEn ) {
                DataTable ret = new DataTable();
                try {
                    ret = Sql.ObtenerDTDesdeSP(
                            idLicencia,
                            "AgregarAsociacionImpuestoConfImp",
                            new Sql.Parametro( "@IdEmpresa", SqlDbType.Int, IdEmpresa ),
                            new Sql.Parametro( "@NombreExterno", SqlDbType.NVarChar, NombreExterno ),
                            new Sql.Parametro( "@NombreInterno", SqlDbType.NVarChar, NombreInterno ),
                            new Sql.Parametro( "@Tipo", SqlDbType.NVarChar, Tipo ),
                            new Sql.Parametro( "@Identificador", SqlDbType.NVarChar, Identificador ),
                            new Sql.Parametro( "@IdUsuario", SqlDbType.Int, IdUsuario ),
                            new Sql.Parametro( "@Desglosar", SqlDbType.NVarChar, Desglosar ),
                            new Sql.Parametro( "@AplicarEn", SqlDbType.NVarChar, AplicarEn ) );
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.Agregar.cs" );
                }
                return ret;
            }

            /// <summary>
            /// The result only says whether the procedure ran without throwing. It is true even
            /// when no row had the given id.
            /// </summary>
            public static bool Eliminar( int idLicencia, int IdUsuario, int IdAsociaicionImpuesto ) {
                try {
                    Sql.EjecutarSP(
                            idLicencia,
                            "EliminarAsociacionImpuesto",
                            new Sql.Parametro( "@IdAsociaicionImpuesto", SqlDbType.Int, IdAsociaicionImpuesto ) );
                    // Reached only if EjecutarSP did not throw.
                    return true;
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.Eliminar.cs" );
                    return false;
                }
            }

            /// <summary>
            /// Success comes from the scalar the procedure returns: any value above 0 gives true,
            /// and 0 or a negative value gives false. If the scalar is DBNull, Convert.ToInt32
            /// throws, and the catch block returns false.
            /// </summary>
            public static bool Modificar( int idLicencia, int IdUsuario, int IdAsociacionImpuesto, string NombreInterno, string Tipo ) {
                try {
                    return Convert.ToInt32( Sql.ObtenerEscalar(
                            idLicencia,
                            "ModificarAsociacionImpuesto",
                            CommandType.StoredProcedure,
                            new Sql.Parametro( "@NombreInterno", SqlDbType.NVarChar, NombreInterno ),
                            new Sql.Parametro( "@Tipo", SqlDbType.NVarChar, Tipo ),
                            new Sql.Parametro( "@IdUsuario", SqlDbType.Int, IdUsuario ),
                            new Sql.Parametro( "@IdAsociacionImpuesto", SqlDbType.Int, IdAsociacionImpuesto ) ) ) > 0;
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.Modificar.cs" );
                    return false;
                }
            }

            /// <summary>
            /// Same as the shorter Modificar, but it calls ModificarAsociacionImpuestoConfImp and
            /// also sends Desglosar and AplicarEn. The result is read from the returned scalar in
            /// the same way.
            /// </summary>
            public static bool Modificar( int idLicencia, int IdUsuario, int IdAsociacionImpuesto, string NombreInterno, string Tipo, string Desglosar, string AplicarEn ) {
                try {
                    return Convert.ToInt32( Sql.ObtenerEscalar(
                            idLicencia,
                            "ModificarAsociacionImpuestoConfImp",
                            CommandType.StoredProcedure,
                            new Sql.Parametro( "@NombreInterno", SqlDbType.NVarChar, NombreInterno ),
                            new Sql.Parametro( "@Tipo", SqlDbType.NVarChar, Tipo ),
                            new Sql.Parametro( "@IdUsuario", SqlDbType.Int, IdUsuario ),
                            new Sql.Parametro( "@IdAsociacionImpuesto", SqlDbType.Int, IdAsociacionImpuesto ) ,
                            new Sql.Parametro( "@Desglosar", SqlDbType.NVarChar, Desglosar ),
                            new Sql.Parametro( "@AplicarEn", SqlDbType.NVarChar, AplicarEn ) ) ) > 0;
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.Modificar.cs" );
                    return false;
                }
            }

            /// <summary>
            /// Changes only the external name of an existing association. True means the
            /// procedure's scalar result was greater than 0.
            /// </summary>
            public static bool ModificarNombreExterno( int idLicencia, int IdUsuario, int IdAsociacionImpuesto, string NombreExterno ) {
                try {
                    return Convert.ToInt32( Sql.ObtenerEscalar(
                            idLicencia,
                            "ModificarNombreExternoAsociacionImpuestos",
                            CommandType.StoredProcedure,
                            new Sql.Parametro( "@NombreExterno", SqlDbType.NVarChar, NombreExterno ),
                            new Sql.Parametro( "@IdUsuario", SqlDbType.Int, IdUsuario ),
                            new Sql.Parametro( "@IdAsociacionImpuesto", SqlDbType.Int, IdAsociacionImpuesto ) ) ) > 0;
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)IdUsuario, ex.Message, ex.ToString(), "Impuestos.Asociaciones.Modificar.cs" );
                    return false;
                }
            }


            /// <summary>
            /// Returns the packages linked in vwPaquetes to the given company. Passing 0 makes the
            /// CASE match each row's own company, so packages of every company come back. Both the
            /// package itself and its vwPaquetes entry must have Baja = 0.
            /// </summary>
            public static DataTable ObtenerPaquetesImpuestosPorEmpresaDesconectado( int idLicencia, int idUsuario, int idEmpresa ) {
                DataTable ret = new DataTable();
                try {
                    ret = Sql.ObtenerDTDesdeQuery(
                            idLicencia,
                            @"SELECT * FROM [PaquetesImpuestos] WHERE IdPaquete in (SELECT IdPaquete FROM vwPaquetes WHERE  IdEmpresa = (CASE WHEN @IdEmpresa IS NULL THEN IdEmpresa WHEN @IdEmpresa = 0 THEN IdEmpresa ELSE @IdEmpresa END) and Baja = 0) and Baja = 0",
                            new Sql.Parametro( "@IdEmpresa", SqlDbType.Int, idEmpresa ) );
                } catch ( Exception ex ) {
                    Sql.RegistrarError( idLicencia, (int?)idUsuario, ex.Message, ex.ToString(), "Paquetes.cs" );
                }
                return ret;
            }

            /// <summary>
            /// Returns every package with Baja = 0, with no company filter.
            /// </summary>
            public static DataTable ObtenerPaquetesImpuestosDesconectado( int idLicencia, int idUsuario ) {
                DataTable ret = new DataTable();
                try {
                    ret = Sql.ObtenerDTDesdeQuery(
                            idLicencia,
                            @"SELECT * FROM [PaquetesImpuestos] WHERE Baja = 0" );
                } catch ( Exception ex ) {
                    // Logged under the same source tag as the company-filtered package query, so
                    // the log alone does not tell which of the two failed.
                    Sql.RegistrarError( idLicencia, (int?)idUsuario, ex.Message, ex.ToString(), "Paquetes.cs" );
                }
                return ret;
            }

        }
    }
}
