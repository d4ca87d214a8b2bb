/*
 * A flat unit-of-measure record with a response code and message, which keeps the company only as
 * IdEmpresa. It can be built empty, as a response with zeroed fields, from a DataRow, or by an
 * explicit cast from EUnidadMedida.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class clUnidadMedida
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdUnidadMedida { get; set; }
        public int IdEmpresa { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveSAT { get; set; }
        public string Descripcion { get; set; }
        public bool UsaBascula { get; set; }
        public decimal FactorConversion { get; set; }
        public int NumeroDecimales { get; set; }

        /// <summary>
        /// Leaves every string null and every number zero, unlike the response constructor, which
        /// sets the strings to "".
        /// </summary>
        public clUnidadMedida()
        {
        }

        public clUnidadMedida(int idRespuesta, string mensajeRespuesta)
        {
            IdRespuesta = idRespuesta;
            MensajeRespuesta = mensajeRespuesta;
            IdUnidadMedida = 0;
            IdEmpresa = 0;
            ClaveUnidad = "";
            ClaveSAT = "";
            Descripcion = "";
            UsaBascula = false;
            FactorConversion = 0;
            NumeroDecimales = 0;
        }

        /// <summary>
        /// Reads columns directly without ValidaColumna, so every column must exist. Only the three
        /// text columns tolerate DBNull; a DBNull in a numeric or flag column makes Convert throw
        /// InvalidCastException.
        /// </summary>
        public clUnidadMedida(DataRow dr)
        {
            IdUnidadMedida = Convert.ToInt32(dr["IdUnidadMedida"]);
            IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]);
            ClaveUnidad = dr["ClaveUnidad"] == DBNull.Value ? "" : dr["ClaveUnidad"].ToString();
            ClaveSAT = dr["ClaveSAT"] == DBNull.Value ? "" : dr["ClaveSAT"].ToString();
            Descripcion = dr["Descripcion"] == DBNull.Value ? "" : dr["Descripcion"].ToString();
            UsaBascula = Convert.ToBoolean(dr["UsaBascula"]);
            FactorConversion = Convert.ToDecimal(dr["FactorConversion"]);
            NumeroDecimales = Convert.ToInt32(dr["NumeroDecimales"]);
        }

        /// <summary>
        /// Copies the fields one by one and reduces Empresa to its IdEmpresa, using 0 when Empresa
        /// is null; IdRespuesta stays 0 and MensajeRespuesta stays null. For example, a unit whose
        /// Empresa.IdEmpresa is 4 casts to IdEmpresa 4.
        /// </summary>
        public static explicit operator clUnidadMedida(EUnidadMedida EUnidadMedida)
        {
            return new clUnidadMedida
            {
                IdUnidadMedida = EUnidadMedida.IdUnidadMedida,
                IdEmpresa = EUnidadMedida.Empresa?.IdEmpresa ?? 0,
                ClaveUnidad = EUnidadMedida.ClaveUnidad,
                ClaveSAT = EUnidadMedida.ClaveSAT,
                Descripcion = EUnidadMedida.Descripcion,
                UsaBascula = EUnidadMedida.UsaBascula,
                FactorConversion = EUnidadMedida.FactorConversion,
                NumeroDecimales = EUnidadMedida.NumeroDecimales,
            };
        }
    }

}
