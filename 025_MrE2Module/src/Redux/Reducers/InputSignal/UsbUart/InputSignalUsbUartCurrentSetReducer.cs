/*
 * Sets the current value of one axis's USB-UART input. The reducer locks every input channel on
 * both axes, then reopens only the USB-UART model of the action's axis and writes the current to
 * it.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.UsbUart
{
    public class InputSignalUsbUartCurrentSetReducer : AbstractInputSignalReducer<InputSignalUsbUartCurrentSetAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalUsbUartCurrentSetAction action)
        {
            UpdateOneChanelOnly(newModel);

            // The unlock runs after the lock-all call, which leaves this channel as the only one
            // open to change.
            newModel.GetUsbUartModel(action.Axis).ChangeForbidden = false;
            newModel.GetUsbUartModel(action.Axis).Current = action.Value;

            return newModel;
        }
    }
}
