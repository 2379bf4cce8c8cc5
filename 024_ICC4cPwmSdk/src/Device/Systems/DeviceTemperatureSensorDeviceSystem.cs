/*
 * Device system identified only by the fixed long Id 6.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class DeviceTemperatureSensorDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 6; }
        }
    }
}
