/*
 * Pairs a serial device port with the state of the electronic item found on it.
 */
using LorsaLix.Device;

namespace EvmeVo.Dtos
{
    public class DeviceDetailDto : IConnectionInterfaceDeviceDetail
    {
        public IDevicePort Port { get; set; }

        public ElectronicItemState ElectronicItem { get; set; }

        public DeviceDetailDto(IDevicePort port, ElectronicItemState electronicItem)
        {
            Port = port;
            ElectronicItem = electronicItem;
        }
    }
}
