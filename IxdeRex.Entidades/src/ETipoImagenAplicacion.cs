namespace IxdeRex.Entidades
{
    /// <summary>
    /// Entidad que representa un tipo de imagen a usar en una aplicación
    /// </summary>
    public class ETipoImagenAplicacion
    {
        /// <summary>
        /// Identificador del tipo de la imagen
        /// </summary>
        public int IdTipoImagenAplicacion { get; set; }

        /// <summary>
        /// Tipo de imagen
        /// </summary>
        public string TipoImagenAplicacion { get; set; }

        /// <summary>
        /// Indica si va en web
        /// </summary>
        public bool Web { get; set; }

        /// <summary>
        /// Indica si va en app
        /// </summary>
        public bool App { get; set; }
    }
}
