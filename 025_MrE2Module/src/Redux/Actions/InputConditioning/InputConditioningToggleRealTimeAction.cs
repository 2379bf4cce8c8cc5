using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions.InputConditioning
{
    /// <summary>
    /// Applies to both axes of the widget.
    /// </summary>
    public class InputConditioningToggleRealTimeAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public bool IsRealTime { get; set; }

        public InputConditioningToggleRealTimeAction(WidgetId widgetId, bool isRealTime)
        {
            WidgetId = widgetId;
            IsRealTime = isRealTime;
        }
    }
}
