/*
 * Models a notification as read from a view: id, company, entity, priority, type, action, status,
 * message, permission, and audit users and times. The DataRow constructor lets each lookup class
 * read its own columns from the same row, so one flat row fills the whole object graph. The nested
 * NotificacionTransfer class builds notifications in memory for a company and the token's user,
 * either as a banner or as a modal. EvwNotificacionPersonalizada is a separate flat holder for
 * custom display texts.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EvwNotificacion
    {
        #region Atributos

        #region Privados



        #endregion

        #region Públicos

        public long IdNotificacion { get; set; }

        public EEmpresaNotificacion Empresa { get; set; }

        public EntidadNotificacion Entidad { get; set; }

        public PrioridadNotificacion Prioridad { get; set; }

        public TipoNotificacion Tipo { get; set; }

        public AccionNotificacion Accion { get; set; }

        public EstatusNotificacion Estatus { get; set; }

        public string Mensaje { get; set; }

        public int IdUsuarioAlta { get; set; }

        public DateTime FechaHoraAlta { get; set; }

        public int IdUsuarioCambio { get; set; }

        public DateTime FechaHoraCambio { get; set; }

        public string Permiso { get; set; }

        /// <summary>
        /// Settable on its own and filled by neither constructor nor the factory methods. It is
        /// separate from Accion.EAccion, which is derived from Accion's id.
        /// </summary>
        public EAccionNotificacion EAccion { get; set; }

        #endregion

        #endregion

        #region Constructores

        /// <summary>
        /// Leaves Entidad, Prioridad, Tipo and the other lookup objects null, so ToString throws
        /// NullReferenceException until they are set.
        /// </summary>
        public EvwNotificacion()
        {
            Mensaje = "";
        }

        public EvwNotificacion(DataRow dr)
        {
            // A missing column gives 0. The casts also give 0 when the cell holds DBNull
            // or anything that is not a boxed long or int.
            IdNotificacion = !Utilerias.ValidaColumna(dr, "IdNotificacion") ? 0 : (dr["IdNotificacion"] as long?) ?? (dr["IdNotificacion"] as int?) ?? 0;

            Empresa = new EEmpresaNotificacion(dr, "Empresa");

            Mensaje = !Utilerias.ValidaColumna(dr, "Mensaje") ? "" : dr["Mensaje"].ToString();
            Permiso = !Utilerias.ValidaColumna(dr, "Permiso") ? "" : dr["Permiso"].ToString();

            // Each lookup constructor reads only its own columns; EntidadNotificacion, for
            // example, reads IdEntidadNotificacion and Entidad, so the row must expose those exact
            // column names.
            Entidad = new EntidadNotificacion(dr);
            
            Prioridad = new PrioridadNotificacion(dr);

            Tipo = new TipoNotificacion(dr);

            Accion = new AccionNotificacion(dr);

            Estatus = new EstatusNotificacion(dr);

            // The audit values use as-casts, so a DBNull cell or one that is not a boxed int or
            // DateTime gives 0 or DateTime.MinValue, the same as a missing column.
            IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : (dr["IdUsuarioAlta"] as int?).GetValueOrDefault();
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? DateTime.MinValue : (dr["FechaHoraAlta"] as DateTime?).GetValueOrDefault();
            IdUsuarioCambio = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : (dr["IdUsuarioCambio"] as int?).GetValueOrDefault();
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? DateTime.MinValue : (dr["FechaHoraCambio"] as DateTime?).GetValueOrDefault();
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Joins three lookup texts with dashes; Entidad "Idea Sync", Prioridad "Mas Alta" and Tipo
        /// "Banner" give "Idea Sync-Mas Alta-Banner".
        /// </summary>
        public override string ToString()
        {
            return Entidad.Entidad + "-" + Prioridad.Prioridad + "-" + Tipo.Tipo;
        }

        #endregion

        #region Metodos Estaticos

        /// <summary>
        /// Reached as EvwNotificacion.NotificacionTransfer. Init builds banner notifications and
        /// InitModal builds modal ones, with every other lookup value fixed in code.
        /// </summary>
        public static class NotificacionTransfer
        {
            /// <summary>
            /// Wraps the id and name in a new EEmpresa and delegates, so the company passed on is
            /// never null.
            /// </summary>
            public static EvwNotificacion Init(EToken Token, int IdEmpresa, string NombreEmpresa)
            {
                return Init(Token, new EEmpresa { IdEmpresa = IdEmpresa, Nombre = NombreEmpresa });
            }

            /// <summary>
            /// Builds an unsaved notification with IdNotificacion 0 and both timestamps taken from
            /// DateTime.Now. A null Token gives user ids of 0, and a null Empresa gives company id
            /// 0 and an empty name.
            /// </summary>
            public static EvwNotificacion Init(EToken Token, EEmpresa Empresa)
            {
                var Not = new EvwNotificacion
                {
                    FechaHoraAlta = DateTime.Now,
                    FechaHoraCambio = DateTime.Now,
                    IdNotificacion = 0,
                    Prioridad = new PrioridadNotificacion { IdPrioridadNotificacion = 5, Prioridad = "Mas Alta" },
                    Tipo = new TipoNotificacion { IdTipoNotificacion = 4, Tipo = "Banner" },
                    IdUsuarioAlta = Token?.IdUsuario ?? 0,
                    IdUsuarioCambio = Token?.IdUsuario ?? 0,
                    Entidad = new EntidadNotificacion { IdEntidadNotificacion = 1, Entidad = "Idea Sync" },
                    Estatus = new EstatusNotificacion { IdEstatusNotificacion = 1, Estatus = "Nueva" },
                    Empresa = new EEmpresaNotificacion { IdEmpresa = Empresa?.IdEmpresa ?? 0, Nombre = Empresa?.Nombre ?? "" },
                    Accion = new AccionNotificacion { IdAccionNotificacion = 7, Accion = "Validar Conexión IdeaSync" }
                };

                return Not;
            }

            /// <summary>
            /// Same wrapping as Init, passed to the EEmpresa overload of InitModal.
            /// </summary>
            public static EvwNotificacion InitModal(EToken Token, int IdEmpresa, string NombreEmpresa)
            {
                return InitModal(Token, new EEmpresa { IdEmpresa = IdEmpresa, Nombre = NombreEmpresa });
            }

            /// <summary>
            /// Differs from Init in the Tipo lookup, modal instead of banner, and in
            /// IdNotificacion, which is -1 here instead of 0.
            /// </summary>
            public static EvwNotificacion InitModal(EToken Token, EEmpresa Empresa)
            {
                var Not = new EvwNotificacion
                {
                    FechaHoraAlta = DateTime.Now,
                    FechaHoraCambio = DateTime.Now,
                    IdNotificacion = -1,
                    Prioridad = new PrioridadNotificacion { IdPrioridadNotificacion = 5, Prioridad = "Mas Alta" },
                    Tipo = new TipoNotificacion { IdTipoNotificacion = 2, Tipo = "Modal" },
                    IdUsuarioAlta = Token?.IdUsuario ?? 0,
                    IdUsuarioCambio = Token?.IdUsuario ?? 0,
                    Entidad = new EntidadNotificacion { IdEntidadNotificacion = 1, Entidad = "Idea Sync" },
                    Estatus = new EstatusNotificacion { IdEstatusNotificacion = 1, Estatus = "Nueva" },
                    Empresa = new EEmpresaNotificacion { IdEmpresa = Empresa?.IdEmpresa ?? 0, Nombre = Empresa?.Nombre ?? "" },
                    Accion = new AccionNotificacion { IdAccionNotificacion = 7, Accion = "Validar Conexión Idea Sync" }
                };

                return Not;
                
            }
        }

        #endregion
    }

    [Serializable]
    public class EvwNotificacionPersonalizada
    {
        #region Atributos

        public long IdNotificacion { get; set; }

        public string Permiso { get; set; }

        public string Titulo { get; set; }

        public string Mensaje { get; set; }
        public string ClaseIcono { get; set; }

        public string ClaseFondo { get; set; }
        public string Accion { get; set; }

        #endregion

        #region Constructores

        /// <summary>
        /// Sets every string to empty text, leaving only IdNotificacion at its default of 0.
        /// </summary>
        public EvwNotificacionPersonalizada()
        {
            Permiso = "";
            Titulo = "";
            Mensaje = "";
            ClaseIcono = "";
            ClaseFondo = "";
            Accion = "";

        }
        #endregion





    }
}
