/*
 * Device system identified only by the fixed long Id 1001.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class BoardOutputTemperatureSensorDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 1001; }
        }
    }
}
