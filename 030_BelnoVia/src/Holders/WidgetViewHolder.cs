using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Services;
using Unity;

namespace BelnoVia.Holders
{
    /// <summary>
    /// Holds each widget's view and view model by widget id, and one wrapper view model per occurrence
    /// of the widget on a dashboard. A widget is dropped with its last occurrence. Widgets share one
    /// event that passes shared events between them.
    /// </summary>
    public class WidgetViewHolder : IWidgetViewHolder
    {
        private readonly object _lock = new();
        private readonly Dictionary<WidgetId, (object View, IWidgetViewModel ViewModel)> _widgets = new();
        private readonly Dictionary<WidgetWrapperId, WidgetWrapperViewModel> _wrappers = new();
        private readonly SharedEvent _sharedEvent = new();

        [Dependency]
        public IWidgetWrapperViewModelService WidgetWrapperViewModelService { private get; set; }

        public void RegisterView(WidgetId id, object view, IWidgetViewModel executor)
        {
            lock (_lock)
            {
                _widgets[id] = (view, executor);
            }

            _sharedEvent.WidgetSharedEvent += executor.SharedEventInvoked;
            executor.RegisterSharedEvent(_sharedEvent);
        }

        public object GetView(WidgetId id)
        {
            lock (_lock)
            {
                return _widgets.TryGetValue(id, out var widget) ? widget.View : null;
            }
        }

        public IWidgetViewModel GetWidgetViewModel(WidgetId id)
        {
            lock (_lock)
            {
                return _widgets.TryGetValue(id, out var widget) ? widget.ViewModel : null;
            }
        }

        /// <summary>
        /// The wrapper view model of an occurrence is made on first request.
        /// </summary>
        public WidgetWrapperViewModel GetViewModel(WidgetWrapperId widgetId)
        {
            lock (_lock)
            {
                if (!_wrappers.TryGetValue(widgetId, out var wrapperViewModel))
                {
                    wrapperViewModel = WidgetWrapperViewModelService.Create(widgetId);
                    wrapperViewModel.ContentViewModel = _widgets.TryGetValue(widgetId.WidgetId, out var widget) ? widget.ViewModel : null;
                    _wrappers[widgetId] = wrapperViewModel;
                }

                return wrapperViewModel;
            }
        }

        public void UnregisterView(WidgetWrapperId id)
        {
            IWidgetViewModel droppedViewModel = null;
            lock (_lock)
            {
                if (_wrappers.Remove(id, out var wrapperViewModel))
                    wrapperViewModel.Unregister();

                if (!_wrappers.Keys.Any(wrapperId => Equals(wrapperId.WidgetId, id.WidgetId)) && _widgets.Remove(id.WidgetId, out var widget))
                    droppedViewModel = widget.ViewModel;
            }

            if (droppedViewModel != null)
                _sharedEvent.WidgetSharedEvent -= droppedViewModel.SharedEventInvoked;
        }

        public bool IsWidgetsLastOccurrence(WidgetId id)
        {
            lock (_lock)
            {
                return _wrappers.Keys.Count(wrapperId => Equals(wrapperId.WidgetId, id)) <= 1;
            }
        }

        public bool WidgetAlreadyOnOtherDashboard(WidgetId id)
        {
            lock (_lock)
            {
                return _widgets.ContainsKey(id);
            }
        }
    }
}
