/*
 * EWConfiguracionBascula is a flat counterpart of EConfiguracionBascula. It pairs a response code
 * and message with the configuration values, and folds warehouse, company, barcode type and unit
 * into scalar fields. It is filled by one of three constructors: an empty one, one that sets only
 * the response pair, and one that reads a DataRow using the same column names as
 * EConfiguracionBascula. Audit users and dates are not carried, so those columns in a row are
 * ignored here.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EWConfiguracionBascula
    {
        /// <summary>
        /// This is the response pair. Every constructor other than the (int, string) one leaves it
        /// at 0 and empty.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdConfiguracionBascula { get; set; }
        public int IdAlmacen { get; set; }
        public string NombreAlmacen { get; set; }
        public string Prefijo { get; set; }
        public int IdTipoCodigoBarras { get; set; }
        public string TipoCodigoBarras { get; set; }
        public string RegexCodigoBarras { get; set; }
        public bool ImprimePrecio { get; set; }
        public bool ImprimePeso { get; set; }
        public bool Baja { get; set; }
        public string DigitoVerificador { get; set; }
        public string Mascara { get; set; }
        public int NumeroDecimalesPrecio { get; set; }
        public int NumeroDecimalesPeso { get; set; }

        public int IdUnidadMedida { get; set; }
        public string ClaveUnidad { get; set; }
        public string DescripcionUnidad { get; set; }
        public decimal FactorConversionUnidad { get; set; }

        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }

        /// <summary>
        /// Every string is set to empty, so no string property is null after this constructor.
        /// </summary>
        public EWConfiguracionBascula() {
            IdRespuesta = 0;
            MensajeRespuesta = "";

            IdConfiguracionBascula = 0;
            IdAlmacen = 0;
            NombreAlmacen = "";
            IdTipoCodigoBarras = 0;
            TipoCodigoBarras = "";
            RegexCodigoBarras = "";
            Prefijo = "";
            ImprimePrecio = false;
            ImprimePeso = false;
            Baja = false;
            DigitoVerificador = "";
            Mascara = "";
            NumeroDecimalesPrecio = 0;
            NumeroDecimalesPeso = 0;

            IdUnidadMedida = 0;
            ClaveUnidad = "";
            DescripcionUnidad = "";
            FactorConversionUnidad = 0;
            IdEmpresa = 0;
            NombreEmpresa = "";
        }

        /// <summary>
        /// Carries only a code and message; all data fields get the same empty defaults as the
        /// parameterless constructor. This lets it stand for a response with no configuration data.
        /// </summary>
        public EWConfiguracionBascula(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;

            IdConfiguracionBascula = 0;
            IdAlmacen = 0;
            NombreAlmacen = "";
            IdTipoCodigoBarras = 0;
            TipoCodigoBarras = "";
            RegexCodigoBarras = "";
            Prefijo = "";
            ImprimePrecio = false;
            ImprimePeso = false;
            Baja = false;
            DigitoVerificador = "";
            Mascara = "";
            NumeroDecimalesPrecio = 0;
            NumeroDecimalesPeso = 0;

            IdUnidadMedida = 0;
            ClaveUnidad = "";
            DescripcionUnidad = "";
            FactorConversionUnidad = 0;
            IdEmpresa = 0;
            NombreEmpresa = "";
        }
        /// <summary>
        /// Reads the row field by field; each column rejected by Utilerias.ValidaColumna yields 0,
        /// "" or false. The response pair is left at 0 and empty, so a loaded object reads as
        /// response code 0.
        /// </summary>
        public EWConfiguracionBascula(DataRow dr)
        {
            IdRespuesta = 0;
            MensajeRespuesta = "";

            IdConfiguracionBascula = Utilerias.ValidaColumna(dr, "IdConfiguracionBascula") ? Convert.ToInt32(dr["IdConfiguracionBascula"]) : 0;
            Prefijo = Utilerias.ValidaColumna(dr, "Prefijo") ? dr["Prefijo"].ToString() : "";
            // && skips the conversion when the column is rejected, giving false.
            ImprimePrecio = Utilerias.ValidaColumna(dr, "ImprimePrecio") && Convert.ToBoolean(dr["ImprimePrecio"]);
            ImprimePeso = Utilerias.ValidaColumna(dr, "ImprimePeso") && Convert.ToBoolean(dr["ImprimePeso"]);
            Baja = Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]);
            DigitoVerificador = Utilerias.ValidaColumna(dr, "DigitoVerificador") ? dr["DigitoVerificador"].ToString() : "";
            Mascara = Utilerias.ValidaColumna(dr, "Mascara") ? dr["Mascara"].ToString() : "";
            NumeroDecimalesPrecio = Utilerias.ValidaColumna(dr, "NumeroDecimalesPrecio") ? Convert.ToInt32(dr["NumeroDecimalesPrecio"]) : 0;
            NumeroDecimalesPeso = Utilerias.ValidaColumna(dr, "NumeroDecimalesPeso") ? Convert.ToInt32(dr["NumeroDecimalesPeso"]) : 0;

            // NombreAlmacen and NombreEmpresa map to flat fields here, whereas
            // EConfiguracionBascula puts them on Almacen and Almacen.Empresa.
            IdAlmacen = Utilerias.ValidaColumna(dr, "IdAlmacen") ? Convert.ToInt32(dr["IdAlmacen"]) : 0;
            NombreAlmacen = Utilerias.ValidaColumna(dr, "NombreAlmacen") ? dr["NombreAlmacen"].ToString() : "";
            IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa") ? Convert.ToInt32(dr["IdEmpresa"]) : 0;
            NombreEmpresa = Utilerias.ValidaColumna(dr, "NombreEmpresa") ? dr["NombreEmpresa"].ToString() : "";

            IdTipoCodigoBarras = Utilerias.ValidaColumna(dr, "IdTipoCodigoBarras") ? Convert.ToInt32(dr["IdTipoCodigoBarras"]) : 0;
            TipoCodigoBarras = Utilerias.ValidaColumna(dr, "TipoCodigoBarras") ? dr["TipoCodigoBarras"].ToString() : "";
            RegexCodigoBarras = Utilerias.ValidaColumna(dr, "RegexCodigoBarras") ? dr["RegexCodigoBarras"].ToString() : "";


            // The unit columns are read as in EConfiguracionBascula but stored flat; a rejected
            // FactorConversionUnidad gives 0.
            IdUnidadMedida = Utilerias.ValidaColumna(dr, "IdUnidadMedida") ? Convert.ToInt32(dr["IdUnidadMedida"]) : 0;
            ClaveUnidad = Utilerias.ValidaColumna(dr, "ClaveUnidad") ? dr["ClaveUnidad"].ToString() : "";
            DescripcionUnidad = Utilerias.ValidaColumna(dr, "DescripcionUnidad") ? dr["DescripcionUnidad"].ToString() : "";
            FactorConversionUnidad = Utilerias.ValidaColumna(dr, "FactorConversionUnidad") ? Convert.ToDecimal(dr["FactorConversionUnidad"]) : 0;
        }
    }
}
