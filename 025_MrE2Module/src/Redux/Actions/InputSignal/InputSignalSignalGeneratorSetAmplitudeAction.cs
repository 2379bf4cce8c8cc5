using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalSignalGeneratorSetAmplitudeAction : AbstractAxisAction
    {
        public float Amplitude { get; set; }

        public InputSignalSignalGeneratorSetAmplitudeAction(WidgetId widgetId, EAxis axis, float amplitude) : base(widgetId, axis)
        {
            Amplitude = amplitude;
        }
    }
}
