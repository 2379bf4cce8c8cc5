/*
 * Maps ICC4cPWM register names to their numeric addresses, and tags every member with a
 * DescriptionAttribute whose string names the value's type: "int", "float", "byte[]" or "int[]".
 * Board-level registers fill blocks from 0x1000 to 0x3100. Per-channel device registers start at
 * 0x4000 and mostly use 0x800-wide blocks in which each channel's copy sits 256 further on, so a
 * field keeps the same offset in every channel. A few members share a value, and small Id values
 * from 80 to 107 stand apart from the address blocks. Because values come from the initializers,
 * declaration order never affects an address.
 */
namespace ICC4cPwmSdk.Device.Registers
{
    using System.ComponentModel;

    /// <summary>
    /// the available ICC4cPWM registers as enum
    /// </summary>
    public enum EIcc4CRegisters
    {
        #region Eeprom registers group

        #region device eeprom

        /// <summary>
        /// Equals 0x1008, eight above the base of the byte block declared next. The float type
        /// string here differs from that block's "byte[]".
        /// </summary>
        [Description("float")]
        DeviceEepromActiveChannel = 4104,

        /// <summary>
        /// Memory block (0x1000) of the EEPROM of the device on the active channel, read as bytes.
        /// </summary>
        [Description("byte[]")]
        DeviceEepromBytesStartIndex = 4096,

        /// <summary>
        /// Opens the 0x2000 board EEPROM range. The next assigned address is 8450 (0x2102), so 8193
        /// to 8449 have no member here.
        /// </summary>
        [Description("float")]
        BoardEepromLock = 8192,

        /// <summary>
        /// From this member to ReparseEeprom, the addresses run unbroken from 8450 to 8459, one
        /// register per step.
        /// </summary>
        [Description("int")]
        PartConfiguration = 8450,

        [Description("int")]
        PartConfigurationVersion = 8451,

        [Description("int")]
        MaxPositiveCurrent = 8452,

        [Description("int")]
        MaxNegativeCurrent = 8453,

        /// <summary>
        /// The temperature calibration pairs sit side by side: offset then gradient for A (8454,
        /// 8455), then the same for B (8456, 8457).
        /// </summary>
        [Description("int")]
        TemperatureOffsetA = 8454,

        [Description("int")]
        TemperatureGradientA = 8455,

        [Description("int")]
        TemperatureOffsetB = 8456,

        [Description("int")]
        TemperatureGradientB = 8457,

        /// <summary>
        /// Sits at 0x210A inside the consecutive run, unlike BoardEepromLock at the block base. It
        /// is typed float, not int like its neighbours.
        /// </summary>
        [Description("float")]
        DeviceEepromLock = 8458,

        /// <summary>
        /// The last register of the EEPROM run. The board output block starts at 8704.
        /// </summary>
        [Description("int")]
        ReparseEeprom = 8459,

        #endregion

        #endregion

        #region Board output registers group

        /// <summary>
        /// Each temperature is followed by its threshold at the next address: 8704/8705, 8706/8707
        /// and 8708/8709. An even address holds the reading and the odd one holds its limit.
        /// </summary>
        [Description("float")]
        DeviceTemperature = 8704,

        [Description("float")]
        DeviceTemperatureThreshold = 8705,

        [Description("float")]
        BoardOutputTemperature = 8706,

        [Description("float")]
        BoardOutputTemperatureThreshold = 8707,

        [Description("float")]
        BoardPowerTemperature = 8708,

        [Description("float")]
        BoardPowerTemperatureThreshold = 8709,

        /// <summary>
        /// The 0x2300 block interleaves two channels. Each quantity takes a pair of addresses and
        /// the channel number is added to the pair base, so angle channel 1 is 8962 + 1 = 8963.
        /// </summary>
        [Description("float")]
        OutputOpticalFeedbackChannel0 = 8960,

        [Description("float")]
        OutputOpticalFeedbackChannel1 = 8961,

        [Description("float")]
        OutputAngleChannel0 = 8962,

        [Description("float")]
        OutputAngleChannel1 = 8963,

        /// <summary>
        /// Four stability criterion floats follow, 8964 to 8967. Parameters A and B for position
        /// come first, then A and B for velocity.
        /// </summary>
        [Description("float")]
        StabilityCriterionPositionParameterA = 8964,

        [Description("float")]
        StabilityCriterionPositionParameterB = 8965,

        [Description("float")]
        StabilityCriterionVelocityParameterA = 8966,

        [Description("float")]
        StabilityCriterionVelocityParameterB = 8967,

        /// <summary>
        /// Raw readings for the four photodiodes take 8968 to 8971. The filtered set follows at
        /// 8972 to 8975, so a filtered register equals its raw one plus 4. For example, Pd2 maps
        /// from 8970 to 8974.
        /// </summary>
        [Description("float")]
        RawPhotoDiodePd0 = 8968,

        [Description("float")]
        RawPhotoDiodePd1 = 8969,

        [Description("float")]
        RawPhotoDiodePd2 = 8970,

        [Description("float")]
        RawPhotoDiodePd3 = 8971,

        [Description("float")]
        FilteredPhotoDiodePd0 = 8972,

        [Description("float")]
        FilteredPhotoDiodePd1 = 8973,

