/*
 * Drives a temperature-sensor widget that polls the device for the mirror temperature and lets the
 * user read or write a temperature threshold. Each device call goes through a controller fetched
 * from the injected holder by the widget's electronic id. Polled temperatures are written into the
 * model and pushed with PropagateModelChange, while threshold values are dispatched as actions.
 * PostConstructor must run before polling, since it creates the model.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models;
using MrE2ModuleSdk.Device;
using Prism.Ioc;
using System.Threading.Tasks;
using Unity;
using GeneralModuleUi.Redux;
using GeneralModuleUi.Resources;
using MrE2Module.Redux.Actions;
using MrE2Module.Utils;
// ReSharper disable AsyncVoidLambda

namespace MrE2Module.Mvvm.ViewExecutors
{
    public class TemperatureSensorMirrorViewExecutor
        : AbstractPeriodicModelUpdateWidgetViewExecutor<TemperatureSensorMirrorModel>,
            ITemperatureSensorMirrorViewExecutor
    {
        /// <summary>
        /// Filled only by the injected setter below and null until then, so every device call
        /// depends on that injection.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        public TemperatureSensorMirrorViewExecutor() : base(MrE2Constants.TemperatureReadInterval)
        {
        }

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        public override void PostConstructor()
        {
            // The menu item's second argument, 0, is the value ExecuteMenuItem compares against to
            // start a threshold read.
            Model = new TemperatureSensorMirrorModel(
                new ActionButtonContextMenuItem[]
                {
                    new ActionButtonContextMenuItem(
                        Localization.MenuItems_ReadValuesFromDevice,
                        0
                    )
                },
                0,
                0,
                false
            );
        }

        public async Task SetTemperatureThreshold(int temperatureThreshold, bool isValid)
        {
            // Invalid input is dropped, so neither the device nor the state changes.
            if (!isValid)
            {
                return;
            }

            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // The write runs on a thread-pool thread, and the state is updated only after it
            // completes, so a throwing write leaves the state unchanged.
            await Task.Run(() =>
            {
                controller.WriteTemperatureDeviceThreshold(temperatureThreshold);
            });
            SetTemperatureThresholdInState(temperatureThreshold);
        }
        
        public override void ExecuteMenuItem(int actionItemId)
        {
            if (actionItemId == 0)
            {
                // Started without awaiting, so this returns before the read finishes.
                ReadTemperatureThreshold();
            }
        }

        public async Task ReadTemperatureThreshold()
        {
            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            int temperatureThreshold = await Task.Run(() =>
            {
                return controller.ReadTemperatureDeviceThreshold();
            });
            SetTemperatureThresholdInState(temperatureThreshold);
        }

        public void SetTemperatureThresholdInState(int temperatureThreshold)
        {
            Dispatch(new TemperatureSensorMirrorThresholdChangedActions(WidgetId, temperatureThreshold));
        }

        protected override void PeriodicUpdateModel()
        {
            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // Cleared on every poll before the new temperature is stored.
            Model.ThresholdUpdate = false;
            // Unlike the threshold calls, this read runs synchronously on the polling thread.
            int mirrorTemperature = controller.ReadTemperatureDevice();
            Model.MirrorTemperature = mirrorTemperature;
            PropagateModelChange(Model);
        }
    }
}
