/*
 * Device system identified only by the fixed long Id 3.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class XprInputSignalDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 3; }
        }
    }
}
