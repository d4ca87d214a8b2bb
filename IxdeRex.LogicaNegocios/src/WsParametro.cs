/*
 * Describes one request parameter for WsBase, which uses its kind to decide whether it becomes a
 * header, a path segment or a query pair.
 */
using System;
using System.Globalization;

namespace IxdeRex.LogicaNegocios
{
    public class WsParametro
    {
        public EwsTipoParametro Tipo { get; set; }

        public string Nombre { get; set; }

        public object Valor { get; set; }

        /// <summary>
        /// Without an explicit kind, the parameter becomes a query-string pair.
        /// </summary>
        public WsParametro(string nombre, object valor, EwsTipoParametro tipo = EwsTipoParametro.Parametro) 
        {
            Tipo = tipo;
            Nombre = nombre;
            if (valor is DateTime Dt)
                valor = Dt.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
            Valor = valor;
        }
    }
}
