using System;
using System.Data;
using System.Data.SqlClient;


namespace IxdeRex
{
    /// <summary>
    /// Clase para proceso de notificaciones
    /// </summary>
    public static class Notificaciones
    {
        #region ActualizarNotificacionDocumento
        /// <summary>
        /// Agrega/actualiza una notificación
        /// </summary>
        public static bool ActualizarNotificacionDocumento(int IdLicencia, int IdUsuario, int IdEmpresa, int IdEntidad, int IdPrioridad, int IdTipo, int IdAccion)
        {
            try
            {
                // Same stored procedure as ActualizarNotificacionDocumentoRetId, but any value it
                // returns is ignored; use that method when the notification id is needed.
                Sql.EjecutarSP(IdLicencia, "ActualizarNotificacionDocumento",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, IdEntidad),
                    new Sql.Parametro("@IdPrioridad", SqlDbType.Int, IdPrioridad),
                    new Sql.Parametro("@IdTipo", SqlDbType.Int, IdTipo),
                    new Sql.Parametro("@IdAccion", SqlDbType.Int, IdAccion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)
                    );

                return true;
            }
            catch (Exception ex)
            {
                // The log tag names this method; the other methods in this class reuse this tag or
                // their own.
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ActualizarNotificacionDocumento");
                return false;
            }
        }
        #endregion

        #region ActualizarNotificacionDocumentoRetId
        /// <summary>
        /// Agrega o actualiza una notificación
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdEmpresa">Id de empresa</param>
        /// <param name="IdEntidad">Id de entidad. Uno de Notificaciones.EntidadesNotificacion.IdEntidadNotificacion</param>
        /// <param name="IdPrioridad">Id de prioridad. Uno de Notificaciones.PrioridadesNotificacion.IdPrioridadNotificacion</param>
        /// <param name="IdTipo">Id de tipo. Uno de Notificaciones.TiposNotificacion.IdTipoNotificacion</param>
        /// <param name="IdAccion">Id de Acciones. Uno de Notificaciones.AccionesNotificacion.IdAccionNotificacion</param>
        /// <returns>Id de la notificación, 0 si ocurre un error</returns>
        public static int ActualizarNotificacionDocumentoRetId(int IdLicencia, int IdUsuario, int IdEmpresa, int IdEntidad, int IdPrioridad, 
            int IdTipo, int IdAccion)
        {
            int IdNotificacion = 0;

            try
            {
                // The procedure is expected to return the notification id as its first scalar
                // value.
                object oDato = Sql.ObtenerEscalar(IdLicencia, "ActualizarNotificacionDocumento", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, IdEntidad),
                    new Sql.Parametro("@IdPrioridad", SqlDbType.Int, IdPrioridad),
                    new Sql.Parametro("@IdTipo", SqlDbType.Int, IdTipo),
                    new Sql.Parametro("@IdAccion", SqlDbType.Int, IdAccion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)
                );

                // Guards against DBNull only; a null result would throw on ToString and end up in
                // the catch, returning 0.
                if(oDato != DBNull.Value)
                    int.TryParse(oDato.ToString(), out IdNotificacion);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ActualizarNotificacionDocumento");
            }

