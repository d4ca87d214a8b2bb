/*
 * Business-logic layer for prospects: it reads rows from the Prospectos data class, maps each
 * DataRow through CrearEntidad into an EProspecto, and wraps insert and date-update calls in
 * EResultado objects. Every read method scopes its query by the token's IdLicencia and IdUsuario
 * and catches all exceptions, writing them to the console and returning an empty list or a blank
 * entity. The write methods validate the request first and build a newline-separated error text.
 * They call the data layer only when that text is empty, and any exception becomes an error
 * EResultado carrying ex.Message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using System.Text.RegularExpressions;

namespace IxdeRex.LogicaNegocios
{
    public static class LNProspecto
    {
        /// <summary>
        /// Returns prospects in any status for the token's license and user. Each row goes through
        /// CrearEntidad, which catches its own mapping errors, so this catch mostly sees
        /// data-access failures or a null token. It clears the list, so the caller gets either all
        /// rows or none, never a partial list.
        /// </summary>
        public static List<EProspecto> ObtenerProspectos(EToken token)
        {
            List<EProspecto> lts = new List<EProspecto>();
            try
            {
                DataTable dtbl = Prospectos.ObtenerProspectosCualquierEstatus(token.IdLicencia, token.IdUsuario);
                if (dtbl != null && dtbl.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtbl.Rows)
                    {
                        lts.Add(CrearEntidad(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                lts.Clear();
                Console.WriteLine(ex.ToString());
            }

            return lts;
        }

        /// <summary>
        /// Works like ObtenerProspectos but calls the data layer's CualquierEstatus variant that
        /// takes fechaHoraModificacion. How the date limits the rows is decided there.
        /// </summary>
        public static List<EProspecto> ObtenerProspectosPorFechaHoraModificacion(EToken token, DateTime fechaHoraModificacion)
        {
            List<EProspecto> lsProspectos = new List<EProspecto>();
            try
            {
                DataTable dtblProspectos = Prospectos.ObtenerProspectosPorFechaHoraModificacionCualquierEstatus(token.IdLicencia, token.IdUsuario, fechaHoraModificacion);
                if (dtblProspectos != null && dtblProspectos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtblProspectos.Rows)
                    {
                        lsProspectos.Add(CrearEntidad(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                lsProspectos.Clear();
                Console.WriteLine(ex.ToString());
            }

            return lsProspectos;
        }

        /// <summary>
        /// Calls the data-layer method without the CualquierEstatus suffix, unlike
        /// ObtenerProspectosPorFechaHoraModificacion. Row mapping and the empty list on failure are
        /// the same.
        /// </summary>
        public static List<EProspecto> ObtenerProspectosPorFechaHoraModificacionActivos(EToken token, DateTime fechaHoraModificacion)
        {
            List<EProspecto> lsProspectos = new List<EProspecto>();
            try
            {
                DataTable dtblProspectos = Prospectos.ObtenerProspectosPorFechaHoraModificacion(token.IdLicencia, token.IdUsuario, fechaHoraModificacion);
                if (dtblProspectos != null && dtblProspectos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtblProspectos.Rows)
                    {
                        lsProspectos.Add(CrearEntidad(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                lsProspectos.Clear();
                Console.WriteLine(ex.ToString());
            }

            return lsProspectos;
        }

        /// <summary>
        /// Calls Prospectos.ObtenerProspectos, the method without the CualquierEstatus suffix, and
        /// otherwise follows ObtenerProspectos line for line.
        /// </summary>
        public static List<EProspecto> ObtenerProspectosActivos(EToken token)
        {
            List<EProspecto> lts = new List<EProspecto>();
            try
            {
                DataTable dtbl = Prospectos.ObtenerProspectos(token.IdLicencia, token.IdUsuario);
                if (dtbl != null && dtbl.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtbl.Rows)
                    {
                        lts.Add(CrearEntidad(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                lts.Clear();
                Console.WriteLine(ex.ToString());
            }

            return lts;
        }

        /// <summary>
        /// Returns a blank EProspecto, not null, when the id has no row or the query fails, so
        /// callers can't use null to detect "not found". Only the first row is used if the data
        /// layer returns several.
        /// </summary>
        public static EProspecto ObtenerProspecto(EToken token, int idProspecto)
        {
            EProspecto entidad = new EProspecto();
            try
            {
                DataTable dtbl = Prospectos.ObtenerProspecto(token.IdLicencia, token.IdUsuario, idProspecto);

                if (dtbl != null && dtbl.Rows.Count > 0)
                {
                    DataRow dr = dtbl.Rows[0];
                    entidad = CrearEntidad(dr);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return entidad;
        }

        public static EResultado AgregarProspecto(EToken token, EProspectoAgregar Prospecto)
        {
            EResultado resultado = new EResultado();
            // Collects every validation message, each ending in \n, so several missing fields are
            // reported together. An empty string means the request passed.
            string errores = "";
            int resultadoEjecucion = 0;

            try
            {
                // A value of 0 counts as "not selected" for both the status id and the zone id.
                if (Prospecto.IdEstatusProspecto == 0) errores += "El campo Estatus Prospecto es obligatorio\n";
                if (Prospecto.IdZona == 0) errores += "El campo Zona es obligatorio\n";
                if (Prospecto.Alias == null || Prospecto.Alias == "") errores += "El campo Alias Prospecto es obligatorio\n";

                Regex regex9Digitos = new Regex(@"^([0-9A-Z]{3,4})\-*\s*([0-9]{6})\-*\s*([0-9A-Z]{0,3})?$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                Regex regexCP = new Regex(@"^[0-9]{5}$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                // A single address matches, and so do several addresses separated by ';', with an
                // optional trailing ';'. The 500 ms timeout makes a slow match throw
                // RegexMatchTimeoutException, which the catch below turns into an error result.
                Regex regexEmail = new Regex(@"^([\w+-.%]+@[\w-.]+\.[A-Za-z]{2,4};?)+$", RegexOptions.None, TimeSpan.FromMilliseconds(500));

                // Only a non-empty address is checked, so an empty contact email is accepted. A
                // null one reaches IsMatch, which throws ArgumentNullException, and the outer
                // catch reports ex.Message.
                if (Prospecto.CorreoContacto != string.Empty && !regexEmail.IsMatch(Prospecto.CorreoContacto)) errores += "El formato del campo Correo Contacto es incorrecto. Ejemplo: nombre@correo.com\n"; ;

                if (errores == "")
                {
                    // Lat and Lon are decimals narrowed to float for this call. The returned
                    // integer is treated as the new prospect's id.
                    resultadoEjecucion = Prospectos.AgregarProspectoRetId(token.IdLicencia, token.IdUsuario, Prospecto.IdZona, Prospecto.IdEstatusProspecto, Prospecto.Alias, Prospecto.Calle, Prospecto.NoExt, Prospecto.NoInt, Prospecto.Colonia, Prospecto.Localidad, Prospecto.Municipio, Prospecto.Estado, Prospecto.Pais, Prospecto.CP, Prospecto.Telefono1, Prospecto.Telefono2, Prospecto.NombreContacto, Prospecto.CorreoContacto, (float)Prospecto.Lat, (float)Prospecto.Lon, Prospecto.FechaHoraInicio, Prospecto.FechaHoraFin);
                }

                // resultadoEjecucion stays 0 when validation failed, so the else branch reports
                // the collected errores. If the insert itself returns 0 or less with no validation
                // errors, Mensaje is an empty string.
                if (resultadoEjecucion > 0)
                {
                    resultado.Exito = true;
                    resultado.Info.Estado = EstadoEntidad.Correcto;
                    // On success the message carries the new id as text; for example, 42 becomes
                    // "42".
                    resultado.Info.Mensaje = resultadoEjecucion.ToString();
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Estado = EstadoEntidad.Error;
                    resultado.Info.Mensaje = errores;
                }
            }
            catch (Exception ex)
            {
                resultado.Exito = false;
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }

            return resultado;
        }

        public static EResultado ModificarFechaHoraInicioProspecto(EToken token, EProspectoModificarFechaHoraInicio Prospecto)
        {
            EResultado resultado = new EResultado();
            string errores = "";
            bool resultadoEjecucion = false;

            try
            {
                // The data-layer update runs only when IdProspecto is non-zero. A 0 id leaves
                // resultadoEjecucion false and puts the message in errores.
                if (Prospecto.IdProspecto == 0) errores += "El campo Prospecto es obligatorio\n";

                if (errores == "")
                {
                    resultadoEjecucion = Prospectos.ModificarFechaHoraInicioProspecto(token.IdLicencia, token.IdUsuario, Prospecto.IdProspecto, Prospecto.FechaHoraInicio);
                }

                if (!resultadoEjecucion)
                {
                    resultado.Exito = true;
                    resultado.Info.Estado = EstadoEntidad.Correcto;
                    resultado.Info.Mensaje = resultadoEjecucion;
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Estado = EstadoEntidad.Error;
                    resultado.Info.Mensaje = errores;
                }
            }
            catch (Exception ex)
            {
                resultado.Exito = false;
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }

            return resultado;
        }

        public static EResultado ModificarFechaHoraFinProspecto(EToken token, EProspectoModificarFechaHoraFin Prospecto)
        {
            EResultado resultado = new EResultado();
            string errores = "";
            bool resultadoEjecucion = false;

            try
            {
                // Same guard as in ModificarFechaHoraInicioProspecto: a 0 id skips the data-layer
                // update.
                if (Prospecto.IdProspecto == 0) errores += "El campo Prospecto es obligatorio\n";

                if (errores == "")
                {
                    resultadoEjecucion = Prospectos.ModificarFechaHoraFinProspecto(token.IdLicencia, token.IdUsuario, Prospecto.IdProspecto, Prospecto.FechaHoraFin);
                }

                if (!resultadoEjecucion)
                {
                    resultado.Exito = true;
                    resultado.Info.Estado = EstadoEntidad.Correcto;
                    resultado.Info.Mensaje = resultadoEjecucion;
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Estado = EstadoEntidad.Error;
                    resultado.Info.Mensaje = errores;
                }
            }
            catch (Exception ex)
            {
                resultado.Exito = false;
                resultado.Info.Estado = EstadoEntidad.Error;
                resultado.Info.Mensaje = ex.Message;
            }

            return resultado;
        }

        /// <summary>
        /// Maps one prospect row into an EProspecto. A field is read only when
        /// Utilerias.ValidaColumna accepts that column for the row; otherwise it gets a default of
        /// 0 for ids and coordinates, "" for text, or 1 January 1900 for dates. Zone and status
        /// values go into the nested Zona and EstatusProspecto objects from the IdZona/NombreZona
        /// and IdEstatusProspecto/EstatusProspecto columns.
        /// </summary>
        internal static EProspecto CrearEntidad(DataRow dr)
        {
            EProspecto entidad = new EProspecto();
            try
            {
                entidad.IdProspecto = !Utilerias.ValidaColumna(dr, "IdProspecto") ? 0 : Convert.ToInt32(dr["IdProspecto"]);
                entidad.Alias = !Utilerias.ValidaColumna(dr, "Alias") ? "" : dr["Alias"].ToString();
                entidad.Calle = !Utilerias.ValidaColumna(dr, "Calle") ? "" : dr["Calle"].ToString();
                entidad.NoExt = !Utilerias.ValidaColumna(dr, "NoExt") ? "" : dr["NoExt"].ToString();
                entidad.NoInt = !Utilerias.ValidaColumna(dr, "NoInt") ? "" : dr["NoInt"].ToString();
                entidad.Colonia = !Utilerias.ValidaColumna(dr, "Colonia") ? "" : dr["Colonia"].ToString();
                entidad.Localidad = !Utilerias.ValidaColumna(dr, "Localidad") ? "" : dr["Localidad"].ToString();
                entidad.Municipio = !Utilerias.ValidaColumna(dr, "Municipio") ? "" : dr["Municipio"].ToString();
                entidad.Estado = !Utilerias.ValidaColumna(dr, "Estado") ? "" : dr["Estado"].ToString();
                entidad.Pais = !Utilerias.ValidaColumna(dr, "Pais") ? "" : dr["Pais"].ToString();
                entidad.CP = !Utilerias.ValidaColumna(dr, "CP") ? "" : dr["CP"].ToString();
                entidad.Telefono1 = !Utilerias.ValidaColumna(dr, "Telefono1") ? "" : dr["Telefono1"].ToString();
                entidad.Telefono2 = !Utilerias.ValidaColumna(dr, "Telefono2") ? "" : dr["Telefono2"].ToString();
                entidad.NombreContacto = !Utilerias.ValidaColumna(dr, "NombreContacto") ? "" : dr["NombreContacto"].ToString();
                entidad.CorreoContacto = !Utilerias.ValidaColumna(dr, "CorreoContacto") ? "" : dr["CorreoContacto"].ToString();
                entidad.Lat = !Utilerias.ValidaColumna(dr, "Lat") ? 0 : Convert.ToDecimal(dr["Lat"]);
                entidad.Lon = !Utilerias.ValidaColumna(dr, "Lon") ? 0 : Convert.ToDecimal(dr["Lon"]);
                // The FechaHoraCambio column feeds FechaHoraModificacion. Unlike the other dates,
                // it is converted through its string form, so parsing follows the current culture.
                entidad.FechaHoraModificacion = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
                entidad.FechaHoraInicio = !Utilerias.ValidaColumna(dr, "FechaHoraInicio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraInicio"]);
                entidad.FechaHoraFin = !Utilerias.ValidaColumna(dr, "FechaHoraFin") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraFin"]);
                entidad.Zona.IdZona = !Utilerias.ValidaColumna(dr, "IdZona") ? 0 : Convert.ToInt32(dr["IdZona"]);
                entidad.Zona.Nombre = !Utilerias.ValidaColumna(dr, "NombreZona") ? "" : dr["NombreZona"].ToString();
                entidad.EstatusProspecto.IdEstatusProspecto = !Utilerias.ValidaColumna(dr, "IdEstatusProspecto") ? 0 : Convert.ToInt32(dr["IdEstatusProspecto"]);
                entidad.EstatusProspecto.EstatusProspecto = !Utilerias.ValidaColumna(dr, "EstatusProspecto") ? "" : dr["EstatusProspecto"].ToString();
            }
            catch (Exception ex)
            {
                // If a conversion throws partway, the fields already set keep their values, later
                // ones keep their EProspecto defaults, and the partly filled entity is still
                // returned. One bad row therefore doesn't empty the lists built by the callers.
                Console.Write(ex.ToString());
            }
            return entidad;
        }
    }
}
