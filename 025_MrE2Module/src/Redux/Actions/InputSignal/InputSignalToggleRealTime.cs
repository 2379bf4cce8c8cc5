/*
 * Carries the wanted real-time flag for a whole widget, with no axis, as an explicit value rather
 * than a request to flip.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalToggleRealTime : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public bool IsRealTime { get; set; }

        public InputSignalToggleRealTime(WidgetId widgetId, bool isRealTime)
        {
            WidgetId = widgetId;
            IsRealTime = isRealTime;
        }

    }

}
