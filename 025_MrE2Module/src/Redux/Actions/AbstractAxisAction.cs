/*
 * Base for widget actions aimed at one axis; subclasses pass widget id and axis through the
 * protected constructor and add their own value.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions
{
    public abstract class AbstractAxisAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public EAxis Axis { get; set; }

        protected AbstractAxisAction(WidgetId widgetId, EAxis axis)
        {
            WidgetId = widgetId;
            Axis = axis;
        }
    }
}
