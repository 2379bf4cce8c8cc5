/*
 * Declares the transport-level contract for the same lens driver, extending IDeviceTransporter.
 * Every operation of ITalvedexDriverDeviceController appears here with the same signature,
 * including ReaDriverMode as named. Two members are added: Connect, which takes an IP address and
 * port pair and reports the outcome as a bool, and GetDeviceStatus, which returns device error
 * states as an array.
 */
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace ZalvaNex.Device
{
    public interface ITalvedexDriverDeviceTransporter : IDeviceTransporter
    {
        string GetLensSerialNumber();
        string GetFirmwareVersion();
        float ReadActualFocalPower();
        float ReadMinimumFocalPower();
        float ReadMaximumFocalPower();
        void WriteFocalPowerContinuousMode(float focalPower);
        void WriteActiveIdleFocalPowerSwitchedMode(float activeFocalPower, float idleFocalPower);
        void WriteTriggerSenseFlag(bool activeFlag);
        bool ReadTriggerSenseFlag();
        float ReadActiveFocalPower();
        float ReadIdleFocalPower();
        void SaveConfigurationToMemory();
        void ClearConfiguration();
        string[] ReadConfiguration();
        ETalvedexDriverMode ReaDriverMode();
        void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower, float maximumFocalPower);
        float ReadTemperature();
        void WriteWaveformRange(float rangeMaxValue, float rangeMinValue);
        void WriteWaveformParameters(ETalvedexDriverMode waveform, int period, int staircase = 0);
        void SetProgrammableStepCount(int stepPointsCount);
        void SetProgrammableStep(int index, float focalPower, float time);
        void TurnOffNonLinearAnalogTransition();
        void SetAnalogMode();
        void SetAnalogNumberOfPoints(int pointsCount);
        void SetAnalogPoint(int index, float voltage, float focalPower);
        /// <summary>
        /// Connect is the only member here that takes addressing, and its bool result is the only
        /// failure signal the signature gives.
        /// </summary>
        bool Connect(IIpAddressPortPair ipPair);
        string GetLensModel();
        float ReadActualAnalogInputVoltage();
        byte[] GetEepromBytes(int index, int length);
        void SetEepromBytes(int index, byte[] bytes);
        /// <summary>
        /// The controller interface has no counterpart to this member, so error states are
        /// reachable through the transporter alone.
        /// </summary>
        IDeviceErrorState[] GetDeviceStatus();
        /// <summary>
        /// Same single focal power argument as WriteFocalPowerContinuousMode, matching the
        /// controller member of the same name.
        /// </summary>
        void WriteFocalPowerNoResponseContinuousMode(float focalPower);
    }
}
