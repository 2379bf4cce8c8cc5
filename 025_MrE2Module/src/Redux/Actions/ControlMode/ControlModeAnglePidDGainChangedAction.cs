using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.ControlMode
{
    public class ControlModeAnglePidDGainChangedAction : AbstractAxisAction
    {
        public float DGain { get; set; }

        public ControlModeAnglePidDGainChangedAction(WidgetId widgetId, EAxis axis, float dGain) : base(widgetId, axis)
        {
            DGain = dGain;
        }
    }
}
