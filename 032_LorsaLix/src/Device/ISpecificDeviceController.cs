using LorsaLix.Dtos;

namespace LorsaLix.Device;

public interface ISpecificDeviceController : IDeviceController, IElectronicController
{
    /// <summary>
    /// Lists the products this controller can serve; GetProductProperties takes one of them.
    /// </summary>
    ProductProperties[] ProductTypesList { get; }

    IProperty[] GetElectronicProperties();

    IProperty[] GetProductProperties(ProductProperties product);

    /// <summary>
    /// Gets the monitor values used to show if there are any warnings or error in the electronics
    /// </summary>
    IDeviceErrorState[] GetDeviceErrorsAndWarnings();
        
    /// <summary>
    /// Resets the warning and error flag for monitor counters. This reset, create a new master marker, 
    /// by subtracting all monitor values to the loaded ones.
    /// </summary>
    void ResetErrorFlags();
        
    /// <summary>
    /// Assign product's properties to this this driver
    /// </summary>
    void AssignProducts(bool isPeriodic = false);

    /// <summary>
    /// Network overload of Connect, for devices reached by address and port rather than a system
    /// port.
    /// </summary>
    bool Connect(IIpAddressPortPair ipPair);
        
    /// <summary>
    /// Checked before a product refresh, so refreshes can be held back while the device is busy.
    /// </summary>
    bool IsProductRefreshAllowed();
}
