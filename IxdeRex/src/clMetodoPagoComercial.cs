/*
 * Reads the payment-method catalogue that SAT.ObtenerMetodosPago returns for a licence and user.
 * It maps each row's c_MetodoPago and Descripcion into an instance of this class tagged with
 * status 0 and "Exito!". Mapping errors go to Sql.RegistrarError, and the method returns whatever
 * was built before the failure.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clMetodoPagoComercial
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public string c_MetodoPago { get; set; }
        public string Descripcion { get; set; }

        public clMetodoPagoComercial() { }

        public clMetodoPagoComercial(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            c_MetodoPago = "";
            Descripcion = "";
        }

        public List<clMetodoPagoComercial> ObtenerMetodosPago( int idLicencia, int idUsuario)
        {
            List<clMetodoPagoComercial> ListMetodosPago = new List<clMetodoPagoComercial>();
            // Called before the try, so a failure in this fetch goes straight to the caller.
            DataTable dtLista = SAT.ObtenerMetodosPago(idLicencia, idUsuario);

            try
            {

                // Both columns are read with ToString, so DBNull becomes an empty string; only a
                // missing column throws here.
                foreach (DataRow dr in dtLista.Rows)
                {
                    ListMetodosPago.Add(new clMetodoPagoComercial
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        c_MetodoPago = dr["c_MetodoPago"].ToString(),
                        Descripcion = dr["Descripcion"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clMetodoPagoComercial.cs");
            }

            return ListMetodosPago;
        }
    }
}
