using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Static data access for rows in the Actualizaciones table, each keyed by entity name and
    /// company, with a pending flag. Every method catches all exceptions, logs them through
    /// Sql.RegistrarError and returns a neutral value, so callers never see an exception and must
    /// read false or an empty table as either "nothing" or "failed".
    /// </summary>
    public class Actualizaciones
    {
        /// <summary>
        /// Agregar una actualización si no se sube una entidad a la nube y dejarla como pendiente.
        /// </summary>
        /// <param name="idLicencia">ID de la licencia del cliente</param>
        /// <param name="Entidad">Entidad de la base de datos la cual se va a actualizar</param>
        /// <param name="IdEmpresa">Id de la empresa la cual se va a actualizar</param> 
        /// <param name="Pendiente">Si la actualización esta pendiente de aplicar.</param>
        /// <returns></returns>
        public static bool AgregarActualizacion(int idLicencia, int idUsuario, string Entidad, int IdEmpresa, bool Pendiente)
        {
            // idUsuario is not sent to the stored procedure; it is used only to attribute a logged
            // error. Any duplicate handling for the same entity and company is left to
            // AgregarActualizacion on the server side.
            try
            {
                // Ejecutar el store procedure
                Sql.EjecutarSP(idLicencia, "AgregarActualizacion", new[] { 
                    new Sql.Parametro("@Entidad", SqlDbType.NVarChar, Entidad),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Pendiente", SqlDbType.Bit , Pendiente) });

                // Regresar verdadero si todo salió bien
                return true;
            }
            catch (Exception ex)
            {
                // Registrar el error
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Actualizaciones.cs");
                // False means the procedure threw; a call that ran without error but changed no
                // row still returns true.
                return false;
            }
        }


        /// <summary>
        /// Modificar una actualización en la base de datos del cliente 
        /// </summary>
        /// <param name="idLicencia">ID de la licencia del cliente</param>
        /// <param name="IdActualizacion">ID de la actualización a modificar</param>
        /// <param name="Entidad">Entidad de la base de datos la cual se va a actualizar</param>
        /// <param name="IdEmpresa">ID de la empresa la cual se va a actualizar</param>
        /// <param name="Pendiente">Si la actualización esta pendiente de aplicar.</param>
        /// <returns></returns>
        public static bool ModificarActualizacion(int idLicencia, int idUsuario, int IdActualizacion, string Entidad, int IdEmpresa, bool Pendiente)
        {
            // The row is addressed by IdActualizacion, so Entidad and IdEmpresa are values written
            // to that row, not filters to find it.
            try
            {
                // Ejecutar el store procedure
                Sql.EjecutarSP(idLicencia, "ModificarActualizacion", new[] {
                    new Sql.Parametro("@IdActualizacion", SqlDbType.Int, IdActualizacion),
                    new Sql.Parametro("@Entidad", SqlDbType.NVarChar, Entidad),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Pendiente", SqlDbType.Bit, Pendiente) });

                // Regresar verdadero si todo salió bien
                return true;
            }
            catch (Exception ex)
            {
                // Registrar el error
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Actualizaciones.cs");
                // As in AgregarActualizacion, true only means no exception was raised, not that a
                // row with IdActualizacion existed.
                return false;
            }
        }


        /// <summary>
        /// Obtener una Actualizacion el cual el ultimo que se solicito.
        /// </summary>
        /// <param name="idLicencia">ID de la licencia del cliente</param>
        /// <param name="Entidad">Clientes - Denominaciones - Empresas - Usuarios - Puntos - Categorias -  Productos - Turnos </param>
        /// <param name="IdEmpresa">ID de la empresa la cual se va a actualizar</param>
        /// <returns></returns>
        public static DataTable ObtenerActualizacion(int idLicencia, int idUsuario, string Entidad, int IdEmpresa)
        {
            // Only pending rows are returned, newest first by IdActualizacion, so row 0 is the
            // latest pending mark. Several pending rows for the same entity and company can come
            // back at once.
            try
            {
                // Ejecutar el query
                DataTable Actualizacion = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM Actualizaciones WHERE Entidad = @Entidad AND IdEmpresa = @IdEmpresa AND Pendiente = 1
                                                            ORDER BY IdActualizacion DESC", new[] {
                    new Sql.Parametro("@Entidad", SqlDbType.NVarChar, Entidad),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)});

                // Regresar las actualizaciones encontradas
                return Actualizacion;
            }
            catch (Exception ex)
            {
                // Registrar el error
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Actualizaciones.cs");

                // Regresar una tabla en blanco
                return new DataTable();
            }
        }

        /// <summary>
        /// True when any row exists for the entity and company, pending or not. A failed query logs
        /// the error and reports false, the same answer as "no row".
        /// </summary>
        public static bool ExisteActualizacion(int idLicencia, int idUsuario, string Entidad, int IdEmpresa)
        {
            // Starts false so that the catch path falls through to a "does not exist" answer.
            bool Existe = false;
            try
            {
                // Ejecutar el query
                DataTable Actualizacion = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM Actualizaciones WHERE Entidad = @Entidad AND IdEmpresa = @IdEmpresa", new[] {
                    new Sql.Parametro("@Entidad", SqlDbType.NVarChar, Entidad),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)});

                // Regresar falso si no se existe ninguna actualizacion.
                Existe = Actualizacion.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                // Registrar el error
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Actualizaciones.cs");
                
            }
            // Regresar si existe la actualizacion
            return Existe;
        }

        /// <summary>
        /// Same as ExisteActualizacion but counts only rows with Pendiente = 1, so a mark that was
        /// already applied reads as false here.
        /// </summary>
        public static bool ExisteActualizacionPendiente(int idLicencia, int idUsuario, string Entidad, int IdEmpresa)
        {
            // Starts false so that an error is reported as "no pending mark".
            bool Existe = false;
            try
            {
                // Ejecutar el query
                DataTable Actualizacion = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM Actualizaciones WHERE Entidad = @Entidad AND IdEmpresa = @IdEmpresa AND Pendiente = 1", new[] {
                    new Sql.Parametro("@Entidad", SqlDbType.NVarChar, Entidad),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)});

                // Regresar falso si no se existe ninguna actualizacion.
                Existe = Actualizacion.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                // Registrar el error
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Actualizaciones.cs");
            }
            // Regresar si existe la actualizacion pendiente
            return Existe;
        }
    }
}
