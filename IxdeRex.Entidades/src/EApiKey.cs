/*
 * Builds an API key record from one data row: credentials, daily and monthly limits, usage this
 * month and an active flag. A column that fails the Utilerias.ValidaColumna check leaves 0, an
 * empty string or false.
 */
using System.Data;

namespace IxdeRex.Entidades
{
    public class EApiKey
    {
        public int IdApiKey { get; set; }
        public int IdLicencia { get; set; }
        public string Nombre { get; set; }
        public string ApiKey { get; set; }
        public string ApiSecret { get; set; }
        public string ApiSecretAlt { get; set; }
        public int MaxDiario { get; set; }
        public int MaxMes { get; set; }
        public bool Activo { get; set; }
        public int UsoEnMes { get; set; }
        
        public EApiKey()
        {
        }

        public EApiKey(DataRow dr)
        {
            // The "as int? ?? 0" pattern yields the value only for a boxed int. DBNull, or a boxed
            // long such as 5L, gives 0 instead of throwing.
            IdApiKey = (Utilerias.ValidaColumna(dr, "IdApiKey", false)) ? dr["IdApiKey"] as int? ?? 0 : 0;
            IdLicencia = (Utilerias.ValidaColumna(dr, "IdLicencia", false)) ? dr["IdLicencia"] as int? ?? 0 : 0;
            Nombre = (Utilerias.ValidaColumna(dr, "Nombre", false)) ? dr["Nombre"].ToString() : "";
            ApiKey = (Utilerias.ValidaColumna(dr, "ApiKey", false)) ? dr["ApiKey"].ToString() : "";
            ApiSecret = (Utilerias.ValidaColumna(dr, "ApiSecret", false)) ? dr["ApiSecret"].ToString() : "";
            ApiSecretAlt = (Utilerias.ValidaColumna(dr, "ApiSecretAlt", false)) ? dr["ApiSecretAlt"].ToString() : "";
            MaxDiario = (Utilerias.ValidaColumna(dr, "MaxDiario", false)) ? dr["MaxDiario"] as int? ?? 0 : 0;
            MaxMes = (Utilerias.ValidaColumna(dr, "MaxMes", false)) ? dr["MaxMes"] as int? ?? 0 : 0;
            UsoEnMes = (Utilerias.ValidaColumna(dr, "UsoEnMes", false)) ? dr["UsoEnMes"] as int? ?? 0 : 0;
            // Only a boxed bool true makes the key active; any other value, DBNull included, reads
            // as false.
            Activo = Utilerias.ValidaColumna(dr, "Activo", false) && (dr["Activo"] as bool? ?? false);
        }
    }
}
