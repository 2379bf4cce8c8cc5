/*
 * Axis-scoped action carrying an average limit sum as a float, with widget id and axis kept by the
 * shared base class; no range check applies.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.OutputSignal
{
    public class
        OutputSignalLinearOutputStageAverageLimitSumSetAction : AbstractAxisAction
    {
        public float AverageLimitSum { get; set; }

        public OutputSignalLinearOutputStageAverageLimitSumSetAction(WidgetId widgetId, EAxis axis, float averageLimitSum) : base(widgetId, axis)
        {
            AverageLimitSum = averageLimitSum;
        }
    }
}
