/*
 * Lists the outcomes of a firmware update, as returned by IUpdateUtility.UpdateFirmware.
 */
namespace BelnoVia.Services
{
    public enum EUpdateStatus
    {
        UpdateError,
        NoDfuDevice,
        UpdateSuccess,
        FileNotExistError,
        FilePathMissingError
    }
}
