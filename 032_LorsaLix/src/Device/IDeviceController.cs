namespace LorsaLix.Device;

/// <summary>
/// Lifecycle contract for one device: connect once, then disconnect when the app closes.
/// </summary>
public interface IDeviceController : IElectronicController
{
    /// <summary>
    /// This function is called at the beginning of the application when finding a new desired device!!!.
    /// This functions open the communication with the hardware.
    /// </summary>
    bool Connect(IDevicePort port);

    /// <summary>
    /// This function is called at the when the app is closing!!!
    /// </summary>
    void Disconnect(bool cleanUp = true);

    /// <summary>
    /// Reports the current link state only; it does not try to reconnect.
    /// </summary>
    bool IsConnected();

    /// <summary>
    /// Returns false when the link could not be re-established.
    /// </summary>
    bool Reconnect();

    /// <summary>
    /// Useful when '.Reconnect()' is required but want to avoid closing the port. Currently used on Kummenberg firmware upgrade
    /// </summary>
    void CleanUpDevice();
}
