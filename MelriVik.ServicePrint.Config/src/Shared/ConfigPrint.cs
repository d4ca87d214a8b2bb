namespace MelriVik.ServicePrint.Shared
{
    /// <summary>
    /// Configuration of the print service: the printer it prints on and the port it listens on. The
    /// window binds Impresora to its printer list and Puerto to its port box.
    /// </summary>
    public class ConfigPrint
    {
        public string Impresora { get; set; }

        /// <summary>
        /// Starts at 1, the lowest value the window's port box takes.
        /// </summary>
        public int Puerto { get; set; } = 1;
    }
}
