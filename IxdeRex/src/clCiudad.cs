/*
 * Looks up cities through four Ciudades queries: by city id, by state id, by name and by exact
 * name. Every returned row is mapped into a clCiudad using the same field mapping in all four
 * methods. Each method follows one path: it runs the query outside the try, converts the rows
 * inside it, logs any conversion exception through Sql.RegistrarError tagged with this file's
 * name, and returns whatever list it has built. Each mapped row is marked as a success with code
 * 0. No state is shared between calls, because each call builds a fresh list.
 */
using IdeaTransferContPAQi;
using System;
using System.Collections.Generic;

namespace IxdeRex
{
    public class clCiudad
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdCiudad { get; set; }

        public int IdEstado { get; set; }
        public string Nombre { get; set; }

        public string NombreEstado { get; set; }

        public int IdPais { get; set; }

        public string NombrePais { get; set; }

        public string ClaveSATEstado { get; set; }

        public clCiudad()
        {

        }
        /// <summary>
        /// Builds a response-only instance. The ids become 0 and the texts become empty, so callers
        /// read only IdRespuesta and MensajeRespuesta.
        /// </summary>
        public clCiudad(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            IdCiudad = 0;
            IdEstado = 0;
            Nombre = "";
            NombreEstado = "";
            IdPais = 0;
            NombrePais = "";
            ClaveSATEstado = "";
        }
        /// <summary>
        /// Returns a list even for a single id. An id with no row gives an empty list, not null.
        /// </summary>
        public List<clCiudad> ObtenerCiudad(int idLicencia, int idUsuario, int IdCiudad)
        {
            List<clCiudad> rs = new List<clCiudad>();

            // This call sits outside the try, so a failure in the query itself reaches the caller
            // without being logged.
            System.Data.DataTable dtResult = Ciudades.ObtenerCiudad(idLicencia, idUsuario, IdCiudad);
            try
            {
                foreach (System.Data.DataRow Rw in dtResult.Rows)
                {
                    // IdEstado and IdPais become 0 when their column is DBNull, but IdCiudad has
                    // no such guard. A null city id therefore throws inside the loop and is
                    // logged. Text columns that are DBNull become empty strings through ToString.
                    rs.Add(new clCiudad()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCiudad = Convert.ToInt32(Rw["IdCiudad"]),
                        IdEstado = (Rw["IdEstado"] == DBNull.Value) ? 0 : Convert.ToInt32(Rw["IdEstado"]),
                        Nombre = Rw["Nombre"].ToString(),
                        NombreEstado = Rw["NombreEstado"].ToString(),
                        IdPais = (Rw["IdPais"] == DBNull.Value) ? 0 : Convert.ToInt32(Rw["IdPais"]),
                        NombrePais = Rw["NombrePais"].ToString(),
                        ClaveSATEstado = Rw["ClaveSATEstado"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // After a logged failure, the rows converted before it are still returned, and
                // nothing in the list marks the error.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCiudad.cs");
            }


            return rs;
        }

        /// <summary>
        /// Uses the same mapping as ObtenerCiudad and differs only in the query. A change to the
        /// row layout must be repeated in all four methods.
        /// </summary>
        public List<clCiudad> ObtenerCiudadesPorEstado(int idLicencia, int idUsuario, int IdEstado)
        {
            List<clCiudad> rs = new List<clCiudad>();

            // An IdEstado with no cities gives an empty list.
            System.Data.DataTable dtResult = Ciudades.ObtenerCiudadesPorEstado(idLicencia, idUsuario, IdEstado);
            try
            {
                foreach (System.Data.DataRow Rw in dtResult.Rows)
                {
                    rs.Add(new clCiudad()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCiudad = Convert.ToInt32(Rw["IdCiudad"]),
                        IdEstado = (Rw["IdEstado"] == DBNull.Value) ? 0 : Convert.ToInt32(Rw["IdEstado"]),
                        Nombre = Rw["Nombre"].ToString(),
                        NombreEstado = Rw["NombreEstado"].ToString(),
                        IdPais = (Rw["IdPais"] == DBNull.Value) ? 0 : Convert.ToInt32(Rw["IdPais"]),
                        NombrePais = Rw["NombrePais"].ToString(),
                        ClaveSATEstado = Rw["ClaveSATEstado"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCiudad.cs");
            }


            return rs;
        }

        /// <summary>
        /// Passes NombreCiudad to the query unchanged. How the name is matched is decided by
        /// Ciudades.ObtenerCiudadPorNombre, not here.
        /// </summary>
        public List<clCiudad> ObtenerCiudadPorNombre(int idLicencia, int idUsuario, string NombreCiudad)
        {
            List<clCiudad> rs = new List<clCiudad>();

            System.Data.DataTable dtResult = Ciudades.ObtenerCiudadPorNombre(idLicencia, idUsuario, NombreCiudad);
            try
            {
                foreach (System.Data.DataRow Rw in dtResult.Rows)
                {
                    rs.Add(new clCiudad()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCiudad = Convert.ToInt32(Rw["IdCiudad"]),
                        IdEstado = (Rw["IdEstado"] == DBNull.Value) ? 0 : Convert.ToInt32(Rw["IdEstado"]),
                        Nombre = Rw["Nombre"].ToString(),
                        NombreEstado = Rw["NombreEstado"].ToString(),
                        IdPais = (Rw["IdPais"] == DBNull.Value) ? 0 : Convert.ToInt32(Rw["IdPais"]),
                        NombrePais = Rw["NombrePais"].ToString(),
                        ClaveSATEstado = Rw["ClaveSATEstado"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCiudad.cs");
            }


            return rs;


        }

        /// <summary>
        /// Pairs with ObtenerCiudadPorNombre but calls the exact-name query. The row mapping,
        /// logging and return path are identical.
        /// </summary>
        public List<clCiudad> ObtenerCiudadPorNombreExacto(int idLicencia, int idUsuario, string NombreCiudad)
        {
            List<clCiudad> rs = new List<clCiudad>();

            System.Data.DataTable dtResult = Ciudades.ObtenerCiudadPorNombreExacto(idLicencia, idUsuario, NombreCiudad);
            try
            {
                foreach (System.Data.DataRow Rw in dtResult.Rows)
                {
                    rs.Add(new clCiudad()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCiudad = Convert.ToInt32(Rw["IdCiudad"]),
                        IdEstado = (Rw["IdEstado"] == DBNull.Value) ? 0 : Convert.ToInt32(Rw["IdEstado"]),
                        Nombre = Rw["Nombre"].ToString(),
                        NombreEstado = Rw["NombreEstado"].ToString(),
                        IdPais = (Rw["IdPais"] == DBNull.Value) ? 0 : Convert.ToInt32(Rw["IdPais"]),
                        NombrePais = Rw["NombrePais"].ToString(),
                        ClaveSATEstado = Rw["ClaveSATEstado"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCiudad.cs");
            }


            // Returns the list built so far, possibly empty, whether or not an exception was
            // logged.
            return rs;
        }
    }
}
