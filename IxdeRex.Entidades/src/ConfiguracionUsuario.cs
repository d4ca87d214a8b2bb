/*
 * Pairs a user setting's name with its string value, with equality and hashing based on the name
 * alone. Each known setting is a static property that returns a new instance holding its default
 * value. A static table maps integer codes 0 to 2 to those settings, so an instance can be built
 * from a code or turned back into one. Instances can also be filled from a DataRow column named
 * after the setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ConfiguracionUsuario:IEquatable<ConfiguracionUsuario>
    {
        /// <summary>
        /// Marked for Json.NET so the private, read-only name is still serialized.
        /// </summary>
        [JsonProperty]
        private readonly String Configuracion;
        public String Valor { get; set; }
        public static ConfiguracionUsuario Desconocido { get { return new ConfiguracionUsuario("Desconocido", ""); } }
        public static ConfiguracionUsuario ClassPageContainer { get { return new ConfiguracionUsuario("ClassPageContainer", "page-container page-sidebar-fixed page-header-fixed gradient-enabled d-flex flex-column show"); } }
        public static ConfiguracionUsuario PaginaInicio { get { return new ConfiguracionUsuario("PaginaInicio", "Home"); } }
        internal ConfiguracionUsuario(string Configuracion, string ValorDefault)
        {
            this.Configuracion = Configuracion;
            Valor = ValorDefault;
        }
        public ConfiguracionUsuario(Int32 Configuracion)
        {
            // For an unknown code, both the name and Valor stay null, and Valor is never copied
            // from the table entry.
            if (Dic.ContainsKey(Configuracion))
                this.Configuracion = Dic[Configuracion].ToString();
        }
        public ConfiguracionUsuario(System.Data.DataRow dr, string Configuracion, String PosFijo = "")
        {
            this.Configuracion = Configuracion;
            // The column read is the name plus the suffix: "PaginaInicio" with "X" reads
            // "PaginaInicioX". If ValidaColumna returns false, Valor becomes an empty string.
            Valor = !Utilerias.ValidaColumna(dr, Configuracion + PosFijo, false) ? "" : dr[Configuracion + PosFijo].ToString();
        }

        #region Operadores
        public Boolean Equals(ConfiguracionUsuario other)
        {
            if ((object)other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Valor is ignored, so two instances of the same setting with different values compare
            // equal.
            if (Configuracion != other.Configuracion) return false;
            return true;
        }
        public static Boolean operator ==(ConfiguracionUsuario x, ConfiguracionUsuario y) => ReferenceEquals(x, null) ? ReferenceEquals(y, null) : x.Equals(y);
        public static Boolean operator !=(ConfiguracionUsuario x, ConfiguracionUsuario y) => (!(x == y));
        public override Int32 GetHashCode() => Configuracion?.GetHashCode() ?? 0;
        public override Boolean Equals(Object obj) => Equals(obj as ConfiguracionUsuario);
        #endregion
        public override String ToString() => Configuracion;
        /// <summary>
        /// A name with no match, including null, yields the default pair, whose Key is 0, the same
        /// code as Desconocido.
        /// </summary>
        public Int32 ToInt() => Dic.FirstOrDefault(D => D.Value.ToString() == Configuracion).Key;
        static Dictionary<Int32, ConfiguracionUsuario> Dic = new Dictionary<int, ConfiguracionUsuario> {
            {0, Desconocido },
            {1, ClassPageContainer },
            {2 ,PaginaInicio }
        };
    }
}
