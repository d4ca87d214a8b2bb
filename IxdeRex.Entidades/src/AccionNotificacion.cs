using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Notice action catalog entry. EAccion is derived from the id rather than stored.
    /// </summary>
    [Serializable]
    public class AccionNotificacion
    {

        #region Atributos

        #region Publicos

        public int IdAccionNotificacion { get; set; }

        public string Accion { get; set; }

        public EAccionNotificacion EAccion
        {
            // The cast accepts any int, including values with no named member. A row missing the
            // column gives 0.
            get { return (EAccionNotificacion)IdAccionNotificacion; }
        }

        #endregion

        #endregion

        #region Constructores

        public AccionNotificacion()
        {
            Accion = "";
        }

        /// <summary>
        /// Constructor para asignar los parametros de la tabla AccionNotificacion a esta clase
        /// </summary>
        /// <param name="dr">Parametro del conducto para los parametros de la tabla</param>
        public AccionNotificacion(DataRow dr)
        {
            // A missing column, or a cell that is not a boxed int, gives 0. A missing Accion gives
            // "".
            IdAccionNotificacion = !Utilerias.ValidaColumna(dr, "IdAccionNotificacion") ? 0 : (dr["IdAccionNotificacion"] as int?).GetValueOrDefault();
            Accion = !Utilerias.ValidaColumna(dr, "Accion") ? "" : dr["Accion"].ToString();
        }

        #endregion

        #region Metodos

        public override string ToString()
        {
            return Accion;
        }

        #endregion
    }
}
