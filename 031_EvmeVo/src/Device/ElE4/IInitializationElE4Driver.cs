/*
 * Marker type with no members of its own, used as the ElE4 initialization transporter's driver
 * type.
 */
namespace EvmeVo.Device.ElE4
{
    public interface IInitializationElE4Driver : LorsaLix.Device.IElE4GeneralDeviceDriver
    {
    }
}
