/*
 * Device system identified only by the fixed long Id 1.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class InputSignalDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 1; }
        }
    }
}
