/*
 * Lens control modes that the transporter maps to mode-setting commands.
 */
namespace ElE4ModuleSdk.Dtos
{
    public enum EElE4Mode
    {
        Current,
        FocalPower,
    }
}
