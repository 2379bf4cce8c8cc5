/*
 * Carries only the widget id, with no axis or target flag, so it names a change to edit mode for
 * the widget as a whole.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalArbitraryVectorToggleEditAction : IWidgetAction
    {
        public InputSignalArbitraryVectorToggleEditAction(WidgetId widgetId)
        {
            WidgetId = widgetId;
        }

        public WidgetId WidgetId { get; set; }
    }
}
