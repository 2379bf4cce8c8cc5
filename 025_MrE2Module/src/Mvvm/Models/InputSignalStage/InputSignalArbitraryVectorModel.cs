using GeneralModuleCore.Dtos;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.InputSignalStage
{
    /// <summary>
    /// This is the model bound to the UI, that contains all information for inputSignal/ArbitraryVector.
    /// </summary>
    public class InputSignalArbitraryVectorModel : AbstractSeparateChannelsModel
    {
        public bool IsRunning { get; set; }
        public float SampleFrequency { get; set; }
        public bool IsRealTimeInputEnabled { get; set; }
        /// <summary>
        /// Also saved in ConfigFileInputSignalArbitraryVector.UnitType, so both must use the same
        /// EUnitType values.
        /// </summary>
        public EUnitType Unit { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InputSignalArbitraryVectorModel(
            bool isRunning,
            float sampleFrequency,
            bool isRealTimeInputEnabled,
            EUnitType unit)
        {
            // Each instance covers one axis; InputSignalModel keeps one for X and one for Y.
            IsRunning = isRunning;
            IsRealTimeInputEnabled = isRealTimeInputEnabled;
            SampleFrequency = sampleFrequency;
            Unit = unit;
        }
    }
}
