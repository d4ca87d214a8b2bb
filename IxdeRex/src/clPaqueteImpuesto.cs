/*
 * Turns the rows of a tax-by-package query into a list of clPaqueteImpuesto objects.
 * ObtenerPaquetesImpuestos picks one of two Impuestos.Asociaciones queries depending on whether a
 * company id was given. It then copies each row field by field, using Utilerias.ValidaColumna to
 * decide whether to read a column or fall back to 0, an empty string or false. A failure while
 * copying rows is logged through Sql.RegistrarError and the rows built so far are returned. The
 * query call sits before the try, so its exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clPaqueteImpuesto
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        
        public int IdPaqueteImpuesto { get; set; }
        public int IdPaquete { get; set; }
        public string Tipo { get; set; }
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public decimal TasaOCuota { get; set; }
        public bool Baja { get; set; }
        public string Identificador { get; set; }
        public string Desglosar { get; set; }
        public string AplicarEn { get; set; }
        public int Orden { get; set; }

        public clPaqueteImpuesto() { }
        /// <summary>
        /// Builds a status-only result: the given code and message, with every data field reset to
        /// 0, an empty string or false.
        /// </summary>
        public clPaqueteImpuesto(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdPaqueteImpuesto = 0;
            IdPaquete = 0;
            Tipo = "";
            Impuesto = "";
            TipoFactor = "";
            TasaOCuota = 0;
            Baja = false;
            Identificador = "";
            Desglosar = "";
            AplicarEn = "";
            Orden = 0;
        }

        /// <summary>
        /// Reads none of this instance's fields, so it can be called on any instance, including one
        /// from the parameterless constructor.
        /// </summary>
        public List<clPaqueteImpuesto> ObtenerPaquetesImpuestos(int idLicencia, int idUsuario, int? idEmpresa)
        {
            var ListaPaquetesImpuestos = new List<clPaqueteImpuesto>();
            // A null idEmpresa selects the query without a company filter; otherwise the value is
            // unwrapped with Convert.ToInt32.
            DataTable dt = idEmpresa == null ? Impuestos.Asociaciones.ObtenerPaquetesImpuestosDesconectado(idLicencia, idUsuario) : Impuestos.Asociaciones.ObtenerPaquetesImpuestosPorEmpresaDesconectado(idLicencia, idUsuario, Convert.ToInt32(idEmpresa));

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Items come from the parameterless constructor and the mapping does not set
                    // the status, so IdRespuesta stays 0 and MensajeRespuesta stays null. Baja is
                    // false whenever its column fails the check, because the && skips the read.
                    ListaPaquetesImpuestos.Add(new clPaqueteImpuesto
                    {
                        IdPaqueteImpuesto = !Utilerias.ValidaColumna(dr, "IdPaqueteImpuesto") ? 0 : Convert.ToInt32(dr["IdPaqueteImpuesto"]),
                        IdPaquete = !Utilerias.ValidaColumna(dr, "IdPaquete") ? 0 : Convert.ToInt32(dr["IdPaquete"]),
                        Tipo = !Utilerias.ValidaColumna(dr, "Tipo") ? "" : dr["Tipo"].ToString(),
                        Impuesto = !Utilerias.ValidaColumna(dr, "Impuesto") ? "" : dr["Impuesto"].ToString(),
                        TipoFactor = !Utilerias.ValidaColumna(dr, "TipoFactor") ? "" : dr["TipoFactor"].ToString(),
                        TasaOCuota = !Utilerias.ValidaColumna(dr, "TasaOCuota") ? 0 : Convert.ToDecimal(dr["TasaOCuota"]),
                        Baja = Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]),
                        Identificador = !Utilerias.ValidaColumna(dr, "Identificador") ? "" : dr["Identificador"].ToString(),
                        Desglosar = !Utilerias.ValidaColumna(dr, "Desglosar") ? "" : dr["Desglosar"].ToString(),
                        AplicarEn = !Utilerias.ValidaColumna(dr, "AplicarEn") ? "" : dr["AplicarEn"].ToString(),
                        Orden = !Utilerias.ValidaColumna(dr, "Orden") ? 0 : Convert.ToInt32(dr["Orden"])
                    });
                }
            }
            catch (Exception ex)
            {
                // Not rethrown: if the third row throws, the list holds the first two rows and the
                // caller sees no sign of the error.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPaqueteImpuesto.cs");
            }

            return ListaPaquetesImpuestos;
        }
    }
}
