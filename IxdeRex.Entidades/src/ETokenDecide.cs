using System;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Stored token record for queries against Decide; Temporal marks tokens used by the web
    /// application.
    /// </summary>
    public class ETokenDecide
    {
        /// <summary>
        /// Identificador del TokenDecide
        /// </summary>
        public int IdTokenDecide { get; set; }
        /// <summary>
        /// Identificador de la Licencia
        /// </summary>
        public int IdLicencia { get; set; }
        /// <summary>
        /// Identificador de la Empresa
        /// </summary>
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Código de activación
        /// </summary>
        public string CodigoActivacion { get; set; }
        /// <summary>
        /// Campo que llevará el token, para consultas con Decide
        /// </summary>
        public string Token { get; set; }
        /// <summary>
        /// Campo que llevará el token2, para consultas con Decide
        /// </summary>
        public string Token2 { get; set; }
        /// <summary>
        /// Fecha-hora de cuando se actualizo el token por ultima vez
        /// </summary>
        public DateTime FechaHoraActualizacion { get; set; }
        /// <summary>
        /// Identificador del usuario que dio de alta el Token
        /// </summary>
        public int IdUsuarioAlta { get; set; }
        /// <summary>
        /// Fecha-hora de cuando se dio de alta el registro
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        /// <summary>
        /// Campo para saber si el registro esta dado de baja
        /// </summary>
        public bool Baja { get; set; }
        /// <summary>
        /// Campo para saber si el registro esta activo
        /// </summary>
        public bool Activo { get; set; }
        /// <summary>
        /// Campo que llevará el alias para que el usuario pueda identificar el TokenDecide
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// Campo que llevará el nombre de la empresa por la que consulto el token rapido de ayer
        /// </summary>
        public string Empresa { get; set; }
        /// <summary>
        /// Campo que llevará para saber si el token es temporal o no (Temporal se usa en la aplicacion web)
        /// </summary>
        public bool Temporal { get; set; }
    }
}
