using System;

namespace IxdeRex.LogicaNegocios.REDIS
{
    /// <summary>
    /// Establece los métodos para la comunicación entre la interfaz y las 
    /// clases de acceso a datos.
    /// </summary>
    public interface IKeyCache
    {
        /// <summary>
        /// Recupera un tipo de dato desde la caché, tomando como clave la propiedad Key
        /// </summary>
        /// <typeparam name="T">El tipo de dato al cual se convertirá el resultado de la caché</typeparam>
        /// <param name="Key">La clave en la cual este alojado el dato buscado</param>
        /// <returns>Un tipo de dato solicitado</returns>
        T Obtener<T>(string Key) where T : new();

        /// <summary>
        /// Devuelve un valor de caracter como String
        /// </summary>
        /// <param name="Key">La clave en la cual este alojado el dato buscado</param>
        /// <returns>Un valor de caracter</returns>
        string Obtener(string Key);

        /// <summary>
        /// Almacena un objeto en caché
        /// </summary>
        /// <param name="Key">La clave del objeto a almacenar</param>
        /// <param name="Value">El objeto a almacenar</param>
        /// <param name="Expiry">Establece la caducidad del objeto almacenado</param>
        bool Asignar(string Key, object Value, TimeSpan? Expiry = null);

        /// <summary>
        /// Almacena un valor caracter en caché
        /// </summary>
        /// <param name="Key">La clave del objeto a almacenar</param>
        /// <param name="Value">El valor a almacenar</param>
        /// <param name="Expiry">Establece la caducidad del objeto almacenado</param>
        bool Asignar(string Key, string Value, TimeSpan? Expiry = null);
    }
}
