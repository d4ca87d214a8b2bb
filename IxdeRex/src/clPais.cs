/*
 * Fetches the country list from Paises.ObtenerPaises for a licence and user. It maps each row's
 * IdPais and Nombre into an instance of this class with status 0 and "Exito!". Conversion errors
 * go to Sql.RegistrarError, and the partial list is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clPais
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdPais { get; set; }
        public string Nombre { get; set; }

        public clPais() { }

        public clPais(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdPais = 0;
            Nombre = "";
        }

        public List<clPais> ObtenerPaises(int idLicencia, int idUsuario)
        {
            List<clPais> ListPaises = new List<clPais>();

            DataTable dtLista = Paises.ObtenerPaises(idLicencia, idUsuario);

            try
            {

                // IdPais must hold a value, since Convert.ToInt32 throws on DBNull and stops the
                // loop; a null Nombre becomes an empty string.
                foreach (DataRow dr in dtLista.Rows)
                {
                    ListPaises.Add(new clPais
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdPais = Convert.ToInt32(dr["IdPais"]),
                        Nombre = dr["Nombre"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPais.cs");
            }

            return ListPaises;
        }

    }
}
