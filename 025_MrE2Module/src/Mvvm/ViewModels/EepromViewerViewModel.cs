/*
 * Presents EEPROM data as an OxyPlot graph with a separate color bar, together with the list of
 * temperatures and the selected one. All state comes from the view executor's model in
 * OnViewExecutorChange. The only local action, ToggleXAxisCommand, asks the executor to switch the
 * axis, and the new IsXAxis comes back through the model rather than being set here.
 */
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.ViewExecutors;
using OxyPlot;
using Prism.Commands;
using System.Collections.Immutable;
using System.Windows.Input;

namespace MrE2Module.Mvvm.ViewModels
{
    public class EepromViewerViewModel : AbstractWidgetViewModel<IEepromViewerViewExecutor, EepromViewerModel, EepromViewerViewModel>
    {
        public ICommand ToggleXAxisCommand { get; set; }

        public EepromViewerViewModel()
        {
            ToggleXAxisCommand = new DelegateCommand(() => ViewExecutorModule.ToggleXAxis());
        }

        private PlotModel _modelGraph;
        public PlotModel ModelGraph
        {
            get => _modelGraph;
            set => SetProperty(ref _modelGraph, value);
        }

        private PlotModel _modelColorBar;
        public PlotModel ModelColorBar
        {
            get => _modelColorBar;
            set => SetProperty(ref _modelColorBar, value);
        }


        private ImmutableList<double> _temperatures;
        public ImmutableList<double> Temperatures
        {
            get => _temperatures;
            set => SetProperty(ref _temperatures, value);
        }

        private double _selectedTemperature;
        public double SelectedTemperature
        {
            get => _selectedTemperature;
            set => SetProperty(ref _selectedTemperature, value);
        }

        private bool _isXAxis;
        public bool IsXAxis
        {
            get => _isXAxis;
            set => SetProperty(ref _isXAxis, value);
        }

        public override void OnViewExecutorChange(EepromViewerModel model)
        {
            if (model == null)
            {
                return;
            }

            // Every value is copied on each update without change checks, so the plot models are
            // replaced by whatever instances the model holds; a null model keeps the previous
            // state.
            Temperatures = model.Temperatures;
            SelectedTemperature = model.SelectedTemperature;
            IsXAxis = model.IsXAxis;
            ModelColorBar = model.ModelColorBar;
            ModelGraph = model.ModelGraph;
        }
    }
}
