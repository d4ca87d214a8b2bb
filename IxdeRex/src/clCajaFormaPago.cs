/*
 * Holds one register-to-payment-method link with audit users, dates and display names, and maps
 * the rows from CajasFormasPago.ObtenerFormasPagoPorCaja into a list of these objects. The data
 * arrives already limited to active links minus the excluded method names. Mapping has no per-row
 * recovery: the first conversion error logs once and returns the rows mapped before it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clCajaFormaPago
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdCajaFormaPago { get; set; }
        public int IdCaja { get; set; }
        public int IdFormaPago { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public string NombreCaja { get; set; }
        public string FormaPago { get; set; }
        public string ClaveSAT { get; set; }
        public bool ContabilizaDocumentos { get; set; }
        public bool UsaReferencia { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }

        /// <summary>
        /// Leaves strings null and both dates at DateTime.MinValue.
        /// </summary>
        public clCajaFormaPago()
        {
        }
        /// <summary>
        /// Starts both audit dates at 1 January 1900, parsed from text, instead of
        /// DateTime.MinValue. Strings start as "" and flags as false.
        /// </summary>
        public clCajaFormaPago(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdCajaFormaPago = 0;
            this.IdCaja = 0;
            this.IdFormaPago = 0;
            this.IdUsuarioAlta = 0;
            this.FechaHoraAlta = DateTime.Parse("01/01/1900");
            this.IdUsuarioCambio = 0;
            this.FechaHoraCambio = DateTime.Parse("01/01/1900");
            this.Baja = false;
            this.NombreCaja = "";
            this.FormaPago = "";
            this.ClaveSAT = "";
            this.ContabilizaDocumentos = false;
            this.UsaReferencia = false;
            this.UsuarioAlta = "";
            this.UsuarioCambio = "";
        }

        /// <summary>
        /// Uses no instance state. Returns an empty list when the register has no active links or
        /// the first row fails.
        /// </summary>
        public List<clCajaFormaPago> ObtenerFormasPagoPorCaja(int idLicencia, int idUsuario, int IdCaja)
        {
            var lstClCajaFormaPago = new List<clCajaFormaPago>();
            DataTable dtConsulta = CajasFormasPago.ObtenerFormasPagoPorCaja(idLicencia, idUsuario, IdCaja);
            try
            {
                foreach (DataRow r in dtConsulta.Rows)
                {
                    // Dates go through ToString and DateTime.Parse, so they round-trip via the
                    // current culture. A DBNull date becomes "", which Parse rejects with
                    // FormatException, ending the loop. Every numeric and boolean column is
                    // unguarded in the same way.
                    lstClCajaFormaPago.Add(new clCajaFormaPago()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCajaFormaPago = Convert.ToInt32(r["IdCajaFormaPago"]),
                        IdCaja = Convert.ToInt32(r["IdCaja"]),
                        IdFormaPago = Convert.ToInt32(r["IdFormaPago"]),
                        IdUsuarioAlta = Convert.ToInt32(r["IdUsuarioAlta"]),
                        FechaHoraAlta = DateTime.Parse(r["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = Convert.ToInt32(r["IdUsuarioCambio"]),
                        FechaHoraCambio = DateTime.Parse(r["FechaHoraCambio"].ToString()),
                        Baja = Convert.ToBoolean(r["Baja"]),
                        NombreCaja = r["NombreCaja"].ToString(),
                        FormaPago = r["FormaPago"].ToString(),
                        ClaveSAT = r["ClaveSAT"].ToString(),
                        ContabilizaDocumentos = Convert.ToBoolean(r["ContabilizaDocumentos"]),
                        UsaReferencia = Convert.ToBoolean(r["UsaReferencia"]),
                        UsuarioAlta = r["UsuarioAlta"].ToString(),
                        UsuarioCambio = r["UsuarioCambio"].ToString()
                    });
                }
            }
            catch (Exception excepcion)
            {
                // Logs and falls through, so a failure mid-table yields a partial list rather than
                // an exception.
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "clCajaFormaPago.cs");
            }
            return lstClCajaFormaPago;
        }
    }
}
