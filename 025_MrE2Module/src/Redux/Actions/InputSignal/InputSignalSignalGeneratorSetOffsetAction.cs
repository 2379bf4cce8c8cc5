using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalSignalGeneratorSetOffsetAction : AbstractAxisAction
    {
        public float Offset { get; set; }

        public InputSignalSignalGeneratorSetOffsetAction(WidgetId widgetId, EAxis axis, float offset) : base(widgetId, axis)
        {
            Offset = offset;
        }
    }
}
