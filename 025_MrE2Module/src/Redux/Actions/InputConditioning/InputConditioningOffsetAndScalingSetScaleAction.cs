using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputConditioning
{
    public class InputConditioningOffsetAndScalingSetScaleAction : AbstractAxisAction
    {
        public float Scale { get; set; }

        public InputConditioningOffsetAndScalingSetScaleAction(WidgetId widgetId, EAxis axis, float scale) : base(widgetId, axis)
        {
            Scale = scale;
        }
    }
}
