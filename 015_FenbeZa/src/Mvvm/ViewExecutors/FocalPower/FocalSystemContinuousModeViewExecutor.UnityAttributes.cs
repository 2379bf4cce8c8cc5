/*
 * Backs the continuous-mode widget, which handles a single focal power value. It reads, writes and
 * queries the bounds of that value through the controller found by the widget's electronic id.
 * Each blocking controller call runs off the calling thread via Task.Run or Task.Factory.StartNew.
 * Model changes are published with PropagateModelChange.
 */
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models.FocalPower;
using ZalvaNex.Device;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using System.Threading.Tasks;
using Unity.Attributes;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    /// <summary>
    /// View executor for MVVM 'FocalSystemContinuousModeModule'.
    /// </summary>
    public class FocalSystemContinuousModeViewExecutor : AbstractWidgetViewExecutor<FocalSystemContinuousModeModel>,
                                                         IFocalSystemContinuousModeViewExecutor
    {
        /// <summary>
        /// Gets or sets ITalvedexDriverDeviceControllerHolder.
        /// </summary>
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ProductControllerHolder { private get; set; }

        /// <inheritdoc />
        public override void ExecuteMenuItem(int actionItemId)
        {
            // Only action 0 does anything, and only while the mode is selected.
            if (actionItemId == 0)
            {
                if(Model.IsModeSelected)
                {
                    GetValuesFromDevice();
                }
            }
        }

        /// <inheritdoc />
        public async Task GetValuesFromDevice()
        {
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            Model.FocalPower = await Task.Run(() => controller.ReadActualFocalPower());
            PropagateModelChange(Model);
        }

        /// <inheritdoc />
        public override void PostConstructor()
        {
            Model = new FocalSystemContinuousModeModel(false, 0f);
        }

        /// <summary>
        /// Updates and publishes only the model; the device is left alone.
        /// </summary>
        public void ChangeValueInState(float value)
        {
            Model.FocalPower = value;
            PropagateModelChange(Model);
        }

        public async Task ChangeValueInDeviceAsync(float value, bool isRealTime, bool isValid)
        {
            // Writes only when real-time updating is on and the value is valid; otherwise it
            // returns without touching the device.
            if(!isRealTime || !isValid)
            {
                return;
            }
                
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            // Started as a task attached to its parent, so it is not on the shared thread pool
            // path that Task.Run uses.
            await Task.Factory.StartNew(() => controller.WriteFocalPowerContinuousMode(value), TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Reads the bound from the device each time and does not store it in the model.
        /// </summary>
        public async Task<float> GetFocalPowerMinimum()
        {
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            return await Task.Run(() => controller.ReadMinimumFocalPower());
        }

        public async Task<float> GetFocalPowerMaximum()
        {
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            return await Task.Run(() => controller.ReadMaximumFocalPower());
        }

        public async Task FocalPowerSetToDevice(float focalPowerValue)
        {
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            // The model changes only after the write completes. If the write throws, the await
            // rethrows and the model keeps its old value.
            await Task.Run(() => controller.WriteFocalPowerContinuousMode(focalPowerValue));
            Model.FocalPower = focalPowerValue;
            PropagateModelChange(Model);
        }
    }
}
