namespace MrEModuleSdk.Devices.Mre2
{
    /// <summary>
    /// An MR-E-2 board (MrE2ModuleSdk's MR-E-2 controller).
    /// </summary>
    public interface IMrE2DeviceController : IMrEDeviceController
    {
    }
}
