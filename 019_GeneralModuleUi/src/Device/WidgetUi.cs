/*
 * Bundles one widget's view object with its view model and executor. The view is fixed at
 * construction, while the view model and executor can be replaced later.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;

namespace GeneralModuleUi.Device
{
    public class WidgetUi
    {
        public object View { get; }
        public IWidgetViewExecutor Executor { get; set; }
        public IWidgetViewModel ViewModel { get; set; }

        public WidgetUi(object uiComponent, IWidgetViewModel viewModel, IWidgetViewExecutor executor)
        {
            View = uiComponent;
            Executor = executor;
            ViewModel = viewModel;
        }
    }
}
