/*
 * Carries the wanted real-time flag for the output signal widget as an explicit value; it holds no
 * axis, only the widget id.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions.OutputSignal
{
    public class OutputSignalToggleRealTimeAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public bool IsRealTime { get; set; }

        public OutputSignalToggleRealTimeAction(WidgetId widgetId, bool isRealTime)
        {
            WidgetId = widgetId;
            IsRealTime = isRealTime;
        }

    }
}
