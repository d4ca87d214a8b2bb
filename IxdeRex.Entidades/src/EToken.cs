using System;
using System.Security.Claims;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Session data carried as claims; Clone and Clonar both make shallow copies.
    /// </summary>
    [Serializable]
    public class EToken : ICloneable
    {
        /// <summary>
        /// Identificador del usuario
        /// </summary>
        public int IdUsuario { get; set; }
        /// <summary>
        /// Identificador de la Licencia
        /// </summary>
        public int IdLicencia { get; set; }
        /// <summary>
        /// Identificador de la Empresa
        /// </summary>
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Identificador del Dispositivo
        /// </summary>
        public string IdDispositivo { get; set; }
        /// <summary>
        /// IP del usuario
        /// </summary>
        public string IP { get; set; }
        /// <summary>
        /// NickName Asignado al Usuario el cual se utiliza para ingresar a MelriVik
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// Campo Usuario de la tabla de Usuarios
        /// </summary>
        public string Usuario { get; set; }
        /// <summary>
        /// Campo NombreUsuario de la tabla de Usuarios
        /// </summary>
        public string NombreUsuario { get; set; }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        public EToken()
        {
            IdDispositivo = "";
            IP = "";
            NickName = "";
            Usuario = "";
            NombreUsuario = "";
        }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        /// <param name="idLicencia"> ID de la licencia </param>
        /// <param name="idUsuario"> ID del usuario </param>
        /// <param name="idEmpresa"> ID de la Empresa </param>
        /// <param name="nickName"> NickName del usuario </param>
        public EToken(int idLicencia, int idUsuario, int idEmpresa, string nickName)
        {
            IdLicencia = idLicencia;
            IdUsuario = idUsuario;
            IdEmpresa = idEmpresa;
            NickName = nickName;
            Usuario = "";
            NombreUsuario = "";
        }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        /// <param name="ReferenciaPago"> Entidad EReferenciaTerminalBancaria que contiene la informacion para generar un Token</param>
        public EToken(EReferenciaTerminalBancaria ReferenciaPago)
        {
            // IdDispositivo, IP and NickName stay null here, unlike the parameterless constructor.
            IdLicencia = ReferenciaPago.IdLicencia;
            IdUsuario = ReferenciaPago.IdUsuario;
            IdEmpresa = ReferenciaPago.IdEmpresa;
            Usuario = "";
            NombreUsuario = "";
        }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        /// <param name="identity"> Clase que contiene la serializacion de una entidad EToken </param>
        public EToken(ClaimsIdentity identity)
        {
            // Every claim must exist: FindFirst returns null for a missing one and .Value then
            // throws. Usuario and NombreUsuario are not claims and stay null.
            IdLicencia = Convert.ToInt32(identity.FindFirst("IdLicencia").Value);
            IdUsuario = Convert.ToInt32(identity.FindFirst("IdUsuario").Value);
            IdDispositivo = identity.FindFirst("IdDispositivo").Value;
            IP = identity.FindFirst("IP").Value;
            IdEmpresa = Convert.ToInt32(identity.FindFirst("IdEmpresa").Value);
            NickName = identity.FindFirst("NickName").Value;
        }

        /// <summary>
        /// Método que se encarga de convertir la entidad a su equivalente en JSON
        /// </summary>
        /// <returns> Un String en formato JSON </returns>
        public string SerializeToJSON() => JsonConvert.SerializeObject(this);
        
        /// <summary>
        /// Método que me clona el EToken
        /// </summary>
        public object Clone() => MemberwiseClone();

        /// <summary>
        /// Método que me clona el EToken como EToken
        /// </summary>
        public EToken Clonar() => (EToken)MemberwiseClone();
    }
}
