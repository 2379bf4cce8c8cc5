/*
 * Describes a setup: its Ethernet devices, COM-port devices and other devices, plus the setup's
 * own item state. The lists are stored as passed and remain mutable, so the caller and this object
 * share them.
 */
using System.Collections.Generic;

namespace EvmeVo.Dtos
{
    public class SetupDetailDto : IConnectionInterfaceDeviceDetail
    {
        public SetupDetailDto(List<EthernetDeviceDetailDto> ethernetDevices, List<DeviceDetailDto> comDevices, ElectronicItemState electronicItem, List<OtherSetupDevice> otherSetupDevices)
        {
            EthernetDevices = ethernetDevices;
            ComDevices = comDevices;
            ElectronicItem = electronicItem;
            OtherSetupDevices = otherSetupDevices;
        }

        public List<EthernetDeviceDetailDto> EthernetDevices { get; set; }
        public List<DeviceDetailDto> ComDevices { get; set; }

        public List<OtherSetupDevice> OtherSetupDevices { get; set; }

        public ElectronicItemState ElectronicItem { get; set; }
    }
}
