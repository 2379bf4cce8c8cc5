/*
 * Device system identified only by the fixed long Id 1002.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class BoardPowerTemperatureSensorDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 1002; }
        }
    }
}
