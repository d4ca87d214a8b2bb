/*
 * Reads and writes selective-inventory headers. Each header carries a company, warehouse, name,
 * description and the missing, surplus and difference totals supplied by the caller. Add and
 * modify go through procedures, delete goes through EliminarInventarioSelectivo, and a name check,
 * two listings and a read by key run inline SQL. The permission-aware listing widens to every
 * company for holders of ConsultarInfoTodasEmpresasWeb, and it can limit warehouses to those
 * linked to the user in Vendedores. Exceptions are logged and mapped to an empty table or false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Inventarios
    {
        /// <summary>
        /// Groups the selective-inventory header operations. It is nested in Inventarios and holds
        /// no state.
        /// </summary>
        public static class InventariosSelectivos
        {
            /// <summary>
            /// Returns the table the procedure selects, or an empty table after a logged exception.
            /// The totals are sent exactly as passed, and none is recomputed from the lines here.
            /// </summary>
            public static DataTable AgregarInventarioSelectivo(int idLicencia, int IdUsuario, int IdEmpresa,
                                                                      int IdAlmacen, string Nombre, string Descripcion, string Observaciones,
                                                                      decimal CantidadFaltante, decimal ImporteFaltante, decimal CantidadSobrante,
                                                                      decimal ImporteSobrante, decimal CantidadDiferencia, decimal ImporteDiferencia)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarInventarioSelectivo",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                                                new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                                                new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                                                new Sql.Parametro("@CantidadFaltante", SqlDbType.Decimal, CantidadFaltante),
                                                new Sql.Parametro("@ImporteFaltante", SqlDbType.Decimal, ImporteFaltante),
                                                new Sql.Parametro("@CantidadSobrante", SqlDbType.Decimal, CantidadSobrante),
                                                new Sql.Parametro("@ImporteSobrante", SqlDbType.Decimal, ImporteSobrante),
                                                new Sql.Parametro("@CantidadDiferencia", SqlDbType.Decimal, CantidadDiferencia),
                                                new Sql.Parametro("@ImporteDiferencia", SqlDbType.Decimal, ImporteDiferencia));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(),
                    "InventariosSelectivos.AgregarInventariosSelectivo");
                }
                return dt;
            }

            /// <summary>
            /// Sends every field again, keyed by IdInventarioSelectivo. True means the procedure
            /// call returned, and false means it threw and was logged.
            /// </summary>
            public static bool ModificarInventarioSelectivo(int idLicencia, int IdUsuario, int IdEmpresa, int IdInventarioSelectivo,
                                                                      int IdAlmacen, string Nombre, string Descripcion, string Observaciones,
                                                                      decimal CantidadFaltante, decimal ImporteFaltante, decimal CantidadSobrante,
                                                                      decimal ImporteSobrante, decimal CantidadDiferencia, decimal ImporteDiferencia)
            {
                DataTable dt = new DataTable();
                try
                {
                    Sql.EjecutarSP(idLicencia, "ModificarInventarioSelectivo",
                                                new Sql.Parametro("@IdInventarioSelectivo", SqlDbType.Int, IdInventarioSelectivo),
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                                                new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                                                new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                                                new Sql.Parametro("@CantidadFaltante", SqlDbType.Decimal, CantidadFaltante),
                                                new Sql.Parametro("@ImporteFaltante", SqlDbType.Decimal, ImporteFaltante),
                                                new Sql.Parametro("@CantidadSobrante", SqlDbType.Decimal, CantidadSobrante),
                                                new Sql.Parametro("@ImporteSobrante", SqlDbType.Decimal, ImporteSobrante),
                                                new Sql.Parametro("@CantidadDiferencia", SqlDbType.Decimal, CantidadDiferencia),
                                                new Sql.Parametro("@ImporteDiferencia", SqlDbType.Decimal, ImporteDiferencia));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosSelectivos.ModificarInventarioSelectivo");
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Deletes through EliminarInventarioSelectivo using only the key. IdUsuario appears
            /// only in the error log.
            /// </summary>
            public static bool EliminarInventarioSelectivo(int idLicencia, int IdUsuario, int IdEmpresa, int IdInventarioSelectivo)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarInventarioSelectivo",
                                    new Sql.Parametro("@IdInventarioSelectivo", SqlDbType.Int, IdInventarioSelectivo));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosSelectivos.EliminarInventarioSelectivo");
                    return false;
                }
            }

            /// <summary>
            /// Returns true when some selective inventory of the company already has this exact
            /// name and either no warehouse or the given one. There is no Baja filter. For example,
            /// name "X" stored for warehouse 3 blocks "X" for warehouse 3, and "X" stored with no
            /// warehouse blocks it for every warehouse. A failed query returns false, the same as
            /// "not found".
            /// </summary>
            public static bool ExisteInventarioSelectivo(int idLicencia, int IdUsuario, int IdEmpresa, int IdAlmacen, string Nombre)
            {
                try
                {
                    return Convert.ToBoolean(
                        Sql.ObtenerEscalar(idLicencia, @"
                            IF EXISTS(SELECT * FROM InventariosSelectivos
                                        WHERE IdEmpresa = @IdEmpresa AND Nombre = @Nombre 
                                                AND (IdAlmacen IS NULL OR IdAlmacen = @IdAlmacen)) 
                                SELECT 1 
                            ELSE 
                                SELECT 0
                        ", CommandType.Text, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                           new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre)));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosSelectivos.ExisteInventarioSelectivo");
                    return false;
                }
            }


            /// <summary>
            /// Returns the headers of one company within an inclusive FechaHoraAlta range, with the
            /// creating user's name or an empty string. IdAlmacen 0 means any warehouse, including
            /// none, while a positive id matches exactly.
            /// </summary>
            public static DataTable ObtenerInventariosSelectivos(int idLicencia, int IdUsuario, int IdEmpresa, int IdAlmacen,
                                                                  DateTime FechaInicial, DateTime FechaFinal)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT I.*, ISNULL(U.Usuario, '') UsuarioAlta
                            FROM InventariosSelectivos I
                            LEFT JOIN Usuarios U ON U.IdUsuario = I.IdUsuarioAlta
                            WHERE IdEmpresa = @IdEmpresa AND ISNULL(IdAlmacen, 0) = CASE WHEN @IdAlmacen = 0 THEN ISNULL(IdAlmacen, 0) ELSE @IdAlmacen END
                                AND I.FechaHoraAlta BETWEEN @FechaInicial AND @FechaFinal
                        ", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                           new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                           new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosSelectivos.ObtenerInventariosSelectivos");
                }
                return dt;
            }

            /// <summary>
            /// Returns headers for a screen that applies the company permission and an optional
            /// restriction to the user's own warehouses. It adds the company name, the warehouse
            /// name and the number of lines in each inventory.
            /// </summary>
            public static DataTable ObtenerInventariosSelectivos(int idLicencia, int IdUsuario, int IdRol, int IdEmpresa, int IdAlmacen,
                                                      DateTime FechaInicial, DateTime FechaFinal, bool SoloAlmacenesVendedor)
            {
                DataTable dt = new DataTable();
                // Runs before the try, so an exception from the permission check reaches the
                // caller unlogged, unlike in the configuration listing.
                bool consultarTodas = Permisos.ValidaPermisoWeb(idLicencia, IdUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");

                // Zero widens the company filter below to every company.
                if (consultarTodas)
                    IdEmpresa = 0;

                try
                {
                    // The first WHERE group picks the warehouse rule. With soloVendedor and
                    // IdAlmacen 0, it keeps only warehouses listed for this user in Vendedores; a
                    // positive IdAlmacen keeps that one warehouse; without soloVendedor and with
                    // 0, it keeps all. For example, soloVendedor true, IdAlmacen 0, and a user
                    // linked to warehouses 2 and 5 gives only inventories of 2 and 5. A negative
                    // IdAlmacen matches none of the three. ArticulosEnSelectivo is null for
                    // inventories with no lines.
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT 
                                I.*, E.Nombre NombreEmpresa, 
                                A.Almacen,
                                ISNULL(U.Usuario, '') UsuarioAlta,
								ArticulosEnSelectivo
                            FROM InventariosSelectivos I
                            JOIN Empresas E ON E.IdEmpresa = I.IdEmpresa
                            JOIN Almacenes A ON A.IdAlmacen = I.IdAlmacen
                            LEFT JOIN Usuarios U ON U.IdUsuario = I.IdUsuarioAlta
							LEFT JOIN (
								SELECT 
									IdInventarioSelectivo, COUNT(IdDetalleInventarioSelectivo) ArticulosEnSelectivo
								FROM DetallesInventarioSelectivo D
								GROUP BY IdInventarioSelectivo
							) DI ON DI.IdInventarioSelectivo = I.IdInventarioSelectivo
                            WHERE ((@soloVendedor = 1 and @IdAlmacen = 0 and I.IdAlmacen IN (SELECT IdAlmacen FROM Vendedores WHERE IdUsuario = @IdUsuario)) 
			                        OR (@IdAlmacen > 0 AND I.IdAlmacen = @IdAlmacen) 
			                        OR (@soloVendedor = 0 and @IdAlmacen = 0 AND I.IdAlmacen = I.IdAlmacen)) 
                                AND ISNULL(I.IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(I.IdEmpresa,0) ELSE @IdEmpresa END 
                                AND ISNULL(I.IdAlmacen, 0) = CASE WHEN @IdAlmacen = 0 THEN ISNULL(I.IdAlmacen, 0) ELSE @IdAlmacen END
                                AND I.FechaHoraAlta BETWEEN @FechaInicial AND @FechaFinal
                        ", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                             new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                             new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                             new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                             new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                             new Sql.Parametro("@soloVendedor", SqlDbType.Bit, SoloAlmacenesVendedor));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosSelectivos.ObtenerInventariosSelectivos");
                }
                return dt;
            }

            /// <summary>
            /// Returns one header by key with the creating user's name or an empty string, or an
            /// empty table when the key is unknown or the query fails.
            /// </summary>
            public static DataTable ObtenerInventarioSelectivo(int idLicencia, int IdUsuario, int IdInventarioSelectivo)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"
                            SELECT TOP 1 I.*, ISNULL(U.Usuario, '')
                            FROM InventariosSelectivos I
                            LEFT JOIN Usuarios U ON U.IdUsuario = I.IdUsuarioAlta
                            WHERE IdInventarioSelectivo = @IdInventarioSelectivo
                        ", new Sql.Parametro("@IdInventarioSelectivo", SqlDbType.Int, IdInventarioSelectivo));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "InventariosSelectivos.ObtenerInventarioSelectivo");
                }
                return dt;
            }
        }
    }
}
