/*
 * Looks up licence records by one of three keys, LicenciaIdeaTransfer, Nickname or IdLicencia,
 * each through the matching Licencias query, and maps every returned row into an instance of this
 * class. The three lookups share one shape: fetch a DataTable outside the try, then map each row
 * with status 0 and "Exito!". A conversion exception goes to Sql.RegistrarError with 0 and null in
 * place of licence and user ids. Results are lists, so callers handle zero or several matches
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clLicencia
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdLicencia { get; set; }
        public string Nickname { get; set; }
        public string LicenciaIdeaTransfer { get; set; }
        public string SerieIdeaTransfer { get; set; }

        /// <summary>
        /// Leaves the strings null; the lookups start from this constructor and set every property.
        /// </summary>
        public clLicencia() { }

        public clLicencia(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdLicencia = 0;
            Nickname = "";
            LicenciaIdeaTransfer = "";
            SerieIdeaTransfer = "";
        }

        /// <summary>
        /// The fetch runs before the try, so an exception inside Licencias reaches the caller; only
        /// row mapping is guarded.
        /// </summary>
        public List<clLicencia> ObtenerLicenciaPorLicenciaIdeaTrasfer(string licenciaIdeaTransfer)
        {
            List<clLicencia> ListClaves = new List<clLicencia>();

            DataTable dtLista = Licencias.ObtenerLicenciaPorLicenciaIdeaTrasfer(licenciaIdeaTransfer);

            try
            {
                // Only IdLicencia can throw on DBNull here; the string columns go through
                // ToString, which turns DBNull into an empty string.
                foreach (DataRow dr in dtLista.Rows)
                {
                    ListClaves.Add(new clLicencia
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdLicencia = Convert.ToInt32(dr["IdLicencia"]),
                        Nickname = dr["Nickname"].ToString(),
                        LicenciaIdeaTransfer = dr["LicenciaIdeaTransfer"].ToString(),
                        SerieIdeaTransfer = dr["SerieIdeaTransfer"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Passes 0 and null in place of licence and user ids, then the rows mapped so far
                // are still returned.
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "clLicencia.cs");
            }

            return ListClaves;
        }

        public List<clLicencia> ObtenerLicenciaPorNickName(string nickName)
        {
            List<clLicencia> ListClaves = new List<clLicencia>();

            DataTable dtLista = Licencias.ObtenerLicenciaPorNickName(nickName);

            try
            {
                foreach (DataRow dr in dtLista.Rows)
                {
                    ListClaves.Add(new clLicencia
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdLicencia = Convert.ToInt32(dr["IdLicencia"]),
                        Nickname = dr["Nickname"].ToString(),
                        LicenciaIdeaTransfer = dr["LicenciaIdeaTransfer"].ToString(),
                        SerieIdeaTransfer = dr["SerieIdeaTransfer"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "clLicencia.cs");
            }

            return ListClaves;
        }

        /// <summary>
        /// The catch below still reports licence 0 rather than idLicencia, as the other two lookups
        /// do.
        /// </summary>
        public List<clLicencia> ObtenerLicencia(int idLicencia)
        {
            List<clLicencia> ListClaves = new List<clLicencia>();

            DataTable dtLista = Licencias.ObtenerLicencia(idLicencia);

            try
            {
                foreach (DataRow dr in dtLista.Rows)
                {
                    ListClaves.Add(new clLicencia
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdLicencia = Convert.ToInt32(dr["IdLicencia"]),
                        Nickname = dr["Nickname"].ToString(),
                        LicenciaIdeaTransfer = dr["LicenciaIdeaTransfer"].ToString(),
                        SerieIdeaTransfer = dr["SerieIdeaTransfer"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(0, null, ex.Message, ex.ToString(), "clLicencia.cs");
            }

            return ListClaves;
        }


    }
}
