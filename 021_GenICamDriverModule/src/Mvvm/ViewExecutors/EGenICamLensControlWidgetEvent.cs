namespace GenICamDriverModule.Mvvm.ViewExecutors;

/// <summary>
/// Shared event codes the lens control widget acts on (its view model handles code 1).
/// </summary>
public enum EGenICamLensControlWidgetEvent : long
{
    UpdateFocalPower = 1
}
