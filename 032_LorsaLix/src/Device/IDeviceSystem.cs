namespace LorsaLix.Device;

/// <summary>
/// Represent a connected system. It can represent an USB device or a COM port. Always the system or em.. PC
/// </summary>
public interface IDeviceSystem
{
    /// <summary>
    /// The id is a long, unlike the int id of a port.
    /// </summary>
    long Id { get; }
}
