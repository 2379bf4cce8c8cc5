using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.ControlMode
{
    public class ControlModeSelectedModeChangedAction : AbstractAxisAction
    {
        public EMrE2ControlModeSystems System { get; set; }

        /// <summary>
        /// The value comes before the axis here.
        /// </summary>
        public ControlModeSelectedModeChangedAction(WidgetId widgetId, EMrE2ControlModeSystems system, EAxis axis) : base(widgetId, axis)
        {
            System = system;
        }
    }
}
