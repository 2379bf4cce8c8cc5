/*
 * Axis-scoped action carrying a cooldown period as a float; the base constructor fills widget id
 * and axis, and the value itself is passed on unchecked.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.OutputSignal
{
    public class OutputSignalLinearOutputStageCooldownPeriodSetAction : AbstractAxisAction
    {
        public float CooldownPeriod { get; set; }

        public OutputSignalLinearOutputStageCooldownPeriodSetAction(WidgetId widgetId, EAxis axis, float cooldownPeriod) : base(widgetId, axis)
        {
            CooldownPeriod = cooldownPeriod;
        }
    }
}
