/*
 * Loads return policies the same way as clPoliticaDevolucion, from the same PoliticasDevoluciones
 * query. The difference is that every numeric and date cell is first turned into a string and then
 * parsed. Each row becomes an instance with code 0 and "Exito!"; a failing row is logged, and the
 * list built so far is returned.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace IxdeRex
{
    public class clPoliticasDevoluciones
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdPoliticaDevolucion { get; set; }
        public string PoliticaDevolucion { get; set; }
        public string Valor { get; set; }
        public int IdUsuarioCambio { get; set; }
        public string UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }

        public clPoliticasDevoluciones()
        { }

        public clPoliticasDevoluciones(
            int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;

            this.IdPoliticaDevolucion = 0;
            this.PoliticaDevolucion = "";
            this.Valor = "";
            this.IdUsuarioCambio = 0;
            this.UsuarioCambio = "";
            // Builds 1 January 1900 from its parts, so unlike DateTime.Parse it does not depend on
            // the current culture.
            this.FechaHoraCambio = new DateTime(1900, 1, 1);
        }

        //metodo que carga la lista con las politicas de devoluciones
        public List<clPoliticasDevoluciones> ObtenerPoliticasDevoluciones(int idLicencia, int idUsuario)
        {
            List<clPoliticasDevoluciones> ListaObjetos = new List<clPoliticasDevoluciones>();
            // Not inside the try, so a failure in the query propagates unlogged.
            DataTable Dt = PoliticasDevoluciones.ObtenerPoliticasDevoluciones(idLicencia, idUsuario);
            try
            {
                // Because each cell passes through ToString, a DBNull becomes "" and
                // Convert.ToInt32 or Convert.ToDateTime throws FormatException. A DateTime cell is
                // written out as text and read back using the current culture.
                foreach (DataRow Dr in Dt.Rows)
                    ListaObjetos.Add(new clPoliticasDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdPoliticaDevolucion = Convert.ToInt32(Dr["IdPoliticaDevolucion"].ToString()),
                        PoliticaDevolucion = Dr["PoliticaDevolucion"].ToString(),
                        Valor = Dr["Valor"].ToString(),
                        IdUsuarioCambio = Convert.ToInt32(Dr["IdUsuarioCambio"].ToString()),
                        UsuarioCambio = Dr["UsuarioCambio"].ToString(),
                        FechaHoraCambio = Convert.ToDateTime(Dr["FechaHoraCambio"].ToString()),
                    });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPoliticasDevoluciones.cs");
            }
            return ListaObjetos;
        }
    }
}
