using LorsaLix.Device;

namespace EvmeVo.Device.Zendalin
{
    /// <summary>
    /// Zendalin initialization driver that exposes the locked base messaging and mode-switch methods
    /// through the interface.
    /// </summary>
    public class InitializationZendalinZendalinDriver : GeneralModuleCore.Device.Zendalin.AbstractZendalinComPortDeviceDriver, IInitializationZendalinDriver
    {
        bool IZendalinDeviceDriver.SendMessageNoResponseLocked(byte[] message, int customTimeout)
        {
            return base.SendMessageNoResponseLocked(message, customTimeout);
        }

        byte[] IZendalinDeviceDriver.SendMessageWithResponseLocked(byte[] message, int responseLength)
        {
            return base.SendMessageWithResponseLocked(message, responseLength);
        }

        bool IZendalinDeviceDriver.ChangeModeToProLocked()
        {
            return base.ChangeModeToProLocked();
        }

        bool IZendalinDeviceDriver.ChangeModeToSimpleLocked()
        {
            return base.ChangeModeToSimpleLocked();
        }

        bool IZendalinDeviceDriver.GoToDfuModeLocked()
        {
            return base.GoToDfuModeLocked();
        }
    }
}
