/*
 * Mirrors a device's resonant amplitude control in a widget model and writes user changes back to
 * the device. Every device call goes through the controller that the injected holder returns for
 * the widget's ElectronicId. SetValues and GetValuesFromDevice do their device I/O on pool threads
 * and then push the whole model to listeners. Separately, the base class calls PeriodicUpdateModel
 * at the resonant amplitude read interval to refresh three live readings. SetValues and
 * SetDisabled also raise the shared ResonantAmplitudeStatusChanged event.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Utils;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using Unity;

namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    public class ControlModeResonantAmplitudeViewExecutor
        : AbstractPeriodicModelUpdateWidgetViewExecutor<ControlModeResonantAmplitudeModel>,
            IControlModeResonantAmplitudeViewExecutor
    {
        protected EAxis Axis { get; set; }
        public void SetAxis(EAxis axis) => Axis = axis;
        
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        /// <summary>
        /// Unity fills this write-only property. Until it does, the field is null and any device
        /// call would throw.
        /// </summary>
        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        public override void PostConstructor()
        {
            // The starting state is false plus four zeros, which GetValuesFromDevice or the
            // periodic reads later overwrite.
            Model = new ControlModeResonantAmplitudeModel(false, 0f, 0f, 0f, 0f);
        }

        public async Task SetValues(bool isEnabled, float desiredMechanicalAmplitude, bool isValid)
        {
            // Invalid input leaves both device and model untouched, and the task completes at
            // once.
            if (!isValid) return;

            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // Control is switched off while the desired amplitude is written and then set to the
            // chosen state. These three steps run strictly in this order.
            await Task.Run(() => controller.WriteResonantAmplitudeControlEnabled(false));
            await Task.Run(() => controller.WriteDesiredMechanicalAmplitude(desiredMechanicalAmplitude));
            await Task.Run(() => controller.WriteResonantAmplitudeControlEnabled(isEnabled));

            Model.IsEnabled = isEnabled;
            Model.DesiredMechanicalAmplitude = desiredMechanicalAmplitude;

            // ChangeForbidden is cleared only around PropagateModelChange and set back to true
            // right after, so the model stays locked between updates.
            Model.ChangeForbidden = false;
            PropagateModelChange(Model);
            Model.ChangeForbidden = true;

            InvokeSharedEvent((long) WidgetInteractionType.ResonantAmplitudeStatusChanged);
        }

        public async Task GetValuesFromDevice()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // The five reads run in parallel, each writing a different property. If any read
            // throws, the awaited WhenAll rethrows and nothing is propagated.
            await Task.WhenAll(new List<Task>
            {
                Task.Run(() => Model.IsEnabled = controller.ReadResonantAmplitudeControlEnabled()),
                Task.Run(() => Model.ActualMechanicalAmplitude = controller.ReadActualMechanicalAmplitude()),
                Task.Run(() => Model.DrivingCurrent = controller.ReadCurrentDrivingResonantAxis()),
                Task.Run(() => Model.DrivingFrequency = controller.ReadActualDrivenFrequency()),
                Task.Run(() => Model.DesiredMechanicalAmplitude = controller.ReadDesiredMechanicalAmplitude()),
            });

            Model.ChangeForbidden = false;
            PropagateModelChange(Model);
            Model.ChangeForbidden = true;
        }

        /// <summary>
        /// This updates and propagates the model only. Nothing is written to the device, and
        /// ChangeForbidden is not touched.
        /// </summary>
        public void SetEnabled(bool value)
        {
            Model.IsEnabled = value;
            PropagateModelChange(Model);
        }

        public void ChangeDesiredAmplitudeValueInState(EAxis axis, float value)
        {
            Model.DesiredMechanicalAmplitude = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// This is a synchronous device write on the calling thread, and the model is not updated.
        /// </summary>
        public void SetDisabled()
        {
            _productControllersHolder.GetController(WidgetId.ElectronicId)
                .WriteResonantAmplitudeControlEnabled(false);
            InvokeSharedEvent((long) WidgetInteractionType.ResonantAmplitudeStatusChanged);
        }

        public ControlModeResonantAmplitudeViewExecutor()
            : base(MrE2Constants.ResonantAmplitudeReadInterval)
        {
        }

        /// <summary>
        /// Only the three live readings are refreshed here, not the enabled flag or the desired
        /// amplitude, and this method does not propagate the model itself.
        /// </summary>
        protected override void PeriodicUpdateModel()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            Model.ActualMechanicalAmplitude = controller.ReadActualMechanicalAmplitude();
            Model.DrivingCurrent = controller.ReadCurrentDrivingResonantAxis();
            Model.DrivingFrequency = controller.ReadActualDrivenFrequency();
        }
    }
}
