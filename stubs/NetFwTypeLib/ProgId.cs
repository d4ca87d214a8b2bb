// Stand-in for COM activation by ProgID (Type.GetTypeFromProgID) on Linux/Mono, where it throws
// "Unmanaged activation is not supported". Declared in the configurator's namespace, so that
// FrmConfigurador's Type.GetTypeFromProgID resolves here when the stand-ins are referenced (not on
// Windows); the firewall ProgIDs give the stand-in classes, which Activator.CreateInstance makes.
using NetFwTypeLib;

namespace MelriVik.ServicePrint.Config
{
    public static class Type
    {
        public static System.Type GetTypeFromProgID(string progID)
        {
            switch (progID.ToUpperInvariant())
            {
                case "HNETCFG.FWPOLICY2":
                    return typeof(FwPolicy2);
                case "HNETCFG.FWRULE":
                    return typeof(FwRule);
                default:
                    return System.Type.GetTypeFromProgID(progID);
            }
        }
    }
}
