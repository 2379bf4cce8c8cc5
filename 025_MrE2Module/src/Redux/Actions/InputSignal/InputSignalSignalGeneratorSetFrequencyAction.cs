using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalSignalGeneratorSetFrequencyAction : AbstractAxisAction
    {
        public float Frequency { get; set; }

        public InputSignalSignalGeneratorSetFrequencyAction(WidgetId widgetId, EAxis axis, float frequency) : base(widgetId, axis)
        {
            Frequency = frequency;
        }
    }
}
