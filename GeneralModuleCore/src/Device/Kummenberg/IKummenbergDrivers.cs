using LorsaLix.Device;

namespace GeneralModuleCore.Device.Kummenberg
{
    /// <summary>
    /// Driver of the XPR actuator driver board.
    /// </summary>
    public interface IXprDriverDeviceDriver : IKummenbergDeviceDriver
    {
    }

    /// <summary>
    /// Driver of the four-channel ICC-4c/PWM board, on a serial port or on Ethernet.
    /// </summary>
    public interface IIcc4CPwmDeviceDriver : IKummenbergDeviceDriver
    {
    }

    /// <summary>
    /// A board register whose value the board's data logger records.
    /// </summary>
    public interface ILoggerRegister<TRegisters>
    {
    }
}
