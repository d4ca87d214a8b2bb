using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Notice type catalog entry. ETipo is derived from the id rather than stored.
    /// </summary>
    [Serializable]
    public class TipoNotificacion
    {

        #region Atributos

        #region Publicos

        public int IdTipoNotificacion { get; set; }

        public string Tipo { get; set; }

        public ETipoNotificacion ETipo
        {
            // The cast accepts any int, including values with no named member. A row missing the
            // column gives 0.
            get { return (ETipoNotificacion)IdTipoNotificacion; }
        }

        #endregion

        #endregion

        #region Constructores

        public TipoNotificacion()
        {
            Tipo = "";
        }

        /// <summary>
        /// Constructor para asignar los parametros de la tabla TipoNotificaion a esta clase
        /// </summary>
        /// <param name="dr">Parametro del conducto para los parametros de la tabla</param>
        public TipoNotificacion(DataRow dr)
        {
            // A missing column, or a cell that is not a boxed int, gives 0. A missing Tipo gives
            // "".
            IdTipoNotificacion = !Utilerias.ValidaColumna(dr, "IdTipoNotificacion") ? 0 : (dr["IdTipoNotificacion"] as int?).GetValueOrDefault();
            Tipo = !Utilerias.ValidaColumna(dr, "Tipo") ? "" : dr["Tipo"].ToString();
        }

        #endregion

        #region Metodos

        public override string ToString()
        {
            return Tipo;
        }

        #endregion

    }
}
