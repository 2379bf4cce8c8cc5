/*
 * Declares checking for and installing the firmware update driver.
 */
namespace BelnoVia.Services
{
    public interface IFirmwareUpdateDriverService
    {
        bool IsDriverInstalled();
        bool InstallDriver();
    }
}
