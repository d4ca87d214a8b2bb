/*
 * Holds one warehouse (almacen) record together with a response code and message, and turns the
 * rows from Almacenes queries into lists of these objects. ObtenerAlmacenes and ObtenerAlmacen
 * share one row mapping and differ only in which Almacenes query feeds them. Nullable numeric
 * columns fall back to 0, and string columns turn DBNull into an empty string through ToString. A
 * conversion error stops the loop, logs once, and returns the rows mapped so far.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clAlmacen
    {
        /// <summary>
        /// Set to 0 with the message "Éxito!" by the loaders below. The two-argument constructor
        /// lets callers build an error-carrying object instead.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdAlmacen { get; set; }
        public string NombreAlmacen { get; set; }
        public int IdEmpresa { get; set; }
        public int IdZona { get; set; }
        public string NombreEmpresa { get; set; }
        public string NombreZona { get; set; }
        public int IdCiudad { get; set; }
        public int IdEstado { get; set; }
        public int IdPais { get; set; }
        public string Ciudad { get; set; }
        public string Estado { get; set; }
        public string Pais { get; set; }
        /// <summary>
        /// Both tax percentages are decimal and default to 0 when the column is DBNull.
        /// </summary>
        public decimal PorcentajeImpuestos { get; set; }
        public decimal PorcentajeImpuestosEsp { get; set; }
        public string Calle { get; set; }
        public string NoExt { get; set; }
        public string NoInt { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string ReferenciaDomicilio { get; set; }
        public string Telefono1 { get; set; }
        public int IdAlmacenAdminPAQ { get; set; }
        public string ClaveGerente { get; set; }

        /// <summary>
        /// Leaves every string property null; the loaders fill them all in through object
        /// initializers.
        /// </summary>
        public clAlmacen()
        {

        }

        /// <summary>
        /// Builds an object whose only meaningful data is the response code and message. Every
        /// other field is set to 0 or "" so readers never meet null strings.
        /// </summary>
        public clAlmacen(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdAlmacen = 0;
            this.NombreAlmacen = "";
            this.IdEmpresa = 0;
            this.IdZona = 0;
            this.NombreEmpresa = "";
            this.NombreZona = "";
            this.IdCiudad = 0;
            this.IdEstado = 0;
            this.IdPais = 0;
            this.Ciudad = "";
            this.Estado = "";
            this.Pais = "";
            this.PorcentajeImpuestos = 0;
            this.PorcentajeImpuestosEsp = 0;
            this.Calle = "";
            this.NoExt = "";
            this.NoInt = "";
            this.Colonia = "";
            this.Municipio = "";
            this.CP = "";
            this.ReferenciaDomicilio = "";
            this.Telefono1 = "";
            this.IdAlmacenAdminPAQ = 0;
            this.ClaveGerente = "";
        }
        /// <summary>
        /// Uses no instance state: it can be called on any clAlmacen, including one built with the
        /// parameterless constructor.
        /// </summary>
        public List<clAlmacen> ObtenerAlmacenes(int idLicencia, int idUsuario)
        {
            var lstAlmacenes = new List<clAlmacen>();
            // Runs outside the try block, so an exception thrown by Almacenes.ObtenerAlmacenes
            // reaches the caller instead of being logged here.
            DataTable dtConsulta = Almacenes.ObtenerAlmacenes(idLicencia, idUsuario);
            try
            {
                // There is no per-row try. The first row that fails conversion ends the whole
                // loop.
                foreach (DataRow r in dtConsulta.Rows)
                {
                    lstAlmacenes.Add(new clAlmacen()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Éxito!",
                        IdAlmacen = Convert.ToInt32(r["IdAlmacen"].ToString()),
                        NombreAlmacen = r["NombreAlmacen"].ToString(),
                        IdEmpresa = Convert.ToInt32(r["IdEmpresa"].ToString()),
                        IdZona = Convert.ToInt32(r["IdZona"].ToString()),
                        NombreEmpresa = r["NombreEmpresa"].ToString(),
                        NombreZona = r["NombreZona"].ToString(),
                        IdCiudad = r["IdCiudad"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdCiudad"].ToString()),
                        IdEstado = r["IdEstado"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdEstado"].ToString()),
                        IdPais = r["IdPais"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdPais"].ToString()),
                        Ciudad = r["Ciudad"].ToString(),
                        Estado = r["Estado"].ToString(),
                        Pais = r["Pais"].ToString(),
                        PorcentajeImpuestos = r["PorcentajeImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(r["PorcentajeImpuestos"].ToString()),
                        PorcentajeImpuestosEsp = r["PorcentajeImpuestosEsp"] == DBNull.Value ? 0 : Convert.ToDecimal(r["PorcentajeImpuestosEsp"].ToString()),
                        Calle = r["Calle"].ToString(),
                        NoExt = r["NoExt"].ToString(),
                        NoInt = r["NoInt"].ToString(),
                        Colonia = r["Colonia"].ToString(),
                        Municipio = r["Municipio"].ToString(),
                        CP = r["CP"].ToString(),
                        ReferenciaDomicilio = r["ReferenciaDomicilio"].ToString(),
                        Telefono1 = r["Telefono1"].ToString(),
                        IdAlmacenAdminPAQ = r["IdAlmacenAdminPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdAlmacenAdminPAQ"].ToString()),
                        ClaveGerente = r["ClaveGerente"].ToString()
                    });
                }
            }
            catch (Exception excepcion)
            {
                // Logging replaces throwing, so callers receive a possibly partial list with no
                // sign of the failure.
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "clAlmacen.cs");
            }
            return lstAlmacenes;
        }
        /// <summary>
        /// Returns a list even for a single id. It is empty when the warehouse is not found or its
        /// first row fails, and holds more than one item if the query returns duplicates.
        /// </summary>
        public List<clAlmacen> ObtenerAlmacen(int idLicencia, int idUsuario, int idAlmacen)
        {
            var lstAlmacenes = new List<clAlmacen>();
            // Like the call in ObtenerAlmacenes, this runs outside the try, so query exceptions
            // propagate to the caller.
            DataTable dtConsulta = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, idAlmacen);
            try
            {
                foreach (DataRow r in dtConsulta.Rows)
                {
                    lstAlmacenes.Add(new clAlmacen()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Éxito!",
                        IdAlmacen = Convert.ToInt32(r["IdAlmacen"].ToString()),
                        NombreAlmacen = r["NombreAlmacen"].ToString(),
                        IdEmpresa = Convert.ToInt32(r["IdEmpresa"].ToString()),
                        IdZona = Convert.ToInt32(r["IdZona"].ToString()),
                        NombreEmpresa = r["NombreEmpresa"].ToString(),
                        NombreZona = r["NombreZona"].ToString(),
                        IdCiudad = r["IdCiudad"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdCiudad"].ToString()),
                        IdEstado = r["IdEstado"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdEstado"].ToString()),
                        IdPais = r["IdPais"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdPais"].ToString()),
                        Ciudad = r["Ciudad"].ToString(),
                        Estado = r["Estado"].ToString(),
                        Pais = r["Pais"].ToString(),
                        PorcentajeImpuestos = r["PorcentajeImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(r["PorcentajeImpuestos"].ToString()),
                        PorcentajeImpuestosEsp = r["PorcentajeImpuestosEsp"] == DBNull.Value ? 0 : Convert.ToDecimal(r["PorcentajeImpuestosEsp"].ToString()),
                        Calle = r["Calle"].ToString(),
                        NoExt = r["NoExt"].ToString(),
                        NoInt = r["NoInt"].ToString(),
                        Colonia = r["Colonia"].ToString(),
                        Municipio = r["Municipio"].ToString(),
                        CP = r["CP"].ToString(),
                        ReferenciaDomicilio = r["ReferenciaDomicilio"].ToString(),
                        Telefono1 = r["Telefono1"].ToString(),
                        IdAlmacenAdminPAQ = r["IdAlmacenAdminPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(r["IdAlmacenAdminPAQ"].ToString()),
                        ClaveGerente = r["ClaveGerente"].ToString()
                    });
                }
            }
            catch (Exception excepcion)
            {
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "clAlmacen.cs");
            }
            return lstAlmacenes;
        }
    }
}
