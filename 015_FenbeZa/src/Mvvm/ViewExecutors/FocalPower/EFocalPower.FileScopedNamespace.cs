/*
 * Two focal power states: Idle has value 0 and Active has value 1.
 */
namespace FenbeZa.Mvvm.ViewExecutors.FocalPower;

public enum EFocalPower
{
  Idle,
  Active
}
