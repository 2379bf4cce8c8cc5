/*
 * Carries only the widget id; the board settings reducer flips the visibility flag itself, so no
 * target value is needed.
 */
using GeneralModuleUi.Redux;
using GeneralModuleUi.Dto;

namespace MrE2Module.Redux.Actions
{
    public class BoardEepromToggleSettingsAction : IWidgetAction
    {
        public BoardEepromToggleSettingsAction(WidgetId widgetId)
        {
            WidgetId = widgetId;
        }

        public WidgetId WidgetId { get; set; }
    }
}
