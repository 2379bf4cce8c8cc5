/*
 * Stores the optical feedback value for one axis's USB-UART input. All input channels are locked
 * first, and then only that axis's USB-UART model is reopened and given the value.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.UsbUart
{
    public class InputSignalUsbUartOpticalFeedbackSetReducer : AbstractInputSignalReducer<InputSignalUsbUartOpticalFeedbackSetAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalUsbUartOpticalFeedbackSetAction action)
        {
            UpdateOneChanelOnly(newModel);

            // Reversing this order would let the shared lock-all call leave the USB-UART channel
            // forbidden as well.
            newModel.GetUsbUartModel(action.Axis).ChangeForbidden = false;
            newModel.GetUsbUartModel(action.Axis).OpticalFeedback = action.Value;

            return newModel;
        }
    }
}