        [Description("float")]
        FilteredPhotoDiodePd2 = 8974,

        [Description("float")]
        FilteredPhotoDiodePd3 = 8975,

        #endregion

        #region Board logger registers group

        /// <summary>
        /// Six logger address slots sit at 9216 + n for n from 0 to 5. The logger control registers
        /// start 16 above the base, at 9232 (0x2410).
        /// </summary>
        [Description("int")]
        LoggedRegisterAddress0 = 9216,

        [Description("int")]
        LoggedRegisterAddress1 = 9217,

        [Description("int")]
        LoggedRegisterAddress2 = 9218,

        [Description("int")]
        LoggedRegisterAddress3 = 9219,

        [Description("int")]
        LoggedRegisterAddress4 = 9220,

        [Description("int")]
        LoggedRegisterAddress5 = 9221,

        /// <summary>
        /// LoggerRun, the sampling rate and its minimum and maximum take four consecutive int
        /// addresses, 9232 to 9235.
        /// </summary>
        [Description("int")]
        LoggerRun = 9232,

        [Description("int")]
        LoggerSamplingRate = 9233,

        [Description("int")]
        LoggerMinimumSamplingRate = 9234,

        [Description("int")]
        LoggerMaximumSamplingRate = 9235,

        /// <summary>
        /// RegisterLog0 to RegisterLog5 repeat 9216 to 9221 exactly. In C#, (EIcc4CRegisters)9216
        /// therefore equals both names, and ToString or Enum.GetName may return either one. A
        /// switch cannot list both members as case labels.
        /// </summary>
        [Description("int")]
        RegisterLog0 = 9216,

        [Description("int")]
        RegisterLog1 = 9217,

        [Description("int")]
        RegisterLog2 = 9218,

        [Description("int")]
        RegisterLog3 = 9219,

        [Description("int")]
        RegisterLog4 = 9220,

        [Description("int")]
        RegisterLog5 = 9221,

        #endregion

        #region board hardware registers group

        /// <summary>
        /// The hardware block at 0x2500 uses 9472 to 9485 without a gap, although the members are
        /// not declared in address order. DeviceType0 to DeviceType3 continue at 9492 to 9495.
        /// Enum.GetValues lists them by value, not by declaration.
        /// </summary>
        [Description("float")]
        MirrorLedCurrentDacSetting = 9472,

        /// <summary>
        /// Enable and disable actions get separate addresses rather than one flag. The proxy FPGA
        /// clock uses 9474 and 9473, the CPU board LED 9475 and 9476, and the proxy board LED 9481
        /// and 9482.
        /// </summary>
        [Description("int")]
        DisableProxyFpgaClock = 9473,

        [Description("int")]
        EnableProxyFpgaClock = 9474,

        [Description("int")]
        EnableCpuBoardStatusLed = 9475,

        [Description("int")]
        DisableCpuBoardStatusLed = 9476,

        /// <summary>
        /// Three dump actions take 9477, 9478 and 9480. The FPGA status register sits at 9479,
        /// between the device and board EEPROM dumps.
        /// </summary>
        [Description("int")]
        DumpFpgaMappedMemory = 9477,

        [Description("int")]
        DumpDeviceEepromMappedMemory = 9478,

        [Description("int")]
        GetFpgaStatusRegister = 9479,

        [Description("int")]
        DumpBoardEepromMappedMemory = 9480,

        [Description("int")]
        EnableProxyBoardStatusLed = 9481,

        /// <summary>
        /// These four consecutive ints, 9492 to 9495, are declared ahead of 9482 to 9485. Their
        /// position in the source has no effect on their values.
        /// </summary>
        [Description("int")]
        DeviceType0 = 9492,

        [Description("int")]
        DeviceType1 = 9493,

        [Description("int")]
        DeviceType2 = 9494,

        [Description("int")]
        DeviceType3 = 9495,

        [Description("int")]
        DisableProxyBoardStatusLed = 9482,

        [Description("int")]
        ResetFirmware = 9483,

        /// <summary>
        /// The two dump-size registers close the contiguous run at 9484 and 9485. Their names match
        /// the device and board EEPROM dump actions above.
        /// </summary>
        [Description("int")]
        DeviceEepromDumpSize = 9484,

        [Description("int")]
        BoardEepromDumpSize = 9485,

        #endregion

        #region board vpu registers group

        /// <summary>
        /// Starts the 0x2600 block and shares the value 9728 with VectorPatternMemory.
        /// </summary>
        [Description("int")]
        VpuPersistenceSave = 9728,

        /// <summary>
        /// Shares the value 9728 with VpuPersistenceSave, so converting 9728 back to a name can
        /// give either member. It is the only member typed "int[]".
        /// </summary>
        [Description("int[]")]
        VectorPatternMemory = 9728,

        #endregion

        #region board vpu-01e registers group

        /// <summary>
        /// The snapshot registers take 9984 to 9988 (0x2700 onward) in order. The capacity and
        /// default come first, then three error fields: system, register and value.
        /// </summary>
        [Description("int")]
        SnapshotCapacity = 9984,

        [Description("int")]
        DefaultSnapshot = 9985,

        [Description("int")]
        SnapshotErrorSystem = 9986,

