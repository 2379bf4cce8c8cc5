/*
 * EEPROM version property that also reports a localized label as its key, passing null to its base
 * constructor.
 */
using LorsaLix.Dtos;
using XprDriverModuleSdk.Device.Properties;
using XprDriverModule.Resources.Localization;

namespace XprDriverModule.Device.Properties
{
    public class EepromVersionPropertyKey : EepromVersionProperty, IPropertyWithKey
    {
        public EepromVersionPropertyKey() : base(null)
        {
        }

        public string Key => Localization.EepromVersion;
    }
}
