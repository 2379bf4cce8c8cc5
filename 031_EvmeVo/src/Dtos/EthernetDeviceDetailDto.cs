/*
 * Pairs an IP address and port with the state of the electronic item reached there; camera details
 * derive from it.
 */
using LorsaLix.Device;

namespace EvmeVo.Dtos
{
    public class EthernetDeviceDetailDto : IConnectionInterfaceDeviceDetail
    {
        public IIpAddressPortPair IpPair { get; set; }

        public ElectronicItemState ElectronicItem { get; set; }

        public EthernetDeviceDetailDto(IIpAddressPortPair ipPair, ElectronicItemState electronicItem)
        {
            IpPair = ipPair;
            ElectronicItem = electronicItem;
        }
    }
}
