/*
 * Identifies the focal-power device system by a fixed ID from LorsaLixConstants.
 */
using LorsaLix;
using LorsaLix.Device;

namespace ElE4ModuleSdk.Device.Systems
{
    public class FocalPowerDeviceSystem : IDeviceSystem
    {
        public long Id => LorsaLixConstants.ElE4Systems.FocalPower;
    }
}