        [Description("int")]
        SnapshotErrorRegister = 9987,

        [Description("int")]
        SnapshotErrorValue = 9988,

        #endregion

        #region board vector adpter registers group

        /// <summary>
        /// The vector adapter block at 0x2800 runs from 10240 to 10246. It holds data, address,
        /// index and data size, then the write and read actions and an error flag.
        /// </summary>
        [Description("int")]
        VectorAdapterVectorData = 10240,

        [Description("int")]
        VectorAdapterVectorAddress = 10241,

        [Description("int")]
        VectorAdapterVectorIndex = 10242,

        [Description("int")]
        VectorAdapterVectorDataSize = 10243,

        [Description("int")]
        VectorAdapterVectorWrite = 10244,

        [Description("int")]
        VectorAdapterVectorRead = 10245,

        [Description("int")]
        VectorAdapterErrorFlag = 10246,

        #endregion

        #region board spi registers group

        /// <summary>
        /// The SPI block at 0x3000 holds two read pointers for index 0 and 1, then a system tick at
        /// 12290.
        /// </summary>
        [Description("int")]
        SpiReadPointer0 = 12288,

        [Description("int")]
        SpiReadPointer1 = 12289,

        [Description("int")]
        SpiSystemTick = 12290,
        
        #endregion

        #region board i2c registers group

        /// <summary>
        /// The I2C block at 0x3100 uses pairs indexed 0 and 1. Read pointers take 12544 and 12545,
        /// and write error responses take 12546 and 12547.
        /// </summary>
        [Description("int")]
        I2CReadPointer0 = 12544,

        [Description("int")]
        I2CReadPointer1 = 12545,

        [Description("int")]
        I2CWriteErrorResponse0 = 12546,

        [Description("int")]
        I2CWriteErrorResponse1 = 12547,

        #endregion

        #region Input signal stage system advanced registers group

        /// <summary>
        /// Channels in this group are 5 apart, not 256. The input register is 16384 + 5n, so
        /// channel 3 gives 16384 + 15 = 16399.
        /// </summary>
        [Description("int")]
        InputSignalStageSystemChannel0 = 16384,

        [Description("int")]
        InputSignalStageSystemChannel1 = 16389,

        [Description("int")]
        InputSignalStageSystemChannel2 = 16394,

        [Description("int")]
        InputSignalStageSystemChannel3 = 16399,

        /// <summary>
        /// Each control mode register sits 2 above its channel's input register, at 16386 + 5n.
        /// Channel 2 gives 16386 + 10 = 16396.
        /// </summary>
        [Description("int")]
        ControlModeStageSystemChannel0 = 16386,

        [Description("int")]
        ControlModeStageSystemChannel1 = 16391,

        [Description("int")]
        ControlModeStageSystemChannel2 = 16396,

        [Description("int")]
        ControlModeStageSystemChannel3 = 16401,

        #endregion

        #region device input signal stage

        #region static input

        #region channel0

        /// <summary>
        /// The Id members are small values outside the address blocks. Static input uses 80 to 83,
        /// analog input 88 to 91, the signal generator 96 to 99 and the vector pattern 104 to 107,
        /// so Id = base + channel. Vector pattern channel 2 gives 104 + 2 = 106.
        /// </summary>
        [Description("int")]
        InputStageStaticInputIdChannel0 = 80,

        /// <summary>
        /// Static input fields start at 0x5000 and each channel adds 256, with fields at offsets 0
        /// to 5. The angle of channel 3 is 20480 + 768 + 2 = 21250.
        /// </summary>
        [Description("float")]
        InputStageStaticInputCurrentChannel0 = 20480,

        [Description("float")]
        InputStageStaticInputOfChannel0 = 20481,

        [Description("float")]
        InputStageStaticInputAngleChannel0 = 20482,

        /// <summary>
        /// The only int in the static input block, at offset 3. The fields around it are floats.
        /// </summary>
        [Description("int")]
        InputStageStaticInputActiveStaticInputTypeChannel0 = 20483,

        /// <summary>
        /// Lower and upper focal power the static input may be scrolled to (offsets 4 and 5).
        /// </summary>
        [Description("float")]
        InputStageStaticInputOfMinimumLimitChannel0 = 20484,

        [Description("float")]
        InputStageStaticInputOfMaximumLimitChannel0 = 20485,

        #endregion

        #region channel1

        /// <summary>
        /// Channel 1 repeats the channel 0 layout 256 higher: current at 20736 and the limits at
        /// 20740 and 20741.
        /// </summary>
        [Description("int")]
        InputStageStaticInputIdChannel1 = 81,

        [Description("float")]
        InputStageStaticInputCurrentChannel1 = 20736,

        [Description("float")]
        InputStageStaticInputOfChannel1 = 20737,

        [Description("float")]
        InputStageStaticInputAngleChannel1 = 20738,

        [Description("int")]
        InputStageStaticInputActiveStaticInputTypeChannel1 = 20739,

        [Description("float")]
        InputStageStaticInputOfMinimumLimitChannel1 = 20740,

        [Description("float")]
        InputStageStaticInputOfMaximumLimitChannel1 = 20741,

        #endregion

        #region channel2

