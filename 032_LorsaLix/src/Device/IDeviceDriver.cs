namespace LorsaLix.Device;

/// <summary>
/// The "Locked" suffix marks calls meant to run inside the driver's lock.
/// </summary>
public interface IDeviceDriver
{
    /// <summary>
    /// The port name is passed as text, as the system reports it.
    /// </summary>
    bool ConnectLocked(string portName);
        
    void DisconnectLocked();

    bool IsConnectedLocked();

    /// <summary>
    /// Useful when '.Reconnect()' is required but want to avoid closing the port. Currently used on Kummenberg firmware upgrade
    /// </summary>
    bool ReconnectLocked();
}
