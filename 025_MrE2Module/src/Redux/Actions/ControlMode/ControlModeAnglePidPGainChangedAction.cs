using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.ControlMode
{
    public class ControlModeAnglePidPGainChangedAction : AbstractAxisAction
    {
        public float PGain { get; set; }

        public ControlModeAnglePidPGainChangedAction(WidgetId widgetId, EAxis axis, float pGain) : base(widgetId, axis)
        {
            PGain = pGain;
        }
    }
}
