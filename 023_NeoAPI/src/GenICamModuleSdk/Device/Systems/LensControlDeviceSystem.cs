/*
 * Marks lens control as a device system whose fixed identifier is 3.
 */
using LorsaLix.Device;

namespace GenICamModuleSdk.Device.Systems
{
    public class LensControlDeviceSystem : IDeviceSystem
    {
        public long Id => 3;
    }
}
