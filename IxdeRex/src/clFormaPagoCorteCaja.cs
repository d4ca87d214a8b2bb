/*
 * Maps the rows FormasPagoCorteCaja returns for one IdCorteCaja into instances of this same class,
 * which serves as both the row holder and the query entry point. Mapped items carry IdRespuesta 0
 * and "Exito!". The two-argument constructor instead builds an item with a caller-chosen status
 * and empty data. A conversion error is passed to Sql.RegistrarError and ends the loop, so the
 * caller receives only the rows mapped before it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clFormaPagoCorteCaja
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdFormaPagoCorteCaja { get; set; }
        public int IdFormaPago { get; set; }
        public int IdCorteCaja { get; set; }
        public decimal Importe { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string FormaPago { get; set; }
        public string ClaveSATFormaPago { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public decimal Cambio { get; set; }

        /// <summary>
        /// Leaves strings null and dates at DateTime.MinValue; the row mapper starts from this
        /// constructor and then sets every property.
        /// </summary>
        public clFormaPagoCorteCaja() { }

        public clFormaPagoCorteCaja(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdFormaPagoCorteCaja = 0;
            IdFormaPago = 0;
            IdCorteCaja = 0;
            Importe = 0;
            IdUsuarioAlta = 0;
            // Day and month are both 1, so day-first and month-first cultures parse this to the
            // same 1900-01-01.
            FechaHoraAlta = DateTime.Parse("01/01/1900");
            IdUsuarioCambio = 0;
            FechaHoraCambio = DateTime.Parse("01/01/1900");
            FormaPago = "";
            ClaveSATFormaPago = "";
            UsuarioAlta = "";
            UsuarioCambio = "";
            Cambio = 0;
        }

        /// <summary>
        /// The IdCorteCaja parameter hides the property of the same name, so inside this method
        /// that name means the argument.
        /// </summary>
        public List<clFormaPagoCorteCaja> ObtenerFormasPagoCorteCajaPorIdCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            List<clFormaPagoCorteCaja> ListFormasPagoCorte = new List<clFormaPagoCorteCaja>();
            // Runs before the try, so an exception from the fetch reaches the caller rather than
            // Sql.RegistrarError.
            DataTable dtLista = FormasPagoCorteCaja.ObtenerFormasPagoCorteCajaPorIdCorteCaja(idLicencia, idUsuario, IdCorteCaja);

            try
            {
                // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, and the indexer throws on
                // a missing column, so every column read below must exist and hold a value.
                foreach (DataRow dr in dtLista.Rows)
                {
                    ListFormasPagoCorte.Add(new clFormaPagoCorteCaja
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdFormaPagoCorteCaja = Convert.ToInt32(dr["IdFormaPagoCorteCaja"]),
                        IdFormaPago = Convert.ToInt32(dr["IdFormaPago"]),
                        IdCorteCaja = Convert.ToInt32(dr["IdCorteCaja"]),
                        Importe = Convert.ToDecimal(dr["Importe"]),
                        IdUsuarioAlta = Convert.ToInt32(dr["IdUsuarioAlta"]),
                        FechaHoraAlta = DateTime.Parse(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]),
                        FechaHoraCambio = DateTime.Parse(dr["FechaHoraCambio"].ToString()),
                        FormaPago = dr["FormaPago"].ToString(),
                        ClaveSATFormaPago = dr["ClaveSATFormaPago"].ToString(),
                        UsuarioAlta = dr["UsuarioAlta"].ToString(),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        Cambio = Convert.ToDecimal(dr["Cambio"])
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clFormaPagoCorteCaja.cs");
            }

            return ListFormasPagoCorte;
        }
    }
}