        [Description("int")]
        InputStageStaticInputIdChannel2 = 82,

        [Description("float")]
        InputStageStaticInputCurrentChannel2 = 20992,

        [Description("float")]
        InputStageStaticInputOfChannel2 = 20993,

        [Description("float")]
        InputStageStaticInputAngleChannel2 = 20994,

        [Description("int")]
        InputStageStaticInputActiveStaticInputTypeChannel2 = 20995,

        [Description("float")]
        InputStageStaticInputOfMinimumLimitChannel2 = 20996,

        [Description("float")]
        InputStageStaticInputOfMaximumLimitChannel2 = 20997,

        #endregion

        #region channel3

        [Description("int")]
        InputStageStaticInputIdChannel3 = 83,

        [Description("float")]
        InputStageStaticInputCurrentChannel3 = 21248,

        [Description("float")]
        InputStageStaticInputOfChannel3 = 21249,

        [Description("float")]
        InputStageStaticInputAngleChannel3 = 21250,

        [Description("int")]
        InputStageStaticInputActiveStaticInputTypeChannel3 = 21251,

        [Description("float")]
        InputStageStaticInputOfMinimumLimitChannel3 = 21252,

        [Description("float")]
        InputStageStaticInputOfMaximumLimitChannel3 = 21253,

        #endregion

        #endregion

        #region analog input

        #region channel0

        /// <summary>
        /// Analog inputs have only two fields per channel. The ADC raw value is at offset 0 and the
        /// active input type at offset 1.
        /// </summary>
        [Description("int")]
        InputStageAnalogInputIdChannel0 = 88,

        /// <summary>
        /// The analog block starts at 0x5800 with channels 256 apart. The ADC raw value of channel
        /// 3 is 22528 + 768 = 23296.
        /// </summary>
        [Description("int")]
        InputStageAnalogInputAdcRawValueChannel0 = 22528,

        [Description("int")]
        InputStageAnalogInputActiveInputTypeChannel0 = 22529,

        #endregion

        #region channel1

        [Description("int")]
        InputStageAnalogInputIdChannel1 = 89,

        [Description("int")]
        InputStageAnalogInputAdcRawValueChannel1 = 22784,

        [Description("int")]
        InputStageAnalogInputActiveInputTypeChannel1 = 22785,

        #endregion

        #region channel2

        [Description("int")]
        InputStageAnalogInputIdChannel2 = 90,

        [Description("int")]
        InputStageAnalogInputAdcRawValueChannel2 = 23040,

        [Description("int")]
        InputStageAnalogInputActiveInputTypeChannel2 = 23041,

        #endregion

        #region channel3

        [Description("int")]
        InputStageAnalogInputIdChannel3 = 91,

        [Description("int")]
        InputStageAnalogInputAdcRawValueChannel3 = 23296,

        [Description("int")]
        InputStageAnalogInputActiveInputTypeChannel3 = 23297,

        #endregion

        #endregion

        #region signal generator

        #region channel0

        [Description("int")]
        InputStageSignalGeneratorIdChannel0 = 96,

        /// <summary>
        /// The signal generator channels are 256 apart from 24576 (0x6000). Fields sit at offsets 0
        /// to 11, so channel 2's frequency is 24576 + 512 + 3 = 25091.
        /// </summary>
        [Description("int")]
        InputStageSignalGeneratorWaveformUnitChannel0 = 24576,

        [Description("int")]
        InputStageSignalGeneratorWaveformRunChannel0 = 24577,

        /// <summary>
        /// The shape is an int at offset 2. It selects the waveform that frequency, amplitude,
        /// offset and phase delay at offsets 3 to 6 apply to.
        /// </summary>
        [Description("int")]
        InputStageSignalGeneratorShapeChannel0 = 24578,

        [Description("float")]
        InputStageSignalGeneratorFrequencyChannel0 = 24579,

        [Description("float")]
        InputStageSignalGeneratorAmplitudeChannel0 = 24580,

        [Description("float")]
        InputStageSignalGeneratorOffsetChannel0 = 24581,

        [Description("float")]
        InputStageSignalGeneratorPhaseDelayChannel0 = 24582,

        /// <summary>
        /// Cycles is the int at offset 7. The duty cycle follows at offset 8 and the external
        /// trigger at offset 9.
        /// </summary>
        [Description("int")]
        InputStageSignalGeneratorCyclesChannel0 = 24583,

        [Description("float")]
        InputStageSignalGeneratorDutyCycleChannel0 = 24584,

        /// <summary>
        /// Typed int on channel 0. The same offset-9 register on channels 1 to 3 is typed float.
        /// </summary>
        [Description("int")]
        InputStageSignalGeneratorExternalTriggerChannel0 = 24585,

        /// <summary>
        /// Delay in ms from a stair's start to its trigger pulse, and the stair count of the
        /// EStairUpDownTrigger shape (offsets 10 and 11).
        /// </summary>
        [Description("float")]
        InputStageSignalGeneratorTriggerTimeShiftChannel0 = 24586,

        [Description("int")]
        InputStageSignalGeneratorStairNumberChannel0 = 24587,

        #endregion

        #region channel1

        [Description("int")]
        InputStageSignalGeneratorIdChannel1 = 97,

