/*
 * Serializable snapshot of the two Bootstrap-specific grid options, striped rows and sizing. It
 * has an explicit conversion from BootstrapGridViewBootstrapSpecificSettings that returns null for
 * null input, and EConfiguracionGridDevExpress reads it back from JSON.
 */
using System;
using DevExpress.Web.Bootstrap;

namespace MelriVik.UtileriasDevExpress.Entidades
{
    [Serializable()]
    public class ESettingsBootStrap
    {
        public bool Striped { get; set; }
        public BootstrapSizing Sizing { get; set; }

        public ESettingsBootStrap()
        {
        }

        public static explicit operator ESettingsBootStrap(DevExpress.Web.Bootstrap.BootstrapGridViewBootstrapSpecificSettings BootstrapGridViewBootstrapSpecificSettings)
        {
            if (BootstrapGridViewBootstrapSpecificSettings == null) return null;
            return new ESettingsBootStrap
            {
                Striped = BootstrapGridViewBootstrapSpecificSettings.Striped,
                Sizing = BootstrapGridViewBootstrapSpecificSettings.Sizing
            };
        }
    }
}
