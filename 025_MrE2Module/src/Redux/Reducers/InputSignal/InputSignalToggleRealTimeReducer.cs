/*
 * Switches the input stage between real-time and non-real-time entry. It stores the action's flag
 * on the model, reopens every input channel for change, and copies the same flag onto all six
 * channel models: USB-UART, signal generator and arbitrary vector, each for X and Y.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.InputSignal
{
    public class InputSignalToggleRealTimeReducer : AbstractWidgetReducer<InputSignalModel, InputSignalDeviceSystem, InputSignalToggleRealTime>
    {
        protected override InputSignalModel ExecuteReducer(InputSignalModel newModel, InputSignalToggleRealTime action)
        {
            newModel.IsRealTime = action.IsRealTime;

            // This clears the locks left by the single-channel reducers, so after any real-time
            // toggle every input channel may be changed again.
            newModel.UsbUartX.ChangeForbidden = false;
            newModel.UsbUartY.ChangeForbidden = false;

            newModel.SignalGeneratorX.ChangeForbidden = false;
            newModel.SignalGeneratorY.ChangeForbidden = false;

            newModel.ArbitaryVectorModelX.ChangeForbidden = false;
            newModel.ArbitaryVectorModelY.ChangeForbidden = false;

            // Each channel receives the same value as the model-level IsRealTime, which keeps the
            // channels and the model in agreement.
            newModel.UsbUartX.IsRealTimeInputEnabled = action.IsRealTime;
            newModel.UsbUartY.IsRealTimeInputEnabled = action.IsRealTime;

            newModel.SignalGeneratorX.IsRealTimeInputEnabled = action.IsRealTime;
            newModel.SignalGeneratorY.IsRealTimeInputEnabled = action.IsRealTime;

            newModel.ArbitaryVectorModelX.IsRealTimeInputEnabled = action.IsRealTime;
            newModel.ArbitaryVectorModelY.IsRealTimeInputEnabled = action.IsRealTime;
            return newModel;
        }
    }
}
