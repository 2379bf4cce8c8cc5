/*
 * Device system identified only by the fixed long Id 7.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class ControlModeDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 7; }
        }
    }
}
