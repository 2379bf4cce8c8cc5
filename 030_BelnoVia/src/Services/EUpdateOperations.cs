/*
 * Names the update operations: firmware update, leaving DFU mode and listing DFU devices.
 */
namespace BelnoVia.Services
{
    public enum EUpdateOperations
    {
        UpdateFirmware,
        GetBackFromDfu,
        GetDfuDevices
    }
}
