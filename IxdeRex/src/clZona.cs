/*
 * Fetches zones for a licence and user from Zonas.ObtenerZonas and maps each row's IdZona and
 * Nombre into a clZona with code 0 and "Exito!".
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clZona
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdZona { get; set; }
        public string Nombre { get; set; }

        public clZona()
        { }

        public clZona(
            int pIdRespuesta,string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdZona = 0;
            this.Nombre = "";
        }

        //metodo para obtener las zonas, sucursales, etc.
        public  List<clZona> ObtenerZonas(int idLicencia, int idUsuario)
        {
            List<clZona> ListaObjetos = new List<clZona>();
            // The query runs before the try, so its exceptions reach the caller unlogged.
            DataTable Dt = Zonas.ObtenerZonas(idLicencia, idUsuario);
            try
            {
                // A DBNull IdZona makes Convert.ToInt32 throw, which stops the loop. The error is
                // logged with this file name, and the zones already added are returned. A null
                // table is logged too and gives an empty list.
                foreach (DataRow Dr in Dt.Rows)
                    ListaObjetos.Add(new clZona()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdZona = Convert.ToInt32(Dr["IdZona"]),
                        Nombre = Dr["Nombre"].ToString(),
                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clZona.cs");
            }
            return ListaObjetos;
        }
    }
}
