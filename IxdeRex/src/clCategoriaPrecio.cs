/*
 * Reads the price categories for a license and user through CategoriasPrecios and turns each
 * returned row into a clCategoriaPrecio. The same class serves as both the data record and the
 * response holder through IdRespuesta and MensajeRespuesta. Each row that converts is marked with
 * code 0.
 */
using IdeaTransferContPAQi;
using System;
using System.Collections.Generic;

namespace IxdeRex
{
    public class clCategoriaPrecio
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdCategoriaPrecio { get; set; }

        public string CategoriaPrecio { get; set; }
        public decimal PorcDescuento { get; set; }

        public clCategoriaPrecio()
        {

        }
        /// <summary>
        /// Builds a response-only instance. The data fields are set to zero or empty, so only the
        /// code and message carry meaning.
        /// </summary>
        public clCategoriaPrecio(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            IdCategoriaPrecio = 0;
            CategoriaPrecio = "";
            PorcDescuento = 0;
        }
        public List<clCategoriaPrecio> ObtenerCategoriasPrecios(int idLicencia, int idUsuario)
        {
            List<clCategoriaPrecio> rs = new List<clCategoriaPrecio>();

            // This call sits outside the try, so an exception from the query reaches the caller
            // instead of being logged here.
            System.Data.DataTable dtResult = CategoriasPrecios.ObtenerCategoriasPrecios(idLicencia, idUsuario);
            try
            {
                foreach (System.Data.DataRow Rw in dtResult.Rows)
                {
                    rs.Add(new clCategoriaPrecio()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCategoriaPrecio = Convert.ToInt32(Rw["IdCategoriaPrecio"]),
                        CategoriaPrecio = Rw["CategoriaPrecio"].ToString(),
                        PorcDescuento = (Rw["PorcDescuento"] == DBNull.Value) ? 0 : Convert.ToDecimal(Rw["PorcDescuento"])
                    });
                }
            }
            catch (Exception ex)
            {
                // A failed row conversion ends the loop, and the rows already added are still
                // returned.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCategoriaPrecio.cs");
            }


            return rs;
        }
    }
}
