using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Entidad que representa un Tipo de Gasto
    /// </summary>
    public class ETipoGasto
    {
        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public int IdTipoGasto { get; set; }

        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public string TipoGasto { get; set; }

        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public EUsuario UsuarioAlta { get; set; }

        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }

        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public EUsuario UsuarioCambio { get; set; }

        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public DateTime FechaHoraCambio { get; set; }

        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public bool Baja { get; set; }


        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        public ETipoGasto() : base()
        {
            // Creates the user objects up front so the DataRow constructor and callers can set
            // IdUsuario and Usuario without a null check.
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            TipoGasto = "";
        }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        /// <param name="dr"> DataRow del TipoGasto </param>
        public ETipoGasto(DataRow dr) : base()
        {
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();

            // Convert.ToInt32 throws on DBNull or non-numeric values if the column passes
            // ValidaColumna.
            IdTipoGasto = !Utilerias.ValidaColumna(dr, "IdTipoGasto") ? 0 : Convert.ToInt32(dr["IdTipoGasto"]);
            TipoGasto = !Utilerias.ValidaColumna(dr, "TipoGasto") ? "" : dr["TipoGasto"].ToString();
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            // Missing dates default to 1900-01-01, unlike ETipoCambio, which uses MinValue.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            // Short-circuit evaluation means Baja is read only when the column is valid, and is
            // false otherwise.
            Baja = (Utilerias.ValidaColumna(dr, "Baja")) && (Convert.ToBoolean(dr["Baja"]));
            // User names come from their own columns, separate from the ID columns above.
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();
        }
    }
}
