/*
 * Polls the lens temperature from the driver device controller at a fixed interval and pushes each
 * reading to the view. The model starts at 0 until the first poll.
 */
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models;
using FenbeZa.Utils;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Unity;

namespace FenbeZa.Mvvm.ViewExecutors;

public class TemperatureSensorViewExecutor : AbstractPeriodicModelUpdateWidgetViewExecutor<TemperatureSensorModel>, ITemperatureSensorViewExecutor {
    [Dependency]
    public ITalvedexDriverDeviceControllerHolder DeviceControllerHolder { private get; set; }
    public override void PostConstructor() {
        Model = new TemperatureSensorModel(0);
    }
    /// <summary>
    /// The polling interval comes from a shared constant, so it can be changed in one place.
    /// </summary>
    public TemperatureSensorViewExecutor() : base(FenbeZaConstants.TemperatureReadInterval) {
    }
    /// <summary>
    /// Sets the reading before calling PropagateModelChange, so the propagated model holds the
    /// fresh value. The `!` does not stop a null WidgetId from throwing.
    /// </summary>
    protected override void PeriodicUpdateModel() {
        var controller = DeviceControllerHolder.GetController(WidgetId!.ElectronicId);
        Model.LensTemperature = controller.ReadTemperature();
        PropagateModelChange(Model);
    }
}
