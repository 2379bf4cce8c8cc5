/*
 * Minimal device system whose identifier is always 1 for every instance.
 */
namespace GenICamGardasoftSetup.Systems
{
    using LorsaLix.Device;

    public class CameraPropertiesDeviceSystem : IDeviceSystem
    {
        public long Id => 1;
    }
}
