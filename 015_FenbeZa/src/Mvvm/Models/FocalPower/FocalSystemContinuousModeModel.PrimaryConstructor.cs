/*
 * Widget model with no menu actions holding the real-time flag and focal power given at
 * construction, plus a mode-selection flag.
 */
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models.FocalPower;

public class FocalSystemContinuousModeModel(bool isRealTime, float focalPower)
    : AbstractWidgetModel(actionList: [])
{
    public bool IsRealTime { get; set; } = isRealTime;
    public float FocalPower { get; set; } = focalPower;
    public bool IsModeSelected { get; set; }
}