        [Description("int")]
        InputStageSignalGeneratorWaveformUnitChannel1 = 24832,

        [Description("int")]
        InputStageSignalGeneratorWaveformRunChannel1 = 24833,

        [Description("int")]
        InputStageSignalGeneratorShapeChannel1 = 24834,

        [Description("float")]
        InputStageSignalGeneratorFrequencyChannel1 = 24835,

        [Description("float")]
        InputStageSignalGeneratorAmplitudeChannel1 = 24836,

        [Description("float")]
        InputStageSignalGeneratorOffsetChannel1 = 24837,

        [Description("float")]
        InputStageSignalGeneratorPhaseDelayChannel1 = 24838,

        [Description("int")]
        InputStageSignalGeneratorCyclesChannel1 = 24839,

        [Description("float")]
        InputStageSignalGeneratorDutyCycleChannel1 = 24840,

        [Description("float")]
        InputStageSignalGeneratorExternalTriggerChannel1 = 24841,

        [Description("float")]
        InputStageSignalGeneratorTriggerTimeShiftChannel1 = 24842,

        [Description("int")]
        InputStageSignalGeneratorStairNumberChannel1 = 24843,

        #endregion

        #region channel2

        [Description("int")]
        InputStageSignalGeneratorIdChannel2 = 98,

        [Description("int")]
        InputStageSignalGeneratorWaveformUnitChannel2 = 25088,

        [Description("int")]
        InputStageSignalGeneratorWaveformRunChannel2 = 25089,

        [Description("int")]
        InputStageSignalGeneratorShapeChannel2 = 25090,

        [Description("float")]
        InputStageSignalGeneratorFrequencyChannel2 = 25091,

        [Description("float")]
        InputStageSignalGeneratorAmplitudeChannel2 = 25092,

        [Description("float")]
        InputStageSignalGeneratorOffsetChannel2 = 25093,

        [Description("float")]
        InputStageSignalGeneratorPhaseDelayChannel2 = 25094,

        [Description("int")]
        InputStageSignalGeneratorCyclesChannel2 = 25095,

        [Description("float")]
        InputStageSignalGeneratorDutyCycleChannel2 = 25096,

        [Description("float")]
        InputStageSignalGeneratorExternalTriggerChannel2 = 25097,

        [Description("float")]
        InputStageSignalGeneratorTriggerTimeShiftChannel2 = 25098,

        [Description("int")]
        InputStageSignalGeneratorStairNumberChannel2 = 25099,

        #endregion

        #region channel3

        [Description("int")]
        InputStageSignalGeneratorIdChannel3 = 99,

        [Description("int")]
        InputStageSignalGeneratorWaveformUnitChannel3 = 25344,

        [Description("int")]
        InputStageSignalGeneratorWaveformRunChannel3 = 25345,

        [Description("int")]
        InputStageSignalGeneratorShapeChannel3 = 25346,

        [Description("float")]
        InputStageSignalGeneratorFrequencyChannel3 = 25347,

        [Description("float")]
        InputStageSignalGeneratorAmplitudeChannel3 = 25348,

        [Description("float")]
        InputStageSignalGeneratorOffsetChannel3 = 25349,

        [Description("float")]
        InputStageSignalGeneratorPhaseDelayChannel3 = 25350,

        [Description("int")]
        InputStageSignalGeneratorCyclesChannel3 = 25351,

        [Description("float")]
        InputStageSignalGeneratorDutyCycleChannel3 = 25352,

        [Description("float")]
        InputStageSignalGeneratorExternalTriggerChannel3 = 25353,

        [Description("float")]
        InputStageSignalGeneratorTriggerTimeShiftChannel3 = 25354,

        [Description("int")]
        InputStageSignalGeneratorStairNumberChannel3 = 25355,

        #endregion

        #endregion

        #region vector pattern

        #region channel0

        [Description("int")]
        InputStageVectorPatternIdChannel0 = 104,

        /// <summary>
        /// The vector pattern block starts at 0x6800, with channels 256 apart and fields at offsets
        /// 0 to 8. The sample rate of channel 1 is 26624 + 256 + 4 = 26884.
        /// </summary>
        [Description("int")]
        InputStageVectorPatternUnitTypeChannel0 = 26624,

        [Description("int")]
        InputStageVectorPatternRunChannel0 = 26625,

        /// <summary>
        /// The start and end index are ints at offsets 2 and 3, next to each other.
        /// </summary>
        [Description("int")]
        InputStageVectorPatternStartIndexChannel0 = 26626,

        [Description("int")]
        InputStageVectorPatternEndIndexChannel0 = 26627,

        /// <summary>
        /// The sample rate at offset 4 is followed by its minimum and maximum at offsets 5 and 6,
        /// all typed float.
        /// </summary>
        [Description("float")]
        InputStageVectorPatternSampleRateChannel0 = 26628,

        [Description("float")]
        InputStageVectorPatternMinimumSamplingRateChannel0 = 26629,

        [Description("float")]
        InputStageVectorPatternMaximumSamplingRateChannel0 = 26630,

        /// <summary>
        /// Cycles and the external trigger are ints at offsets 7 and 8, which close each channel's
        /// vector pattern fields.
        /// </summary>
        [Description("int")]
        InputStageVectorPatternCyclesChannel0 = 26631,

