/*
 * Records the option selected for one axis's USB-UART input. Every input channel is locked first,
 * and then only the USB-UART model of the action's axis is unlocked and updated.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal.UsbUart
{
    public class InputSignalUsbUartChangedUnitReducer : AbstractInputSignalReducer<InputSignalUsbUartChangedUnitAction>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalUsbUartChangedUnitAction action)
        {
            UpdateOneChanelOnly(newModel);

            newModel.GetUsbUartModel(action.Axis).ChangeForbidden = false;
            // The enum option is stored as its integer value, so SelectedOption follows the enum's
            // numbering.
            newModel.GetUsbUartModel(action.Axis).SelectedOption = (int)action.Option;

            return newModel;
        }
    }
}
