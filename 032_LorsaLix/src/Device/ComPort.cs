namespace LorsaLix.Device;

/// <summary>
/// A serial port "COM{number}" with the USB vendor and product ids of the device behind it.
/// Ports are equal when number, vid and pid are, so a port found again is known as the same one.
/// </summary>
public class ComPort : IDevicePort
{
    public ComPort(int id, string vid = null, string pid = null)
    {
        Id = id;
        Vid = vid;
        Pid = pid;
    }

    public string Name => $"COM{Id}";

    public int Id { get; }

    public string Vid { get; }

    public string Pid { get; }

    public override bool Equals(object obj)
    {
        return obj is ComPort other && Id == other.Id && Vid == other.Vid && Pid == other.Pid;
    }

    public override int GetHashCode()
    {
        return System.HashCode.Combine(Id, Vid, Pid);
    }
}
