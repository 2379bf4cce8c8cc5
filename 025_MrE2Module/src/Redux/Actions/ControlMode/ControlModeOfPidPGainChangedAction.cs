using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.ControlMode
{
    public class ControlModeOfPidPGainChangedAction : AbstractAxisAction
    {
        public float PGain { get; set; }

        public ControlModeOfPidPGainChangedAction(WidgetId widgetId, EAxis axis, float pGain) : base(widgetId, axis)
        {
            PGain = pGain;
        }
    }
}
