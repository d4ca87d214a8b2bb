/*
 * Turns DataTable rows from DetalleDevolucionImpuestos into clDetalleDevolucionImpuesto objects,
 * each marked with IdRespuesta 0 and "Éxito!". Two loaders repeat one row mapping and differ only
 * in the data call: one passes an IdDetalleDevolucionImpuesto value to
 * ObtenerDetalleDevolucionImpuesto, the other passes an IdDetalleDevolucion value to
 * ObtenerDetalleDevolucionImpuestos. On a conversion failure each passes the exception to
 * Sql.RegistrarError and returns the rows mapped so far.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clDetalleDevolucionImpuesto
    {
        /// <summary>
        /// The loaders set this pair to 0 and "Éxito!" on every row; the second constructor takes
        /// both from its caller.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdDetalleDevolucionImpuesto { get; set; }
        public int IdDetalleDevolucion { get; set; }
        public string Tipo { get; set; }
        /// <summary>
        /// Base, TasaOCuota and Importe are copied as stored; no code here checks that Importe
        /// follows from Base and TasaOCuota.
        /// </summary>
        public decimal Base { get; set; }
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public decimal TasaOCuota { get; set; }
        public decimal Importe { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string ClaveImpuesto { get; set; }

        /// <summary>
        /// Leaves strings null and dates at DateTime.MinValue; the loaders assign every property on
        /// the objects they build.
        /// </summary>
        public clDetalleDevolucionImpuesto()
        {

        }

        /// <summary>
        /// Every data field gets zero, "" or 1 January 1900, so only the code and message given by
        /// the caller carry information.
        /// </summary>
        public clDetalleDevolucionImpuesto(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdDetalleDevolucionImpuesto = 0;
            this.IdDetalleDevolucion = 0;
            this.Tipo = "";
            this.Base = 0;
            this.Impuesto = "";
            this.TipoFactor = "";
            this.TasaOCuota = 0;
            this.Importe = 0;
            this.IdUsuarioAlta = 0;
            this.FechaHoraAlta = new DateTime(1900, 1, 1);
            this.IdUsuarioCambio = 0;
            this.FechaHoraCambio = new DateTime(1900, 1, 1);
            this.ClaveImpuesto = "";

        }

        public List<clDetalleDevolucionImpuesto> ObtenerDetalleDevolucionImpuesto(int idLicencia, int idUsuario, int idDetalleDevolucionImpuesto)
        {
            List<clDetalleDevolucionImpuesto> lstDetalleDevolucionImpuesto = new List<clDetalleDevolucionImpuesto>();

            // Called outside the try, so an exception from the fetch itself reaches the caller.
            DataTable dtRespuesta = DetalleDevolucionImpuestos.ObtenerDetalleDevolucionImpuesto(idLicencia, idUsuario, idDetalleDevolucionImpuesto);


            try
            {
                foreach (DataRow row in dtRespuesta.Rows)
                {
                    clDetalleDevolucionImpuesto objClase = new clDetalleDevolucionImpuesto();
                    objClase.IdRespuesta = 0;
                    objClase.MensajeRespuesta = "Éxito!";

                    // Unlike clDetalleDevolucion, no column here has a DBNull guard: a null number
                    // turns into "" and Convert throws, which ends the loop.
                    objClase.IdDetalleDevolucionImpuesto = Convert.ToInt32(row["IdDetalleDevolucionImpuesto"].ToString());
                    objClase.IdDetalleDevolucion = Convert.ToInt32(row["IdDetalleDevolucion"].ToString());
                    objClase.Tipo = row["Tipo"].ToString();
                    objClase.Base = Convert.ToDecimal(row["Base"].ToString());
                    objClase.Impuesto = row["Impuesto"].ToString();
                    objClase.TipoFactor = row["TipoFactor"].ToString();
                    objClase.TasaOCuota = Convert.ToDecimal(row["TasaOCuota"].ToString());
                    objClase.Importe = Convert.ToDecimal(row["Importe"].ToString());
                    objClase.IdUsuarioAlta = Convert.ToInt32(row["IdUsuarioAlta"].ToString());
                    // The text round trip of the date drops fractional seconds and relies on the
                    // current culture for both writing and parsing.
                    objClase.FechaHoraAlta = Convert.ToDateTime(row["FechaHoraAlta"].ToString());
                    objClase.IdUsuarioCambio = Convert.ToInt32(row["IdUsuarioCambio"].ToString());
                    objClase.FechaHoraCambio = Convert.ToDateTime(row["FechaHoraCambio"].ToString());
                    objClase.ClaveImpuesto = row["ClaveImpuesto"].ToString();

                    // Only fully mapped objects are added, so a failing row never appears in the
                    // list.
                    lstDetalleDevolucionImpuesto.Add(objClase);
                }
            }
            catch (Exception ex)
            {
                // Processing stops at the first failing row; earlier rows stay in the list and
                // later ones are skipped.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleDevolucionImpuesto.cs");
            }

            // An empty table and an early failure can both give an empty list; the elements carry
            // no error mark.
            return lstDetalleDevolucionImpuesto;

        }

        /// <summary>
        /// Repeats the mapping of ObtenerDetalleDevolucionImpuesto line for line, so a column
        /// change must be made in both loaders.
        /// </summary>
        public List<clDetalleDevolucionImpuesto> ObtenerDetalleDevolucionImpuestos(int idLicencia, int idUsuario, int idDetalleDevolucion)
        {
            List<clDetalleDevolucionImpuesto> lstDetalleDevolucionImpuesto = new List<clDetalleDevolucionImpuesto>();

            // Passes idDetalleDevolucion to the plural data method, whose table may hold several
            // rows, and each row becomes one element.
            DataTable dtRespuesta = DetalleDevolucionImpuestos.ObtenerDetalleDevolucionImpuestos(idLicencia, idUsuario, idDetalleDevolucion);

            try
            {
                foreach (DataRow row in dtRespuesta.Rows)
                {
                    clDetalleDevolucionImpuesto objClase = new clDetalleDevolucionImpuesto();
                    objClase.IdRespuesta = 0;
                    objClase.MensajeRespuesta = "Éxito!";

                    objClase.IdDetalleDevolucionImpuesto = Convert.ToInt32(row["IdDetalleDevolucionImpuesto"].ToString());
                    objClase.IdDetalleDevolucion = Convert.ToInt32(row["IdDetalleDevolucion"].ToString());
                    objClase.Tipo = row["Tipo"].ToString();
                    objClase.Base = Convert.ToDecimal(row["Base"].ToString());
                    objClase.Impuesto = row["Impuesto"].ToString();
                    objClase.TipoFactor = row["TipoFactor"].ToString();
                    objClase.TasaOCuota = Convert.ToDecimal(row["TasaOCuota"].ToString());
                    objClase.Importe = Convert.ToDecimal(row["Importe"].ToString());
                    objClase.IdUsuarioAlta = Convert.ToInt32(row["IdUsuarioAlta"].ToString());
                    objClase.FechaHoraAlta = Convert.ToDateTime(row["FechaHoraAlta"].ToString());
                    objClase.IdUsuarioCambio = Convert.ToInt32(row["IdUsuarioCambio"].ToString());
                    objClase.FechaHoraCambio = Convert.ToDateTime(row["FechaHoraCambio"].ToString());
                    objClase.ClaveImpuesto = row["ClaveImpuesto"].ToString();

                    lstDetalleDevolucionImpuesto.Add(objClase);
                }
            }
            catch (Exception ex)
            {
                // Reports under the same file name as the other loader, so the two cannot be told
                // apart by that argument.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleDevolucionImpuesto.cs");
            }

            return lstDetalleDevolucionImpuesto;

        }


    }
}
