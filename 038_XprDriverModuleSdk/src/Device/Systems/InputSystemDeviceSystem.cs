/*
 * Identifies the input system device system by the fixed ID 2.
 */
using LorsaLix.Device;

namespace XprDriverModuleSdk.Device.Systems;

public class InputSystemDeviceSystem : IDeviceSystem
{
    public long Id => 2;
}
