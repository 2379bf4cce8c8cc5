/*
 * Identifies the EEPROM readout device system by the fixed ID 3.
 */
using LorsaLix.Device;

namespace XprDriverModuleSdk.Device.Systems;

public class EepromReadoutDeviceSystem : IDeviceSystem
{
    public long Id => 3;
}
