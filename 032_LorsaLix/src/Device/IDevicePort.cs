namespace LorsaLix.Device;

/// <summary>
/// Represent a system port founded. It can be the
/// </summary>
public interface IDevicePort
{
    string Name { get; }
    /// <summary>
    /// Numeric id of the port, kept apart from the text name.
    /// </summary>
    int Id { get; }
    /// <summary>
    /// Vendor and product ids are held as strings.
    /// </summary>
    string Vid { get; }
    string Pid { get; }
}
