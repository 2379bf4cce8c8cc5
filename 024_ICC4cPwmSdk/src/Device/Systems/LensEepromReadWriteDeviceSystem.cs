/*
 * Device system identified only by the fixed long Id 5.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class LensEepromReadWriteDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 5; }
        }
    }
}
