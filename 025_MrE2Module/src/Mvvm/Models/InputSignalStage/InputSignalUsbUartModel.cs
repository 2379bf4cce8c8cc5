using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.InputSignalStage
{
    /// <summary>
    /// This is the model bound to the UI, that contains all information for inputSignal/UsbUart.
    /// </summary>
    public class InputSignalUsbUartModel : AbstractSeparateChannelsModel
    {
        /// <summary>
        /// ConfigFileInputSignalUsbUartSystem stores only Current and Xy, so OpticalFeedback, Angle
        /// and SelectedOption have no place in that saved form.
        /// </summary>
        public float Current { get; set; }
        public float OpticalFeedback { get; set; }
        public float Angle { get; set; }
        public bool IsRealTimeInputEnabled { get; set; }
        /// <summary>
        /// A plain int, stored unchecked; no range is enforced here.
        /// </summary>
        public int SelectedOption { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InputSignalUsbUartModel(float current, float opticalFeedback, float angle, int selectedOption,
            bool isRealTimeInputEnabled)
        {
            Current = current;
            OpticalFeedback = opticalFeedback;
            Angle = angle;
            SelectedOption = selectedOption;
            IsRealTimeInputEnabled = isRealTimeInputEnabled;
        }
    }
}
