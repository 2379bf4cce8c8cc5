/*
 * Chooses idle or active focal power. Idle is 0, so a default value means Idle.
 */
namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{

    public enum EFocalPower
    {
        Idle,
        Active
    }

}
