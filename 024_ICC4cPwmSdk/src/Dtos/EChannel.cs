/*
 * Names one of four channels, with values 0 to 3.
 */
namespace ICC4cPwmSdk.Dtos
{
    public enum EChannel
    {
        Channel0 = 0,
        Channel1 = 1,
        Channel2 = 2,
        Channel3 = 3,
    }
}
