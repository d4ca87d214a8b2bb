/*
 * Expense record whose related expense user, expense type, creator, modifier and company are
 * nested objects holding only ids and, for users and type, a name. The row constructor creates
 * those objects first and then fills them from flat columns guarded by Utilerias.ValidaColumna.
 * Missing dates become 1 January 1900.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Entidad para los gastos.
    /// </summary>
    public class EGasto
    {
        public Int32 IdGasto { get; set; }
        public EUsuario UsuarioGasto { get; set; }
        public ETipoGasto TipoGasto { get; set; }
        public DateTime Fecha { get; set; }
        public String Concepto { get; set; }
        public Decimal Importe { get; set; }
        public Boolean Verificado { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public Boolean Baja { get; set; }
        public EEmpresa Empresa { get; set; }

        /// <summary>
        /// Creates all nested objects and sets Concepto to ""; dates stay DateTime.MinValue, not
        /// the 1900 default used for rows.
        /// </summary>
        public EGasto()
        {
            TipoGasto = new ETipoGasto();
            UsuarioGasto = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Empresa = new EEmpresa();
            Concepto = "";
        }

        /// <summary>
        /// Nested objects are created before any assignment because lines below write into their
        /// members, for example UsuarioGasto.IdUsuario.
        /// </summary>
        public EGasto(DataRow dr)
        {
            TipoGasto = new ETipoGasto();
            UsuarioGasto = new EUsuario();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            Empresa = new EEmpresa();
            IdGasto = !Utilerias.ValidaColumna(dr, "IdGasto", false) ? 0 : Convert.ToInt32(dr["IdGasto"]);
            // The expense user's id and name come from separate columns, IdUsuarioGasto here and
            // UsuarioGasto further down, and both land in the same object.
            UsuarioGasto.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioGasto", false) ? 0 : Convert.ToInt32(dr["IdUsuarioGasto"]);
            TipoGasto.IdTipoGasto = !Utilerias.ValidaColumna(dr, "IdTipoGasto", false) ? 0 : Convert.ToInt32(dr["IdTipoGasto"]);
            // Converts the cell directly rather than through its string form; a missing column
            // gives 1 January 1900.
            Fecha = !Utilerias.ValidaColumna(dr, "Fecha", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["Fecha"]);
            Concepto = !Utilerias.ValidaColumna(dr, "Concepto", false) ? "" : dr["Concepto"].ToString();
            Importe = !Utilerias.ValidaColumna(dr, "Importe", false) ? 0 : Convert.ToDecimal(dr["Importe"]);
            // A missing Verificado or Baja column yields false, since && skips the conversion.
            Verificado = Utilerias.ValidaColumna(dr, "Verificado", false) && Convert.ToBoolean(dr["Verificado"]);
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = Utilerias.ValidaColumna(dr, "Baja", false) && Convert.ToBoolean(dr["Baja"]);
            UsuarioGasto.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioGasto", false) ? "" : dr["UsuarioGasto"].ToString();
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();
            // The type's name comes from the TipoGasto column and its id from IdTipoGasto above.
            TipoGasto.TipoGasto = !Utilerias.ValidaColumna(dr, "TipoGasto", false) ? "" : dr["TipoGasto"].ToString();
            // Only the company id is filled; other company fields keep whatever EEmpresa's
            // constructor sets.
            Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
        }
    }
}
