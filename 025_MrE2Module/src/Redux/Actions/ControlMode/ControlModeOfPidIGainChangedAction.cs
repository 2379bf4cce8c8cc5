using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.ControlMode
{
    public class ControlModeOfPidIGainChangedAction : AbstractAxisAction
    {
        public float IGain { get; set; }

        public ControlModeOfPidIGainChangedAction(WidgetId widgetId, EAxis axis, float iGain) : base(widgetId, axis)
        {
            IGain = iGain;
        }
    }
}
