using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GeneralModuleCore.Device;
using GeneralModuleCore.Device.Properties;
using GeneralModuleCore.Device.Zendalin;
using GeneralModuleCore.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrE2ModuleSdk.Device.Properties;
using MrE2ModuleSdk.Device.Registers;
using MrE2ModuleSdk.Dto;
using MrE2ModuleSdk.Utils;

namespace MrE2ModuleSdk.Device
{
    /// <summary>
    /// Drives one MR-E-2 board through its registers and memory blocks (see EmrE2Registers and
    /// MrE2ModuleSdkConstants). Booleans are int registers holding 1 or 0; enums are written as
    /// their values.
    /// </summary>
    public class MrE2ForMr15Dash30DeviceController : AbstractDeviceController<IMrE2DeviceTransporter>, IMrE2ForMr15Dash30DeviceController
    {
        /// <summary>
        /// Board system ids of the input sources: this plus 8 per EmrE2InputStageSystems value,
        /// plus the axis (static input 80/81, analog 88/89, generator 96/97, vector 104/105).
        /// </summary>
        private const int InputStageSystemIdBase = 80;

        public MrE2ForMr15Dash30DeviceController(ElectronicProperties electronicsType)
        {
            // Read once: a later change of the flag does not swap this controller's transporter.
            _transporter = MrE2ModuleSdkConstants.IsDevelopment
                ? new DummyMrE2DeviceTransporter()
                : new MrE2DeviceTransporter();
            ElectronicsType = electronicsType;
        }

        public ElectronicProperties ElectronicsType { get; }

        public ProductProperties[] ProductTypesList { get; private set; } = new ProductProperties[0];

        /// <summary>
        /// Switches the board to pro mode once the port is open; CleanUpDevice switches it back.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
            var connected = _transporter.Connect(port);
            if (connected)
            {
                _transporter.ChangeModeToPro();
            }

            return connected;
        }

        /// <summary>
        /// The board is reached through its COM port only.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair) => false;

        public bool IsProductRefreshAllowed() => true;

        /// <summary>
        /// The mirror head is the product: its serial number comes from the mirror EEPROM and its
        /// model from the part configuration. No readable serial number means no mirror.
        /// </summary>
        public void AssignProducts(bool isPeriodic = false)
        {
            var serialNumber = GetProductSerialNumber();
            ProductTypesList = serialNumber == null
                ? new ProductProperties[0]
                : new[]
                {
                    new ProductProperties(new ProductType(GetPartConfiguration() == MrE2ModuleSdkConstants.Mr10Dash30PartConfiguration
                        ? MrE2ModuleSdkConstants.Mr10Dash30
                        : MrE2ModuleSdkConstants.Mr15Dash30), serialNumber)
                };
        }

        public override void CleanUpDevice() => ChangeModeToSimple();

        public bool GoToDfuMode() => _transporter.GoToDfuMode();

        public bool ChangeModeToPro() => _transporter.ChangeModeToPro();

        public bool ChangeModeToSimple() => _transporter.ChangeModeToSimple();

        public string GetElectronicSerialNumber() => _transporter.GetElectronicSerialNumber();

        public IProperty[] GetElectronicProperties() => new IProperty[]
        {
            new ElectronicTypeProperty(ElectronicsType.Type.Type),
            new ElectronicSerialNumberProperty(ElectronicsType.SerialNumber),
            new BoardVersionProperty($"{GetBoardFirmwareMajorVersion()}.{GetBoardFirmwareMinorVersion()}.{GetBoardFirmwareBuildVersion()} " +
                $"({GetBoardFirmwareId() / 100}-{GetBoardFirmwareBranch():D2}-{GetBoardFirmwareType()})")
        };

        public IProperty[] GetProductProperties(ProductProperties product) => new IProperty[]
        {
            new ProductTypeProperty(product.Type.Type),
            new ProductSerialNumberProperty(product.SerialNumber),
            new EepromVersionProperty(GetEepromVersion().ToString()),
            new EepromSubVersionProperty(GetEepromSubVersion().ToString())
        };

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings() => _transporter.GetDeviceErrorStates();

        public void ResetErrorFlags() => _transporter.ResetErrorFlags();

        /// <summary>
        /// Reads all values of the axis's generator in one message.
        /// </summary>
        public SignalGeneratorValuesDto ReadInputSignalSignalGenerator(EAxis axis)
        {
            var values = _transporter.GetRegisters(
                ForAxis(EmrE2Registers.SignalGeneratorAmplitudeX, axis), ForAxis(EmrE2Registers.SignalGeneratorFrequencyX, axis),
                ForAxis(EmrE2Registers.SignalGeneratorOffsetX, axis), ForAxis(EmrE2Registers.SignalGeneratorPhaseDelayX, axis),
                ForAxis(EmrE2Registers.SignalGeneratorShapeX, axis), ForAxis(EmrE2Registers.SignalGeneratorRunX, axis))
                .Select(value => value.Value).ToArray();
            return new SignalGeneratorValuesDto(Convert.ToSingle(values[0]), Convert.ToSingle(values[1]), Convert.ToSingle(values[2]),
                Convert.ToSingle(values[3]), Convert.ToInt32(values[4]), Convert.ToInt32(values[5]) == 1);
        }

        /// <summary>
        /// Writes all values in one message, so the generator starts or stops with its new settings.
        /// </summary>
        public void WriteInputSignalSignalGenerator(SignalGeneratorValuesDto singleAxis, EAxis axis)
        {
            _transporter.SetRegisters(
                Value(ForAxis(EmrE2Registers.SignalGeneratorShapeX, axis), singleAxis.Shape),
                Value(ForAxis(EmrE2Registers.SignalGeneratorFrequencyX, axis), singleAxis.Frequency),
                Value(ForAxis(EmrE2Registers.SignalGeneratorAmplitudeX, axis), singleAxis.Amplitude),
                Value(ForAxis(EmrE2Registers.SignalGeneratorOffsetX, axis), singleAxis.Offset),
                Value(ForAxis(EmrE2Registers.SignalGeneratorPhaseDelayX, axis), singleAxis.PhaseDelay),
                Value(ForAxis(EmrE2Registers.SignalGeneratorRunX, axis), singleAxis.IsRunning ? 1 : 0));
        }

