/*
 * Static data-access wrappers for seller records: writes go through stored procedures, and reads
 * are parameterized queries over the seller, seller-warehouse, cash box and warehouse views. Every
 * method passes idLicencia as the first argument of its Sql call. idUsuario is the acting user,
 * used for error logging, and is kept apart from the seller's own user id. Each method catches any
 * exception, logs it through Sql.RegistrarError, and returns a fallback: 0, false or an empty
 * DataTable. Callers therefore cannot tell a failure from an empty result. Several queries treat
 * @IdEmpresa = 0 as "all companies", and some methods force that value when the acting role holds
 * the ConsultarInfoTodasEmpresasWeb permission.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class Vendedores
    {
        /// <summary>
        /// Creates a seller from a user, zone, warehouse and agent id, and returns the new id taken
        /// from the procedure's scalar result.
        /// </summary>
        public static int AgregarVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor, int idZona, bool asociarProductos, int idAlmacen, int idAgenteCONTPAQi, string alias)
        {
            int idVendedorTMP = 0;
            try
            {
                // The scalar result is converted to int. Any exception, including a failed
                // conversion, leaves idVendedorTMP at 0, so 0 is the failure value callers see.
                idVendedorTMP = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarVendedor", CommandType.StoredProcedure,
                                                new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.NVarChar, idUsuarioVendedor),
                                                new Sql.Parametro("@AsociarProductos", SqlDbType.Bit, asociarProductos),
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                                                new Sql.Parametro("@IdAgenteCONTPAQi", SqlDbType.Int, idAgenteCONTPAQi),
                                                new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, idUsuario),
                                                new Sql.Parametro("@Alias", SqlDbType.NVarChar, alias)));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return idVendedorTMP;
        }

        /// <summary>
        /// Updates an existing seller through the ModificarVendedor procedure and returns whether
        /// the call completed.
        /// </summary>
        public static bool ModificarVendedor(int idLicencia, int idUsuario, int idVendedor, int idUsuarioVendedor, int idZona, bool asociarProductos, int idAlmacen, int idAgenteCONTPAQi, string alias)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarVendedor",
                                                new Sql.Parametro("@IdVendedor", SqlDbType.NVarChar, idVendedor),
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.NVarChar, idUsuarioVendedor),
                                                new Sql.Parametro("@AsociarProductos", SqlDbType.Bit, asociarProductos),
                                                new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                                                new Sql.Parametro("@IdAgenteCONTPAQi", SqlDbType.Int, idAgenteCONTPAQi),
                                                new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, idUsuario),
                                                new Sql.Parametro("@Alias", SqlDbType.NVarChar, alias));
                // True means only that the procedure ran without throwing; the number of affected
                // rows is not checked.
                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
                return false;
            }
        }

        public static bool BajaVendedor(int idLicencia, int idUsuario, int idVendedor)
        {
            try
            {
                // Only the seller id and acting user are sent. The reads in this class that filter
                // on Baja = 0 are the ones that hide a seller once this has run.
                Sql.EjecutarSP(idLicencia, "BajaVendedor",
                                                new Sql.Parametro("@IdVendedor", SqlDbType.NVarChar, idVendedor),
                                                new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, idUsuario));
                return true;
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
                return false;
            }
        }

        public static DataTable ObtenerVendedor(int idLicencia, int idUsuario, int idVendedor)
        {
            DataTable tabla = new DataTable();
            try
            {
                // There is no Baja filter, so a seller is returned even after BajaVendedor has run
                // for it.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwVendedores WHERE IdVendedor= @IdVendedor",
                                                new Sql.Parametro("@IdVendedor", SqlDbType.NVarChar, idVendedor));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedores(int idLicencia, int idUsuario)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Active sellers across all companies. Any role whose name starts with '@' is
                // shown as '@Permisos x Usuario'; for example, a role '@xyz' appears under that
                // label. DISTINCT collapses identical rows from the view.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdVendedor, Usuario, IdEmpresa, NombreEmpresa, NombreUsuario, Zona, CASE WHEN Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE Rol END AS Rol, IdUsuario, IdZona, AsociarProductos, IdAlmacen, Almacen FROM vwVendedores WHERE Baja = 0");
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedores(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable tabla = new DataTable();
            try
            {
                // When @IdEmpresa is 0, the CASE compares ISNULL(IdEmpresa,0) with itself, so
                // every active row matches, including rows with no company. Any other value
                // matches that company exactly, so a null company never matches it. This overload
                // returns Rol without the '@' relabeling.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT IdVendedor, Usuario, IdEmpresa, NombreEmpresa, NombreUsuario, Zona, Rol, IdUsuario, IdZona, AsociarProductos, IdAlmacen, Almacen 
                                                            FROM vwVendedores 
                                                            WHERE Baja = 0 
                                                            AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedoresDesconectadoPorUsuario(int idLicencia, int idUsuario, int IdUsuarioVendedor)
        {
            DataTable tabla = new DataTable();
            try
            {
                // The join keeps only sellers with at least one cash box of type 'Desconectado'
                // whose status is 'ABIERTA'. DISTINCT returns a seller once even if it has several
                // such boxes.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT 
	                                                            V.IdVendedor, Usuario, V.IdEmpresa, V.NombreEmpresa, NombreUsuario, Zona, 
	                                                            CASE WHEN Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE Rol END AS Rol, 
	                                                            IdUsuario, IdZona, AsociarProductos, V.IdAlmacen, V.Almacen
                                                            FROM vwVendedores V
							                                                                JOIN vwCajas C ON C.IdVendedor = V.IdVendedor
                                                            WHERE Baja = 0 AND C.TipoSistema = 'Desconectado' AND EstatusCaja = 'ABIERTA' AND IdUsuario = @IdUsuario",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioVendedor));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedores(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Validar si cuenta con el permiso de "Consultar información de todas las empresas"
                bool ValidarPermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                // The permission overrides the IdEmpresa passed in. When it is granted the query
                // spans every company; otherwise it is limited to the caller's company. Unlike the
                // other overloads, this query also returns IdAgenteCONTPAQi and Alias.
                if (ValidarPermiso)
                    IdEmpresa = 0; // Es Administrador y puede ver todos los datos de las empresas

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT IdVendedor, Usuario, IdEmpresa, NombreEmpresa, NombreUsuario, Zona, CASE WHEN Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE Rol END AS Rol, 
                                                            IdUsuario, IdZona, AsociarProductos, IdAlmacen, Almacen, IdAgenteCONTPAQi, Alias
                                                          FROM vwVendedores
                                                          WHERE Baja = 0  AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedoresDuplicados(int idLicencia, int idUsuario, int IdRol, int IdEmpresa, bool ValidarRol)
        {
            DataTable tabla = new DataTable();
            try
            {
                // When ValidarRol is false, the permission lookup is skipped entirely and
                // IdEmpresa is used as given, 0 still meaning all companies.
                if (ValidarRol)
                {
                    // Validar si cuenta con el permiso de "Consultar información de todas las empresas"
                    bool ValidarPermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                    if (ValidarPermiso)
                        IdEmpresa = 0;
                }

                // Returns each company and user pair that has more than one active seller row. For
                // example, user 7 set up as a seller in two zones of company 3 yields one row (3,
                // 7).
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdEmpresa, IdUsuario
                                                            FROM vwVendedores 
                                                            WHERE Baja = 0  AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END
                                                            GROUP BY IdEmpresa, IdUsuario
                                                            HAVING COUNT(*) > 1",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerDistintosNombresVendedoresZonas(int idLicencia, int idUsuario)
        {
            DataTable tabla = new DataTable();
            try
            {
                // If NombreUsuario or Zona is NULL, SQL Server's default concatenation makes
                // NombreUsuarioZona NULL for that row.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdVendedor, NombreUsuario, IdZona, Zona, NombreUsuario + ' / ' + Zona as NombreUsuarioZona FROM vwVendedores WHERE Baja = 0");
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerDistintosNombresVendedoresZonas(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Same list as the overload above, narrowed by the usual company filter, where 0
                // means every company.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdVendedor, NombreUsuario, IdZona, Zona, NombreUsuario + ' / ' + Zona as NombreUsuarioZona FROM vwVendedores WHERE Baja = 0 AND ISNULL(IdEmpresa, 0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa, 0) ELSE @IdEmpresa END",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static bool ExisteVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor, int idZona)
        {
            try
            {
                // Asks the ExisteVendedor procedure whether the user already exists as a seller in
                // the given zone. A real "no" and a failure both return false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteVendedor", CommandType.StoredProcedure,
                                                            new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, idUsuarioVendedor),
                                                            new Sql.Parametro("@IdZona", SqlDbType.NVarChar, idZona)));
            }
            catch (Exception e)
            {
                // Failures here are logged under "Clientes.cs", so search that tag when tracing
                // them.
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Clientes.cs");
                return false;
            }
        }

        public static DataTable ObtenerDatosVendedorPorIdUsuarioIdAlmacen(int idLicencia, int idUsuario, int idAlmacen)
        {
            DataTable tabla = new DataTable();
            try
            {
                // The acting idUsuario is also the seller filter here, so rows are found only for
                // the caller's own user in the given warehouse.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwVendedoresAlmacenes WHERE IdUsuario = @IdUsuario and IdAlmacen = @IdAlmacen",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedorPorIdUsuarioIdZona(int idLicencia, int idUsuario, int idUsuarioVendedor, int idZona)
        {
            DataTable tabla = new DataTable();
            try
            {
                // There is no Baja filter, so sellers with Baja set are also returned.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT IdVendedor, Usuario, NombreUsuario, Zona, Rol, IdUsuario, IdZona, AsociarProductos, IdAlmacen, IdAgenteCONTPAQi FROM vwVendedores WHERE IdUsuario = @IdUsuario and IdZona = @IdZona",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor),
                                                new Sql.Parametro("@IdZona", SqlDbType.Int, idZona));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedorPorIdUsuario(int idLicencia, int idUsuario, int idUsuarioVendedor)
        {
            DataTable tabla = new DataTable();
            try
            {
                // TOP 1 without ORDER BY means that, when a user has several seller rows, which
                // one comes back is left to the server. There is no Baja filter.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT TOP 1 IdVendedor, Usuario, NombreUsuario, Zona, Rol, IdUsuario, IdZona, AsociarProductos, IdAlmacen, Almacen FROM vwVendedores WHERE IdUsuario = @IdUsuario",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedorPorIdUsuario(int idLicencia, int idUsuario, int idUsuarioVendedor, int IdEmpresa)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Here IdEmpresa must match exactly. Passing 0 does not widen the search as it
                // does in the other queries, and rows with a null company never match.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT TOP 1 
                                                            IdVendedor, Usuario, NombreUsuario, Zona, Rol, IdUsuario, IdZona, AsociarProductos, IdAlmacen, Almacen, IdEmpresa 
                                                            FROM vwVendedores 
                                                            WHERE IdUsuario = @IdUsuario AND IdEmpresa = @IdEmpresa",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerDiferentesDatosVendedoresPorIdAlmacen(int idLicencia, int idUsuario, int idAlmacen)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Lists the active sellers linked to one warehouse through the seller-warehouse
                // view.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdVendedor, IdUsuario, Usuario , NombreUsuario, Rol, IdAlmacen, Almacen, AsociarProductos FROM vwVendedoresAlmacenes WHERE IdAlmacen = @IdAlmacen AND Baja = 0",
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static bool ExisteUsuarioComoVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor)
        {
            try
            {
                // Checks whether the user is a seller in any company. Errors are logged under
                // "Clientes.cs" and reported as false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteUsuarioComoVendedor", CommandType.StoredProcedure,
                                                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor)));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Clientes.cs");
                return false;
            }
        }

        public static bool ExisteUsuarioComoVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor, int IdEmpresa)
        {
            try
            {
                // Company-scoped variant of the check above, run through a separate procedure. A
                // failure also yields false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteUsuarioComoVendedorEnEmpresa", CommandType.StoredProcedure,
                                                            new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor)));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Clientes.cs");
                return false;
            }
        }

        public static int ObtenerIdZonaPorIdUsuario(int idLicencia, int idUsuario, int idUsuarioVendedor)
        {
            int idZonaTMP = 0;
            try
            {
                // Returns the zone of one of the user's seller rows. Without ORDER BY or a Baja
                // filter, a user in several zones may get any of them. 0 is returned when the
                // conversion or the query fails.
                idZonaTMP = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, @"SELECT DISTINCT TOP 1 IdZona
                                                                            FROM vwVendedores WHERE IdUsuario = @IdUsuario", CommandType.Text,
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor)));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return idZonaTMP;
        }

        public static DataTable ObtenerDatosVendedoresPorIdAlmacenPorCaja(int idLicencia, int idUsuario, int IdAlmacen, string NombreCaja)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Excludes boxes whose status id equals that of status 'BAJA'. If the subquery
                // returned more than one id, SQL Server would raise an error, and the result would
                // be the empty fallback table.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdUsuarioVendedor, IdCaja, IdAlmacen, IdVendedor, Almacen, NombreCaja, UsuarioVendedor FROM vwCajas WHERE IdAlmacen = @IdAlmacen and NombreCaja = @NombreCaja and IdEstatusCaja <> (select IdEstatusCaja from EstatusCajas where EstatusCaja = 'BAJA')",
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                new Sql.Parametro("@NombreCaja", SqlDbType.NVarChar, NombreCaja));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerDatosVendedoresPorCaja(int idLicencia, int idUsuario, string NombreCaja)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Without the warehouse filter, boxes with the same name in every warehouse are
                // returned.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdUsuarioVendedor, IdCaja, IdAlmacen, IdVendedor, Almacen, NombreCaja, UsuarioVendedor FROM vwCajas WHERE NombreCaja = @NombreCaja and IdEstatusCaja <> (select IdEstatusCaja from EstatusCajas where EstatusCaja = 'BAJA')",
                                                new Sql.Parametro("@NombreCaja", SqlDbType.NVarChar, NombreCaja));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerAlmacenesVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor, int IdRol, int IdEmpresa, bool validarRol = true)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Validar si cuenta con el permiso de "Consultar información de todas las empresas"
                bool ValidarPermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");

                // The permission is always looked up, but it widens the search to all companies
                // only when validarRol is true.
                if (ValidarPermiso && validarRol)
                    IdEmpresa = 0; // Es Administrador y puede ver todos los datos de las empresas

                // The seller's warehouses come from the Vendedores table rows that are not marked
                // Baja. The company filter then applies to each warehouse's company, with 0
                // meaning any.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "select IdAlmacen, NombreAlmacen, NombreEmpresa from vwAlmacenes where IdAlmacen in (select IdAlmacen from Vendedores where IdUsuario = @IdUsuario and Baja = 0) and ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioVendedor),
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception e)
            {
                // Failures are logged under "Almacenes.cs".
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Almacenes.cs");
            }
            return tabla;
        }

        public static DataTable ObtenerVendedoresAppVRPorUsuario(int idLicencia, int idUsuario, int IdUsuarioVendedor)
        {
            DataTable tabla = new DataTable();
            try
            {
                // Same query as ObtenerVendedoresDesconectadoPorUsuario, but it requires an open
                // box of type 'AppVR'.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT 
	                                                            V.IdVendedor, Usuario, V.IdEmpresa, V.NombreEmpresa, NombreUsuario, Zona, 
	                                                            CASE WHEN Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE Rol END AS Rol, 
	                                                            IdUsuario, IdZona, AsociarProductos, V.IdAlmacen, V.Almacen
                                                            FROM vwVendedores V
							                                                                JOIN vwCajas C ON C.IdVendedor = V.IdVendedor
                                                            WHERE Baja = 0 AND C.TipoSistema = 'AppVR' AND EstatusCaja = 'ABIERTA' AND IdUsuario = @IdUsuario",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioVendedor));
            }
            catch (Exception e)
            {
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Vendedores.cs");
            }
            return tabla;
        }
    }
}
