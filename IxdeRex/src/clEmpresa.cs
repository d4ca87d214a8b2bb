/*
 * Reads company records for a license and user into clEmpresa objects, and reads the company's tax
 * rows into clProductoImpuestoComercial objects. Each method takes a DataTable from the Empresas
 * class and maps one object per row, turning database nulls into 0 or empty strings. Every object
 * carries a result code and message in IdRespuesta and MensajeRespuesta. Mapped rows get 0 and a
 * success text, while the two-argument constructor builds a blank object that carries any other
 * code and message. ObtenerEmpresa logs and swallows mapping errors, but ObtenerEmpresasImpuestos
 * lets them reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace IxdeRex
{
    public class clEmpresa
    {
        /// <summary>
        /// Result code of the operation that produced this object; rows mapped by ObtenerEmpresa
        /// always get 0 here.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public string RazonSocial { get; set; }
        public string Rfc { get; set; }
        public string Calle { get; set; }
        public string NoExt { get; set; }
        public string NoInt { get; set; }
        public string Colonia { get; set; }
        public int IdCiudad { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string NombreContacto { get; set; }
        public string CorreoContacto { get; set; }
        public int IdCategoriaEmpresa { get; set; }
        /// <summary>
        /// Read as a decimal so cents are kept; a null column gives 0.
        /// </summary>
        public decimal ImporteAnualFacturado { get; set; }
        public string ReferenciaDomicilio { get; set; }

        public string RegimenFiscal { get; set; }
        public string ClaveRegimenFiscal { get; set; }

        public string Ciudad { get; set; }

        public int IdEstado { get; set; }
        public string Estado { get; set; }

        public int IdTipoLicencia { get; set; }

        public int IdPais { get; set; }
        public string Pais { get; set; }

        public int IdMoneda { get; set; }

        /// <summary>
        /// Set to 0 when Utilerias.ValidaColumna returns false for the row and the NumeroDecimales
        /// column name.
        /// </summary>
        public int NumeroDecimales { get; set; }

        /// <summary>
        /// False unless Utilerias.ValidaColumna accepts the FacturacionGlobal column and its value
        /// converts to true. The &amp;&amp; skips the conversion when the check fails.
        /// </summary>
        public bool FacturacionGlobal { get; set; }

        /// <summary>
        /// Leaves every string property null and every number 0 until ObtenerEmpresa fills them
        /// through an object initializer.
        /// </summary>
        public clEmpresa()
        {
        }

        /// <summary>
        /// Builds a response-only object with the given code and message, each string set to empty
        /// and each listed id and amount set to 0. IdTipoLicencia, IdMoneda, NumeroDecimales and
        /// FacturacionGlobal are not assigned here, so they keep their defaults of 0 and false.
        /// </summary>
        public clEmpresa(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;

            this.IdEmpresa = 0;
            this.Nombre = "";
            this.RazonSocial = "";
            this.Rfc = "";
            this.Calle = "";
            this.NoExt = "";
            this.NoInt = "";
            this.Colonia = "";
            this.IdCiudad = 0;
            this.Municipio = "";
            this.CP = "";
            this.Telefono1 = "";
            this.Telefono2 = "";
            this.Telefono3 = "";
            this.NombreContacto = "";
            this.CorreoContacto = "";
            this.IdCategoriaEmpresa = 0;
            this.ImporteAnualFacturado = 0;
            this.ReferenciaDomicilio = "";

            this.RegimenFiscal = "";
            this.ClaveRegimenFiscal = "";

            this.Ciudad = "";

            this.IdEstado = 0;
            this.Estado = "";

            this.IdPais = 0;
            this.Pais = "";
        }

        /// <summary>
        /// Returns one clEmpresa per row of the table from Empresas.ObtenerEmpresa, or an empty
        /// list when the table has no rows.
        /// </summary>
        public List<clEmpresa> ObtenerEmpresa(int idLicencia, int idUsuario, int idEmpresa)
        {
            List<clEmpresa> Lista = new List<clEmpresa>();
            // This call sits outside the try, so an exception it raises goes to the caller rather
            // than to the error log.
            DataTable Tabla = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    // Text columns use ToString, which turns a database null into an empty string.
                    // Nullable ids and amounts are tested against DBNull.Value and become 0.
                    // IdEmpresa and IdMonedaMoneda have no such test: a null there becomes an
                    // empty string, Convert.ToInt32 throws FormatException, and the catch below
                    // ends the loop.
                    Lista.Add(new clEmpresa()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Éxito!",

                        IdEmpresa = Convert.ToInt32(Fila["IdEmpresa"].ToString()),
                        Nombre = Fila["Nombre"].ToString(),
                        RazonSocial = Fila["RazonSocial"].ToString(),
                        Rfc = Fila["Rfc"].ToString(),
                        Calle = Fila["Calle"].ToString(),
                        NoExt = Fila["NoExt"].ToString(),
                        NoInt = Fila["NoInt"].ToString(),
                        Colonia = Fila["Colonia"].ToString(),
                        IdCiudad = Fila["IdCiudad"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdCiudad"]),
                        Municipio = Fila["Municipio"].ToString(),
                        CP = Fila["CP"].ToString(),
                        Telefono1 = Fila["Telefono1"].ToString(),
                        Telefono2 = Fila["Telefono2"].ToString(),
                        Telefono3 = Fila["Telefono3"].ToString(),
                        NombreContacto = Fila["NombreContacto"].ToString(),
                        CorreoContacto = Fila["CorreoContacto"].ToString(),
                        IdCategoriaEmpresa = Fila["IdCategoriaEmpresa"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdCategoriaEmpresa"]),
                        ImporteAnualFacturado = Fila["ImporteAnualFacturado"] == DBNull.Value ? 0 : Convert.ToDecimal(Fila["ImporteAnualFacturado"]),
                        ReferenciaDomicilio = Fila["ReferenciaDomicilio"].ToString(),
                        RegimenFiscal = Fila["RegimenFiscal"].ToString(),
                        ClaveRegimenFiscal = Fila["ClaveRegimenFiscal"].ToString(),
                        Ciudad = Fila["Ciudad"].ToString(),
                        IdEstado = Fila["IdEstado"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdEstado"]),
                        Estado = Fila["Estado"].ToString(),

                        IdPais = Fila["IdPais"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdPais"]),
                        Pais = Fila["Pais"].ToString(),
                        IdMoneda =Convert.ToInt32(Fila["IdMonedaMoneda"].ToString()),
                        IdTipoLicencia = Fila["IdTipoLicencia"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdTipoLicencia"]),
                        NumeroDecimales = !Utilerias.ValidaColumna(Fila, "NumeroDecimales") ? 0 : Convert.ToInt32(Fila["NumeroDecimales"]),
                        FacturacionGlobal = Utilerias.ValidaColumna(Fila, "FacturacionGlobal") && (Convert.ToBoolean(Fila["FacturacionGlobal"]))
                    });
                }
            }
            catch(Exception ex)
            {
                // The error is recorded and not rethrown, so the caller gets the companies mapped
                // before the failing row. For example, if the third row fails, the list holds two.
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "clEmpresa.cs");
            }
            return Lista;
        }

        /// <summary>
        /// Maps the company's tax rows into clProductoImpuestoComercial, putting the
        /// IdEmpresaImpuesto column into IdProductoImpuesto. There is no try/catch here, so a null
        /// in IdEmpresaImpuesto, TasaOCuota or Orden makes Convert throw InvalidCastException
        /// straight to the caller, and no partial list is returned.
        /// </summary>
        public List<clProductoImpuestoComercial> ObtenerEmpresasImpuestos(int idLicencia, int idUsuario, int idEmpresa)
        {
            var Lista = new List<clProductoImpuestoComercial>();
            DataTable Tabla = Empresas.ObtenerEmpresasImpuestosParaDesconectado(idLicencia, idUsuario, idEmpresa);
            foreach (DataRow Fila in Tabla.Rows)
            {
                Lista.Add(new clProductoImpuestoComercial()
                {
                    IdRespuesta = 0,
                    MensajeRespuesta = "Exito!",

                    IdProductoImpuesto = Convert.ToInt32(Fila["IdEmpresaImpuesto"]),
                    Tipo = Fila["Tipo"].ToString(),
                    Impuesto = Fila["Impuesto"].ToString(),
                    TipoFactor = Fila["TipoFactor"].ToString(),
                    TasaOCuota = Convert.ToDecimal(Fila["TasaOCuota"]),
                    Desglosar = Fila["Desglosar"].ToString(),
                    AplicarEn = Fila["AplicarEn"].ToString(),
                    Orden = Convert.ToInt32(Fila["Orden"])
                });
            }
            return Lista;
        }

    }
}
