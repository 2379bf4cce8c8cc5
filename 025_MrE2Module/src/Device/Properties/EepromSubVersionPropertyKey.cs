/*
 * Gives the SDK's EEPROM sub-version property a localized Key through IPropertyWithKey. The
 * parameterless constructor passes null as the base's string argument.
 */
using MrE2ModuleSdk.Device.Properties;
using MrE2Module.Resources.Localization;
using LorsaLix.Dtos;

namespace MrE2Module.Device.Properties
{
    public class EepromSubVersionPropertyKey : EepromSubVersionProperty, IPropertyWithKey
    {
        public EepromSubVersionPropertyKey() : base(default(string))
        {
        }

        public string Key => Localization.EEPROMSubVersion;
    }
}
