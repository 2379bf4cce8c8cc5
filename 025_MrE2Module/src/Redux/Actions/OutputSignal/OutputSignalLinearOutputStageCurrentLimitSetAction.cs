/*
 * Axis-scoped action carrying a current limit as a float through the shared base, so it has the
 * same WidgetId and Axis shape as its siblings.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.OutputSignal
{
    public class OutputSignalLinearOutputStageCurrentLimitSetAction : AbstractAxisAction
    {
        public float CurrentLimit { get; set; }

        public OutputSignalLinearOutputStageCurrentLimitSetAction(WidgetId widgetId, EAxis axis, float currentLimit) : base(widgetId, axis)
        {
            CurrentLimit = currentLimit;
        }
    }
}