        [Description("int")]
        InputStageVectorPatternExternalTriggerChannel0 = 26632,

        #endregion

        #region channel1

        /// <summary>
        /// Channel 1 repeats the vector pattern layout from 26880, and its Id is 105.
        /// </summary>
        [Description("int")]
        InputStageVectorPatternIdChannel1 = 105,

        [Description("int")]
        InputStageVectorPatternUnitTypeChannel1 = 26880,

        [Description("int")]
        InputStageVectorPatternRunChannel1 = 26881,

        [Description("int")]
        InputStageVectorPatternStartIndexChannel1 = 26882,

        [Description("int")]
        InputStageVectorPatternEndIndexChannel1 = 26883,

        [Description("float")]
        InputStageVectorPatternSampleRateChannel1 = 26884,

        [Description("float")]
        InputStageVectorPatternMinimumSamplingRateChannel1 = 26885,

        [Description("float")]
        InputStageVectorPatternMaximumSamplingRateChannel1 = 26886,

        [Description("int")]
        InputStageVectorPatternCyclesChannel1 = 26887,

        [Description("int")]
        InputStageVectorPatternExternalTriggerChannel1 = 26888,

        #endregion

        #region channel2

        [Description("int")]
        InputStageVectorPatternIdChannel2 = 106,

        [Description("int")]
        InputStageVectorPatternUnitTypeChannel2 = 27136,

        [Description("int")]
        InputStageVectorPatternRunChannel2 = 27137,

        [Description("int")]
        InputStageVectorPatternStartIndexChannel2 = 27138,

        [Description("int")]
        InputStageVectorPatternEndIndexChannel2 = 27139,

        [Description("float")]
        InputStageVectorPatternSampleRateChannel2 = 27140,

        [Description("float")]
        InputStageVectorPatternMinimumSamplingRateChannel2 = 27141,

        [Description("float")]
        InputStageVectorPatternMaximumSamplingRateChannel2 = 27142,

        [Description("int")]
        InputStageVectorPatternCyclesChannel2 = 27143,

        [Description("int")]
        InputStageVectorPatternExternalTriggerChannel2 = 27144,

        #endregion

        #region channel3

        [Description("int")]
        InputStageVectorPatternIdChannel3 = 107,

        [Description("int")]
        InputStageVectorPatternUnitTypeChannel3 = 27392,

        [Description("int")]
        InputStageVectorPatternRunChannel3 = 27393,

        [Description("int")]
        InputStageVectorPatternStartIndexChannel3 = 27394,

        [Description("int")]
        InputStageVectorPatternEndIndexChannel3 = 27395,

        [Description("float")]
        InputStageVectorPatternSampleRateChannel3 = 27396,

        [Description("float")]
        InputStageVectorPatternMinimumSamplingRateChannel3 = 27397,

        [Description("float")]
        InputStageVectorPatternMaximumSamplingRateChannel3 = 27398,

        [Description("int")]
        InputStageVectorPatternCyclesChannel3 = 27399,

        [Description("int")]
        InputStageVectorPatternExternalTriggerChannel3 = 27400,

        #endregion

        #endregion

        #endregion

        #region input conditioning registers group

        #region channel0

        /// <summary>
        /// Input conditioning starts at 0x9800 with channels 256 apart: gain at offset 0 and offset
        /// at offset 1. The offset of channel 2 is 38912 + 512 + 1 = 39425.
        /// </summary>
        [Description("float")]
        InputConditioningOffsetAndScaleGainChannel0 = 38912,

        [Description("float")]
        InputConditioningOffsetAndScaleOffsetChannel0 = 38913,

        #endregion

        #region channel1

        [Description("float")]
        InputConditioningOffsetAndScaleGainChannel1 = 39168,

        [Description("float")]
        InputConditioningOffsetAndScaleOffsetChannel1 = 39169,

        #endregion

        #region channel2

        [Description("float")]
        InputConditioningOffsetAndScaleGainChannel2 = 39424,

        [Description("float")]
        InputConditioningOffsetAndScaleOffsetChannel2 = 39425,

        #endregion

        #region channel3

        [Description("float")]
        InputConditioningOffsetAndScaleGainChannel3 = 39680,

        [Description("float")]
        InputConditioningOffsetAndScaleOffsetChannel3 = 39681,

        #endregion

        #endregion

        #region device control loop OF-PID registers group

        #region channel0

        /// <summary>
        /// The OF-PID block starts at 0xB800 and has two channels 256 apart. Each has 21 registers
        /// at offsets 0 to 20. The cut-off frequency of channel 1 is 47124 + 256 = 47380.
        /// </summary>
        [Description("int")]
        ControlModeStageOfPidEnableGainSchedulingChannel0 = 47104,

        [Description("float")]
        ControlModeStageOfPidPGainChannel0 = 47105,

        [Description("float")]
        ControlModeStageOfPidIGainChannel0 = 47106,

        [Description("float")]
        ControlModeStageOfPidDGainChannel0 = 47107,

        [Description("float")]
        ControlModeStageOfPidMinimumOutputChannel0 = 47108,

        [Description("float")]
        ControlModeStageOfPidMaximumOutputChannel0 = 47109,

