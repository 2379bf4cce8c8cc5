/*
 * Lists the choices returned when a device port stops responding.
 */
namespace BelnoVia.Dto
{
    public enum EPortUnreachableActions
    {
        Disconnect,
        Reconnect,
        DifferentPort
    }
}
