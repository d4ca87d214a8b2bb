/*
 * Reads and writes selective-inventory templates. A template belongs to a company and, optionally,
 * a warehouse, and its product lines are handled by DetallesPlantillaSelectivo. Add, modify and
 * delete call procedures, while a name check and two readers run inline SQL. Every method logs its
 * exceptions and returns an empty table or false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static partial class Inventarios
    {
        /// <summary>
        /// Groups the template header operations. It is nested in Inventarios and holds no state.
        /// </summary>
        public static class PlantillasSelectivos
        {
            /// <summary>
            /// IdAlmacen is nullable, so a template can be created with no warehouse. The name
            /// check and the listing here, and the line reader in DetallesPlantillaSelectivo, all
            /// treat such a template as matching any warehouse.
            /// </summary>
            public static DataTable AgregarPlantillaSelectivo(int idLicencia, int IdUsuario, int IdEmpresa,
                                                                      int? IdAlmacen, string Nombre, string Descripcion)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPlantillaInventarioSelectivo",
                                                new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                                                new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(),
                    "PlantillasSelectivos.AgregarPlantillaSelectivo");
                }
                return dt;
            }

            /// <summary>
            /// Sends the key, the user, the warehouse, the name and the description. IdEmpresa is
            /// not a parameter of this call, and a null IdAlmacen is passed as given.
            /// </summary>
            public static bool ModificarPlantillaSelectivo(int idLicencia, int IdUsuario, int IdPlantillaInventarioSelectivo,
                                                          int? IdAlmacen, string Nombre, string Descripcion)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "ModificarPlantillaInventarioSelectivo",
                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                                    new Sql.Parametro("@IdPlantillaInventarioSelectivo", SqlDbType.Int, IdPlantillaInventarioSelectivo),
                                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "PlantillasSelectivos.ModificarPlantillaSelectivo");
                    return false;
                }
            }

            /// <summary>
            /// Deletes a template by key through EliminarPlantillaInventarioSelectivo. Its lines
            /// can be cleared separately with LimpiarDetallesPlantillaSelectivo.
            /// </summary>
            public static bool EliminarPlantillaSelectivo(int idLicencia, int IdUsuario, int IdPlantillaInventarioSelectivo)
            {
                try
                {
                    Sql.EjecutarSP(idLicencia, "EliminarPlantillaInventarioSelectivo",
                                    new Sql.Parametro("@IdPlantillaInventarioSelectivo", SqlDbType.Int, IdPlantillaInventarioSelectivo));
                    return true;
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "PlantillasSelectivos.EliminarPlantillaSelectivo");
                    return false;
                }
            }

            /// <summary>
            /// Applies the same rule as the inventory name checks: the exact name within the
            /// company, with no warehouse or the given one. For example, a template "X" with no
            /// warehouse blocks "X" for every warehouse.
            /// </summary>
            public static bool ExistePlantillaSelectivo(int idLicencia, int IdUsuario, int IdEmpresa, int IdAlmacen, string Nombre)
            {
                try
                {
                    return Convert.ToBoolean(
                        Sql.ObtenerEscalar(idLicencia, @"IF EXISTS(SELECT * FROM PlantillasInventarioSelectivo
                                                                                        WHERE IdEmpresa = @IdEmpresa AND Nombre = @Nombre 
                                                                                                AND (IdAlmacen IS NULL OR IdAlmacen = @IdAlmacen)) 
                                                                                SELECT 1 
                                                                            ELSE 
                                                                                SELECT 0", CommandType.Text, new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                           new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre)));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "PlantillasSelectivos.ExistePlantillaSelectivo");
                    return false;
                }
            }


            /// <summary>
            /// Returns the templates of a company usable in a warehouse: all of them for IdAlmacen
            /// 0, otherwise those with that warehouse or none. The user name shown comes from
            /// IdUsuarioCambio, and it is an empty string when there is no match.
            /// </summary>
            public static DataTable ObtenerPlantillasSelectivos(int idLicencia, int IdUsuario, int IdEmpresa, int IdAlmacen)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT P.* , ISNULL(U.Usuario, '') UsuarioCambio
                                                                FROM PlantillasInventarioSelectivo P
                                                                LEFT JOIN Usuarios U ON U.IdUsuario = P.IdUsuarioCambio
                                                                WHERE IdEmpresa = @IdEmpresa AND (@IdAlmacen = 0 OR IdAlmacen IS NULL OR IdAlmacen = @IdAlmacen)",
                                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                        new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "PlantillasSelectivos.ObtenerPlantillasSelectivos");
                }
                return dt;
            }

            /// <summary>
            /// Returns one template row by key with no joins, or an empty table when the key is
            /// unknown or the query fails.
            /// </summary>
            public static DataTable ObtenerPlantillaSelectivo(int idLicencia, int idUsuario, int IdPlantillaInventarioSelectivo)
            {
                DataTable dt = new DataTable();
                try
                {
                    dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TOP 1 * FROM PlantillasInventarioSelectivo WHERE IdPlantillaInventarioSelectivo = @IdPlantillaInventarioSelectivo",
                                                        new Sql.Parametro("@IdPlantillaInventarioSelectivo", SqlDbType.Int, IdPlantillaInventarioSelectivo));
                }
                catch (Exception ex)
                {
                    Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "PlantillasSelectivos.ObtenerPlantillaSelectivo");
                }
                return dt;
            }
        }
    }
}