        [Description("float")]
        ControlModeStageOfPidMinimumIntegralChannel0 = 47110,

        [Description("float")]
        ControlModeStageOfPidMaximumIntegralChannel0 = 47111,

        [Description("float")]
        ControlModeStageOfPidDesiredSetPointChannel0 = 47112,

        /// <summary>
        /// Nine floats at offsets 9 to 17 form three groups of three, with suffixes p, i and d.
        /// Each group holds its a, b and c values in that order.
        /// </summary>
        [Description("float")]
        ControlModeStageOfPidApChannel0 = 47113,

        [Description("float")]
        ControlModeStageOfPidBpChannel0 = 47114,

        [Description("float")]
        ControlModeStageOfPidCpChannel0 = 47115,

        [Description("float")]
        ControlModeStageOfPidAiChannel0 = 47116,

        [Description("float")]
        ControlModeStageOfPidBiChannel0 = 47117,

        [Description("float")]
        ControlModeStageOfPidCiChannel0 = 47118,

        [Description("float")]
        ControlModeStageOfPidAdChannel0 = 47119,

        [Description("float")]
        ControlModeStageOfPidBdChannel0 = 47120,

        [Description("float")]
        ControlModeStageOfPidCdChannel0 = 47121,

        /// <summary>
        /// The gain scheduling variable at offset 18 and the derivative-term filter switch at
        /// offset 19 are ints. The cut-off frequency at offset 20 is a float.
        /// </summary>
        [Description("int")]
        ControlModeStageOfPidGainSchedulingVariableChannel0 = 47122,

        [Description("int")]
        ControlModeStageOfPidEnableDerivativeTermFilterChannel0 = 47123,

        [Description("float")]
        ControlModeStageOfPidCutOffFrequencyChannel0 = 47124,

        #endregion

        #region channel1

        /// <summary>
        /// Channel 1 starts at 47360 and keeps every offset from channel 0.
        /// </summary>
        [Description("int")]
        ControlModeStageOfPidEnableGainSchedulingChannel1 = 47360,

        [Description("float")]
        ControlModeStageOfPidPGainChannel1 = 47361,

        [Description("float")]
        ControlModeStageOfPidIGainChannel1 = 47362,

        [Description("float")]
        ControlModeStageOfPidDGainChannel1 = 47363,

        [Description("float")]
        ControlModeStageOfPidMinimumOutputChannel1 = 47364,

        [Description("float")]
        ControlModeStageOfPidMaximumOutputChannel1 = 47365,

        [Description("float")]
        ControlModeStageOfPidMinimumIntegralChannel1 = 47366,

        [Description("float")]
        ControlModeStageOfPidMaximumIntegralChannel1 = 47367,

        [Description("float")]
        ControlModeStageOfPidDesiredSetPointChannel1 = 47368,

        [Description("float")]
        ControlModeStageOfPidApChannel1 = 47369,

        [Description("float")]
        ControlModeStageOfPidBpChannel1 = 47370,

        [Description("float")]
        ControlModeStageOfPidCpChannel1 = 47371,

        [Description("float")]
        ControlModeStageOfPidAiChannel1 = 47372,

        [Description("float")]
        ControlModeStageOfPidBiChannel1 = 47373,

        [Description("float")]
        ControlModeStageOfPidCiChannel1 = 47374,

        [Description("float")]
        ControlModeStageOfPidAdChannel1 = 47375,

        [Description("float")]
        ControlModeStageOfPidBdChannel1 = 47376,

        [Description("float")]
        ControlModeStageOfPidCdChannel1 = 47377,

        [Description("int")]
        ControlModeStageOfPidGainSchedulingVariableChannel1 = 47378,

        [Description("int")]
        ControlModeStageOfPidEnableDerivativeTermFilterChannel1 = 47379,

        [Description("float")]
        ControlModeStageOfPidCutOffFrequencyChannel1 = 47380,

        #endregion

        #endregion

        #region device control loop Angle-PID registers group

        #region channel0

        /// <summary>
        /// Angle-PID repeats the 21-register OF-PID layout at 0xC000. Any OF-PID member plus 2048
        /// gives its Angle-PID match, so PGainChannel1 maps from 47361 to 49409.
        /// </summary>
        [Description("int")]
        ControlModeStageAnglePidEnableGainSchedulingChannel0 = 49152,

        [Description("float")]
        ControlModeStageAnglePidPGainChannel0 = 49153,

        [Description("float")]
        ControlModeStageAnglePidIGainChannel0 = 49154,

        [Description("float")]
        ControlModeStageAnglePidDGainChannel0 = 49155,

        [Description("float")]
        ControlModeStageAnglePidMinimumOutputChannel0 = 49156,

        [Description("float")]
        ControlModeStageAnglePidMaximumOutputChannel0 = 49157,

        [Description("float")]
        ControlModeStageAnglePidMinimumIntegralChannel0 = 49158,

        [Description("float")]
        ControlModeStageAnglePidMaximumIntegralChannel0 = 49159,

        [Description("float")]
        ControlModeStageAnglePidDesiredSetPointChannel0 = 49160,

        [Description("float")]
        ControlModeStageAnglePidApChannel0 = 49161,

