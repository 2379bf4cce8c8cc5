/*
 * Makes the firmware version property usable as an IPropertyWithKey. It builds the base with null
 * and takes its Key from the Localization resources.
 */
using ZalvaNex.Device.Properties;
using LorsaLix.Dtos;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Device.Properties
{


    public class FirmwareVersionPropertyKey : FirmwareVersionProperty, IPropertyWithKey
    {
        public FirmwareVersionPropertyKey() : base(null)
        {
        }

        public string Key => Resources.Localization.FirmwareVersion;
    }

}