        /// <summary>
        /// The points between the axis's start and end index of the vector pattern memory, or null
        /// when the board does not give them.
        /// </summary>
        public IList<float> ReadArbitraryVectorValues(EAxis axis)
        {
            try
            {
                var range = _transporter.GetRegisters(ForAxis(EmrE2Registers.VectorPatternStartIndexX, axis), ForAxis(EmrE2Registers.VectorPatternEndIndexX, axis));
                var start = Convert.ToInt32(range[0].Value);
                return ReadFloats(MrE2ModuleSdkConstants.VectorPatternMemory, start, Math.Max(0, Convert.ToInt32(range[1].Value) - start));
            }
            catch (Exception exception) when (exception is IOException or ZendalinErrorException)
            {
                return null;
            }
        }

        /// <summary>
        /// Stops the axis's pattern, stores the points in its half of the vector pattern memory
        /// (startIndex points in) and then sets its start and end index to them.
        /// </summary>
        public void WriteArbitraryVectorValues(EAxis axis, IList<float> values, int startIndex = 0)
        {
            WriteInputSignalArbitraryVectorRunning(axis, false);
            var first = (axis == EAxis.X ? 0 : MrE2ModuleSdkConstants.VectorPointsPerAxis) + startIndex;
            for (var offset = 0; offset < values.Count; offset += MrE2ModuleSdkConstants.VectorPointsPerMessage)
            {
                var points = values.Skip(offset).Take(MrE2ModuleSdkConstants.VectorPointsPerMessage).ToArray();
                var bytes = new byte[4 * points.Length];
                for (var i = 0; i < points.Length; i++)
                {
                    BinaryPrimitives.WriteSingleBigEndian(bytes.AsSpan(4 * i), points[i]);
                }

                _transporter.SetMemoryBytes(MrE2ModuleSdkConstants.VectorPatternMemory, 4 * (first + offset), bytes);
            }

            _transporter.SetRegisters(Value(ForAxis(EmrE2Registers.VectorPatternStartIndexX, axis), first),
                Value(ForAxis(EmrE2Registers.VectorPatternEndIndexX, axis), first + values.Count));
        }

        /// <summary>
        /// Mirror temperature and the actual output of both axes, in one message.
        /// </summary>
        public ActualStatusDto ReadActualStatus()
        {
            var values = _transporter.GetRegisters(EmrE2Registers.TemperatureDevice,
                EmrE2Registers.LinearOutputActualCurrentX, EmrE2Registers.LinearOutputActualCurrentY,
                EmrE2Registers.OfManagerActualOutputOpticalFeedbackX, EmrE2Registers.OfManagerActualOutputOpticalFeedbackY,
                EmrE2Registers.OfManagerActualOutputAngleX, EmrE2Registers.OfManagerActualOutputAngleY)
                .Select(value => value.Value).ToArray();
            return new ActualStatusDto(Convert.ToInt32(values[0]), Convert.ToSingle(values[1]), Convert.ToSingle(values[2]),
                Convert.ToSingle(values[3]), Convert.ToSingle(values[4]), Convert.ToSingle(values[5]), Convert.ToSingle(values[6]));
        }

