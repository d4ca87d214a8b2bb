namespace MelriVik.ServicePrint.Shared
{
    /// <summary>
    /// Splash screen of the start. The window closes it once it has loaded; the start shows none,
    /// so there is nothing to close.
    /// </summary>
    public static class Splash
    {
        public static void CloseForm()
        {
        }
    }
}
