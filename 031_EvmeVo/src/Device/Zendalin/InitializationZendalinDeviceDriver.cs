using GeneralModuleCore.Device.Zendalin;
using LorsaLix.Device;

namespace EvmeVo.Device.Zendalin;

/// <summary>
/// Exposes the base class's locked send and mode-change operations through IZendalinDeviceDriver
/// using explicit interface implementations. Each member only forwards the call to the base class.
/// </summary>
public class InitializationZendalinDeviceDriver : AbstractZendalinComPortDeviceDriver, IInitializationZendalinDriver
{
    bool IKummenbergDeviceDriver.SendMessageNoResponseLocked(byte[] message, int customTimeout)
    {
        return SendMessageNoResponseLocked(message, customTimeout);
    }

    byte[]? IKummenbergDeviceDriver.SendMessageWithResponseLocked(byte[] message, int responseLength)
    {
        return SendMessageWithResponseLocked(message, responseLength);
    }

    bool IKummenbergDeviceDriver.ChangeModeToProLocked()
    {
        return ChangeModeToProLocked();
    }

    bool IKummenbergDeviceDriver.ChangeModeToSimpleLocked()
    {
        return ChangeModeToSimpleLocked();
    }

    bool IKummenbergDeviceDriver.GoToDfuModeLocked()
    {
        return GoToDfuModeLocked();
    }
}
