/*
 * Pairs an electronic item state with its device port, used for a setup's list of other devices.
 */
using LorsaLix.Device;

namespace EvmeVo.Dtos
{
    public class OtherSetupDevice
    {
        public OtherSetupDevice(ElectronicItemState electronicItem, IDevicePort deviceInfo)
        {
            ElectronicItem = electronicItem;
            DeviceInfo = deviceInfo;
        }

        public ElectronicItemState ElectronicItem { get; set; }
        public IDevicePort DeviceInfo { get; set; }
    }
}
