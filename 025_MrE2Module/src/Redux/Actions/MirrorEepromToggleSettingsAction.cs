/*
 * Carries only the widget id; the mirror settings reducer inverts its visibility flag on each
 * dispatch.
 */
using GeneralModuleUi.Redux;
using GeneralModuleUi.Dto;

namespace MrE2Module.Redux.Actions
{
    public class MirrorEepromToggleSettingsAction : IWidgetAction
    {
        public MirrorEepromToggleSettingsAction(WidgetId widgetId)
        {
            WidgetId = widgetId;
        }

        public WidgetId WidgetId { get; set; }
    }
}
