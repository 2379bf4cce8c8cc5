/*
 * Device system identified only by the fixed long Id 4.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class XprEepromReadWriteDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 4; }
        }
    }
}
