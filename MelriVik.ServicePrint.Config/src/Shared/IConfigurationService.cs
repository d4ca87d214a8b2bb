namespace MelriVik.ServicePrint.Shared
{
    /// <summary>
    /// Reads and keeps the print service's configuration (printer and port).
    /// </summary>
    public interface IConfigurationService
    {
        ConfigPrint GetConfigData();

        void SaveConfigData(ConfigPrint config);
    }
}
