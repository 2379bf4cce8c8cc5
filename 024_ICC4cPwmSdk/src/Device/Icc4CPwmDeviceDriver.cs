/*
 * Adapts the base Kummenberg COM-port driver to the Kummenberg driver interface. Each explicit
 * interface member forwards to the inherited method of the same name, so calls made through the
 * interface run that method with identical arguments and results.
 */
using GeneralModuleCore.Device.Kummenberg;
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device
{
    public class Icc4CPwmDeviceDriver : AbstractKummenbergComPortDeviceDriver, IIcc4CPwmDeviceDriver
    {
        bool IKummenbergDeviceDriver.SendMessageNoResponseLocked(byte[] message, int customTimeout)
        {
            return SendMessageNoResponseLocked(message, customTimeout);
        }

        byte[] IKummenbergDeviceDriver.SendMessageWithResponseLocked(byte[] message, int responseLength)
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
}
