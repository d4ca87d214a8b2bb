using System.Xml.Serialization;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Clase que se utiliza cuando existen actualizaciones, pero no se tiene acceso a internet
    /// </summary>
    public class EActualizaDesconectado
    {
        /// <summary>
        /// Indica si se debe actualizar la versión.
        /// </summary>
        public bool Actualizar { get; set; }

        /// <summary>
        /// Variable que almacena la URL actual 
        /// para poder descargar las actualizaciones.
        /// </summary>
        public string UrlDescarga { get; set; }

        /// <summary>
        /// Variable para almacenar;
        /// False = Actualizacion opcional
        /// True = Actualizacion forzada
        /// </summary>
        public bool ForzarActualizacion { get; set; }

        /// <summary>
        /// Método constructor. Se inicializan las variables en su estado por default.
        /// </summary>
        public EActualizaDesconectado()
        {
            // Defaults mean "no update pending": nothing to apply, no download location and, if
            // one were set, an optional rather than forced update.
            Actualizar = false;
            UrlDescarga = "";
            ForzarActualizacion = false;
        }
    }
}
