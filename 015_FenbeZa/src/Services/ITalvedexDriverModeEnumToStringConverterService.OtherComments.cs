using ZalvaNex.Device;

namespace FenbeZa.Services
{
    /// <summary>
    /// This service's only purpose is to convert the driver talvedex mode into the right string that shows in the UI as comboboxes
    /// </summary>
    public interface ITalvedexDriverModeEnumToStringConverterService
    {
        string ConverModeToString(ETalvedexDriverMode mode);
        string ConvertModeToOperationModeString(ETalvedexDriverMode mode);
        /// <summary>
        /// Maps a waveform and trigger pair back to a driver mode, the reverse of
        /// ConvertModeToWaveformTriggerPair.
        /// </summary>
        ETalvedexDriverMode ConvertTriggerPairToMode(WaveformTriggerPair triggerPair);
        WaveformTriggerPair ConvertModeToWaveformTriggerPair(ETalvedexDriverMode mode);
    }
}
