using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalSignalGeneratorSetShapeAction : AbstractAxisAction
    {
        public EWaveformShape Shape { get; set; }

        public InputSignalSignalGeneratorSetShapeAction(WidgetId widgetId, EAxis axis, EWaveformShape shape) : base(widgetId, axis)
        {
            Shape = shape;
        }
    }
}
