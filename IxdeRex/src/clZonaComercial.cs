/*
 * Lists zones from the same Zonas.ObtenerZonas query as clZona, but holds only IdZona and Nombre,
 * and its second constructor sets those two directly.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clZonaComercial
    {
        public int IdZona { get; set; }
        public string Nombre { get; set; }

        public clZonaComercial()
        { }

        public clZonaComercial(
            int pIdZona, string pNombre)
        {
            this.IdZona = pIdZona;
            this.Nombre = pNombre;
        }

        public List<clZonaComercial> ListaZonas(int idLicencia, int idUsuario)
        {
            List<clZonaComercial> lstZonas = new List<clZonaComercial>();
            // No try here, so query and conversion errors propagate to the caller.
            DataTable Dt = Zonas.ObtenerZonas(idLicencia, idUsuario);
            foreach (DataRow Dr in Dt.Rows)
            {
                lstZonas.Add(new clZonaComercial() { IdZona = Convert.ToInt32(Dr["IdZona"]), Nombre = Dr["Nombre"].ToString() });
            }
            return lstZonas;
        }
    }
}
