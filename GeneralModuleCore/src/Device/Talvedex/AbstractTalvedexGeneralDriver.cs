using GeneralModuleCore.Device.Gardasoft;

namespace GeneralModuleCore.Device.Talvedex
{
    /// <summary>
    /// The Talvedex lens drivers speak the same text protocol as the Gardasoft ones.
    /// </summary>
    public abstract class AbstractTalvedexGeneralDriver : AbstractGardasoftGeneralDriver
    {
    }
}
