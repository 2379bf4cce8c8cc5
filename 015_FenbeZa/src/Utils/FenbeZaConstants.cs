// ReSharper disable once CheckNamespace
namespace FenbeZa.Utils {

    public static class FenbeZaConstants
    {
        #region Variables

        /// <summary>
        /// Number of decimal places that values are rounded to.
        /// </summary>
        public const int RoundDecimals = 3;
        public const int TemperatureReadInterval = 2000;

        public class Limits
        {
            /// <summary>
            /// Stored as floats, while the waveform Period is an int.
            /// </summary>
            public const float PeriodMin = 50;
            public const float PeriodMax = 3000;

            public const float StaircaseMin = 3;
            public const float StaircaseMax = 50;

            //Minimum voltage value
            public const float MinimumVoltage = 0;

            //Maximum voltage value
            public const float MaximumVoltage = 10;

            //Maximum points for analog mode
            public const int MaximumNumberOfAnalogPoints = 10;

            //Minimum points for analog mode
            public const int MinimumNumberOfAnalogPoints = 2;

            //Maximum points for waveform operation
            public const int MaximumNumberOfWaveformPoints = 20;
        }

        /// <summary>
        /// The registrar's named registrations use these strings. Resolving with any other name
        /// finds neither registration.
        /// </summary>
        public const string FocalSystemContinuousModeViewModelSpecificName = "FocalSystemContinuousModeViewModelSpecificName";
        public const string FocalSystemContinuousModeViewModelSpecificNameWaveform = "FocalSystemContinuousModeViewModelSpecificNameWaveform";

        #endregion
    }

}
