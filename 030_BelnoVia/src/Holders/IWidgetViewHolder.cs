/*
 * Declares a registry of widget views and widget view models keyed by widget id, and of wrapper
 * view models keyed by wrapper id. It also answers whether a widget occurs again or sits on
 * another dashboard.
 */
using BelnoVia.Mvvm.ViewModel;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;

namespace BelnoVia.Holders
{
    public interface IWidgetViewHolder
    {
        void RegisterView(WidgetId id, object view, IWidgetViewModel executor);

        object GetView(WidgetId id);

        IWidgetViewModel GetWidgetViewModel(WidgetId id);

        void UnregisterView(WidgetWrapperId id);

        WidgetWrapperViewModel GetViewModel(WidgetWrapperId widgetId);

        bool IsWidgetsLastOccurrence(WidgetId id);

        bool WidgetAlreadyOnOtherDashboard(WidgetId id);
    }
}
