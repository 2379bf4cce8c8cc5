using System.Collections.Generic;
using ICC4cPwmSdk.Dtos;
using GeneralModuleCore.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device
{
    /// <summary>
    /// Per-channel operations on the multi-channel controller. Each method takes the channel it
    /// acts on, and board-level readings and limits take none.
    /// </summary>
    public interface IIcc4CPwmDeviceController : ISpecificKummenbergDeviceController
    {
        /// <summary>
        /// The channels are derived from the given product properties, so the list can differ
        /// between products.
        /// </summary>
        List<EChannel> GetChannels(ProductProperties product);

        EConnectedDeviceType GetProductType(EChannel channel);

        /// <summary>
        /// Returns the children connected to the device
        /// </summary>
        List<EConnectedDeviceType> GetConnectedDeviceTypes();
        
        /// <summary>
        /// The firmware identity is read from the board as separate fields, one per call, and holds
        /// for the whole controller rather than any one channel.
        /// </summary>
        int GetBoardFirmwareId();
        int GetBoardFirmwareBranch();
        char GetBoardFirmwareType();
        int GetBoardFirmwareMajorVersion();
        int GetBoardFirmwareMinorVersion();
        int GetBoardFirmwareRevisionVersion();
        int GetBoardFirmwareBuildVersion();

        float ReadDeviceTemperature(EChannel channel);

        /// <summary>
        /// Reads length bytes of the device memory of the given channel, starting at index.
        /// </summary>
        byte[] GetDeviceEepromBytes(EChannel channel, int index, int length);

        void SetInputSignalStageSystem(EChannel channel, EInputSignalStageSystem system);
        EInputSignalStageSystem GetInputSignalStageSystem(EChannel channel);


        /// <summary>
        /// <param name="value">in mA</param>
        /// </summary>
        void SetInputSignalStaticInputCurrent(EChannel channel, float value);

        /// <summary>
        /// Gets the static current input
        /// </summary>
        /// <param name="channel"></param>
        /// <returns>The static input current in mA</returns>
        float GetInputSignalStaticInputCurrent(EChannel channel);

        /// <summary>
        /// The channels and running arrays are paired by position, so entry i of running applies to
        /// channels[i].
        /// </summary>
        void SetInputSignalVectorPatternRunning(EChannel[] channels, bool[] running);
        /// <summary>
        /// The result is paired by position with the channels passed in.
        /// </summary>
        bool[] GetInputSignalVectorPatternRunning(EChannel[] channels);

        void SetInputSignalVectorPatternUnitType(EChannel channel, EUnitType unitType);

        void SetInputSignalVectorPatternSamplingFrequency(EChannel channel, float samplingFrequency);

        /// <summary>
        /// The values are written starting at requiredStartIndex, which defaults to 0, the start of
        /// the pattern.
        /// </summary>
        void SetInputSignalVectorPatternValues(EChannel channel0, IList<float> values, int requiredStartIndex = 0);

        /// <summary>
        /// Makes the device parse its memory again, so bytes written there can take effect.
        /// </summary>
        void ReparseDeviceEeprom(EChannel channel);

        /// <summary>
        /// Writing to device memory is locked and unlocked per channel, separately from the write
        /// call itself.
        /// </summary>
        void LockDeviceEepromWriting(EChannel channel);
        void UnlockDeviceEepromWriting(EChannel channel);
        
        /// <summary>
        /// Writes bytes into the device memory of the given channel, starting at index.
        /// </summary>
        void SetDeviceEepromBytes(EChannel channel, int index, byte[] bytes);
        
        float GetDeviceTemperatureThreshold(EChannel channel);
        void SetDeviceTemperatureThreshold(EChannel channel, float temperatureThreshold);

        /// <summary>
        /// The board has two temperature sensors, output and power, each with its own threshold,
        /// separate from the per-channel device threshold.
        /// </summary>
        float GetBoardOutputTemperatureThreshold();
        void SetBoardOutputTemperatureThreshold(float temperatureThreshold);
        float ReadBoardOutputTemperature();
        
        float GetBoardPowerTemperatureThreshold();
        void SetBoardPowerTemperatureThreshold(float temperatureThreshold);
        float ReadBoardPowerTemperature();

        /// <summary>
        /// The static input can be set as focal power as well as a current in mA.
        /// </summary>
        void SetInputSignalStaticInputFocalPower(EChannel channel, float value);
        float GetInputSignalStaticInputFocalPower(EChannel channel);

        /// <summary>
        /// <param name="value">true to start, false to stop</param>
        /// </summary>
        void SetInputSignalSignalGeneratorRunning(EChannel channel, bool value);
        
        /// <summary>
        /// Returns all signal generator settings of one channel as a single object, as an
        /// alternative to the separate setters below.
        /// </summary>
        SignalGeneratorParametersDto GetSignalGeneratorParameters(EChannel channel);
        
        /// <summary>
        /// <param name="unitType">Please see allowed units in ELensUnitType</param>
        /// </summary>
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

        /// <summary>
        /// Focal power range the static input may be scrolled over.
        /// </summary>
        float GetMinLimitForScrollingFlag(EChannel channel);
        float GetMaxLimitForScrollingFlag(EChannel channel);

        /// <summary>
        /// Current range in mA allowed by the settings of the device on the channel.
        /// </summary>
        (float Minimum, float Maximum) GetMinimumAndMaximumCurrent(EChannel channel);

        /// <summary>
        /// True for a one-channel ECC-1C board, which is detected as an ICC-4C with that sub type.
        /// </summary>
        bool IsEcc();

        /// <summary>
        /// Writes a register by its address, coded as EIcc4CRegisters describes it (int when it is
        /// not listed there).
        /// </summary>
        void SetValue(int register, double value);

        void SetSignalGeneratorParameters(EChannel channel, SignalGeneratorParametersDto parameters);

        /// <summary>
        /// Offset and scale of the input conditioning stage are set and read one channel at a time.
        /// </summary>
        void SetInputConditioningOffsetAndScaleOffset(EChannel channel, float offset);
        void SetInputConditioningOffsetAndScaleScale(EChannel channel, float scale);
        float GetInputConditioningOffsetAndScaleOffset(EChannel channel);
        float GetInputConditioningOffsetAndScaleScale(EChannel channel);

        EIcc4cControlModeSystems GetControlModeStageSystem(EChannel channel);
        void SetControlModeStageSystem(EChannel channel, EIcc4cControlModeSystems system);

    }
}
