/*
 * Priority lookup for notifications, holding a numeric id, its text, and the id cast to
 * EPrioridadNotificacion.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class PrioridadNotificacion
    {

        #region Atributos

        #region Publicos

        public int IdPrioridadNotificacion { get; set; }

        public string Prioridad { get; set; }

        /// <summary>
        /// The cast does not check the enum, so an id with no matching member still returns a
        /// value, just one with no name.
        /// </summary>
        public EPrioridadNotificacion EPrioridad
        {
            get { return (EPrioridadNotificacion)IdPrioridadNotificacion; }
        }

        #endregion

        #endregion

        #region Constructores

        public PrioridadNotificacion()
        {
            Prioridad = "";
        }

        /// <summary>
        /// Constructor para asignar los parametros de la tabla PrioridadNotificacion a esta clase
        /// </summary>
        /// <param name="dr">Parametro del conducto para los parametros de la tabla</param>
        public PrioridadNotificacion(DataRow dr)
        {
            // The int? cast gives 0 for DBNull or for any cell that is not a boxed int, such as a
            // long.
            IdPrioridadNotificacion = !Utilerias.ValidaColumna(dr, "IdPrioridadNotificacion") ? 0 : (dr["IdPrioridadNotificacion"] as int?).GetValueOrDefault();
            Prioridad = !Utilerias.ValidaColumna(dr, "Prioridad") ? "" : dr["Prioridad"].ToString();
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Returns the priority text, which is empty for a row without the Prioridad column.
        /// </summary>
        public override string ToString()
        {
            return Prioridad;
        }

        #endregion
    }
}
