/*
 * Carries a mode for one axis as a free string, so any text, empty or null included, reaches the
 * receiver unchecked; the axis comes after the mode here.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalChangedModeAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public string Mode { get; set; }
        public EAxis Axis { get; set; }

        public InputSignalChangedModeAction(WidgetId widgetId, string mode, EAxis axis)
        {
            WidgetId = widgetId;
            Mode = mode;
            Axis = axis;
        }
    }
}