            return IdNotificacion;
        }
        #endregion

        #region ActualizarNotificacion
        /// <summary>
        /// Agrega o actualiza una notificación de inconsistencia con un mensaje extra. Devuelve el
        /// id de la notificación, o 0 si falla o el resultado no es numérico.
        /// </summary>
        public static int ActualizarNotificacion(int IdLicencia, int IdUsuario, int IdEmpresa, int IdEntidad, int IdPrioridad,
            int IdTipo, int IdAccion, string Mensaje)
        {
            int IdNotificacion = 0;

            try
            {
                // Calls a different procedure from the document methods; Mensaje goes as NVarChar
                // and a null string is passed as is.
                object oDato = Sql.ObtenerEscalar(IdLicencia, "ActualizarNotificacionInconsistencia", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, IdEntidad),
                    new Sql.Parametro("@IdPrioridad", SqlDbType.Int, IdPrioridad),
                    new Sql.Parametro("@IdTipo", SqlDbType.Int, IdTipo),
                    new Sql.Parametro("@IdAccion", SqlDbType.Int, IdAccion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@MensajeExtra", SqlDbType.NVarChar, Mensaje)
                );

                if (oDato != DBNull.Value)
                    int.TryParse(oDato.ToString(), out IdNotificacion);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ActualizarNotificacionInconsistencia");
            }

            return IdNotificacion;
        }
        #endregion

        #region ActualizarEstastusNotificacion
        /// <summary>
        /// Actualiza el estatus de la notificaicón
        /// </summary>
        /// <param name="IdLicencia">Id de Licencia</param>
        /// <param name="IdUsuario">Id de Usuario</param>
        /// <param name="IdNotificacion">Id de la notificación</param>
        /// <param name="IdEstatus">Id del estatus de notificación. Uno de Notificaciones.EstatusNotificacion</param>
        /// <returns>True si actualiza exitosamente, falso si ocurre un error</returns>
        public static bool ActualizarEstastusNotificacion(int IdLicencia, int IdUsuario, int IdNotificacion, int IdEstatus)
        {
            try
            {
                // The user id goes to the procedure so the status change is recorded per user.
                Sql.EjecutarSP(IdLicencia, "ActualizarEstastusNotificacion",
                    new Sql.Parametro("@IdNotificacion", SqlDbType.Int, IdNotificacion),
                    new Sql.Parametro("@IdEstatus", SqlDbType.Int, IdEstatus),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)
                    );

                return true;
            }
            catch (Exception ex)
            {
                // Logged under the ActualizarNotificacionDocumento tag, so search the log by that
                // name to find failures from this method.
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ActualizarNotificacionDocumento");
                return false;
            }

        }
        #endregion

        #region EliminarNotificacion
        /// <summary>
        /// Elimina una notificación
        /// </summary>
        public static bool EliminarNotificacion(int IdLicencia, int IdUsuario, int IdEmpresa, int IdEntidad, int IdPrioridad,
            int IdTipo, int IdAccion)
        {
            try
            {
                // The notification is looked up by the whole key of company, entity, priority,
                // type and action; if the subquery finds more than one row, SQL Server raises an
                // error and nothing is deleted.
                Sql.EjecutarQuery(IdLicencia,
                    @"DECLARE @IdNotificacion INT = (SELECT IdNotificacion FROM Notificaciones WHERE IdEmpresa = @IdEmpresa AND IdEntidad = @IdEntidad AND IdPrioridad = @IdPrioridad AND IdTipo = @IdTipo AND IdAccion = @IdAccion)
                                                IF(@IdNotificacion > 0)
			                                                BEGIN
				                                                DELETE FROM NotificacionesUsuarios WHERE IdNotificacion = @IdNotificacion
				                                                DELETE FROM Notificaciones WHERE IdNotificacion = @IdNotificacion
			                                                END",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdEntidad", SqlDbType.Int, IdEntidad),
                    new Sql.Parametro("@IdPrioridad", SqlDbType.Int, IdPrioridad),
                    new Sql.Parametro("@IdTipo", SqlDbType.Int, IdTipo),
                    new Sql.Parametro("@IdAccion", SqlDbType.Int, IdAccion)
                    );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ActualizarNotificacionDocumento");
                return false;
            }
        }
        #endregion

        #region ObtenerNotificacion
        /// <summary>
        /// Obtiene la información de la notificación solicitada
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario que solicita</param>
        /// <param name="IdNotificacion">Id de la notificación a solicitar</param>
        /// <returns>DataTable con 0..1 renglones</returns>
        public static DataTable ObtenerNotificacion(int IdLicencia, int IdUsuario, int IdNotificacion)
        {
            DataTable Notificacion = new DataTable();

            try
            {
                // The per-user status comes from a LEFT JOIN on this user only; with no row for
                // the user it defaults to status 1, 'Nueva'. EN.*, P.*, T.* and A.* can produce
                // repeated column names.
                Notificacion = Sql.ObtenerDTDesdeQuery(IdLicencia,
                    @"SELECT 
		                                                        N.IdNotificacion, E.IdEmpresa, E.Nombre NombreEmpresa, 
		                                                        EN.*, P.*, T.*, A.*,
		                                                        ISNULL(ES.IdEstatusNotificacion, 1) IdEstatusNotificacion, 
		                                                        ISNULL(ES.Estatus, 'Nueva') Estatus, 
		                                                        N.Mensaje, N.IdUsuarioAlta, N.FechaHoraAlta, 
		                                                        N.IdUsuarioCambio, N.FechaHoraCambio
	                                                        FROM Notificaciones N
	                                                        LEFT JOIN Empresas E ON E.IdEmpresa = N.IdEmpresa
	                                                        LEFT JOIN EntidadesNotificacion EN ON EN.IdEntidadNotificacion = N.IdEntidad
	                                                        LEFT JOIN PrioridadesNotificacion P ON P.IdPrioridadNotificacion = N.IdPrioridad
	                                                        LEFT JOIN TiposNotificacion T ON T.IdTipoNotificacion = N.IdTipo
	                                                        LEFT JOIN AccionesNotificacion A ON A.IdAccionNotificacion = N.IdAccion
	                                                        LEFT JOIN NotificacionesUsuarios NU ON NU.IdNotificacion = N.IdNotificacion AND NU.IdUsuario = @IdUsuario
	                                                        LEFT JOIN EstatusNotificacion ES ON ES.IdEstatusNotificacion = NU.IdEstatus
	                                                    WHERE N.IdNotificacion = @IdNotificacion",
                    new Sql.Parametro("@IdNotificacion", SqlDbType.Int, IdNotificacion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ObtenerNotificacion");
            }

            return Notificacion;
        }
        #endregion

        #region ObtenerNotificacionesDelDia
        /// <summary>
        /// Obtiene un registro de notificaciones del día
        /// </summary>
        /// <param name="FechaInicial">Fecha inical del día de la cual se buscarán las notificaciones</param>
        /// <param name="FechaFinal">Fecha final del día para el cual se buscarán las notificaciones</param>
        /// <returns>Registro de notificaciones del día específico</returns>
        public static DataTable ObtenerNotificacionesDelDia(int IdLicencia, int IdUsuario, int IdRol, int IdEmpresa, DateTime FechaInicial, DateTime FechaFinal)
        {
            // IdRol is accepted but never sent to the procedure, so it does not change the result.
            DataTable notificaciones = new DataTable();

            try
            {
                // The date range goes as DateTime; how the limits are included is decided by the
                // procedure.
                notificaciones = Sql.ObtenerDTDesdeSP(IdLicencia, "ObtenerNotificacionesDelDia",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ObtenerNotificacionesDelDia");
            }

            return notificaciones;
        }
        #endregion

        #region ObtenerAccionesNotificaciones
        /// <summary>
        /// Obtiene el listado de todas las acciones de una notificación
        /// </summary>
        /// <param name="IdLicencia">Id de la Licencia</param>
        /// <param name="IdUsuario">Id del usuario</param>
        /// <returns>DataTable de tabla AccionesNotificacion</returns>
        public static DataTable ObtenerAccionesNotificaciones(int IdLicencia, int IdUsuario)
        {
            DataTable Acciones = new DataTable();

            try
            {
                // The @IdUsuario parameter is not used by the query text; it is sent along without
                // effect.
                Acciones = Sql.ObtenerDTDesdeQuery(IdLicencia, @"SELECT * FROM AccionesNotificacion", 
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ObtenerAccionesNotificaciones");
            }

            return Acciones;
        }
        #endregion

        #region AgregarGrupoSuscriptorNotificacion
        /// <summary>
        /// Suscribe un usuario a un grupo de notificaciones
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdEmpresa">Id de empresa</param>
        /// <param name="Grupo">Nombre del grupo de la notificación. Iniciar con '@' seguido del nombre de quien suscribe</param>
        /// <param name="IdUsuarioSuscrito">Id del usuario a suscribir</param>
        /// <param name="Vigencia">Vigencia de la suscripción</param>
        /// <returns>Id del grupo suscriptor, 0 si ocurre un error</returns>
        public static int AgregarGrupoSuscriptorNotificacion(int IdLicencia, int IdUsuario, int IdEmpresa, string Grupo, int IdUsuarioSuscrito, int Vigencia)
        {
            int IdGrupoSuscriptor = 0;

            try
            {
                // Convert.ToInt32 throws on DBNull, and that error is caught and turned into a
                // return value of 0.
                IdGrupoSuscriptor = Convert.ToInt32(Sql.ObtenerEscalar(IdLicencia, "AgregarGrupoSuscriptorNotificacion", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Grupo", SqlDbType.NVarChar, Grupo),
                    new Sql.Parametro("@IdUsuarioSuscrito", SqlDbType.Int, IdUsuarioSuscrito),
                    new Sql.Parametro("@Vigencia", SqlDbType.Int, Vigencia),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario)
                ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.AgregarGrupoSuscriptorNotificacion");
            }

            return IdGrupoSuscriptor;
        }
        #endregion

        #region EliminarGrupoSuscriptorNotificacion
        /// <summary>
        /// Elimina una suscripción de un usuario a un grupo de notificacioens
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdEmpresa">Id de empresa</param>
        /// <param name="Grupo">Nombre del grupo de la notificación. Iniciar con '@' seguido del nombre de quien suscribe</param>
        /// <param name="IdUsuarioSuscrito">Id del usuario a suscribir</param>
        /// <returns>True si se elimina exitosamente, False si ocurre un error</returns>
        public static bool EliminarGrupoSuscriptorNotificacion(int IdLicencia, int IdUsuario, int IdEmpresa, string Grupo, int IdUsuarioSuscrito)
        {
            try
            {
                // The user id is not sent to the procedure; it is used only for logging.
                Sql.EjecutarSP(IdLicencia, "EliminarGrupoSuscriptorNotificacion",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Grupo", SqlDbType.NVarChar, Grupo),
                    new Sql.Parametro("@IdUsuarioSuscrito", SqlDbType.Int, IdUsuarioSuscrito)
                );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.EliminarGrupoSuscriptorNotificacion");

                return false;
            }
        }
        #endregion

        #region ObtenerGrupoSuscriptorNotificacion
        /// <summary>
        /// Obtiene los grupos al que lo quien suscribió
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdEmpresa">Id de empresa</param>
        /// <param name="IdUsuarioSuscrito">Id de usuario a suscribir</param>
        /// <returns>DataTable de tabla GruposSuscriptoresNotificaciones</returns>
        public static DataTable ObtenerGrupoSuscriptorNotificacion (int IdLicencia, int IdUsuario, int IdEmpresa, int IdUsuarioSuscrito)
        {
            DataTable grupoSuscriptor = new DataTable();

            try
            {
                // Filters by company and subscribed user; an empty table can mean either no
                // subscriptions or an error.
                grupoSuscriptor = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM GruposSuscriptoresNotificaciones WHERE IdEmpresa = @IdEmpresa AND IdUsuarioSuscrito = @IdUsuarioSuscrito",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdUsuarioSuscrito", SqlDbType.Int, IdUsuarioSuscrito));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ObtenerGrupoSuscriptorNotificacion");
            }

            return grupoSuscriptor;
        }

        /// <summary>
        /// Obtener los grupos al que esta suscrito el usuario
        /// </summary>
        /// <param name="IdLicencia">Id de licencia</param>
        /// <param name="IdUsuario">Id de usuario</param>
        /// <param name="IdUsuarioSuscrito">Id de usuario a suscribir</param>
        /// <returns>DataTable de tabla GruposSuscriptoresNotificaciones</returns>
        public static DataTable ObtenerGrupoSuscriptorNotificacion(int IdLicencia, int IdUsuario, int IdUsuarioSuscrito)
        {
            DataTable grupoSuscriptor = new DataTable();

            try
            {
                // Overload with no company filter: it returns the user's subscriptions across all
                // companies.
                grupoSuscriptor = Sql.ObtenerDTDesdeQuery(IdLicencia, "SELECT * FROM GruposSuscriptoresNotificaciones WHERE IdUsuarioSuscrito = @IdUsuarioSuscrito",
                    new Sql.Parametro("@IdUsuarioSuscrito", SqlDbType.Int, IdUsuarioSuscrito));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ObtenerGrupoSuscriptorNotificacion");
            }

            return grupoSuscriptor;
        }

        /// <summary>
        /// Obtiene la suscripción de un usuario a un grupo específico dentro de una empresa.
        /// Returns 0 or 1 rows because of TOP 1.
        /// </summary>
        public static DataTable ObtenerGrupoSuscriptorNotificacion(int IdLicencia, int IdUsuario, int IdEmpresa, string Grupo, int IdUsuarioSuscrito)
        {
            DataTable grupoSuscriptor = new DataTable();

            try
            {
                // TOP 1 without ORDER BY means that if there are duplicates, which row comes back
                // is not fixed.
                grupoSuscriptor = Sql.ObtenerDTDesdeQuery(IdLicencia, @"SELECT Top 1 * FROM GruposSuscriptoresNotificaciones 
                                                            WHERE IdEmpresa = @IdEmpresa AND Grupo = @Grupo AND IdUsuarioSuscrito = @IdUsuarioSuscrito",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Grupo", SqlDbType.NVarChar, Grupo),
                    new Sql.Parametro("@IdUsuarioSuscrito", SqlDbType.Int, IdUsuarioSuscrito));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Notificaciones.ObtenerGrupoSuscriptorNotificacion");
            }

            return grupoSuscriptor;
        }


        #endregion
    } // public static class Notificaciones
} // namespace IxdeRex
