using GeneralModuleCore.Device.Properties;

namespace ZalvaNex.Device.Properties;

/// <summary>
/// Firmware version text of the driver; Id 11 is the firmware version key of the platform.
/// </summary>
public class FirmwareVersionProperty : AbstractDeviceProperty
{
    public FirmwareVersionProperty(string property) : base(property)
    {
    }

    public override int Id => 11;
}
