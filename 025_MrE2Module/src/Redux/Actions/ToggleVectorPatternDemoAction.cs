/*
 * Has no constructor; callers set WidgetId with an object initializer.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions
{
    public class ToggleVectorPatternDemoAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
    }
}