        [Description("float")]
        ControlModeStageAnglePidBpChannel0 = 49162,

        [Description("float")]
        ControlModeStageAnglePidCpChannel0 = 49163,

        [Description("float")]
        ControlModeStageAnglePidAiChannel0 = 49164,

        [Description("float")]
        ControlModeStageAnglePidBiChannel0 = 49165,

        [Description("float")]
        ControlModeStageAnglePidCiChannel0 = 49166,

        [Description("float")]
        ControlModeStageAnglePidAdChannel0 = 49167,

        [Description("float")]
        ControlModeStageAnglePidBdChannel0 = 49168,

        [Description("float")]
        ControlModeStageAnglePidCdChannel0 = 49169,

        [Description("int")]
        ControlModeStageAnglePidGainSchedulingVariableChannel0 = 49170,

        [Description("int")]
        ControlModeStageAnglePidEnableDerivativeTermFilterChannel0 = 49171,

        [Description("float")]
        ControlModeStageAnglePidCutOffFrequencyChannel0 = 49172,

        #endregion

        #region channel1

        /// <summary>
        /// Channel 1 of Angle-PID starts at 49408, which is 256 above channel 0.
        /// </summary>
        [Description("int")]
        ControlModeStageAnglePidEnableGainSchedulingChannel1 = 49408,

        [Description("float")]
        ControlModeStageAnglePidPGainChannel1 = 49409,

        [Description("float")]
        ControlModeStageAnglePidIGainChannel1 = 49410,

        [Description("float")]
        ControlModeStageAnglePidDGainChannel1 = 49411,

        [Description("float")]
        ControlModeStageAnglePidMinimumOutputChannel1 = 49412,

        [Description("float")]
        ControlModeStageAnglePidMaximumOutputChannel1 = 49413,

        [Description("float")]
        ControlModeStageAnglePidMinimumIntegralChannel1 = 49414,

        [Description("float")]
        ControlModeStageAnglePidMaximumIntegralChannel1 = 49415,

        [Description("float")]
        ControlModeStageAnglePidDesiredSetPointChannel1 = 49416,

        [Description("float")]
        ControlModeStageAnglePidApChannel1 = 49417,

        [Description("float")]
        ControlModeStageAnglePidBpChannel1 = 49418,

        [Description("float")]
        ControlModeStageAnglePidCpChannel1 = 49419,

        [Description("float")]
        ControlModeStageAnglePidAiChannel1 = 49420,

        [Description("float")]
        ControlModeStageAnglePidBiChannel1 = 49421,

        [Description("float")]
        ControlModeStageAnglePidCiChannel1 = 49422,

        [Description("float")]
        ControlModeStageAnglePidAdChannel1 = 49423,

        [Description("float")]
        ControlModeStageAnglePidBdChannel1 = 49424,

        [Description("float")]
        ControlModeStageAnglePidCdChannel1 = 49425,

        [Description("int")]
        ControlModeStageAnglePidGainSchedulingVariableChannel1 = 49426,

        [Description("int")]
        ControlModeStageAnglePidEnableDerivativeTermFilterChannel1 = 49427,

        [Description("float")]
        ControlModeStageAnglePidCutOffFrequencyChannel1 = 49428,

        #endregion

        #endregion

        #region device output stage

        #region output linear transformation

        #region channel0

        /// <summary>
        /// The output stage starts at 0xE800 with channels 256 apart and six float fields at
        /// offsets 0 to 5. The cooldown period of channel 1 is 59392 + 256 + 5 = 59653.
        /// </summary>
        [Description("float")]
        OutputStageLinearOutputCurrentLimitChannel0 = 59392,

        /// <summary>
        /// Typed float even though the name says it is a number. All six output stage fields share
        /// that type.
        /// </summary>
        [Description("float")]
        OutputStageLinearOutputChannelNumberChannel0 = 59393,

        [Description("float")]
        OutputStageLinearOutputOutputCurrentChannel0 = 59394,

        /// <summary>
        /// The average limit period and average limit sum sit next to each other at offsets 3 and
        /// 4. The cooldown period follows at offset 5.
        /// </summary>
        [Description("float")]
        OutputStageLinearOutputAverageLimitPeriodChannel0 = 59395,

        [Description("float")]
        OutputStageLinearOutputAverageLimitSumChannel0 = 59396,

        [Description("float")]
        OutputStageLinearOutputCooldownPeriodChannel0 = 59397,

        #endregion

        #region channel1

        /// <summary>
        /// Channel 1 of the output stage starts at 59648 and keeps channel 0's offsets.
        /// </summary>
        [Description("float")]
        OutputStageLinearOutputCurrentLimitChannel1 = 59648,

        [Description("float")]
        OutputStageLinearOutputChannelNumberChannel1 = 59649,

        [Description("float")]
        OutputStageLinearOutputOutputCurrentChannel1 = 59650,

        [Description("float")]
        OutputStageLinearOutputAverageLimitPeriodChannel1 = 59651,

        [Description("float")]
        OutputStageLinearOutputAverageLimitSumChannel1 = 59652,

        [Description("float")]
        OutputStageLinearOutputCooldownPeriodChannel1 = 59653,

        #endregion

        #endregion

        #endregion
    }
}
