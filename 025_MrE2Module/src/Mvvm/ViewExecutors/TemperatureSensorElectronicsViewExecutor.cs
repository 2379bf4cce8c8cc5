namespace MrE2Module.Mvvm.ViewExecutors
{
    using GeneralModuleUi.Mvvm.Module.Model;
    using GeneralModuleUi.Mvvm.Module.ViewExecutor;
    using MrE2Module.Holders;
    using MrE2Module.Mvvm.Models;
    using MrE2Module.Redux.Actions;
    using MrE2Module.Utils;
    using LorsaLix.Dtos;
    using System.Threading.Tasks;

    /// <summary>
    /// Polls the electronics temperature on the period given to the base constructor. The alarm
    /// threshold goes through the store via Dispatch.
    /// </summary>
    public class TemperatureSensorElectronicsViewExecutor: AbstractPeriodicModelUpdateWidgetViewExecutor<TemperatureSensorElectronicsModel>, ITemperatureSensorElectronicsViewExecutor
    {
        #region ---- private properties ----
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;
        #endregion private properties
        #region ---- public properties ----

        #endregion ---- public properties ----

        #region Dependency
        [Unity.Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set { _productControllersHolder = value; }
        }
        #endregion Dependency

        /// <summary>
        /// 2000 is the period handed to the base class for calling PeriodicUpdateModel.
        /// </summary>
        public TemperatureSensorElectronicsViewExecutor() : base(MrE2Constants.TemperatureReadInterval)
        {
        }

        #region ---- public methods ----
        /// <inheritdoc />
        public override void PostConstructor()
        {
            Model = new TemperatureSensorElectronicsModel(new ActionButtonContextMenuItem[]
            {
                new(GeneralModuleUi.Resources.Localization.MenuItems_ReadValuesFromDevice,
                    (int)EActionMenuMrE2Temperature.TemperatureSensorElectronics_ReadValuesFromDevice)
            }, 0, 0, false);
        }

        /// <inheritdoc />
        public async Task SetTemperatureThreshold(int temperatureThreshold, bool isValid)
        {
            // An invalid value is dropped: nothing is written and the stored threshold keeps its
            // old value.
            if (!isValid)
            {
                return;
            }

            // get the controller for communication
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // write the new value to the device
            await Task.Run(() => controller.WriteTemperatureElectronicThreshold(temperatureThreshold));
            // The store changes only after the device write completes. If the write throws, the
            // exception leaves through the await and the store is not touched.
            SetTemperatureThresholdInState(temperatureThreshold);
        }

        /// <inheritdoc />
        public void SetTemperatureThresholdInState(int temperatureThreshold)
        {
            // update the store with the new value
            Dispatch(new TemperatureSensorElectronicThresholdChangedActions(WidgetId, temperatureThreshold));
        }

        /// <inheritdoc />
        public async Task ReadTemperatureThreshold()
        {
            // get the controller for communication
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // read the new value from the device
            var temperatureThreshold = await Task.Run(() => controller.ReadTemperatureElectronicThreshold());

            // set the temperature threshold in the state
            SetTemperatureThresholdInState(temperatureThreshold);
        }

        /// <inheritdoc />
        public override void ExecuteMenuItem(int actionItemId)
        {
            // Ids that match no case are ignored.
            switch ((EActionMenuMrE2Temperature)actionItemId)
            {
                case EActionMenuMrE2Temperature.TemperatureSensorElectronics_ReadValuesFromDevice:
                    // The returned task is discarded, so the menu handler returns before the read
                    // finishes.
                    _ = ReadTemperatureThreshold();
                    break;
            }
        }
        #endregion ---- public methods ----

        #region ---- private methods ----
        /// <inheritdoc />
        protected override void PeriodicUpdateModel()
        {
            // get the controller for communication
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // reset the flag for check to allow validation on update
            Model.ThresholdUpdate = false;

            // Now read the electronic temperature from the device
            var temperature = controller.ReadTemperatureElectronic();

            // Set the newly read temperature on the Model
            // from here on the model is fully updated and can be propagated
            Model.ProxyBoardTemperature = temperature;

            // propagate the changed model
            PropagateModelChange(Model);
        }
        #endregion ---- private methods ----
    }
}
