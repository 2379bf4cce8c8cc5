using GeneralModuleCore.Dtos;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.InputSignalStage
{
    /// <summary>
    /// This is the model bound to the UI, that contains all information for inputSignal/signalGenerator.
    /// </summary>
    public class InputSignalSignalGeneratorModel : AbstractSeparateChannelsModel
    {
        /// <summary>
        /// Dimensioning of values is not set.
        /// </summary>
        public InputSignalSignalGeneratorAxisModel ValuesForAxis { get; set; }
        /// <summary>
        /// Per-axis state. ValuesForAxis holds the waveform settings for this axis only.
        /// </summary>
        public bool IsRunning { get; set; }
        public EUnitType Unit { get; set; }
        public bool IsRealTimeInputEnabled { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InputSignalSignalGeneratorModel(
            InputSignalSignalGeneratorAxisModel valuesForAxis,
            bool isRunning,
            EUnitType unit,
            bool isRealTimeInputEnabled)
        {
            // Stored as given; a null valuesForAxis leaves ValuesForAxis null.
            ValuesForAxis = valuesForAxis;
            IsRunning = isRunning;
            Unit = unit;
            IsRealTimeInputEnabled = isRealTimeInputEnabled;
        }
    }
}
