using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Notice status catalog entry. EEstatus is derived from the id rather than stored.
    /// </summary>
    [Serializable]
    public class EstatusNotificacion
    {

        #region Atributos

        #region Publicos

        public int IdEstatusNotificacion { get; set; }

        public string Estatus { get; set; }

        public EEstatusNotificacion EEstatus
        {
            // The cast accepts any int, including values with no named member. A row missing the
            // column gives 0.
            get { return (EEstatusNotificacion)IdEstatusNotificacion; }
        }

        #endregion

        #endregion

        #region Constructores

        public EstatusNotificacion()
        {
            Estatus = "";
        }

        /// <summary>
        /// Constructor para asignar los parametros de la tabla EstatusNotificacion a esta clase
        /// </summary>
        /// <param name="dr">Parametro del conducto para los parametros de la tabla</param>
        public EstatusNotificacion(DataRow dr)
        {
            // A missing column, or a cell that is not a boxed int, gives 0. A missing Estatus
            // gives "".
            IdEstatusNotificacion = !Utilerias.ValidaColumna(dr, "IdEstatusNotificacion") ? 0 : (dr["IdEstatusNotificacion"] as int?).GetValueOrDefault();
            Estatus = !Utilerias.ValidaColumna(dr, "Estatus") ? "" : dr["Estatus"].ToString();
        }

        #endregion

        #region Metodos

        public override string ToString()
        {
            return Estatus;
        }

        #endregion
    }
}
