using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Price list assignments use two nullable keys. IdEmpresa and IdAlmacen both null means all
    /// companies. IdEmpresa set with IdAlmacen null means every warehouse of that company.
    /// IdAlmacen set means one warehouse. Queries below rely on exactly this null pattern.
    /// </summary>
    public static class AlmacenesListaPrecio
    {
        /// <summary>
        /// Agrega un nuevo AlmacenLista de precio 
        /// </summary>
        /// <param name="IdLicencia">ID de la licencia del cliente</param>
        /// <param name="IdUsuario">ID del usuario del cliente</param>
        /// <param name="IdAlmacen">ID del almacen al que pertenece la lista de precio</param>
        /// <param name="IdEmpresa">ID de la empresa a al que pertenece la lista de precio</param>
        /// <param name="ListaPrecio">ID de la lista de precio seleccionada</param>
        /// <param name="NombreListaPrecio">Nombre de la lista de precio seleccionada</param>
        /// <param name="VisibleVerificador">Bit de la lista de precio checheked (@VisibleVerificador)</param>
        /// <returns>regresar id de listadeprecio </returns>
        public static int AgregarAlmacenListaPrecio(int IdLicencia, int IdUsuario, int? IdAlmacen, int? IdEmpresa, int ListaPrecio, string NombreListaPrecio, bool VisibleVerificador)
        {
            // Stays 0 if the procedure throws, so 0 is the failure value and callers must not
            // treat it as a real id.
            int id = 0;
            // Null IdEmpresa and IdAlmacen are passed on as they are to pick the scope described
            // on the class. VisibleVerificador is bool but declared as SqlDbType.Int, so it
            // arrives as 0 or 1.
            try
            {
                // Agregar la nueva lista de precio
                id = Convert.ToInt32(Sql.ObtenerEscalar(IdLicencia, "AgregarAlmacenListaPrecio", System.Data.CommandType.StoredProcedure, new[] {
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@ListaPrecio", System.Data.SqlDbType.Int, ListaPrecio),
                    new Sql.Parametro("@NombreListaPrecio", System.Data.SqlDbType.NVarChar, NombreListaPrecio),                    
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@VisibleVerificador", System.Data.SqlDbType.Int, VisibleVerificador) }));

            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");
            }
            //Si todo sale bien, regresar el id del almacen
            return id;

        }

        /// <summary>
        /// Modificar un nuevo AlmacenLista de precio 
        /// </summary>
        /// <param name="IdLicencia">ID de la licencia del cliente</param>
        /// <param name="IdUsuario">ID del usuario del cliente</param>
        /// <param name="IdAlmacen">ID del almacen al que pertenece la lista de precio</param>
        /// <param name="IdEmpresa">ID de la empresa a al que pertenece la lista de precio</param>
        /// <param name="ListaPrecio">ID de la lista de precio seleccionada</param>
        /// <param name="NombreListaPrecio">Nombre de la lista de precio seleccionada</param>
        /// <param name="VisibleVerificador">Bit de la lista de precio checheked (@VisibleVerificador)</param>
        /// <returns></returns>
        public static bool ModificarAlmacenListaPrecio(int IdLicencia, int IdUsuario, int? IdAlmacen, int? IdEmpresa, int ListaPrecio, string NombreListaPrecio, bool VisibleVerificador)
        {
            // Runs as a scalar call whose result is ignored; the return value only says whether an
            // exception happened.
            try
            {
                // Modificar la nueva lista de precio
                Sql.ObtenerEscalar(IdLicencia, "ModificarAlmacenListaPrecio", System.Data.CommandType.StoredProcedure, new[] {
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, IdAlmacen),
                    new Sql.Parametro("@ListaPrecio", System.Data.SqlDbType.Int, ListaPrecio),
                    new Sql.Parametro("@NombreListaPrecio", System.Data.SqlDbType.NVarChar, NombreListaPrecio),                    
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@VisibleVerificador", System.Data.SqlDbType.Int, VisibleVerificador)});
                //Si todo sale bien, regresar verdadero
                return true;

            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");
                // Si algo sale mal, regresar falso
                return false;
            }

        }

        /// <summary>
        /// Eliminar el almacen de lista de precio buscando por idalmacen
        /// </summary>
        /// <param name="IdLicencia">ID de la licencia del cliente</param>
        /// <param name="IdUsuario">ID del usuario del cliente</param>
        /// <param name="IdAlmacen">ID del almacen</param>
        /// <param name="IdEmpresa">ID de la empresa</param>
        /// <returns></returns>
        public static bool EliminarAlmacenListaPrecioPorAlmacen(int IdLicencia, int IdUsuario, int IdAlmacen, int IdEmpresa)
        {
            // Removes the assignment for one warehouse within one company; both ids are required
            // and non-null here.
            try
            {
                // Borrar el registro
                Sql.ObtenerEscalar(IdLicencia, "EliminarAlmacenListaPrecioPorAlmacen", System.Data.CommandType.StoredProcedure, new[] {
                    new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdAlmacen", System.Data.SqlDbType.Int, IdAlmacen) });

                // Regresar verdadero si no hay problemas
                return true;
            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");

                // Regresar falso si fracasa el proceso
                return false;
            }

        }
        /// <summary>
        /// Eliminar todas las lista precio por empresa
        /// </summary>
        /// <param name="IdLicencia">ID de la licencia del cliente</param>
        /// <param name="IdUsuario">Id del usuario del cliente</param>
        /// <param name="IdEmpresa">ID de la empresa </param>
        /// <returns></returns>
        public static bool EliminarAlmacenListaPrecioPorEmpresa(int IdLicencia, int IdUsuario, int? IdEmpresa)
        {
            // A null IdEmpresa means the "all companies" rows.
            try
            {
                // Borrar el registro
                if (IdEmpresa == null)
                {
                    // SQL "= NULL" never matches, so the null case needs its own IS NULL query
                    // instead of passing null to the procedure.
                    Sql.EjecutarQuery(IdLicencia, "DELETE FROM AlmacenesListaPrecio WHERE IdEmpresa IS NULL");
                }
                else
                {
                    // Which rows of this company the procedure removes, with or without IdAlmacen,
                    // is decided by the procedure itself.
                    Sql.EjecutarSP(IdLicencia, "EliminarAlmacenListaPrecioPorEmpresa", new[] {
                        new Sql.Parametro("@IdEmpresa", System.Data.SqlDbType.Int, IdEmpresa) });
                }
                // Regresar verdadero si no hay problemas
                return true;
            }
            catch (Exception ex)
            {

                // Registrar el error
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");

                // Regresar falso si fracasa el proceso
                return false;
            }
        }
        /// <summary>
        /// Regresa una lista de precio registradas en el sistema por idalmacen
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente que realiza es Query</param>
        /// <param name="idUsuario">ID Usuario del cliente que realiza es Query</param>
        /// <param name="IdAlmacen">ID del almacen que realiza la busqueda.</param>
        /// <returns></returns>
        public static DataTable ObtenerAlmacenListaPrecioPorAlmacen(int idLicencia, int idUsuario, int IdAlmacen)
        {

            // Starts as an empty table so an error returns no rows instead of null.
            DataTable tabla = new DataTable();
            try
            {
                // Obtener la lista de percios por el id del almacen
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM AlmacenesListaPrecio WHERE IdAlmacen = @IdAlmacen",
                    new[] { new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen) });


            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");
            }
            // Regresar la tabla completa o una tabla en blanco si ocurre un error.
            return tabla;
        }

        /// <summary>
        /// Regresar una tabla de lista de percio por idempresa.
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente que realiza es Query</param>
        /// <param name="idUsuario">ID Usuario del cliente que realiza es Query</param>
        /// <param name="IdEmpresa">ID de la empresa que realiza la busqueda</param>
        /// <returns></returns>
        public static DataTable ObtenerAlmacenListaPrecioPorEmpresa(int idLicencia, int idUsuario, int IdEmpresa)
        {

            // Starts empty so an error returns no rows instead of null.
            DataTable tabla = new DataTable();
            try
            {
                // Obtener la lista de percios por el id de la empreasa y que el almacen sea null
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM AlmacenesListaPrecio WHERE IdEmpresa = @IdEmpresa AND IdAlmacen IS NULL",
                    new[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)});


            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");
            }
            // Regresar la tabla completa o una tabla en blanco si ocurre un error.
            return tabla;

        }
        /// <summary>
        /// Regresar una tabla de lista de precio sin empresa ni almacen asignados
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente que realiza es Query</param>
        /// <param name="idUsuario">ID Usuario del cliente que realiza es Query</param>
        /// <returns></returns>
        public static DataTable ObtenerAlmacenListaPrecio(int idLicencia, int idUsuario)
        {

            // Starts empty so an error returns no rows instead of null.
            DataTable tabla = new DataTable();
            try
            {
                // Obtener la lista de precio pero filtrar por null
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM AlmacenesListaPrecio WHERE IdEmpresa IS NULL AND IdAlmacen IS NULL");
            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");
            }
            // Regresar la tabla completa o una tabla en blanco si ocurre un error.
            return tabla;
        }


        /// <summary>
        /// Regresar si la lista de precio aplica en todas las empresas y todos los almacenes
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente que realiza es Query</param>
        /// <param name="idUsuario">ID Usuario del cliente que realiza es Query</param>
        /// <returns>regresa falso si almacenes esta asignados. regresara verdadero si todas las empresa y almacenes esta todos.</returns>
        public static bool AplicaEnTodasLasEmpresa(int idLicencia, int idUsuario)
        {
            // True only when no row has a company, meaning every assignment is global. An empty
            // table also gives true. On error the answer is false.
            try
            {
                // Obtener los almacenes que no son todas las empresa y todos los almacenes
                DataTable tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM AlmacenesListaPrecio WHERE IdEmpresa IS NOT NULL");

                //Regresar falso si almacenes esta asignados. regresara verdadero si todas las empresa y almacenes esta todos.
                return tabla.Rows.Count == 0;
            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");
                return false; // se regresa falso por si Surge error
            }
        }

        /// <summary>
        /// Regresar si la lista de precio aplica en todas las almacenes de la empresa
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente que realiza es Query</param>
        /// <param name="idUsuario">ID Usuario del cliente que realiza es Query</param>
        /// <param name="IdEmpresa">ID de la empresa que realiza la busqueda</param>
        /// <returns>regresa falso si almacenes esta asignados. Regresar verdadero si aplica en todos los almacenes.</returns>
        public static bool AplicaEnTodosLosAlmacenes(int idLicencia, int idUsuario, int IdEmpresa)
        {
            // True when the company has no warehouse-level rows, which includes having no rows at
            // all; false on error.
            try
            {
                // Obtener los almacenes que no son todas las empresa y todos los almacenes
                DataTable tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM AlmacenesListaPrecio WHERE IdEmpresa = @IdEmpresa AND IdAlmacen IS NOT NULL", 
                    new []{new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa) });

                //Regresar falso si almacenes esta asignados. regresara verdadero si todas las empresa y almacenes esta todos.
                return tabla.Rows.Count == 0;
            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");
                return false; // se regresa falso por si Surge error
            }
        }
        /// <summary>
        /// Regresar si todas las empresas han sido usado.
        /// </summary>
        /// <param name="idLicencia">ID Licencia del cliente que realiza es Query</param>
        /// <param name="idUsuario">ID Usuario del cliente que realiza es Query</param>
        /// <param name="IdEmpresa">ID de la empresa que realiza la busqueda</param>
        /// <returns>regresara verdadero sila todas las empresa esta siendo usado.</returns>
        public static bool EnUsoTodasLasEmpresas(int idLicencia, int idUsuario, int IdEmpresa)
        {
            // Counts warehouses that are not yet covered either by their own row or by a
            // company-wide row of their company. For example, with 5 warehouses, 2 assigned
            // directly and 1 more under a company-wide row, the count is 2 and the method returns
            // true. The @IdEmpresa parameter is sent but the query text never references it. NOT
            // IN returns no rows if its subquery yields a null, which is why each subquery filters
            // with IS NOT NULL.
            try
            {
                // Obtener los almacenes cuales no son empresa y empresa siempre sea distinto a los que estan en lista de percio
                object Total = Sql.ObtenerEscalar(idLicencia, @"SELECT COUNT(IdAlmacen) FROM Almacenes WHERE 
                                                            IdAlmacen NOT IN (SELECT IdAlmacen FROM AlmacenesListaPrecio WHERE IdAlmacen IS NOT NULL AND IdEmpresa IS NOT NULL)
                                                            AND IdEmpresa NOT IN (SELECT IdEmpresa FROM AlmacenesListaPrecio WHERE IdEmpresa IS NOT NULL AND IdAlmacen IS NULL)"
                    , CommandType.Text, new[] { new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)});

                // Si el numero es igual a mayor a 1. regresa verdadero ya que no todos los almacenes estan siendo usado
                int numero;
                // COUNT always returns a number, but a null or unparseable result leaves numero at
                // 0, which reads as "nothing left".
                int.TryParse(Total != null ? Total.ToString() : null, out numero);

                //Obtener si el numero es mayor o igual a 1
                return numero > 0;

            }
            catch (Exception ex)
            {
                // Registrar el error
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesListaPrecio.cs");
                // An error reports false, the same as "all warehouses in use".
                return false; // se regresa falso por si Surge error
            }
        }
    }
}
