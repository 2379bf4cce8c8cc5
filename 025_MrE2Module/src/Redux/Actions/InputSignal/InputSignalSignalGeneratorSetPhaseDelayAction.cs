using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalSignalGeneratorSetPhaseDelayAction : AbstractAxisAction
    {
        public float PhaseDelay { get; set; }

        public InputSignalSignalGeneratorSetPhaseDelayAction(WidgetId widgetId, EAxis axis, float phaseDelay) : base(widgetId, axis)
        {
            PhaseDelay = phaseDelay;
        }
    }
}
