/*
 * Saves one payment through PagosMaestros.AgregarPagoMaestro from this object's fields, and reads
 * a user's payments back as instances of the same class. There are no response fields and no
 * try/catch, so any fetch or conversion error reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clPagoMaestroComercial
    {
        public int IdFormaPago { get; set; }
        public string ReferenciaPago { get; set; }
        public DateTime FechaHoraPago { get; set; }
        public decimal Importe { get; set; }
        public int IdReferencia { get; set; }
        public string TipoReferencia { get; set; }
        public string FormaPago { get; set; }

        public clPagoMaestroComercial()
        {
        }

        /// <summary>
        /// FechaHoraPago is stamped with the local time when the object is built, not when it is
        /// saved. Importe, IdReferencia and TipoReferencia are saved as 0 and "" unless set before
        /// AgregarPagoMaestro.
        /// </summary>
        public clPagoMaestroComercial(int pIdFormaPago, string pReferenciaPago)
        {
            IdFormaPago = pIdFormaPago;
            ReferenciaPago = pReferenciaPago;
            FechaHoraPago = System.DateTime.Now;
            Importe = 0;
            IdReferencia = 0;
            TipoReferencia = "";
            FormaPago = "";
        }

        /// <summary>
        /// Passes every field except FormaPago, which only the read path fills; returns whatever
        /// PagosMaestros reports.
        /// </summary>
        public bool AgregarPagoMaestro(int idLicencia, int idUsuario)
        {
            return IxdeRex.PagosMaestros.AgregarPagoMaestro(idLicencia, idUsuario,IdFormaPago,ReferenciaPago,FechaHoraPago,Importe,IdReferencia,TipoReferencia);
        }

        public List<clPagoMaestroComercial> ListaPagosMaestros( int idLicencia, int idUsuario)
        {
            List<clPagoMaestroComercial> ListClaves = new List<clPagoMaestroComercial>();
            DataTable dtLista = PagosMaestros.ObtenerPagosMaestrosPorUsuario(idLicencia, idUsuario);

            // A DBNull in any numeric or date column throws out of the method, and the rows mapped
            // so far are lost.
            foreach (DataRow dr in dtLista.Rows)
            {
                ListClaves.Add(new clPagoMaestroComercial 
                { 
                    IdFormaPago = Convert.ToInt32(dr["IdFormaPago"]), 
                    ReferenciaPago = dr["ReferenciaPago"].ToString(), 
                    FechaHoraPago = Convert.ToDateTime(dr["FechaHoraPago"]), 
                    Importe = Convert.ToDecimal(dr["Importe"]),
                    IdReferencia = Convert.ToInt32(dr["IdReferencia"]),
                    TipoReferencia = dr["TipoReferencia"].ToString(),
                    FormaPago = dr["FormaPago"].ToString()
                });
            }

            return ListClaves;
        }

    }
}
