using GeneralModuleCore.Device.Kummenberg;

namespace GeneralModuleCore.Device.Zendalin
{
    /// <summary>
    /// Zendalin is the other name of the Kummenberg boards: same link, same protocol.
    /// </summary>
    public abstract class AbstractZendalinComPortDeviceDriver : AbstractKummenbergComPortDeviceDriver
    {
    }
}
