/*
 * Holds continuous-mode widget state: whether edits apply in real time, the focal power given at
 * construction, and whether this mode is selected.
 */
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models.FocalPower
{
    public class FocalSystemContinuousModeModel : AbstractWidgetModel
    {
        public FocalSystemContinuousModeModel(bool isRealTime, float focalPower) : base()
        {
            IsRealTime = isRealTime;
            FocalPower = focalPower;
        }

        public bool IsRealTime { get; set; }

        public float FocalPower { get; set; }

        public bool IsModeSelected { get; set; }
    }
}
