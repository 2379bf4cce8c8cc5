/*
 * Exposes one continuous-mode focal power value to its view. It reads the live value, the device's
 * minimum and maximum, and writes new values through the controller for the widget's electronic
 * id. Each blocking controller call runs as a task, and changes to the model are published with
 * PropagateModelChange.
 */
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models.FocalPower;
using ZalvaNex.Device;
using Unity;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public class FocalSystemContinuousModeViewExecutor : AbstractWidgetViewExecutor<FocalSystemContinuousModeModel>, IFocalSystemContinuousModeViewExecutor
    {
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ProductControllerHolder { private get; set; }

        public override void ExecuteMenuItem(int actionItemId)
        {
            // Menu action 0 refreshes from the device only while the mode is selected; other ids
            // are ignored.
            if (actionItemId == 0 && Model.IsModeSelected)
            {
                GetValuesFromDevice();
            }
        }

        public async Task GetValuesFromDevice()
        {
            var controller =
                ProductControllerHolder.GetController(WidgetId.ElectronicId);
            // The read runs on the thread pool; the model is set and published once it returns.
            Model.FocalPower = await Task.Run(() => controller.ReadActualFocalPower());
            PropagateModelChange(Model);
        }

        public override void PostConstructor()
        {
            Model = new FocalSystemContinuousModeModel(false, 0f);
        }

        public void ChangeValueInState(float value)
        {
            Model.FocalPower = value;
            PropagateModelChange(Model);
        }

        public async Task ChangeValueInDeviceAsync(float value, bool isRealTime, bool isValid)
        {
            // Nothing is written unless the change is both real-time and valid.
            if (!isRealTime || !isValid)
            {
                return;
            }

            var controller =
                ProductControllerHolder.GetController(WidgetId.ElectronicId);

            // Only the device is written here. The model is updated separately through
            // ChangeValueInState.
            await Task.Factory.StartNew(() => 
                controller.WriteFocalPowerContinuousMode(value), TaskCreationOptions.AttachedToParent);
        }

        public async Task<float> GetFocalPowerMinimum()
        {
            var controller =
                ProductControllerHolder.GetController(WidgetId.ElectronicId);

            return await Task.Run(() => controller.ReadMinimumFocalPower());
        }

        public async Task<float> GetFocalPowerMaximum()
        {
            var controller =
                ProductControllerHolder.GetController(WidgetId.ElectronicId);

            return await Task.Run(() => controller.ReadMaximumFocalPower());
        }

        public async Task FocalPowerSetToDevice(float focalPowerValue)
        {
            var controller =
                ProductControllerHolder.GetController(WidgetId.ElectronicId);

            // The model is assigned only after the device write finishes, so a failed write leaves
            // the shown value unchanged.
            await Task.Run(() => controller.WriteFocalPowerContinuousMode(focalPowerValue));

            Model.FocalPower = focalPowerValue;
            PropagateModelChange(Model);
        }
    }
}
