using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Notice source catalog entry. EEntidad is derived from the id rather than stored.
    /// </summary>
    [Serializable]
    public class EntidadNotificacion
    {

        #region Atributos

        #region Publicos

        public int IdEntidadNotificacion { get; set; }

        public string Entidad { get; set; }

        public EEntidadNotificacion EEntidad
        {
            // The cast accepts any int, including values with no named member. A row missing the
            // column gives 0.
            get { return (EEntidadNotificacion)IdEntidadNotificacion; }
        }

        #endregion

        #endregion

        #region Constructores

        public EntidadNotificacion()
        {
            Entidad = "";
        }

        /// <summary>
        /// Constructor para asignar los parametros de la tabla EntidadNotificacion a esta clase
        /// </summary>
        /// <param name="dr">Parametro del conducto para los parametros de la tabla</param>
        public EntidadNotificacion(DataRow dr)
        {
            // A missing column, or a cell that is not a boxed int, gives 0. A missing Entidad
            // gives "".
            IdEntidadNotificacion = !Utilerias.ValidaColumna(dr, "IdEntidadNotificacion") ? 0 : (dr["IdEntidadNotificacion"] as int?).GetValueOrDefault();
            Entidad = !Utilerias.ValidaColumna(dr, "Entidad") ? "" : dr["Entidad"].ToString();
        }

        #endregion

        #region Metodos

        public override string ToString()
        {
            return Entidad;
        }

        #endregion
    }
}
