using LorsaLix.Device;

namespace GeneralModuleCore.Device.Talvedex
{
    /// <summary>
    /// A Talvedex driver is a Gardasoft-protocol driver under its other name: text commands, the
    /// answer is one line, null when none comes.
    /// </summary>
    public interface ITalvedexGeneralDeviceDriver : IGardasoftGeneralDeviceDriver
    {
        new string SendCommandWithResponseLocked(string command);

        new void SendCommandWithNoResponseLocked(string command);
    }

    public interface ITalvedexDeviceDriver : ITalvedexGeneralDeviceDriver
    {
    }
}
