/*
 * Redux action extended with a WidgetId that can be both read and set.
 */
using GeneralModuleUi.Dto;
using Redux;

namespace GeneralModuleUi.Redux
{
    public interface IWidgetAction : IAction
    {
        WidgetId WidgetId { get; set; }
    }
}
