/*
 * Device system whose Id is always 1 and which adds nothing else.
 */
using LorsaLix.Device;

namespace FoVSetup.Systems
{
    public class ExtendedFoVDeviceSystem : IDeviceSystem
    {
        public long Id => 1;
    }
}
