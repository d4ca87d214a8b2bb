using Newtonsoft.Json;
using System;
using System.IO;

namespace MelriVik.ServicePrint.Shared
{
    /// <summary>
    /// Keeps ConfigPrint in ConfigPrint.json beside the program. Each read gives a new object; with
    /// no file yet, a new ConfigPrint.
    /// </summary>
    public class ConfigurationService : IConfigurationService
    {
        private static string Archivo => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConfigPrint.json");

        public ConfigPrint GetConfigData()
        {
            if (!File.Exists(Archivo))
                return new ConfigPrint();

            return JsonConvert.DeserializeObject<ConfigPrint>(File.ReadAllText(Archivo));
        }

        public void SaveConfigData(ConfigPrint config)
        {
            File.WriteAllText(Archivo, JsonConvert.SerializeObject(config, Formatting.Indented));
        }
    }
}
