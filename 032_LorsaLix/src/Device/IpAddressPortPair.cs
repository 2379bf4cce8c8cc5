namespace LorsaLix.Device;

/// <summary>
/// Address and port of a network device; the id defaults to empty when the device gives none.
/// </summary>
public class IpAddressPortPair : IIpAddressPortPair
{
    public IpAddressPortPair(string ipAddress, int port, string id = "")
    {
        IpAddress = ipAddress;
        Port = port;
        Id = id;
    }

    public string IpAddress { get; }

    public int Port { get; }

    public string Id { get; }
}
