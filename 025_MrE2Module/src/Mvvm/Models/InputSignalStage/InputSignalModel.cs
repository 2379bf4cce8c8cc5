/*
 * Widget model for the input-signal stage. It holds the signal names, the selected signal for each
 * axis, a real-time flag, and one sub-model per source (USB UART, signal generator, arbitrary
 * vector) for each axis. The three Get methods pick the X or Y sub-model by axis. A single
 * arbitrary-vector editing object is held for both axes.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.InputSignalStage
{
    /// <summary>
    /// This is the model bound to the UI.
    /// </summary>
    public class InputSignalModel : AbstractWidgetModel
    {
        public ImmutableList<string> Signals { get; set; }
        public string SelectedSignalX { get; set; }
        public string SelectedSignalY { get; set; }
        public bool IsRealTime { get; set; }
        
        public InputSignalUsbUartModel UsbUartX { get; set; }
        public InputSignalSignalGeneratorModel SignalGeneratorX { get; set; }
        public InputSignalArbitraryVectorModel ArbitaryVectorModelX { get; set; }
        
        public InputSignalUsbUartModel UsbUartY { get; set; }
        public InputSignalSignalGeneratorModel SignalGeneratorY { get; set; }
        public InputSignalArbitraryVectorModel ArbitaryVectorModelY { get; set; }

        public ArbitraryVectorValuesEdit ArbitraryVectorValuesEdit { get; set; }

        public InputSignalModel(ActionButtonContextMenuItem[] actionList,
            ImmutableList<string> signals, string selectedSignalX, string selectedSignalY, bool isRealTime) :
            base(actionList)
        {
            Signals = signals;
            SelectedSignalX = selectedSignalX;
            SelectedSignalY = selectedSignalY;
            IsRealTime = isRealTime;
            // Only this editing object is created here. The six per-axis sub-models stay null
            // until assigned, so the Get methods can return null.
            ArbitraryVectorValuesEdit = new ArbitraryVectorValuesEdit();
        }

        /// <summary>
        /// Any axis value other than X yields the Y model, and the same holds for the two getters
        /// below.
        /// </summary>
        public InputSignalArbitraryVectorModel GetArbitraryVectorModel(EAxis axis)
        {
            return axis == EAxis.X ? ArbitaryVectorModelX : ArbitaryVectorModelY;
        }

        public InputSignalSignalGeneratorModel GetSignalGeneratorModel(EAxis axis)
        {
            return axis == EAxis.X ? SignalGeneratorX : SignalGeneratorY;
        }

        public InputSignalUsbUartModel GetUsbUartModel(EAxis axis)
        {
            return axis == EAxis.X ? UsbUartX : UsbUartY;
        }
    }
}
