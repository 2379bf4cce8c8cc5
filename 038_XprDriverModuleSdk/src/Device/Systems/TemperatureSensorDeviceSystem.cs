/*
 * Identifies the temperature sensor device system by the fixed ID 1.
 */
using LorsaLix.Device;

namespace XprDriverModuleSdk.Device.Systems;

public class TemperatureSensorDeviceSystem : IDeviceSystem
{
    public long Id => 1;
}
