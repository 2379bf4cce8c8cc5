using LorsaLix.Device;

namespace ZalvaNex.Device.Systems;

/// <summary>
/// Focal power in the driver's modes (continuous, switched, analog, waveform).
/// </summary>
public class FocalDeviceSystem : IDeviceSystem
{
    public long Id => 1;
}

/// <summary>
/// The configuration stored in the driver.
/// </summary>
public class ConfigurationDeviceSystem : IDeviceSystem
{
    public long Id => 2;
}

/// <summary>
/// The lens temperature.
/// </summary>
public class TemperatureSensorDeviceSystem : IDeviceSystem
{
    public long Id => 3;
}

/// <summary>
/// The lens EEPROM.
/// </summary>
public class EepromReadWriteDeviceSystem : IDeviceSystem
{
    public long Id => 4;
}
