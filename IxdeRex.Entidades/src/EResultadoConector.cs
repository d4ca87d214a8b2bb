/*
 * Holds the result of checking a connector: a success flag, a build number, messages for the
 * connection test and the version checks, and the connector URL.
 */
using System;

namespace IxdeRex.Entidades
{
    public class EResultadoConector
    {
        // Versiones mínimas
        public const int VERSION_MINIMA_CONECTOR_DOCUMENTOS = 1;
        /// <summary>
        /// Each minimum version here is 1, like the documents one above. Because these are const,
        /// their values are compiled into every caller that reads them.
        /// </summary>
        public const int VERSION_MINIMA_CONECTOR_CLIENTES = 1;
        public const int VERSION_MINIMA_CONECTOR_PRODUCTOS = 1;
        public const int VERSION_MINIMA_CONECTOR_CARACTERISTICAS = 1;
        public const int VERSION_MINIMA_CONECTOR_MONEDAS = 1;
        public const int VERSION_MINIMA_CONECTOR_CAPAS_Y_CARACTERISTICAS = 1;
        public const int VERSION_MINIMA_CONECTOR_PROVEEDORES = 1;
        public const int VERSION_MINIMA_CONECTOR_UNIDADESMEDIDA = 1;
        public const int VERSION_MINIMA_CONECTOR_DOCUMENTOS_UNIDADESMEDIDA = 1;
        public const int VERSION_MINIMA_CONECTOR_DOCUMENTOS_PEDIDOS = 1;
        public const int VERSION_MINIMA_CONECTOR_DOCUMENTOS_PAGOS = 1;

        public Boolean Exito { get; set; }
        public Int32 BuildVersion { get; set; }
        public String MensajePruebaConexión { get; set; }
        public String MensajeVersionMinima { get; set; }
        public String MensajeVersion { get; set; }
        public String UrlConector { get; set; }
        private String versionMasReciente { get; set; }


        /// <summary>
        /// Sets the message and URL strings to empty so readers never get null for them. Exito
        /// starts false and BuildVersion starts at 0.
        /// </summary>
        public EResultadoConector()
        {
            MensajePruebaConexión = "";
            MensajeVersionMinima = "";
            MensajeVersion = "";
            UrlConector = "";
        }
    }
}
