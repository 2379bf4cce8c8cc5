/*
 * Axis-scoped action carrying an average limit period as a float; widget id and axis are stored by
 * the base constructor before this value is assigned.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.OutputSignal
{
    public class
        OutputSignalLinearOutputStageAverageLimitPeriodSetAction : AbstractAxisAction
    {
        public float AverageLimitPeriod { get; set; }

        public OutputSignalLinearOutputStageAverageLimitPeriodSetAction(WidgetId widgetId, EAxis axis, float averageLimitPeriod) : base(widgetId, axis)
        {
            AverageLimitPeriod = averageLimitPeriod;
        }
    }
}
