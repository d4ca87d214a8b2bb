/*
 * Holds one product-or-service catalogue entry, either blank with strings set to "" and flags
 * false, or read from a DataRow that supplies only the code and the description.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EProdServSAT
    {
        public string c_ProdServSAT { get; set; }
        public string descripcion { get; set; }
        public bool incluirIvaTraslado { get; set; }
        public bool incluirEPSTraslado { get; set; }
        public bool estimuloFrancaFronteriza { get; set; }
        public string complementoQueDebeIncluir { get; set; }
        public string palabrasSimilares { get; set; }

        public EProdServSAT()
        {
            c_ProdServSAT = "";
            descripcion = "";
            incluirIvaTraslado = false;
            incluirEPSTraslado = false;
            complementoQueDebeIncluir = "";
            estimuloFrancaFronteriza = false;
            palabrasSimilares = "";
        }

        public EProdServSAT(DataRow dr)
        {
            // The code comes from column c_ClaveProdServ and has no column check; the flags stay
            // false and the other strings stay null.
            c_ProdServSAT = dr["c_ClaveProdServ"].ToString().Trim();
            descripcion = dr["Descripcion"].ToString().Trim();
        }
    }
}
