/*
 * Backs a widget that shows the current mirror temperature and lets the user edit the mirror
 * temperature threshold. Model snapshots from the view executor arrive in OnViewExecutorChange.
 * The lifecycle overrides start, stop and restart the executor's updating and request a threshold
 * read. The edited value goes out through SetToDeviceCommand, with its validation result, or
 * through TemperatureThresholdFocusLostCommand, with no check.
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
    public class TemperatureSensorMirrorViewModel :
        AbstractWidgetViewModel<ITemperatureSensorMirrorViewExecutor, TemperatureSensorMirrorModel, TemperatureSensorMirrorViewModel>
    {
        private int _mirrorTemperature;
        private int _temperatureThresholdMirror;

        public ICommand SetToDeviceCommand { get; set; }
        public ICommand TemperatureThresholdFocusLostCommand { get; set; }

        public TemperatureSensorMirrorViewModel()
        {
            // IsValid is evaluated when the command runs, so the flag reflects the threshold's
            // current value against the device limits.
            SetToDeviceCommand = new DelegateCommand(() =>
                ViewExecutorModule.SetTemperatureThreshold(_temperatureThresholdMirror, IsValid(nameof(TemperatureThresholdMirror))));
            // Runs on focus loss and passes the field as-is, even if it lies outside the validated
            // range.
            TemperatureThresholdFocusLostCommand = new DelegateCommand(() =>
                ViewExecutorModule.SetTemperatureThresholdInState(_temperatureThresholdMirror));
        }

        protected override void AddValidationRules()
        {
            // Uses the device temperature limits and the general threshold message, unlike the
            // electronics widget's rule.
            Rules.AddRange(nameof(TemperatureThresholdMirror), Localization.InputSignal_UsbUart_Validation_TemperatureThreshold,
                MrE2Constants.Limits.TemperatureLimitDeviceMin, MrE2Constants.Limits.TemperatureLimitDeviceMax, x => x._temperatureThresholdMirror, true, true);
        }

        public int MirrorTemperature
        {
            get => _mirrorTemperature;
            set => SetProperty(ref _mirrorTemperature, value);
        }

        public override void OnViewExecutorChange(TemperatureSensorMirrorModel model)
        {
            // The comparison avoids reassigning an unchanged temperature on every snapshot.
            if (MirrorTemperature != model.MirrorTemperature)
            {
                MirrorTemperature = model.MirrorTemperature;
            }

            // When ThresholdUpdate is false, a differing model threshold is ignored and the user's
            // edit is kept.
            if (TemperatureThresholdMirror != model.TemperatureThreshold && model.ThresholdUpdate)
            {
                TemperatureThresholdMirror = model.TemperatureThreshold;
            }
        }

        public int TemperatureThresholdMirror
        {
            get => _temperatureThresholdMirror;
            set => SetProperty(ref _temperatureThresholdMirror, value);
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.StartUpdatingModel();
            // Update polling starts first; the threshold read then completes through the model
            // flow.
            ViewExecutorModule.ReadTemperatureThreshold();
        }

        public override void PostCloseWidget()
        {
            // Closing stops updates; reopening must restart them with PostReopenWidget.
            ViewExecutorModule.StopUpdatingModel();
        }

        public override void PostReopenWidget()
        {
            ViewExecutorModule.RestartUpdatingModel();
            ViewExecutorModule.ReadTemperatureThreshold();
        }
    }
}
