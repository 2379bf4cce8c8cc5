/*
 * Adds no behaviour of its own. Each member is an explicit IKummenbergDeviceDriver implementation
 * that passes straight through to the base COM-port driver.
 */
using LorsaLix.Device;

namespace EvmeVo.Device.Zendalin
{
    /// <summary>
    /// Zendalin initialization driver that exposes the locked base messaging and mode-switch methods
    /// through the interface.
    /// </summary>
    public class InitializationZendalinZendalinDriver : GeneralModuleCore.Device.Zendalin.AbstractZendalinComPortDeviceDriver, IInitializationZendalinDriver
    {
        /// <summary>
        /// Explicit implementations are reachable only through an interface reference; each returns
        /// the base method's result unchanged.
        /// </summary>
        bool IKummenbergDeviceDriver.SendMessageNoResponseLocked(byte[] message, int customTimeout)
        {
            return base.SendMessageNoResponseLocked(message, customTimeout);
        }

        byte[] IKummenbergDeviceDriver.SendMessageWithResponseLocked(byte[] message, int responseLength)
        {
            return base.SendMessageWithResponseLocked(message, responseLength);
        }

        bool IKummenbergDeviceDriver.ChangeModeToProLocked()
        {
            return base.ChangeModeToProLocked();
        }

        bool IKummenbergDeviceDriver.ChangeModeToSimpleLocked()
        {
            return base.ChangeModeToSimpleLocked();
        }

        bool IKummenbergDeviceDriver.GoToDfuModeLocked()
        {
            return base.GoToDfuModeLocked();
        }
    }
}
