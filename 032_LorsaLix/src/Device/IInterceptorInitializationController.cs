/*
 * A device controller that can also report whether it supports a given device port.
 */
namespace LorsaLix.Device;

public interface IInterceptorInitializationController : IDeviceController, IElectronicController
{
    bool IsSupportedController(IDevicePort devicePort);
}
