/*
 * Says whether a lens value is a current or a focal power.
 */
namespace ICC4cPwmSdk.Dtos
{
    public enum ELensUnitType
    {
        Current = 0,
        FocalPower = 1,
    }
}
