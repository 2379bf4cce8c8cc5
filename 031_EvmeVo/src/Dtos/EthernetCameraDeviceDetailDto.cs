/*
 * Ethernet device detail for a camera: it adds the GenTL producer in use and the producers
 * available, while the base constructor stores the address pair and item state.
 */
using System.Collections.Generic;
using LorsaLix.Device;

namespace EvmeVo.Dtos
{
    public class EthernetCameraDeviceDetailDto : EthernetDeviceDetailDto
    {
        public string GenTlProducer { get; set; }

        public List<string> AvailableGenTlProducers { get; set; }

        public EthernetCameraDeviceDetailDto(IIpAddressPortPair ipPair, ElectronicItemState electronicItem, string genTlProducer, List<string> availableGenTlProducers) : base(ipPair, electronicItem)
        {
            GenTlProducer = genTlProducer;
            AvailableGenTlProducers = availableGenTlProducers;
        }
    }
}
