/*
 * Represents a role with an id, a name, a description and a visibility flag, built either empty or
 * from a DataRow.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ERol
    {
        public int IdRol { get; set; }
        public String Rol { get; set; }
        public String Descripcion { get; set; }
        public Boolean Visible { get; set; }

        public ERol()
        {
            Rol = "";
            Descripcion = "";
        }
        public ERol(DataRow dr)
        {
            IdRol = !Utilerias.ValidaColumna(dr, "IdRol") ? 0 : Convert.ToInt32(dr["IdRol"]);
            Rol = !Utilerias.ValidaColumna(dr, "Rol") ? "" : dr["Rol"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            // When ValidaColumna rejects the column, the && stops before the column is read, so
            // Visible is false.
            Visible = Utilerias.ValidaColumna(dr, "Visible") && Convert.ToBoolean(dr["Visible"]);
        }
    }
}
