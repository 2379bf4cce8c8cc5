/*
 * Read-only network endpoint made of an IP address, a port and an identifier.
 */
namespace LorsaLix.Device;

public interface IIpAddressPortPair
{
    string IpAddress { get; }
    int Port { get; }
    string Id { get; }
}
