/*
 * Builds an API key permission entry from one data row: group, method, permission text,
 * description, sort order, visibility, a detail id and a granted flag. A column that fails the
 * Utilerias.ValidaColumna check leaves 0, an empty string or false.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EPermisoApiKey
    {
        public int IdPermisoApiKey { get; set; }
        public string Grupo { get; set; }
        public string Metodo { get; set; }
        public string Permiso { get; set; }
        public string Descripcion { get; set; }
        public double Orden { get; set; }
        public bool Visible { get; set; }
        public int IdDetallePermisoApiKey { get; set; }
        public bool TienePermiso { get; set; }
        
        public EPermisoApiKey()
        {
        }

        public EPermisoApiKey(DataRow dr)
        {
            IdPermisoApiKey = (Utilerias.ValidaColumna(dr, "IdPermisoApiKey", false)) ? dr["IdPermisoApiKey"] as int? ?? 0 : 0;
            Grupo = (Utilerias.ValidaColumna(dr, "Grupo", false)) ? dr["Grupo"].ToString() : "";
            Metodo = (Utilerias.ValidaColumna(dr, "Metodo", false)) ? dr["Metodo"].ToString() : "";
            Permiso = (Utilerias.ValidaColumna(dr, "Permiso", false)) ? dr["Permiso"].ToString() : "";
            Descripcion = (Utilerias.ValidaColumna(dr, "Descripcion", false)) ? dr["Descripcion"].ToString() : "";
            // Orden is kept only when boxed as double. A decimal 1.5m or a float gives 0, as does
            // DBNull.
            Orden = (Utilerias.ValidaColumna(dr, "Orden", false)) ? dr["Orden"] as double? ?? 0 : 0;
            // Visible is true only for a boxed bool true, and is read only after the check passes.
            Visible = Utilerias.ValidaColumna(dr, "Visible", false) && (dr["Visible"] as bool? ?? false);
            IdDetallePermisoApiKey = (Utilerias.ValidaColumna(dr, "IdDetallePermisoApiKey", false)) ? dr["IdDetallePermisoApiKey"] as int? ?? 0 : 0;
            // Unlike Visible, TienePermiso goes through Convert.ToBoolean, so an int 1 or the
            // string "True" also yields true.
            TienePermiso = Utilerias.ValidaColumna(dr, "TienePermiso", false) && Convert.ToBoolean(dr["TienePermiso"]);
        }
    }
}
