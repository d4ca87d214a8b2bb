/*
 * Carries one conversion as plain ids with a response code and message, built from a result code
 * alone, from a DataRow, or by an explicit cast from an EConversionUnidadMedida.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class clConversionUnidadMedida
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdConversionUnidadMedida { get; set; }
        public int IdEmpresa { get; set; }
        public int IdUnidadMedida1 { get; set; }
        public int IdUnidadMedida2 { get; set; }
        public decimal FactorConversion { get; set; }
        public int IdConversionCONTPAQ { get; set; }

        public clConversionUnidadMedida() { }
        /// <summary>
        /// Builds a reply that carries only a code and message, with every data field set to 0.
        /// </summary>
        public clConversionUnidadMedida(int idRespuesta, string mensajeRespuesta)
        {
            IdRespuesta = idRespuesta;
            MensajeRespuesta = mensajeRespuesta;
            IdConversionUnidadMedida = 0;
            IdEmpresa = 0;
            IdUnidadMedida1 = 0;
            IdUnidadMedida2 = 0;
            FactorConversion = decimal.Zero;
            IdConversionCONTPAQ = 0;
        }

        /// <summary>
        /// Unlike the entity class, reads columns without any check, so a missing column throws
        /// ArgumentException and a DBNull value throws InvalidCastException; IdRespuesta and
        /// MensajeRespuesta are left unset.
        /// </summary>
        public clConversionUnidadMedida(DataRow dr)
        {
            IdConversionUnidadMedida = Convert.ToInt32(dr["IdConversionUnidadMedida"]);
            IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]);
            IdUnidadMedida1 = Convert.ToInt32(dr["IdUnidadMedida1"]);
            IdUnidadMedida2 = Convert.ToInt32(dr["IdUnidadMedida2"]);
            FactorConversion = Convert.ToDecimal(dr["FactorConversion"]);
            IdConversionCONTPAQ = Convert.ToInt32(dr["IdConversionCONTPAQ"]);
        }

        /// <summary>
        /// Flattens nested objects to their ids, using ?. and ?? so a null Empresa or unit gives 0;
        /// a null source itself throws NullReferenceException, and the response fields stay at 0
        /// and null.
        /// </summary>
        public static explicit operator clConversionUnidadMedida(EConversionUnidadMedida EConversionUnidadMedida)
        {
            return new clConversionUnidadMedida
            {
                IdConversionUnidadMedida = EConversionUnidadMedida.IdConversionUnidadMedida,
                IdEmpresa = EConversionUnidadMedida.Empresa?.IdEmpresa ?? 0,
                IdUnidadMedida1 = EConversionUnidadMedida.UnidadMedida1?.IdUnidadMedida ?? 0,
                IdUnidadMedida2 = EConversionUnidadMedida.UnidadMedida2?.IdUnidadMedida ?? 0,
                FactorConversion = EConversionUnidadMedida.FactorConversion,
                IdConversionCONTPAQ = EConversionUnidadMedida.IdConversionCONTPAQ
            };
        }

    }
}
