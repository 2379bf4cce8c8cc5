/*
 * Device system identified only by the fixed long Id 2.
 */
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device.Systems
{
    public class InputConditioningDeviceSystem : IDeviceSystem
    {
        public long Id
        {
            get { return 2; }
        }
    }
}
