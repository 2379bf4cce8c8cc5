using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputConditioning
{
    public class InputConditioningChangedModeAction : AbstractAxisAction
    {
        public string Mode { get; set; }

        public InputConditioningChangedModeAction(WidgetId widgetId, EAxis axis, string mode) : base(widgetId, axis)
        {
            Mode = mode;
        }
    }
}
