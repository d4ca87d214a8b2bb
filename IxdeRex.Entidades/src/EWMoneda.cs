/*
 * Adds a response code and message to EMoneda. Its constructors build either an empty-currency
 * result carrying a given code and message, or a success result copied field by field from an
 * existing EMoneda.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EWMoneda : EMoneda
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        /// <summary>
        /// EMoneda's parameterless constructor runs first, then every listed field is overwritten.
        /// The dates get a fixed placeholder instead of DateTime.MinValue, and IdFormaPago is left
        /// at 0.
        /// </summary>
        public EWMoneda(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            IdMoneda = 0;
            IdMonedaCONTPAQi = 0;
            IdEmpresa = 0;
            NombreEmpresa = "";
            Clave = "";
            ParaCobro = false;
            ParaCambio = false;
            Descripcion = "";
            DescripcionPlural = "";
            IdUsuarioAlta = 0;
            FechaHoraAlta = new DateTime(1900, 01, 01);
            IdUsuarioCambio = 0;
            FechaHoraCambio = new DateTime(1900, 01, 01);
        }

        public EWMoneda()
        {
        }

        /// <summary>
        /// Sets IdRespuesta to 0 with a success message and copies the currency field by field.
        /// IdFormaPago is not copied and stays 0, and a null moneda throws NullReferenceException.
        /// </summary>
        public EWMoneda(EMoneda moneda)
        {
            this.IdRespuesta = 0;
            this.MensajeRespuesta = "Éxito!";
            this.IdMoneda = moneda.IdMoneda;
            this.IdMonedaCONTPAQi = moneda.IdMonedaCONTPAQi;
            this.IdEmpresa = moneda.IdEmpresa;
            this.NombreEmpresa = moneda.NombreEmpresa;
            this.Clave = moneda.Clave;
            this.ParaCobro = moneda.ParaCobro;
            this.ParaCambio = moneda.ParaCambio;
            this.Descripcion = moneda.Descripcion;
            this.DescripcionPlural = moneda.DescripcionPlural;
            this.IdUsuarioAlta = moneda.IdUsuarioAlta;
            this.FechaHoraAlta = moneda.FechaHoraAlta;
            this.IdUsuarioCambio = moneda.IdUsuarioCambio;
            this.FechaHoraCambio = moneda.FechaHoraCambio;
        }
    }
}
