/*
 * Mirrors the model's temperature into a bindable property and ties the executor's periodic
 * polling to the widget's lifetime. Polling starts after registration, stops on close and restarts
 * on reopen.
 */
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Prism.Mvvm;
using XprDriverModule.Mvvm.ViewExecutors;
using TemperatureSensorModel = XprDriverModule.Mvvm.Models.TemperatureSensorModel;

namespace XprDriverModule.Mvvm.ViewModels
{
    public class TemperatureSensorViewModel: AbstractWidgetViewModel<ITemperatureSensorViewExecutor, TemperatureSensorModel, TemperatureSensorViewModel>
    {
        private int _temperature;
        public int Temperature
        {
            get => _temperature;
            set => SetProperty(ref _temperature, value);
        }

        public override void OnViewExecutorChange(TemperatureSensorModel model)
        {
            // The check skips the setter when the value is unchanged. Prism's SetProperty also
            // raises PropertyChanged only when the value differs.
            if (Temperature != model.Temperature)
            {
                Temperature = model.Temperature;
            }
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.StartUpdatingModel();
        }

        public override void PostCloseWidget()
        {
            ViewExecutorModule.StopUpdatingModel();
        }

        public override void PostReopenWidget()
        {
            ViewExecutorModule.RestartUpdatingModel();
        }
    }
}
