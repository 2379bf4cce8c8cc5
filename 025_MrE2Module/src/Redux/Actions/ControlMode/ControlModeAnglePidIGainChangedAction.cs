using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.ControlMode
{
    public class ControlModeAnglePidIGainChangedAction : AbstractAxisAction
    {
        public float IGain { get; set; }

        public ControlModeAnglePidIGainChangedAction(WidgetId widgetId, EAxis axis, float iGain) : base(widgetId, axis)
        {
            IGain = iGain;
        }
    }
}
