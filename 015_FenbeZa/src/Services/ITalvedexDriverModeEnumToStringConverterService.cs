/*
 * Declares conversions from ETalvedexDriverMode to display strings, and in both directions between
 * the mode and a WaveformTriggerPair.
 */
using System;
using ZalvaNex.Device;

namespace FenbeZa.Services
{
    public interface ITalvedexDriverModeEnumToStringConverterService
    {
        String ConverModeToString(ETalvedexDriverMode mode);

        String ConvertModeToOperationModeString(ETalvedexDriverMode mode);

        ETalvedexDriverMode ConvertTriggerPairToMode(WaveformTriggerPair triggerPair);

        WaveformTriggerPair ConvertModeToWaveformTriggerPair(ETalvedexDriverMode mode);
    }
}
