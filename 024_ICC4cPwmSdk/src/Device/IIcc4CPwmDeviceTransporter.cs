/*
 * Declares the transport-level contract for an ICC-4C PWM board. It extends IDeviceTransporter
 * with calls for connecting, switching operating mode and reading or resetting error flags, plus
 * accessors for each channel. Most members share name and signature with IIcc4CPwmDeviceController
 * in the same namespace. The controller also declares GetChannels and IsEcc, while this interface
 * adds the connection, mode, DFU, error-state and serial-number members. Calls that act on one
 * channel take an EChannel; firmware and board temperature calls take none.
 */
using System.Collections.Generic;
using GeneralModuleCore.Dtos;
using ICC4cPwmSdk.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;


namespace ICC4cPwmSdk.Device
{
    public interface IIcc4CPwmDeviceTransporter : IDeviceTransporter
    {
        IDeviceErrorState[] GetDeviceErrorStates();

        void ResetErrorFlags();

        /// <summary>
        /// Connects the device on the specified address/port pair
        /// </summary>
        bool Connect(IIpAddressPortPair ipPair);

        /// <summary>
        /// Each of the three mode-change calls returns a bool, so callers must check it to know
        /// whether the switch was reported as done.
        /// </summary>
        bool GoToDfuMode();

        bool ChangeModeToPro();

        bool ChangeModeToSimple();

        string GetProductSerialNumber(EChannel channel);

        float ReadDeviceTemperature(EChannel channel);

        int GetBoardFirmwareId();

        byte[] GetDeviceEepromBytes(EChannel channel, int index, int length);

        void SetInputSignalStageSystem(EChannel channel, EInputSignalStageSystem system);

        /// <summary>
        /// Same signature as the controller's SetInputSignalStaticInputCurrent, whose documentation
        /// gives the value in mA; the static current getter and GetMinimumAndMaximumCurrent match
        /// their controller counterparts the same way.
        /// </summary>
        void SetInputSignalStaticInputCurrent(EChannel channel, float value);

        /// <summary>
        /// Channels and their running flags are passed as two separate arrays; the matching getter
        /// takes the same kind of channel array and returns one bool array.
        /// </summary>
        void SetInputSignalVectorPatternRunning(EChannel[] channels, bool[] running);

        void SetInputSignalVectorPatternUnitType(EChannel channel, EUnitType unitType);

        void SetInputSignalVectorPatternSamplingFrequency(EChannel channel, float samplingFrequency);

        /// <summary>
        /// Unlike the controller's version, requiredStartIndex has no default here, so calls
        /// through this interface must pass it explicitly, for example 0, which is the controller's
        /// default.
        /// </summary>
        void SetInputSignalVectorPatternValues(EChannel channel0, IList<float> values, int requiredStartIndex);

        bool[] GetInputSignalVectorPatternRunning(EChannel[] channels);

        void ReparseDeviceEeprom(EChannel channel);

        void LockDeviceEepromWriting(EChannel channel);
        void UnlockDeviceEepromWriting(EChannel channel);
        
        void SetDeviceEepromBytes(EChannel channel, int index, byte[] bytes);
        
        /// <summary>
        /// Each firmware version part comes from its own call and applies to the whole board, with
        /// no channel argument.
        /// </summary>
        int GetBoardFirmwareBranch();
        char GetBoardFirmwareType();
        int GetBoardFirmwareMajorVersion();
        int GetBoardFirmwareMinorVersion();
        int GetBoardFirmwareRevisionVersion();
        int GetBoardFirmwareBuildVersion();
        
        EConnectedDeviceType GetProductType(EChannel channel);
        List<EConnectedDeviceType> GetConnectedDeviceTypes();

        float GetDeviceTemperatureThreshold(EChannel channel);
        void SetDeviceTemperatureThreshold(EChannel channel, float temperatureThreshold);

        /// <summary>
        /// Board output and board power temperatures each have a threshold getter, a threshold
        /// setter and a read of the current value, separate from the per-channel device
        /// temperature.
        /// </summary>
        float GetBoardOutputTemperatureThreshold();
        void SetBoardOutputTemperatureThreshold(float temperatureThreshold);
        float ReadBoardOutputTemperature();
        
        float GetBoardPowerTemperatureThreshold();
        void SetBoardPowerTemperatureThreshold(float temperatureThreshold);
        float ReadBoardPowerTemperature();

        float GetInputSignalStaticInputCurrent(EChannel channel);

        void SetInputSignalStaticInputFocalPower(EChannel channel, float value);
        
        EInputSignalStageSystem GetInputSignalStageSystem(EChannel channel);
        
        float GetInputSignalStaticInputFocalPower(EChannel channel);
        void SetInputSignalSignalGeneratorRunning(EChannel channel, bool value);
        SignalGeneratorParametersDto GetSignalGeneratorParameters(EChannel channel);
        void SetInputSignalSignalGeneratorUnit(EChannel channel, ELensUnitType unitType);
        void SetInputSignalSignalGeneratorAmplitude(EChannel channel, float value);
        void SetInputSignalSignalGeneratorFrequency(EChannel channel, float value);
        void SetInputSignalSignalGeneratorOffset(EChannel channel, float value);
        void SetInputSignalSignalGeneratorPhaseDelay(EChannel channel, float value);
        void SetInputSignalSignalGeneratorShape(EChannel channel, EInputSignalSignalGeneratorShape value);
        void SetInputSignalSignalGeneratorStairNumber(EChannel channel, int value);
        void SetInputSignalSignalGeneratorTriggerTimeShift(EChannel channel, float value);
        void SetInputSignalSignalGeneratorCycles(EChannel channel, int value);
        void SetInputSignalSignalGeneratorTriggerDutyCycle(EChannel channel, float value);
        float GetMinLimitForScrollingFlag(EChannel channel);
        float GetMaxLimitForScrollingFlag(EChannel channel);
        (float Minimum, float Maximum) GetMinimumAndMaximumCurrent(EChannel channel);
        /// <summary>
        /// Per the controller's documentation, the register address is coded as EIcc4CRegisters
        /// describes it; the value is always passed as a double.
        /// </summary>
        void SetValue(int register, double value);
        /// <summary>
        /// Sets the whole signal generator configuration at once and is the counterpart of
        /// GetSignalGeneratorParameters; each of the individual setters above changes one
        /// parameter.
        /// </summary>
        void SetSignalGeneratorParameters(EChannel channel, SignalGeneratorParametersDto parameters);

        void SetInputConditioningOffsetAndScaleOffset(EChannel channel, float offset);
        void SetInputConditioningOffsetAndScaleScale(EChannel channel, float scale);
        float GetInputConditioningOffsetAndScaleOffset(EChannel channel);
        float GetInputConditioningOffsetAndScaleScale(EChannel channel);

        EIcc4cControlModeSystems GetControlModeStageSystem(EChannel channel);
        void SetControlModeStageSystem(EChannel channel, EIcc4cControlModeSystems system);
    }

}
