using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputConditioning
{
    public class InputConditioningOffsetAndScalingSetOffsetAction : AbstractAxisAction
    {
        public float Offset { get; set; }

        public InputConditioningOffsetAndScalingSetOffsetAction(WidgetId widgetId, EAxis axis, float offset) : base(widgetId, axis)
        {
            Offset = offset;
        }
    }
}
