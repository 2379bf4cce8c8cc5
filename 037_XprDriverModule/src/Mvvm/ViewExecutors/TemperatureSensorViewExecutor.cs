/*
 * Periodic-update widget executor whose base constructor receives 2000 as its interval. Each
 * PeriodicUpdateModel call reads the temperature from this widget's device controller, stores it
 * in the model and publishes the change. The model starts at 0 with no menu actions.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using LorsaLix.Dtos;
using Unity;
using XprDriverModuleSdk.Device;
using XprDriverModule.Holders;
using XprDriverModule.Mvvm.Models;

namespace XprDriverModule.Mvvm.ViewExecutors
{
    public class TemperatureSensorViewExecutor: AbstractPeriodicModelUpdateWidgetViewExecutor<TemperatureSensorModel>, ITemperatureSensorViewExecutor
    {
        public TemperatureSensorViewExecutor() : base(2000)
        {
        }

        [Dependency]
        public IXprDriverDeviceControllerHolder ProductControllerHolder { private get; set; }

        public override void PostConstructor()
        {
            Model = new TemperatureSensorModel(new ActionButtonContextMenuItem[0], 0);
        }

        protected override void PeriodicUpdateModel()
        {
            IXprDriverDeviceController controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            Model.Temperature = controller.ReadTemperature();
            PropagateModelChange(Model);
        }
    }
}
