/*
 * Maps category schedule rows into clCategoriaHorario objects. Each object holds seven boolean
 * flags Lun to Dom, up to three on/off time ranges kept as text, a message, a Baja flag and the
 * category's name and description, plus a response code and message for the caller.
 * ObtenerCategoriasHorario gets a DataTable from CategoriasHorarios.ObtenerCategoriasHorarios and
 * builds one new object per row; the instance it is called on is never read or changed. The
 * two-argument constructor gives a status-only object whose data fields hold neutral values.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clCategoriaHorario
    {
        /// <summary>
        /// IdRespuesta and MensajeRespuesta describe the outcome of the call that produced the
        /// object, apart from the schedule data; rows read by ObtenerCategoriasHorario always get 0
        /// and "Éxito!".
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdCategoriaHorario { get; set; }
        public int IdCategoria { get; set; }
        public bool Lun { get; set; }
        public bool Mar { get; set; }
        public bool Mie { get; set; }
        public bool Jue { get; set; }
        public bool Vie { get; set; }
        public bool Sab { get; set; }
        public bool Dom { get; set; }
        public bool Horario1 { get; set; }
        /// <summary>
        /// Start and end times are kept as the column's text, unparsed and unvalidated; a null
        /// column becomes an empty string through DBNull's ToString.
        /// </summary>
        public string Horario1HoraInicio { get; set; }
        public string Horario1HoraFin { get; set; }
        public bool Horario2 { get; set; }
        public string Horario2HoraInicio { get; set; }
        public string Horario2HoraFin { get; set; }
        public bool Horario3 { get; set; }
        public string Horario3HoraInicio { get; set; }
        public string Horario3HoraFin { get; set; }
        public string Mensaje { get; set; }
        public bool Baja { get; set; }
        public string Categoria { get; set; }
        public string DescripcionCategoria { get; set; }

        /// <summary>
        /// Leaves every string property null and every flag false; ObtenerCategoriasHorario starts
        /// from this and fills each field from the row.
        /// </summary>
        public clCategoriaHorario()
        {
        }

        /// <summary>
        /// Status-only constructor: stores the given response code and message and sets all data
        /// fields to 0, false or an empty string, so readers of the result find no null strings.
        /// </summary>
        public clCategoriaHorario(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdCategoriaHorario = 0;
            this.IdCategoria = 0;
            this.Lun = false;
            this.Mar = false;
            this.Mie = false;
            this.Jue = false;
            this.Vie = false;
            this.Sab = false;
            this.Dom = false;
            this.Horario1 = false;
            this.Horario1HoraInicio = "";
            this.Horario1HoraFin = "";
            this.Horario2 = false;
            this.Horario2HoraInicio = "";
            this.Horario2HoraFin = "";
            this.Horario3 = false;
            this.Horario3HoraInicio = "";
            this.Horario3HoraFin = "";
            this.Mensaje = "";
            this.Baja = false;
            this.Categoria = "";
            this.DescripcionCategoria = "";
        }

        /// <summary>
        /// Función que devuelve la lista de categoriashorario
        /// </summary>
        /// <param name="idLicencia">IdLicencia del usuario</param>
        /// <param name="idUsuario">IdUsuario que esta realizando la búsqueda</param>
        /// <returns>Lista de CategoriaHorario</returns>
        public List<clCategoriaHorario> ObtenerCategoriasHorario(int idLicencia, int idUsuario)
        {
            List<clCategoriaHorario> listaCategoriasHorario = new List<clCategoriaHorario>();
            // The fetch sits outside the try, so an exception raised while obtaining the table
            // reaches the caller instead of Sql.RegistrarError; a null table would instead fail
            // inside the try at the foreach and be caught.
            DataTable dtbCategoriasHorario = CategoriasHorarios.ObtenerCategoriasHorarios(idLicencia, idUsuario);

            try
            {
                // An empty table yields an empty list; rows are converted in table order, one
                // object each.
                foreach (DataRow drwCategoriaHorario in dtbCategoriasHorario.Rows)
                {
                    // Each value goes through ToString before conversion: a bool column prints as
                    // "True" or "False", which Convert.ToBoolean parses back, and an int column's
                    // text is parsed by Convert.ToInt32. A null column becomes "", which makes
                    // either conversion throw FormatException, while text columns simply receive
                    // "".
                    listaCategoriasHorario.Add(
                        new clCategoriaHorario()
                        {
                            IdRespuesta = 0,
                            MensajeRespuesta = "Éxito!",
                            IdCategoriaHorario = Convert.ToInt32(drwCategoriaHorario["IdCategoriaHorario"].ToString()),
                            IdCategoria = Convert.ToInt32(drwCategoriaHorario["IdCategoria"].ToString()),
                            Lun = Convert.ToBoolean(drwCategoriaHorario["Lun"].ToString()),
                            Mar = Convert.ToBoolean(drwCategoriaHorario["Mar"].ToString()),
                            Mie = Convert.ToBoolean(drwCategoriaHorario["Mie"].ToString()),
                            Jue = Convert.ToBoolean(drwCategoriaHorario["Jue"].ToString()),
                            Vie = Convert.ToBoolean(drwCategoriaHorario["Vie"].ToString()),
                            Sab = Convert.ToBoolean(drwCategoriaHorario["Sab"].ToString()),
                            Dom = Convert.ToBoolean(drwCategoriaHorario["Dom"].ToString()),
                            Horario1 = Convert.ToBoolean(drwCategoriaHorario["Horario1"].ToString()),
                            Horario1HoraInicio = drwCategoriaHorario["Horario1HoraInicio"].ToString(),
                            Horario1HoraFin = drwCategoriaHorario["Horario1HoraFin"].ToString(),
                            Horario2 = Convert.ToBoolean(drwCategoriaHorario["Horario2"].ToString()),
                            Horario2HoraInicio = drwCategoriaHorario["Horario2HoraInicio"].ToString(),
                            Horario2HoraFin = drwCategoriaHorario["Horario2HoraFin"].ToString(),
                            Horario3 = Convert.ToBoolean(drwCategoriaHorario["Horario3"].ToString()),
                            Horario3HoraInicio = drwCategoriaHorario["Horario3HoraInicio"].ToString(),
                            Horario3HoraFin = drwCategoriaHorario["Horario3HoraFin"].ToString(),
                            Mensaje = drwCategoriaHorario["Mensaje"].ToString(),
                            Baja = Convert.ToBoolean(drwCategoriaHorario["Baja"].ToString()),
                            Categoria = drwCategoriaHorario["Categoria"].ToString(),
                            DescripcionCategoria = drwCategoriaHorario["DescripcionCategoria"].ToString()
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                // A conversion error ends the loop: rows already added stay in the list, later
                // rows are skipped, and the exception's message and full text go to
                // Sql.RegistrarError with this file's name as the source.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCategoriaHorario.cs");
            }

            // The same list is returned after an error, holding only the rows converted before it.
            return listaCategoriasHorario;
        }
    }
}
