/*
 * Edits the per-axis offset and scale of the input conditioning stage. User changes are dispatched
 * as actions into application state and, in real-time mode, written to the device controller.
 * Device reads refresh the model and push it to the view. The controller is looked up on each call
 * from the injected holder by the widget's electronic id, so the holder must be injected before
 * any method runs, and PostConstructor must run before GetValuesFromDevice.
 */
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Redux.Actions.InputConditioning;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity;

namespace MrE2Module.Mvvm.ViewExecutors.InputConditioningStage
{
    public class InputConditioningOffsetAndScalingViewExecutor : AbstractSpecificAxisViewExecutor<InputConditioningOffsetAndScalingModel>, IInputConditioningOffsetAndScalingViewExecutor
    {
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        public override void PostConstructor()
        {
            Model = new InputConditioningOffsetAndScalingModel(new InputConditioningOffsetAndScalingAxisModel(offset: 0.0f, scale: 1.0f), false);
        }

        /// <summary>
        /// State is updated before the device: both values are dispatched first, then the two
        /// writes run in parallel on pool threads. The task completes once both have finished, and
        /// a failing write surfaces when the task is awaited.
        /// </summary>
        public async Task SetValues(EAxis axis, float offset, float scale)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            ChangeValueInState(EInputConditioningOffsetAndScaling.Offset, axis, offset);
            ChangeValueInState(EInputConditioningOffsetAndScaling.Scale, axis, scale);

            await Task.WhenAll(new List<Task>()
            {
                Task.Run(() => { controller.WriteInputConditioningOffsetAndScaleOffset(axis, offset); }),
                Task.Run(() => { controller.WriteInputConditioningOffsetAndScaleScale(axis, scale); })
            });
        }

        public override async Task GetValuesFromDevice()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // The reads run one after the other, offset then scale, for the axis this executor is
            // bound to (Axis) rather than one passed in.
            Model.ValuesForAxis.Offset = await Task.Run(() => controller.ReadInputConditioningOffsetAndScaleOffset(Axis));
            Model.ValuesForAxis.Scale = await Task.Run(() => controller.ReadInputConditioningOffsetAndScaleScale(Axis));

            //Force redraw on device values change
            Model.ChangeForbidden = false;
            // The flag is cleared only for this propagation and is left true afterwards, whatever
            // it held on entry.
            PropagateModelChange(Model);
            Model.ChangeForbidden = true;
        }

        /// <summary>
        /// Only Offset and Scale are handled, and any other command does nothing. The value is
        /// unboxed with a direct cast, so it must be a boxed float.
        /// </summary>
        public void ChangeValueInState(EInputConditioningOffsetAndScaling command, EAxis axis, object value)
        {
            switch (command)
            {
                case EInputConditioningOffsetAndScaling.Offset:
                    Dispatch(new InputConditioningOffsetAndScalingSetOffsetAction(WidgetId, axis, (float)value));
                    break;
                case EInputConditioningOffsetAndScaling.Scale:
                    Dispatch(new InputConditioningOffsetAndScalingSetScaleAction(WidgetId, axis, (float)value));
                    break;
            }
        }

        public async Task ChangeValueInDeviceAsync(EInputConditioningOffsetAndScaling command, EAxis axis, object value, bool isRealTime, bool isValid)
        {
            // The device is written only when real-time mode is on and the value is valid.
            // Otherwise the call completes without touching the device.
            if (!isRealTime || !isValid) return;

            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            switch (command)
            {

                case EInputConditioningOffsetAndScaling.Offset:
                    await Task.Factory.StartNew(() => { controller.WriteInputConditioningOffsetAndScaleOffset(axis, (float)value); }, TaskCreationOptions.AttachedToParent);
                    break;
                case EInputConditioningOffsetAndScaling.Scale:
                    await Task.Factory.StartNew(() => { controller.WriteInputConditioningOffsetAndScaleScale(axis, (float)value); }, TaskCreationOptions.AttachedToParent);
                    break;

            }
        }
    }
}
