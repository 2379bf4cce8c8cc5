using LorsaLix.Dtos;

namespace LorsaLix.Device;

/// <summary>
/// This interface is the one used to transport information from the controller to the driver.
/// </summary>
public interface IDeviceTransporter
{
    /// <summary>
    /// Connect the hardware
    /// </summary>
    public bool Connect(IDevicePort port);

    /// <summary>
    /// Disconnect the hardware
    /// </summary>
    public void Disconnect();

    /// <summary>
    /// Check if the hardware is connected
    /// </summary>
    public bool IsConnected();

    /// <summary>
    /// Disconnect the hardware and connect it back.
    /// </summary>
    public bool Reconnect();

    /// <summary>
    /// Return the serial number of the hardware
    /// </summary>
    public string GetElectronicSerialNumber();
}
