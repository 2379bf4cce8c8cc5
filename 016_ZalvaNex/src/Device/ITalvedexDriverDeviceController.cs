/*
 * Declares the controller-level operations for this lens driver on top of
 * ISpecificDeviceController. They cover lens identity and firmware queries and focal power reads
 * and writes in continuous and switched modes. They also cover waveform, programmable-step and
 * analog-point setup, configuration save, clear and readback, temperature, and raw EEPROM byte
 * access by index and length.
 */
using LorsaLix.Device;

namespace ZalvaNex.Device
{
    public interface ITalvedexDriverDeviceController : ISpecificDeviceController
    {
        string GetLensSerialNumber();
        string GetLensModel();
        string GetFirmwareVersion();
        float ReadActualFocalPower();
        float ReadMinimumFocalPower();
        float ReadMaximumFocalPower();
        void WriteFocalPowerContinuousMode(float focalPower);
        void WriteFocalPowerNoResponseContinuousMode(float focalPower);
        void WriteActiveIdleFocalPowerSwitchedMode(float activeFocalPower, float idleFocalPower);
        void WriteTriggerSenseFlag(bool activeFlag);
        bool ReadTriggerSenseFlag();
        float ReadActiveFocalPower();
        float ReadIdleFocalPower();
        void SaveConfigurationToMemory();
        void ClearConfiguration();
        string[] ReadConfiguration();
        ETalvedexDriverMode ReaDriverMode();
        /// <summary>
        /// Arguments run current minimum, current maximum, then focal power minimum and maximum,
        /// each pair ordered low before high.
        /// </summary>
        void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower, float maximumFocalPower);
        float ReadTemperature();
        /// <summary>
        /// The maximum is passed before the minimum, the reverse of the low-then-high order
        /// SetNoEepromConfiguration uses, so swapping them silently inverts the range.
        /// </summary>
        void WriteWaveformRange(float rangeMaxValue, float rangeMinValue);
        /// <summary>
        /// staircase defaults to 0, so callers setting a waveform and period alone can omit it.
        /// </summary>
        void WriteWaveformParameters(ETalvedexDriverMode waveform, int period, int staircase = 0);
        void SetProgrammableStepCount(int stepPointsCount);
        void SetProgrammableStep(int index, float focalPower, float time);
        void TurnOffNonLinearAnalogTransition();
        void SetAnalogMode();
        void SetAnalogNumberOfPoints(int pointsCount);
        void SetAnalogPoint(int index, float voltage, float focalPower);
        float ReadActualAnalogInputVoltage();
        byte[] GetEepromBytes(int index, int length);
        void SetEepromBytes(int index, byte[] bytes);
    }
}
