/*
 * Maps one data row to a link between a user and a company, with audit ids and times for creation
 * and last change. The parameterless constructor only sets Usuario to an empty string, so that
 * field is never null.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EUsuarioEmpresa
    {
        public int IdUsuarioEmpresa { get; set; }
        public int IdUsuario { get; set; }
        public string Usuario { get; set; }
        public EEmpresaCombo Empresa { get; set; }
        public Boolean EnUso { get; set; }
        public Boolean PermitirEliminar { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }


        public EUsuarioEmpresa()
        {
            Usuario = "";
        }

        public EUsuarioEmpresa(DataRow dr)
        {
            // Each numeric field uses an as-cast, so only a value boxed as int is taken; a column
            // of another numeric type, or DBNull, gives 0 instead of throwing.
            IdUsuarioEmpresa = !Utilerias.ValidaColumna(dr, "IdUsuarioEmpresa") ? 0 : (dr["IdUsuarioEmpresa"] as int? ?? default(int));
            IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuario") ? 0 : (dr["IdUsuario"] as int? ?? default(int));
            Usuario = !Utilerias.ValidaColumna(dr, "Usuario") ? "" : dr["Usuario"].ToString();
            Empresa = new EEmpresaCombo(dr, "Empresa");
            // Flags are read as ints: only a boxed int equal to 1 yields true, while 0, DBNull or
            // a non-int value all yield false.
            EnUso = Utilerias.ValidaColumna(dr, "EnUso") ? (dr["EnUso"] as int? ?? default(int)) == 1 : false;
            PermitirEliminar = Utilerias.ValidaColumna(dr, "PermitirEliminar") ? (dr["PermitirEliminar"] as int? ?? default(int)) == 1 : false;
            IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : (dr["IdUsuarioAlta"] as int? ?? default(int));
            // A row without the column and a row with a null date both end up as
            // DateTime.MinValue.
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? dr["FechaHoraAlta"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue;
            IdUsuarioCambio = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : (dr["IdUsuarioCambio"] as int? ?? default(int));
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? dr["FechaHoraCambio"] as DateTime? ?? DateTime.MinValue : DateTime.MinValue;
        }
    }
}
