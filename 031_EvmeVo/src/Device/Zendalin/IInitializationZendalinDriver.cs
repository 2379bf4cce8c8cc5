using LorsaLix.Device;

namespace EvmeVo.Device.Zendalin
{
    /// <summary>
    /// Marker interface that lets the initialization driver resolve on its own.
    /// </summary>
    public interface IInitializationZendalinDriver : IKummenbergDeviceDriver
    {
    }
}
