using GeneralModuleCore.Device.Zendalin;
using LorsaLix.Device;

namespace EvmeVo.Device.Zendalin;

/// <summary>
/// Exposes the base class's locked send and mode-change operations through IZendalinDeviceDriver
/// using explicit interface implementations. Each member only forwards the call to the base class.
/// </summary>
public class InitializationZendalinDeviceDriver : AbstractZendalinComPortDeviceDriver, IInitializationZendalinDriver
{
    bool IZendalinDeviceDriver.SendMessageNoResponseLocked(byte[] message, int customTimeout)
    {
        return SendMessageNoResponseLocked(message, customTimeout);
    }

    byte[]? IZendalinDeviceDriver.SendMessageWithResponseLocked(byte[] message, int responseLength)
    {
        return SendMessageWithResponseLocked(message, responseLength);
    }

    bool IZendalinDeviceDriver.ChangeModeToProLocked()
    {
        return ChangeModeToProLocked();
    }

    bool IZendalinDeviceDriver.ChangeModeToSimpleLocked()
    {
        return ChangeModeToSimpleLocked();
    }

    bool IZendalinDeviceDriver.GoToDfuModeLocked()
    {
        return GoToDfuModeLocked();
    }
}
