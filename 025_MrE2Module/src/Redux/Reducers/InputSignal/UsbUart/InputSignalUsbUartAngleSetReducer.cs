/*
 * Sets the angle value of one axis's USB-UART input. The reducer locks all six input channels,
 * then reopens only that axis's USB-UART model, which is the one given the angle.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.UsbUart
{
    public class InputSignalUsbUartAngleSetReducer : AbstractInputSignalReducer<InputSignalUsbUartAngleSetAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalUsbUartAngleSetAction action)
        {
            UpdateOneChanelOnly(newModel);

            // This reopening must come after the lock-all call, or the USB-UART channel would stay
            // forbidden.
            newModel.GetUsbUartModel(action.Axis).ChangeForbidden = false;
            newModel.GetUsbUartModel(action.Axis).Angle = action.Value;

            return newModel;
        }
    }
}
