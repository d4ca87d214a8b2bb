/*
 * Holds one notification subscription group row: the company it belongs to, the subscribed user,
 * who created it, and its creation and validity timestamps. It is built empty with the
 * parameterless constructor or filled from a DataRow. In the DataRow case each column is read only
 * when Utilerias.ValidaColumna accepts it, and otherwise falls back to 0, an empty string or
 * DateTime.MinValue.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EGrupoSuscriptorNotificacion
    {
        #region Atributos

        #region Publicos
        
        public int IdGrupoSuscriptorNotificacion { get; set; }
        public int IdEmpresa { get; set; }
        public string Grupo { get; set; }
        public int IdUsuarioSuscrito { get; set; }
        public int IdUsuarioAlta { get; set; }
        public int Vigencia { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public DateTime FechaHoraVigencia { get; set; }

        #endregion

        #endregion

        #region Constructores

        public EGrupoSuscriptorNotificacion()
        {
            Grupo = "";
        }

        /// <summary>
        /// Constructor para asignar los parametros de la tabla GrupoSuscriptorNotificacion a esta clase
        /// </summary>
        /// <param name="dr">Paramemtro del conducto para los parametros de la tabla</param>
        public EGrupoSuscriptorNotificacion(DataRow dr)
        {
            // The notification lookups use an int? cast, but Convert.ToInt32 also converts other
            // numeric or string cells, so a long 12 and a string "12" both give 12.
            IdGrupoSuscriptorNotificacion = !Utilerias.ValidaColumna(dr, "IdGrupoSuscriptorNotificacion") ? 0 : Convert.ToInt32(dr["IdGrupoSuscriptorNotificacion"]);
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Grupo = !Utilerias.ValidaColumna(dr, "Grupo") ? "" : dr["Grupo"].ToString();
            IdUsuarioSuscrito = !Utilerias.ValidaColumna(dr, "IdUsuarioSuscrito") ? 0 : Convert.ToInt32(dr["IdUsuarioSuscrito"]);
            IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraAlta"]);
            FechaHoraVigencia = !Utilerias.ValidaColumna(dr, "FechaHoraVigencia") ? DateTime.MinValue : Convert.ToDateTime(dr["FechaHoraVigencia"]);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Returns the group name, which both constructors start as a string rather than null.
        /// </summary>
        public override string ToString()
        {
            return Grupo;
        }

        #endregion
    }
}
