/*
 * Periodically polls the device controller for the lens temperature and publishes it through the
 * model. The model starts at 0 until the first poll fills in a reading.
 */
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Unity.Attributes;

namespace FenbeZa.Mvvm.ViewExecutors
{
    public class TemperatureSensorViewExecutor : AbstractPeriodicModelUpdateWidgetViewExecutor<TemperatureSensorModel>, ITemperatureSensorViewExecutor
    {
        /// <summary>
        /// Injected by Unity. It must be set before the first periodic update, which dereferences
        /// it.
        /// </summary>
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder DeviceControllerHolder { private get; set; }
        
        public override void PostConstructor()
        {
            Model = new TemperatureSensorModel(0);
        }

        public TemperatureSensorViewExecutor() : base(2000)
        {
        }

        /// <summary>
        /// Each tick looks up the widget's controller and stores its reading on the model. The
        /// model is propagated only after that, so the published model carries the new value.
        /// </summary>
        protected override void PeriodicUpdateModel()
        {
            var productController = DeviceControllerHolder.GetController(WidgetId.ElectronicId);
            Model.LensTemperature = productController.ReadTemperature();
            PropagateModelChange(Model);
        }
    }
}
