/*
 * Shows a live proxy-board temperature and an editable electronics temperature threshold, kept in
 * sync with a view executor that pushes TemperatureSensorElectronicsModel snapshots into
 * OnViewExecutorChange. The widget lifecycle overrides start, stop or restart the executor's model
 * updates and ask it to read the threshold. The user's threshold goes back to the executor through
 * two commands: one with a validation result and one without.
 */
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.ViewExecutors;
using MrE2Module.Resources.Localization;
using MrE2Module.Utils;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Prism.Commands;
using System.Windows.Input;

namespace MrE2Module.Mvvm.ViewModels
{
    public class TemperatureSensorElectronicsViewModel :
        AbstractWidgetViewModel<ITemperatureSensorElectronicsViewExecutor, TemperatureSensorElectronicsModel, TemperatureSensorElectronicsViewModel>
    {
        private int _proxyBoardTemperature;
        private int _temperatureThresholdElectronic;

        public ICommand SetToDeviceCommand { get; set; }

        public ICommand TemperatureThresholdFocusLostCommand { get; set; }

        public TemperatureSensorElectronicsViewModel()
        {
            // The executor gets the threshold even when it fails the range rule; IsValid's result
            // travels alongside so the executor decides what to do with an invalid value.
            SetToDeviceCommand = new DelegateCommand(() =>
                ViewExecutorModule.SetTemperatureThreshold(_temperatureThresholdElectronic, IsValid(nameof(TemperatureThresholdElectronic))));
            // No validity flag here: losing focus hands the raw field value to
            // SetTemperatureThresholdInState, whatever it is.
            TemperatureThresholdFocusLostCommand = new DelegateCommand(() =>
                ViewExecutorModule.SetTemperatureThresholdInState(_temperatureThresholdElectronic));
        }

        protected override void AddValidationRules()
        {
            // Range-checks the threshold against the electronics limits, reading the backing
            // field, not the property.
            Rules.AddRange(nameof(TemperatureThresholdElectronic), Localization.InputSignal_UsbUart_Validation_ElectronicTemperature,
                       MrE2Constants.Limits.TemperatureLimitElectronicMin, MrE2Constants.Limits.TemperatureLimitElectronicMax, x => x._temperatureThresholdElectronic, true, true);
        }

        public int ProxyBoardTemperature
        {
            get => _proxyBoardTemperature;
            set => SetProperty(ref _proxyBoardTemperature, value);
        }

        public override void OnViewExecutorChange(TemperatureSensorElectronicsModel model)
        {
            if (ProxyBoardTemperature != model.ProxyBoardTemperature)
            {
                ProxyBoardTemperature = model.ProxyBoardTemperature;
            }

            // The threshold is taken from the model only when ThresholdUpdate is set, so a routine
            // snapshot does not overwrite a value the user is typing.
            if (TemperatureThresholdElectronic != model.TemperatureThreshold && model.ThresholdUpdate)
            {
                TemperatureThresholdElectronic = model.TemperatureThreshold;
            }
        }

        public int TemperatureThresholdElectronic
        {
            get => _temperatureThresholdElectronic;
            set => SetProperty(ref _temperatureThresholdElectronic, value);
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.StartUpdatingModel();
            // The threshold read is requested after updating starts, so its result can arrive
            // through OnViewExecutorChange.
            ViewExecutorModule.ReadTemperatureThreshold();
        }

        public override void PostCloseWidget()
        {
            ViewExecutorModule.StopUpdatingModel();
        }

        public override void PostReopenWidget()
        {
            // Reopening restarts rather than starts updating, then rereads the threshold as
            // registration does.
            ViewExecutorModule.RestartUpdatingModel();
            ViewExecutorModule.ReadTemperatureThreshold();
        }
    }
}
