/*
 * Shows the lens temperature reported by its view executor. Model updates start after
 * registration, stop when the widget closes and restart when it is reopened.
 */
using FenbeZa.Mvvm.Models;
using FenbeZa.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using System;

namespace FenbeZa.Mvvm.ViewModels
{
    public class TemperatureSensorViewModel : AbstractWidgetViewModel<ITemperatureSensorViewExecutor, TemperatureSensorModel, TemperatureSensorViewModel>
    {
        private float _lensTemperature;
        public float LensTemperature
        {
            get => _lensTemperature;
            set => SetProperty(ref _lensTemperature, value);
        }

        public override void OnViewExecutorChange(TemperatureSensorModel model)
        {
            if (model == null)
            {
                return;
            }

            // Small float differences below 0.0001 are ignored, so the bound value does not
            // flicker.
            if (Math.Abs(LensTemperature - model.LensTemperature) > 0.0001)
            {
                LensTemperature = model.LensTemperature;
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
