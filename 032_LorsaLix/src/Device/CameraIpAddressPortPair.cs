/*
 * Extends an IP address and port pair with a GenTL producer identifier, taking address, port and
 * id from an existing pair.
 */
namespace LorsaLix.Device;

public class CameraIpAddressPortPair : IpAddressPortPair
{
    public string GenTlProducer { get; set; }

    public CameraIpAddressPortPair(IIpAddressPortPair ipAddressPortPair, string genTlProducerId) :
        base(ipAddressPortPair.IpAddress, ipAddressPortPair.Port, ipAddressPortPair.Id)
    {
        GenTlProducer = genTlProducerId;
    }
}