        public string GetProductSerialNumber() => ReadText(MrE2ModuleSdkConstants.MirrorEepromMemory, MrE2ModuleSdkConstants.ProductSerialNumberEepromIndex, MrE2ModuleSdkConstants.ProductSerialNumberLength);
        public byte[] GetMirrorEepromBytes(int index, int length) => _transporter.GetMemoryBytes(MrE2ModuleSdkConstants.MirrorEepromMemory, index, length);
        public byte[] GetBoardEepromBytes(int index, int length) => _transporter.GetMemoryBytes(MrE2ModuleSdkConstants.BoardEepromMemory, index, length);
        public void SetMirrorEepromBytes(int index, byte[] bytes) => _transporter.SetMemoryBytes(MrE2ModuleSdkConstants.MirrorEepromMemory, index, bytes);
        public string GetGitHeadSha1() => ReadText(MrE2ModuleSdkConstants.GitHeadSha1Memory, 0, MrE2ModuleSdkConstants.GitHeadSha1Length);
        public void SetBoardEepromBytes(int index, byte[] bytes) => _transporter.SetMemoryBytes(MrE2ModuleSdkConstants.BoardEepromMemory, index, bytes);
        public int GetBoardFirmwareId() => _transporter.GetBoardFirmwareId();
        public int GetBoardFirmwareBranch() => _transporter.GetBoardFirmwareBranch();
        public char GetBoardFirmwareType() => _transporter.GetBoardFirmwareType();
        public int GetBoardFirmwareMajorVersion() => _transporter.GetBoardFirmwareMajorVersion();
        public int GetBoardFirmwareMinorVersion() => _transporter.GetBoardFirmwareMinorVersion();
        public int GetBoardFirmwareRevisionVersion() => _transporter.GetBoardFirmwareRevisionVersion();
        public int GetBoardFirmwareBuildVersion() => _transporter.GetBoardFirmwareBuildVersion();
        public int GetProxyFpgaVersion() => ReadInt(EmrE2Registers.ProxyFpgaVersion);
        public int GetCpuFpgaVersion() => ReadInt(EmrE2Registers.CpuFpgaVersion);
        public string GetFirmwareSerialNumber() => ReadText(MrE2ModuleSdkConstants.FirmwareSerialNumberMemory, 0, MrE2ModuleSdkConstants.FirmwareSerialNumberLength);
        public int GetEepromVersion() => _transporter.GetEepromVersion();
        public int GetEepromSubVersion() => ReadInt(EmrE2Registers.EepromSubVersion);
        public int GetPartConfiguration() => ReadInt(EmrE2Registers.PartConfiguration);
        public int GetPartConfigurationVersion() => ReadInt(EmrE2Registers.PartConfigurationVersion);
        public int GetMaxPositiveCurrent() => ReadInt(EmrE2Registers.MaxPositiveCurrent);
        public int GetMaxNegativeCurrent() => ReadInt(EmrE2Registers.MaxNegativeCurrent);
        public int GetTemperatureOffsetA() => ReadInt(EmrE2Registers.TemperatureOffsetA);
        public int GetTemperatureGradientA() => ReadInt(EmrE2Registers.TemperatureGradientA);
        public int GetTemperatureOffsetB() => ReadInt(EmrE2Registers.TemperatureOffsetB);
        public int GetTemperatureGradientB() => ReadInt(EmrE2Registers.TemperatureGradientB);
        public void WriteInputSignalCurrent(EAxis axis, float value) => Write(EmrE2Registers.StaticInputCurrentX, axis, value);
        public void WriteInputSignalOpticalFeedback(EAxis axis, float value) => Write(EmrE2Registers.StaticInputOpticalFeedbackX, axis, value);
        public EUnitType ReadInputSignalActiveStaticInputType(EAxis axis) => (EUnitType)ReadInt(EmrE2Registers.StaticInputActiveStaticInputTypeX, axis);
        public ushort ReadInputSignalAnalogInputAdcRawValue(EAxis axis) => (ushort)ReadInt(EmrE2Registers.AnalogInputAdcRawValueX, axis);
        public EUnitType ReadInputSignalAnalogInputActiveInputType(EAxis axis) => (EUnitType)ReadInt(EmrE2Registers.AnalogInputActiveInputTypeX, axis);
        public void WriteInputSignalAngle(EAxis axis, float value) => Write(EmrE2Registers.StaticInputAngleX, axis, value);
        public float ReadInputSignalCurrent(EAxis axis) => ReadFloat(EmrE2Registers.StaticInputCurrentX, axis);
        public float ReadInputSignalAngle(EAxis axis) => ReadFloat(EmrE2Registers.StaticInputAngleX, axis);
        public float ReadInputSignalOpticalFeedback(EAxis axis) => ReadFloat(EmrE2Registers.StaticInputOpticalFeedbackX, axis);
        public float ReadInputSignalSignalGeneratorAmplitude(EAxis axis) => ReadFloat(EmrE2Registers.SignalGeneratorAmplitudeX, axis);
        public float ReadInputSignalSignalGeneratorFrequency(EAxis axis) => ReadFloat(EmrE2Registers.SignalGeneratorFrequencyX, axis);
        public float ReadInputSignalSignalGeneratorOffset(EAxis axis) => ReadFloat(EmrE2Registers.SignalGeneratorOffsetX, axis);
        public float ReadInputSignalSignalGeneratorPhaseDelay(EAxis axis) => ReadFloat(EmrE2Registers.SignalGeneratorPhaseDelayX, axis);
        public EWaveformShape ReadInputSignalSignalGeneratorShape(EAxis axis) => (EWaveformShape)ReadInt(EmrE2Registers.SignalGeneratorShapeX, axis);
        public void WriteInputSignalSignalGeneratorRunning(EAxis axis, bool isRunning) => Write(EmrE2Registers.SignalGeneratorRunX, axis, isRunning ? 1 : 0);
        public bool ReadInputSignalSignalGeneratorRunning(EAxis axis) => ReadInt(EmrE2Registers.SignalGeneratorRunX, axis) == 1;
        public void WriteInputSignalSignalGeneratorShape(EAxis axis, EWaveformShape value) => Write(EmrE2Registers.SignalGeneratorShapeX, axis, (int)value);
        public void WriteInputSignalSignalGeneratorAmplitude(EAxis axis, float value) => Write(EmrE2Registers.SignalGeneratorAmplitudeX, axis, value);
        public void WriteInputSignalSignalGeneratorFrequency(EAxis axis, float value) => Write(EmrE2Registers.SignalGeneratorFrequencyX, axis, value);
        public void WriteInputSignalSignalGeneratorOffset(EAxis axis, float offset) => Write(EmrE2Registers.SignalGeneratorOffsetX, axis, offset);
        public void WriteInputSignalSignalGeneratorPhaseDelay(EAxis axis, float phaseDelay) => Write(EmrE2Registers.SignalGeneratorPhaseDelayX, axis, phaseDelay);
        public int ReadInputSignalSignalGeneratorCycles(EAxis axis) => ReadInt(EmrE2Registers.SignalGeneratorCyclesX, axis);
        public void WriteInputSignalSignalGeneratorCycles(EAxis axis, int cycles) => Write(EmrE2Registers.SignalGeneratorCyclesX, axis, cycles);
        public float ReadInputSignalSignalGeneratorDutyCycles(EAxis axis) => ReadFloat(EmrE2Registers.SignalGeneratorDutyCycleX, axis);
        public void WriteInputSignalSignalGeneratorDutyCycles(EAxis axis, float dutyCycles) => Write(EmrE2Registers.SignalGeneratorDutyCycleX, axis, dutyCycles);
        public bool ReadInputSignalSignalGeneratorExternalTrigger(EAxis axis) => ReadInt(EmrE2Registers.SignalGeneratorExternalTriggerX, axis) == 1;
        public void WriteInputSignalSignalGeneratorExternalTrigger(EAxis axis, bool trigger) => Write(EmrE2Registers.SignalGeneratorExternalTriggerX, axis, trigger ? 1 : 0);
        public void WriteInputSignalSignalGeneratorUnit(EAxis axis, EUnitType unit) => Write(EmrE2Registers.SignalGeneratorUnitX, axis, (int)unit);
        public EUnitType ReadInputSignalSignalGeneratorUnit(EAxis axis) => (EUnitType)ReadInt(EmrE2Registers.SignalGeneratorUnitX, axis);
        public void WriteInputConditioningOffsetAndScaleOffset(EAxis axis, float offset) => Write(EmrE2Registers.InputConditioningOffsetX, axis, offset);
        public bool ReadControlModeOfPidGainScheduling(EAxis axis) => ReadInt(EmrE2Registers.OfPidEnableGainSchedulingX, axis) == 1;
        public void SwitchControlModeOfPidGainScheduling(EAxis axis, bool enabled) => Write(EmrE2Registers.OfPidEnableGainSchedulingX, axis, enabled ? 1 : 0);
        public void WriteInputConditioningOffsetAndScaleScale(EAxis axis, float scale) => Write(EmrE2Registers.InputConditioningScaleX, axis, scale);
        public float ReadInputConditioningOffsetAndScaleOffset(EAxis axis) => ReadFloat(EmrE2Registers.InputConditioningOffsetX, axis);
        public void WriteInputSignalAnalogInputExternalTrigger(EAxis axis, bool trigger) => Write(EmrE2Registers.AnalogInputExternalTriggerX, axis, trigger ? 1 : 0);
        public float ReadInputConditioningOffsetAndScaleScale(EAxis axis) => ReadFloat(EmrE2Registers.InputConditioningScaleX, axis);
        public void ChangeActiveInputStageSystem(EAxis axis, EmrE2InputStageSystems inputStageSystem) => Write(EmrE2Registers.InputSignalStageSystemX, axis, InputStageSystemId(axis, inputStageSystem));
        public uint ReaI2CErrorResponse1() => unchecked((uint)ReadInt(EmrE2Registers.I2CWriteErrorResponse1));
        public EmrE2InputStageSystems ReadActiveInputStageSystem(EAxis axis) => InputStageSystem(axis, ReadInt(EmrE2Registers.InputSignalStageSystemX, axis));
        public EMrE2ControlModeSystems ReadActiveControlModeStageSystem(EAxis axis) => (EMrE2ControlModeSystems)ReadInt(EmrE2Registers.ControlModeStageSystemX, axis);
        public void ChangeActiveControlModeStageSystem(EMrE2ControlModeSystems mrE2ControlModeSystem, EAxis axis) => Write(EmrE2Registers.ControlModeStageSystemX, axis, (int)mrE2ControlModeSystem);
        public void WriteInputSignalArbitraryVectorRunning(EAxis axis, bool running) => Write(EmrE2Registers.VectorPatternRunX, axis, running ? 1 : 0);
        public bool ReadInputSignalArbitraryVectorRunning(EAxis axis) => ReadInt(EmrE2Registers.VectorPatternRunX, axis) == 1;
        public void WriteInputSignalArbitraryVectorSampleRate(EAxis axis, float sampleFrequency) => Write(EmrE2Registers.VectorPatternSampleRateX, axis, sampleFrequency);
        public float ReadInputSignalArbitraryVectorMinimumSamplingRate(EAxis axis) => ReadFloat(EmrE2Registers.VectorPatternMinimumSamplingRateX, axis);
        public float ReadInputSignalArbitraryVectorMaximumSamplingRate(EAxis axis) => ReadFloat(EmrE2Registers.VectorPatternMaximumSamplingRateX, axis);
        public int ReadInputSignalAnalogInputCycles(EAxis axis) => ReadInt(EmrE2Registers.AnalogInputCyclesX, axis);
        public void WriteInputSignalAnalogInputCycles(EAxis axis, int cycles) => Write(EmrE2Registers.AnalogInputCyclesX, axis, cycles);
        public bool ReadInputSignalAnalogInputExternalTrigger(EAxis axis) => ReadInt(EmrE2Registers.AnalogInputExternalTriggerX, axis) == 1;
        public void WriteInputSignalArbitraryVectorUnit(EAxis axis, EUnitType unit) => Write(EmrE2Registers.VectorPatternUnitX, axis, (int)unit);
        public EUnitType ReadInputSignalArbitraryVectorUnit(EAxis axis) => (EUnitType)ReadInt(EmrE2Registers.VectorPatternUnitX, axis);
        public float ReadInputSignalArbitraryVectorSampleRate(EAxis axis) => ReadFloat(EmrE2Registers.VectorPatternSampleRateX, axis);
        public void WriteMiscellaneousFeaturesBoardEepromDumpSize(int eepromDumpSize) => Write(EmrE2Registers.BoardEepromDumpSize, eepromDumpSize);
        public void SaveMemoryPersistence() => Write(EmrE2Registers.VpuPersistenceSave, 1);
        public void WriteControlModeAnglePidCutOffFrequency(EAxis axis, float frequency) => Write(EmrE2Registers.AnglePidCutOffFrequencyX, axis, frequency);
        public float ReadLinearOutputStageCurrentLimit(EAxis axis) => ReadFloat(EmrE2Registers.LinearOutputCurrentLimitX, axis);
        public void WriteLinearOutputStageCurrentLimit(EAxis axis, float value) => Write(EmrE2Registers.LinearOutputCurrentLimitX, axis, value);
        public int ReadLinearOutputStageChannelNumber(EAxis axis) => ReadInt(EmrE2Registers.LinearOutputChannelNumberX, axis);
        public float ReadLinearOutputStageActualCurrent(EAxis axis) => ReadFloat(EmrE2Registers.LinearOutputActualCurrentX, axis);
        public void WriteTemperatureElectronicThreshold(int temperatureThreshold) => Write(EmrE2Registers.TemperatureElectronicThreshold, temperatureThreshold);
        public int ReadTemperatureElectronicThreshold() => ReadInt(EmrE2Registers.TemperatureElectronicThreshold);
        public void WriteTemperatureDeviceThreshold(int temperatureThreshold) => Write(EmrE2Registers.TemperatureDeviceThreshold, temperatureThreshold);
        public int ReadTemperatureDeviceThreshold() => ReadInt(EmrE2Registers.TemperatureDeviceThreshold);
        public float ReadOfManagerActualOutputOpticalFeedback(EAxis axis) => ReadFloat(EmrE2Registers.OfManagerActualOutputOpticalFeedbackX, axis);
        public float ReadOfManagerActualOutputAngle(EAxis axis) => ReadFloat(EmrE2Registers.OfManagerActualOutputAngleX, axis);
        public float ReadOfManagerStabilityCriterionPositionParameterA() => ReadFloat(EmrE2Registers.OfManagerStabilityCriterionPositionParameterA);
        public float ReadOfManagerStabilityCriterionPositionParameterB() => ReadFloat(EmrE2Registers.OfManagerStabilityCriterionPositionParameterB);
        public float ReadOfManagerStabilityCriterionVelocityParameterA() => ReadFloat(EmrE2Registers.OfManagerStabilityCriterionVelocityParameterA);
        public float ReadOfManagerStabilityCriterionVelocityParameterB() => ReadFloat(EmrE2Registers.OfManagerStabilityCriterionVelocityParameterB);
        public float ReadOfManagerRawPhotoDiodePd0() => ReadFloat(EmrE2Registers.OfManagerRawPhotoDiodePd0);
        public float ReadOfManagerRawPhotoDiodePd1() => ReadFloat(EmrE2Registers.OfManagerRawPhotoDiodePd1);
        public float ReadOfManagerRawPhotoDiodePd2() => ReadFloat(EmrE2Registers.OfManagerRawPhotoDiodePd2);
        public float ReadOfManagerRawPhotoDiodePd3() => ReadFloat(EmrE2Registers.OfManagerRawPhotoDiodePd3);
        public float ReadOfManagerFilteredPhotoDiodePd0() => ReadFloat(EmrE2Registers.OfManagerFilteredPhotoDiodePd0);
        public float ReadOfManagerFilteredPhotoDiodePd1() => ReadFloat(EmrE2Registers.OfManagerFilteredPhotoDiodePd1);
        public float ReadOfManagerFilteredPhotoDiodePd2() => ReadFloat(EmrE2Registers.OfManagerFilteredPhotoDiodePd2);
        public float ReadOfManagerFilteredPhotoDiodePd3() => ReadFloat(EmrE2Registers.OfManagerFilteredPhotoDiodePd3);
        public int ReadLoggedRegisterAddress(int registerNumber) => ReadInt(LoggedRegister(registerNumber));
        public void WriteLoggedRegisterAddress(int registerNumber, ushort registerAddress) => Write(LoggedRegister(registerNumber), (int)registerAddress);
        public void StartLogger() => Write(EmrE2Registers.LoggerRun, 1);
        public void StopLogger() => Write(EmrE2Registers.LoggerRun, 0);
        public bool IsLoggerRunning() => ReadInt(EmrE2Registers.LoggerRun) == 1;
        public float ReadLoggerSamplingRate() => ReadFloat(EmrE2Registers.LoggerSamplingRate);
        public void WriteLoggerSamplingRate(float samplingRate) => Write(EmrE2Registers.LoggerSamplingRate, samplingRate);
        public float ReadLoggerMinimumSamplingFrequency() => ReadFloat(EmrE2Registers.LoggerMinimumSamplingRate);
        public float ReadLoggerMaximumSamplingFrequency() => ReadFloat(EmrE2Registers.LoggerMaximumSamplingRate);
        public float ReadMiscellaneousFeaturesMirrorLedIntensity() => ReadFloat(EmrE2Registers.MirrorLedCurrentDacSetting);
        public void WriteMiscellaneousFeaturesMirrorLedIntensity(float ledIntensity) => Write(EmrE2Registers.MirrorLedCurrentDacSetting, ledIntensity);
        public void MiscellaneousFeaturesSwitchProxyFpgaClock(bool enabled) => Write(enabled ? EmrE2Registers.EnableProxyFpgaClock : EmrE2Registers.DisableProxyFpgaClock, 1);
        public void MiscellaneousFeaturesSwitchCpuBoardStatusLed(bool enabled) => Write(enabled ? EmrE2Registers.EnableCpuBoardStatusLed : EmrE2Registers.DisableCpuBoardStatusLed, 1);
        public void MiscellaneousFeaturesDumpFpgaMappedMemory() => Write(EmrE2Registers.DumpFpgaMappedMemory, 1);
        public void MiscellaneousFeaturesDumpDeviceEepromMappedMemory() => Write(EmrE2Registers.DumpDeviceEepromMappedMemory, 1);
        public int ReadMiscellaneousFeaturesFpgaStatusRegister() => ReadInt(EmrE2Registers.GetFpgaStatusRegister);
        public void MiscellaneousFeaturesDumpBoardEepromMappedMemory() => Write(EmrE2Registers.DumpBoardEepromMappedMemory, 1);
        public void MiscellaneousFeaturesSwitchProxyBoardStatusLed(bool enabled) => Write(enabled ? EmrE2Registers.EnableProxyBoardStatusLed : EmrE2Registers.DisableProxyBoardStatusLed, 1);
        public void MiscellaneousFeaturesResetFirmware() => Write(EmrE2Registers.ResetFirmware, 1);
        public int ReadMiscellaneousFeaturesDeviceEepromDumpSize() => ReadInt(EmrE2Registers.DeviceEepromDumpSize);
        public void WriteMiscellaneousFeaturesDeviceEepromDumpSize(int eepromDumpSize) => Write(EmrE2Registers.DeviceEepromDumpSize, eepromDumpSize);
        public int ReadMiscellaneousFeaturesBoardEepromDumpSize() => ReadInt(EmrE2Registers.BoardEepromDumpSize);
        public int ReadTemperatureElectronic() => ReadInt(EmrE2Registers.TemperatureElectronic);
        public int ReadTemperatureDevice() => ReadInt(EmrE2Registers.TemperatureDevice);
        public void LoadSnapshot(int snapshotNumber) => Write(EmrE2Registers.SnapshotLoad, snapshotNumber);
        public void SaveSnapshot(int snapshotNumber) => Write(EmrE2Registers.SnapshotSave, snapshotNumber);
        public int ReadNumberOfAvailableSnapshots() => ReadInt(EmrE2Registers.SnapshotCapacity);
        public float ReadControlModeOfPidPGain(EAxis axis) => ReadFloat(EmrE2Registers.OfPidPGainX, axis);
        public void WriteControlModeOfPidPGain(EAxis axis, float pGain) => Write(EmrE2Registers.OfPidPGainX, axis, pGain);
        public float ReadControlModeOfPidIGain(EAxis axis) => ReadFloat(EmrE2Registers.OfPidIGainX, axis);
        public void WriteControlModeOfPidIGain(EAxis axis, float iGain) => Write(EmrE2Registers.OfPidIGainX, axis, iGain);
        public float ReadControlModeOfPidDGain(EAxis axis) => ReadFloat(EmrE2Registers.OfPidDGainX, axis);
        public void WriteControlModeOfPidDGain(EAxis axis, float dGain) => Write(EmrE2Registers.OfPidDGainX, axis, dGain);
        public float ReadControlModeOfPidMinimumOutput(EAxis axis) => ReadFloat(EmrE2Registers.OfPidMinimumOutputX, axis);
        public void WriteControlModeOfPidMinimumOutput(EAxis axis, float minimumOutput) => Write(EmrE2Registers.OfPidMinimumOutputX, axis, minimumOutput);
        public float ReadControlModeOfPidMaximumOutput(EAxis axis) => ReadFloat(EmrE2Registers.OfPidMaximumOutputX, axis);
        public void WriteControlModeOfPidMaximumOutput(EAxis axis, float maximumOutput) => Write(EmrE2Registers.OfPidMaximumOutputX, axis, maximumOutput);
        public float ReadControlModeOfPidMinimumIntegral(EAxis axis) => ReadFloat(EmrE2Registers.OfPidMinimumIntegralX, axis);
        public void WriteControlModeOfPidMinimumIntegral(EAxis axis, float minimumIntegral) => Write(EmrE2Registers.OfPidMinimumIntegralX, axis, minimumIntegral);
        public float ReadControlModeOfPidMaximumIntegral(EAxis axis) => ReadFloat(EmrE2Registers.OfPidMaximumIntegralX, axis);
        public void WriteControlModeOfPidMaximumIntegral(EAxis axis, float maximumIntegral) => Write(EmrE2Registers.OfPidMaximumIntegralX, axis, maximumIntegral);
        public float ReadControlModeOfPidDesiredSetPoint(EAxis axis) => ReadFloat(EmrE2Registers.OfPidDesiredSetPointX, axis);
        public float ReadControlModeOfPidProportionalGainQuadraticTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.OfPidApX, axis);
        public void WriteControlModeOfPidProportionalGainQuadraticTermMultiplier(EAxis axis, float aP) => Write(EmrE2Registers.OfPidApX, axis, aP);
        public float ReadControlModeOfPidProportionalGainLinearTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.OfPidBpX, axis);
        public void WriteControlModeOfPidProportionalGainLinearTermMultiplier(EAxis axis, float bP) => Write(EmrE2Registers.OfPidBpX, axis, bP);
        public float ReadControlModeOfPidProportionalGainConstantTerm(EAxis axis) => ReadFloat(EmrE2Registers.OfPidCpX, axis);
        public void WriteControlModeOfPidProportionalGainConstantTerm(EAxis axis, float cP) => Write(EmrE2Registers.OfPidCpX, axis, cP);
        public float ReadControlModeOfPidIntegralGainQuadraticTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.OfPidAiX, axis);
        public void WriteControlModeOfPidIntegralGainQuadraticTermMultiplier(EAxis axis, float aI) => Write(EmrE2Registers.OfPidAiX, axis, aI);
        public float ReadControlModeOfPidIntegralGainLinearTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.OfPidBiX, axis);
        public void WriteControlModeOfPidIntegralGainLinearTermMultiplier(EAxis axis, float bI) => Write(EmrE2Registers.OfPidBiX, axis, bI);
        public float ReadControlModeOfPidIntegralGainConstantTerm(EAxis axis) => ReadFloat(EmrE2Registers.OfPidCiX, axis);
        public void WriteControlModeOfPidIntegralGainConstantTerm(EAxis axis, float cI) => Write(EmrE2Registers.OfPidCiX, axis, cI);
        public float ReadControlModeOfPidDerivativeGainQuadraticTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.OfPidAdX, axis);
        public void WriteControlModeOfPidDerivativeGainQuadraticTermMultiplier(EAxis axis, float aD) => Write(EmrE2Registers.OfPidAdX, axis, aD);
        public float ReadControlModeOfPidDerivativeGainLinearTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.OfPidBdX, axis);
        public void WriteControlModeOfPidDerivativeGainLinearTermMultiplier(EAxis axis, float bD) => Write(EmrE2Registers.OfPidBdX, axis, bD);
        public float ReadControlModeOfPidDerivativeGainConstantTerm(EAxis axis) => ReadFloat(EmrE2Registers.OfPidCdX, axis);
        public void WriteControlModeOfPidDerivativeGainConstantTerm(EAxis axis, float cD) => Write(EmrE2Registers.OfPidCdX, axis, cD);
        public GainSchedulingVariable ReadControlModeOfPidGainSchedulingVariable(EAxis axis) => (GainSchedulingVariable)ReadInt(EmrE2Registers.OfPidGainSchedulingVariableX, axis);
        public void WriteControlModeOfPidGainSchedulingVariable(EAxis axis, GainSchedulingVariable variable) => Write(EmrE2Registers.OfPidGainSchedulingVariableX, axis, (int)variable);
        public bool ReadControlModeOfPidDerivativeTermFilterEnabled(EAxis axis) => ReadInt(EmrE2Registers.OfPidEnableDerivativeTermFilterX, axis) == 1;
        public void SwitchControlModeOfPidDerivativeTermFilter(EAxis axis, bool enabled) => Write(EmrE2Registers.OfPidEnableDerivativeTermFilterX, axis, enabled ? 1 : 0);
        public float ReadControlModeOfPidCutOffFrequency(EAxis axis) => ReadFloat(EmrE2Registers.OfPidCutOffFrequencyX, axis);
        public void WriteControlModeOfPidCutOffFrequency(EAxis axis, float frequency) => Write(EmrE2Registers.OfPidCutOffFrequencyX, axis, frequency);
        public bool ReadControlModeAnglePidGainScheduling(EAxis axis) => ReadInt(EmrE2Registers.AnglePidEnableGainSchedulingX, axis) == 1;
        public void SwitchControlModeAnglePidGainScheduling(EAxis axis, bool enabled) => Write(EmrE2Registers.AnglePidEnableGainSchedulingX, axis, enabled ? 1 : 0);
        public float ReadControlModeAnglePidPGain(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidPGainX, axis);
        public void WriteControlModeAnglePidPGain(EAxis axis, float pGain) => Write(EmrE2Registers.AnglePidPGainX, axis, pGain);
        public float ReadControlModeAnglePidIGain(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidIGainX, axis);
        public void WriteControlModeAnglePidIGain(EAxis axis, float iGain) => Write(EmrE2Registers.AnglePidIGainX, axis, iGain);
        public float ReadControlModeAnglePidDGain(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidDGainX, axis);
        public void WriteControlModeAnglePidDGain(EAxis axis, float dGain) => Write(EmrE2Registers.AnglePidDGainX, axis, dGain);
        public float ReadControlModeAnglePidMinimumOutput(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidMinimumOutputX, axis);
        public void WriteControlModeAnglePidMinimumOutput(EAxis axis, float minimumOutput) => Write(EmrE2Registers.AnglePidMinimumOutputX, axis, minimumOutput);
        public float ReadControlModeAnglePidMaximumOutput(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidMaximumOutputX, axis);
        public void WriteControlModeAnglePidMaximumOutput(EAxis axis, float maximumOutput) => Write(EmrE2Registers.AnglePidMaximumOutputX, axis, maximumOutput);
        public float ReadControlModeAnglePidMinimumIntegral(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidMinimumIntegralX, axis);
        public void WriteControlModeAnglePidMinimumIntegral(EAxis axis, float minimumIntegral) => Write(EmrE2Registers.AnglePidMinimumIntegralX, axis, minimumIntegral);
        public float ReadControlModeAnglePidMaximumIntegral(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidMaximumIntegralX, axis);
        public void WriteControlModeAnglePidMaximumIntegral(EAxis axis, float maximumIntegral) => Write(EmrE2Registers.AnglePidMaximumIntegralX, axis, maximumIntegral);
        public float ReadControlModeAnglePidDesiredSetPoint(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidDesiredSetPointX, axis);
        public float ReadControlModeAnglePidProportionalGainQuadraticTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidApX, axis);
        public void WriteControlModeAnglePidProportionalGainQuadraticTermMultiplier(EAxis axis, float aP) => Write(EmrE2Registers.AnglePidApX, axis, aP);
        public float ReadControlModeAnglePidProportionalGainLinearTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidBpX, axis);
        public void WriteControlModeAnglePidProportionalGainLinearTermMultiplier(EAxis axis, float bP) => Write(EmrE2Registers.AnglePidBpX, axis, bP);
        public float ReadControlModeAnglePidProportionalGainConstantTerm(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidCpX, axis);
        public void WriteControlModeAnglePidProportionalGainConstantTerm(EAxis axis, float cP) => Write(EmrE2Registers.AnglePidCpX, axis, cP);
        public float ReadControlModeAnglePidIntegralGainQuadraticTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidAiX, axis);
        public void WriteControlModeAnglePidIntegralGainQuadraticTermMultiplier(EAxis axis, float aI) => Write(EmrE2Registers.AnglePidAiX, axis, aI);
        public float ReadControlModeAnglePidIntegralGainLinearTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidBiX, axis);
        public void WriteControlModeAnglePidIntegralGainLinearTermMultiplier(EAxis axis, float bI) => Write(EmrE2Registers.AnglePidBiX, axis, bI);
        public float ReadControlModeAnglePidIntegralGainConstantTerm(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidCiX, axis);
        public void WriteControlModeAnglePidIntegralGainConstantTerm(EAxis axis, float cI) => Write(EmrE2Registers.AnglePidCiX, axis, cI);
        public float ReadControlModeAnglePidDerivativeGainQuadraticTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidAdX, axis);
        public void WriteControlModeAnglePidDerivativeGainQuadraticTermMultiplier(EAxis axis, float aD) => Write(EmrE2Registers.AnglePidAdX, axis, aD);
        public float ReadControlModeAnglePidDerivativeGainLinearTermMultiplier(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidBdX, axis);
        public void WriteControlModeAnglePidDerivativeGainLinearTermMultiplier(EAxis axis, float bD) => Write(EmrE2Registers.AnglePidBdX, axis, bD);
        public float ReadControlModeAnglePidDerivativeGainConstantTerm(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidCdX, axis);
        public void WriteControlModeAnglePidDerivativeGainConstantTerm(EAxis axis, float cD) => Write(EmrE2Registers.AnglePidCdX, axis, cD);
        public GainSchedulingVariable ReadControlModeAnglePidGainSchedulingVariable(EAxis axis) => (GainSchedulingVariable)ReadInt(EmrE2Registers.AnglePidGainSchedulingVariableX, axis);
        public void WriteControlModeAnglePidGainSchedulingVariable(EAxis axis, GainSchedulingVariable variable) => Write(EmrE2Registers.AnglePidGainSchedulingVariableX, axis, (int)variable);
        public bool ReadControlModeAnglePidDerivativeTermFilterEnabled(EAxis axis) => ReadInt(EmrE2Registers.AnglePidEnableDerivativeTermFilterX, axis) == 1;
        public void SwitchControlModeAnglePidDerivativeTermFilter(EAxis axis, bool enabled) => Write(EmrE2Registers.AnglePidEnableDerivativeTermFilterX, axis, enabled ? 1 : 0);
        public float ReadControlModeAnglePidCutOffFrequency(EAxis axis) => ReadFloat(EmrE2Registers.AnglePidCutOffFrequencyX, axis);
        public void UnlockMirrorEepromWriting() => Write(EmrE2Registers.MirrorEepromLock, MrE2ModuleSdkConstants.MirrorEepromUnlockValue);
        public void LockMirrorEepromWriting() => Write(EmrE2Registers.MirrorEepromLock, 0f);
        public void LockBoardEepromWriting() => Write(EmrE2Registers.BoardEepromLock, 0f);
        public void UnlockBoardEepromWriting() => Write(EmrE2Registers.BoardEepromLock, MrE2ModuleSdkConstants.BoardEepromUnlockValue);
        public int ReadStartupSnapshotNumber() => ReadInt(EmrE2Registers.DefaultSnapshot);
        public void WriteStartupSnapshotNumber(int snapshotNumber) => Write(EmrE2Registers.DefaultSnapshot, snapshotNumber);
        public int ReadSnapshotManagerErrorSystemId() => ReadInt(EmrE2Registers.SnapshotErrorSystem);
        public int ReadSnapshotManagerErrorRegisterId() => ReadInt(EmrE2Registers.SnapshotErrorRegister);
        public int ReadSnapshotManagerErrorValue() => ReadInt(EmrE2Registers.SnapshotErrorValue);
        public byte[] ReadVectorAdapterVectorData() => _transporter.GetMemoryBytes(MrE2ModuleSdkConstants.VectorAdapterMemory, 0, (int)ReadVectorAdapterDataSize());
        public void WriteVectorAdapterVectorData(byte[] vectorData) => _transporter.SetMemoryBytes(MrE2ModuleSdkConstants.VectorAdapterMemory, 0, vectorData);
        public int ReadVectorAdapterVectorAddress() => ReadInt(EmrE2Registers.VectorAdapterVectorAddress);
        public void WriteVectorAddress(int vectorAddress) => Write(EmrE2Registers.VectorAdapterVectorAddress, vectorAddress);
        public uint ReadVectorAdapterVectorIndex() => unchecked((uint)ReadInt(EmrE2Registers.VectorAdapterVectorIndex));
        public void WriteVectorAdapterVectorIndex(uint vectorIndex) => Write(EmrE2Registers.VectorAdapterVectorIndex, unchecked((int)vectorIndex));
        public uint ReadVectorAdapterDataSize() => unchecked((uint)ReadInt(EmrE2Registers.VectorAdapterVectorDataSize));
        public void WriteVectorAdapterDataSize(uint dataSize) => Write(EmrE2Registers.VectorAdapterVectorDataSize, unchecked((int)dataSize));
        public void VectorAdapterWriteVector() => Write(EmrE2Registers.VectorAdapterVectorWrite, 1);
        public void VectorAdapterReadVector() => Write(EmrE2Registers.VectorAdapterVectorRead, 1);
        public int ReadVectorAdapterErrorFlag() => ReadInt(EmrE2Registers.VectorAdapterErrorFlag);
        public int ReadSpiReadPointer0Address() => ReadInt(EmrE2Registers.SpiReadPointer0);
        public void WriteSpiReadPointer0Address(int address) => Write(EmrE2Registers.SpiReadPointer0, address);
        public int ReadSpiReadPointer1Address() => ReadInt(EmrE2Registers.SpiReadPointer1);
        public void WriteSpiReadPointer1Address(int address) => Write(EmrE2Registers.SpiReadPointer1, address);
        public uint ReadSpiSystemTick() => unchecked((uint)ReadInt(EmrE2Registers.SpiSystemTick));
        public int ReadI2CReadPointer0Address() => ReadInt(EmrE2Registers.I2CReadPointer0);
        public void WriteI2CReadPointer0Address(int address) => Write(EmrE2Registers.I2CReadPointer0, address);
        public int ReadI2CReadPointer1Address() => ReadInt(EmrE2Registers.I2CReadPointer1);
        public void WriteI2CReadPointer1Address(int address) => Write(EmrE2Registers.I2CReadPointer1, address);
        public uint ReaI2CErrorResponse0() => unchecked((uint)ReadInt(EmrE2Registers.I2CWriteErrorResponse0));
        public void ReparseMirrorEeprom() => ReadInt(EmrE2Registers.ReparseMirrorEeprom);
        public float ReadLinearOutputStageAverageLimitPeriod(EAxis axis) => ReadFloat(EmrE2Registers.LinearOutputAverageLimitPeriodX, axis);
        public void WriteLinearOutputStageAverageLimitPeriod(EAxis axis, float value) => Write(EmrE2Registers.LinearOutputAverageLimitPeriodX, axis, value);
        public float ReadLinearOutputStageAverageLimitSum(EAxis axis) => ReadFloat(EmrE2Registers.LinearOutputAverageLimitSumX, axis);
        public void WriteLinearOutputStageAverageLimitSum(EAxis axis, float value) => Write(EmrE2Registers.LinearOutputAverageLimitSumX, axis, value);
        public float ReadLinearOutputStageCooldownPeriod(EAxis axis) => ReadFloat(EmrE2Registers.LinearOutputCooldownPeriodX, axis);
        public void WriteLinearOutputStageCooldownPeriod(EAxis axis, float value) => Write(EmrE2Registers.LinearOutputCooldownPeriodX, axis, value);
        public void SetMultipleMrE2Registers(params KeyValuePair<EmrE2Registers, System.ValueType>[] registerValuePairs) => _transporter.SetRegisters(registerValuePairs);
        public List<KeyValuePair<EmrE2Registers, System.ValueType>> GetMultipleMrE2Registers(params EmrE2Registers[] registerIds) => _transporter.GetRegisters(registerIds);
        public float ReadActualMechanicalAmplitude() => ReadFloat(EmrE2Registers.ActualMechanicalAmplitude);
        public bool ReadResonantAmplitudeControlEnabled() => ReadInt(EmrE2Registers.ResonantAmplitudeControlEnabled) == 1;
        public float ReadCurrentDrivingResonantAxis() => ReadFloat(EmrE2Registers.CurrentDrivingResonantAxis);
        public float ReadActualDrivenFrequency() => ReadFloat(EmrE2Registers.ActualDrivenFrequency);
        public float ReadDesiredMechanicalAmplitude() => ReadFloat(EmrE2Registers.DesiredMechanicalAmplitude);
        public void WriteResonantAmplitudeControlEnabled(bool isEnabled) => Write(EmrE2Registers.ResonantAmplitudeControlEnabled, isEnabled ? 1 : 0);
        public void WriteDesiredMechanicalAmplitude(float desiredMechanicalAmplitude) => Write(EmrE2Registers.DesiredMechanicalAmplitude, desiredMechanicalAmplitude);
        public IList<float> ReadLoggerRegisterLog(int registerNumber, int startIndex = 0, int count = 5000) => ReadFloats(MrE2ModuleSdkConstants.RegisterLogMemory + registerNumber, startIndex, count);

        /// <summary>
        /// The Y register of an X register (the member of the same name ending in Y).
        /// </summary>
        private static EmrE2Registers ForAxis(EmrE2Registers xRegister, EAxis axis) =>
            axis == EAxis.X ? xRegister : Enum.Parse<EmrE2Registers>(xRegister.ToString().Substring(0, xRegister.ToString().Length - 1) + "Y");

        private static EmrE2Registers LoggedRegister(int registerNumber) =>
            (EmrE2Registers)((int)EmrE2Registers.LoggedRegisterAddress0 + registerNumber);

        private static int InputStageSystemId(EAxis axis, EmrE2InputStageSystems system) =>
            InputStageSystemIdBase + 8 * (int)system + (int)axis;

        /// <summary>
        /// An id the board does not know counts as the USB/UART static input.
        /// </summary>
        private static EmrE2InputStageSystems InputStageSystem(EAxis axis, int systemId)
        {
            var system = (systemId - InputStageSystemIdBase - (int)axis) / 8;
            return systemId >= InputStageSystemIdBase && system <= (int)EmrE2InputStageSystems.ArbitraryVector
                ? (EmrE2InputStageSystems)system
                : EmrE2InputStageSystems.UsbUart;
        }

        private static KeyValuePair<EmrE2Registers, ValueType> Value(EmrE2Registers register, ValueType value) =>
            new KeyValuePair<EmrE2Registers, ValueType>(register, value);

        private int ReadInt(EmrE2Registers register) => Convert.ToInt32(_transporter.GetRegisters(register)[0].Value);

        private int ReadInt(EmrE2Registers xRegister, EAxis axis) => ReadInt(ForAxis(xRegister, axis));

        private float ReadFloat(EmrE2Registers register) => Convert.ToSingle(_transporter.GetRegisters(register)[0].Value);

        private float ReadFloat(EmrE2Registers xRegister, EAxis axis) => ReadFloat(ForAxis(xRegister, axis));

        private void Write(EmrE2Registers register, ValueType value) => _transporter.SetRegisters(Value(register, value));

        private void Write(EmrE2Registers xRegister, EAxis axis, ValueType value) => Write(ForAxis(xRegister, axis), value);

        /// <summary>
        /// count big-endian floats of a memory block, from float index startIndex on.
        /// </summary>
        private IList<float> ReadFloats(int memory, int startIndex, int count)
        {
            var bytes = _transporter.GetMemoryBytes(memory, 4 * startIndex, 4 * count);
            return Enumerable.Range(0, count).Select(i => BinaryPrimitives.ReadSingleBigEndian(bytes.AsSpan(4 * i))).ToList();
        }

        /// <summary>
        /// ASCII text of a memory block, or null when the board does not give it.
        /// </summary>
        private string ReadText(int memory, int index, int length)
        {
            try
            {
                return Encoding.ASCII.GetString(_transporter.GetMemoryBytes(memory, index, length));
            }
            catch (Exception exception) when (exception is IOException or ZendalinErrorException)
            {
                return null;
            }
        }
    }
}
