/*
 * Converts ConceptoSkim rows, each with a name, IdTipoSkim and TipoSkim, the IdUsuarioAlta and
 * IdUsuarioCambio ids with their user names, the FechaHoraAlta and FechaHoraCambio timestamps and
 * a Baja flag, into clConceptosSkims objects. ObtenerConceptosSkims fetches the table from
 * ConceptosSkim.ObtenerConceptosSkim and builds one new object per row, marking each with response
 * code 0 and "Éxito!"; the receiving instance is not used.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clConceptosSkims
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdConceptoSkim { get; set; }
        public string ConceptoSkim { get; set; }
        public int IdTipoSkim { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public string TipoSkim { get; set; }

        public clConceptosSkims()
        {
        }

        /// <summary>
        /// Status-only constructor: code and message come from the arguments; numeric fields are 0,
        /// strings empty, and both timestamps the same fixed date set here rather than DateTime's
        /// default value.
        /// </summary>
        public clConceptosSkims(int idRespuesta, string mensajeRespuesta)
        {
            this.IdRespuesta = idRespuesta;
            this.MensajeRespuesta = mensajeRespuesta;
            this.IdConceptoSkim = 0;
            this.ConceptoSkim = "";
            this.IdTipoSkim = 0;
            this.IdUsuarioAlta = 0;
            this.FechaHoraAlta = new DateTime(1900, 1, 1);
            this.IdUsuarioCambio = 0;
            this.FechaHoraCambio = new DateTime(1900, 1, 1);
            this.Baja = false;
            this.UsuarioAlta = "";
            this.UsuarioCambio = "";
            this.TipoSkim = "";
        }

        /// <summary>
        /// Función que devuelve la lista de ConceptosSkim
        /// </summary>
        /// <param name="idLicencia">IdLicencia del usuario</param>
        /// <param name="idUsuario">IdUsuario que esta realizando la búsqueda</param>
        /// <returns>Lista de ConceptosSkim</returns>
        public List<clConceptosSkims> ObtenerConceptosSkims(int idLicencia, int idUsuario)
        {
            List<clConceptosSkims> listaConceptosSkims = new List<clConceptosSkims>();
            // Called outside the try, so exceptions from the fetch go straight to the caller.
            DataTable conceptosSkims = ConceptosSkim.ObtenerConceptosSkim(idLicencia, idUsuario);

            try
            {
                foreach (DataRow drwConceptoSkim in conceptosSkims.Rows)
                {
                    // Unlike the category readers, numbers, dates and Baja are converted from the
                    // column object itself, not its text: Convert.ToInt32, ToDateTime and
                    // ToBoolean accept the typed values directly, and a null column (DBNull) makes
                    // them throw InvalidCastException. Only the three name columns tolerate nulls,
                    // becoming empty strings.
                    listaConceptosSkims.Add(
                        new clConceptosSkims()
                        {
                            IdRespuesta = 0,
                            MensajeRespuesta = "Éxito!",
                            IdConceptoSkim = Convert.ToInt32(drwConceptoSkim["IdConceptoSkim"]),
                            ConceptoSkim = drwConceptoSkim["ConceptoSkim"].ToString(),
                            IdTipoSkim = Convert.ToInt32(drwConceptoSkim["IdTipoSkim"]),
                            IdUsuarioAlta = Convert.ToInt32(drwConceptoSkim["IdUsuarioAlta"]),
                            FechaHoraAlta = Convert.ToDateTime(drwConceptoSkim["FechaHoraAlta"]),
                            IdUsuarioCambio = Convert.ToInt32(drwConceptoSkim["IdUsuarioCambio"]),
                            FechaHoraCambio = Convert.ToDateTime(drwConceptoSkim["FechaHoraCambio"]),
                            Baja = Convert.ToBoolean(drwConceptoSkim["Baja"]),
                            UsuarioAlta = drwConceptoSkim["UsuarioAlta"].ToString(),
                            UsuarioCambio = drwConceptoSkim["UsuarioCambio"].ToString(),
                            TipoSkim = drwConceptoSkim["TipoSkim"].ToString()
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                // The loop ends at the first failing row; earlier rows stay in the returned list
                // and the exception goes to Sql.RegistrarError with this file name.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clConceptosSkims.cs");
            }

            return listaConceptosSkims;
        }
    }
}
