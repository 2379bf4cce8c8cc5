/*
 * Plain enumerations of device feature settings, such as pixel formats, PTP clock states,
 * triggers, timers, sequencer, regions, transfer, user sets and serial options. No member has an
 * explicit value, so each member's integer is its position in the list counting from 0, and
 * default(T) or an unset field is always the first member. Members are mostly in alphabetical
 * order, so integer order says nothing about size, precision or rank. Several enums share member
 * names but give them different integers. Inserting or reordering members shifts the integers of
 * every member after them.
 */
namespace NeoAPI
{
    /// <summary>
    /// B10 is 0, B12 is 1, B16 is 2 and B8 is 3, so the order follows the text of the names and not
    /// the bit depth; comparing two formats with &lt; or &gt; does not compare their depths.
    /// </summary>
    public enum PixelFormat
    {
        B10, B12, B16, B8,
        BGR10, BGR10p, BGR12, BGR12p, BGR14, BGR16, BGR565p, BGR8,
        BGRa10, BGRa10p, BGRa12, BGRa12p, BGRa14, BGRa16, BGRa8,
        BayerBG10, BayerBG10p, BayerBG12, BayerBG12p, BayerBG14, BayerBG14p, BayerBG16, BayerBG4p, BayerBG8,
        BayerGB10, BayerGB10Packed, BayerGB10p, BayerGB12, BayerGB12Packed, BayerGB12p, BayerGB14, BayerGB14p, BayerGB16, BayerGB4p, BayerGB8,
        BayerGR10, BayerGR10p, BayerGR12, BayerGR12p, BayerGR14, BayerGR14p, BayerGR16, BayerGR4p, BayerGR8,
        BayerRG10, BayerRG10Packed, BayerRG10p, BayerRG12, BayerRG12Packed, BayerRG12p, BayerRG14, BayerRG14p, BayerRG16, BayerRG4p, BayerRG8,
        BiColorBGRG10, BiColorBGRG10p, BiColorBGRG12, BiColorBGRG12p, BiColorBGRG8,
        BiColorRGBG10, BiColorRGBG10p, BiColorRGBG12, BiColorRGBG12p, BiColorRGBG8,
        Confidence1, Confidence16, Confidence1p, Confidence32f, Confidence8,
        Coord3D_A10p, Coord3D_A12p, Coord3D_A16, Coord3D_A32f, Coord3D_A8,
        Coord3D_ABC10p, Coord3D_ABC10p_Planar, Coord3D_ABC12p, Coord3D_ABC12p_Planar, Coord3D_ABC16, Coord3D_ABC16_Planar, Coord3D_ABC32f, Coord3D_ABC32f_Planar, Coord3D_ABC8, Coord3D_ABC8_Planar,
        Coord3D_AC10p, Coord3D_AC10p_Planar, Coord3D_AC12p, Coord3D_AC12p_Planar, Coord3D_AC16, Coord3D_AC16_Planar, Coord3D_AC32f, Coord3D_AC32f_Planar, Coord3D_AC8, Coord3D_AC8_Planar,
        Coord3D_B10p, Coord3D_B12p, Coord3D_B16, Coord3D_B32f, Coord3D_B8,
        Coord3D_C10p, Coord3D_C12p, Coord3D_C16, Coord3D_C32f, Coord3D_C8,
        Data16, Data16s, Data32, Data32f, Data32s, Data64, Data64f, Data64s, Data8, Data8s,
        G10, G12, G16, G8,
        Mono10, Mono10Packed, Mono10p, Mono12, Mono12Packed, Mono12p, Mono14, Mono14p, Mono16, Mono1p, Mono2p, Mono32, Mono4p, Mono8, Mono8s,
        R10, R12, R16, R8,
        RGB10, RGB10_Planar, RGB10p, RGB10p32, RGB12, RGB12_Planar, RGB12p, RGB14, RGB16, RGB16_Planar, RGB565p, RGB8, RGB8_Planar,
        RGBa10, RGBa10p, RGBa12, RGBa12p, RGBa14, RGBa16, RGBa8,
        SCF1WBWG10, SCF1WBWG10p, SCF1WBWG12, SCF1WBWG12p, SCF1WBWG14, SCF1WBWG16, SCF1WBWG8,
        SCF1WGWB10, SCF1WGWB10p, SCF1WGWB12, SCF1WGWB12p, SCF1WGWB14, SCF1WGWB16, SCF1WGWB8,
        SCF1WGWR10, SCF1WGWR10p, SCF1WGWR12, SCF1WGWR12p, SCF1WGWR14, SCF1WGWR16, SCF1WGWR8,
        SCF1WRWG10, SCF1WRWG10p, SCF1WRWG12, SCF1WRWG12p, SCF1WRWG14, SCF1WRWG16, SCF1WRWG8,
        YCbCr10_CbYCr, YCbCr10p_CbYCr, YCbCr12_CbYCr, YCbCr12p_CbYCr,
        YCbCr2020_10_CbYCr, YCbCr2020_10p_CbYCr, YCbCr2020_12_CbYCr, YCbCr2020_12p_CbYCr, YCbCr2020_411_8_CbYYCrYY,
        YCbCr2020_422_10, YCbCr2020_422_10_CbYCrY, YCbCr2020_422_10p, YCbCr2020_422_10p_CbYCrY,
        YCbCr2020_422_12, YCbCr2020_422_12_CbYCrY, YCbCr2020_422_12p, YCbCr2020_422_12p_CbYCrY,
        YCbCr2020_422_8, YCbCr2020_422_8_CbYCrY, YCbCr2020_8_CbYCr,
        YCbCr411_8, YCbCr411_8_CbYYCrYY, YCbCr420_8_YY_CbCr_Semiplanar, YCbCr420_8_YY_CrCb_Semiplanar,
        YCbCr422_10, YCbCr422_10_CbYCrY, YCbCr422_10p, YCbCr422_10p_CbYCrY,
        YCbCr422_12, YCbCr422_12_CbYCrY, YCbCr422_12p, YCbCr422_12p_CbYCrY,
        YCbCr422_8, YCbCr422_8_CbYCrY, YCbCr422_8_YY_CbCr_Semiplanar, YCbCr422_8_YY_CrCb_Semiplanar,
        YCbCr601_10_CbYCr, YCbCr601_10p_CbYCr, YCbCr601_12_CbYCr, YCbCr601_12p_CbYCr, YCbCr601_411_8_CbYYCrYY,
        YCbCr601_422_10, YCbCr601_422_10_CbYCrY, YCbCr601_422_10p, YCbCr601_422_10p_CbYCrY,
        YCbCr601_422_12, YCbCr601_422_12_CbYCrY, YCbCr601_422_12p, YCbCr601_422_12p_CbYCrY,
        YCbCr601_422_8, YCbCr601_422_8_CbYCrY, YCbCr601_8_CbYCr,
        YCbCr709_10_CbYCr, YCbCr709_10p_CbYCr, YCbCr709_12_CbYCr, YCbCr709_12p_CbYCr, YCbCr709_411_8_CbYYCrYY,
        YCbCr709_422_10, YCbCr709_422_10_CbYCrY, YCbCr709_422_10p, YCbCr709_422_10p_CbYCrY,
        YCbCr709_422_12, YCbCr709_422_12_CbYCrY, YCbCr709_422_12p, YCbCr709_422_12p_CbYCrY,
        YCbCr709_422_8, YCbCr709_422_8_CbYCrY, YCbCr709_8_CbYCr,
        YCbCr8, YCbCr8_CbYCr,
        YUV411Packed, YUV411_8, YUV411_8_UYYVYY, YUV422Packed, YUV422_8, YUV422_8_UYVY, YUV444Packed, YUV8, YUV8_UYV
    }

    /// <summary>
    /// Members sort as text, so Within100ms is 4, Within100ns is 5 and Within2p5us is 20; a smaller
    /// integer is neither a coarser nor a finer accuracy. The default is AlternatePTPProfile, not
    /// Unknown, which is 3.
    /// </summary>
    public enum PtpClockAccuracy
    {
        AlternatePTPProfile, GreaterThan10s, Reserved, Unknown,
        Within100ms, Within100ns, Within100us, Within10ms, Within10s, Within10us,
        Within1ms, Within1s, Within1us, Within250ms, Within250ns, Within250us,
        Within25ms, Within25ns, Within25us, Within2p5ms, Within2p5us
    }

    /// <summary>
    /// This enum and PtpDriftOffsetMode below both have Add as 0 and Sub as 1, so an int cast
    /// between them keeps the member.
    /// </summary>
    public enum PtpClockOffsetMode
    {
        Add, Sub
    }

    public enum PtpDriftOffsetMode
    {
        Add, Sub
    }

    public enum PtpMode
    {
        Auto, Slave
    }

    /// <summary>
    /// The default is DeviceSpecific at 0, while Unknown is 2, so an unset field does not read as
    /// Unknown.
    /// </summary>
    public enum PtpServoStatus
    {
        DeviceSpecific, Locked, Unknown
    }

    /// <summary>
    /// Disabled is 0 and so is the default. Slave is 7 here but 1 in PtpMode, so members with the
    /// same name do not share integers across these enums.
    /// </summary>
    public enum PtpStatus
    {
        Disabled, Faulty, Initializing, Listening, Master, Passive, PreMaster, Slave, Uncalibrated
    }

    /// <summary>
    /// Invalid is 0, so an unset value reads as Invalid and not as Valid.
    /// </summary>
    public enum PtpSyncMessageIntervalStatus
    {
        Invalid, Valid
    }

    public enum PtpTimestampOffsetMode
    {
        RxAndTxOffset, RxOffset, TxOffset
    }

    /// <summary>
    /// Buffered is 0, BufferedImages16 is 1, BufferedImages8 is 2 and Live is 3; the 16 variant
    /// sorts before the 8 one.
    /// </summary>
    public enum ReadOutBuffering
    {
        Buffered, BufferedImages16, BufferedImages8, Live
    }

    public enum ReadoutMode
    {
        Overlapped, Sequential
    }

    public enum RegionAcquisitionMode
    {
        Memory, Sensor
    }

    public enum RegionConfigurationMode
    {
        NonOverlapping, Overlapping
    }

    /// <summary>
    /// Off is 0 and On is 1 here, and the same holds in SequencerConfigurationMode, SequencerMode,
    /// TriggerMode and boCalibrationDataConfigurationMode, so the default is Off in each of them.
    /// </summary>
    public enum RegionMode
    {
        Off, On
    }

    /// <summary>
    /// All is 0 and RegionN is N+1, so Region0 is 1 and Region7 is 8; Scan3dExtraction0 follows at
    /// 9.
    /// </summary>
    public enum RegionSelector
    {
        All, Region0, Region1, Region2, Region3, Region4, Region5, Region6, Region7,
        Scan3dExtraction0, Scan3dExtraction1, Scan3dExtraction2
    }

    public enum RegionTransferMode
    {
        SeparateImages, StackedImage
    }

    public enum SIControl
    {
        StreamDisabled, StreamEnabled
    }

    /// <summary>
    /// Bpp10 is 0, Bpp12 is 1 and Bpp8 is 2, so the integer is not the bit count.
    /// </summary>
    public enum SensorADDigitization
    {
        Bpp10, Bpp12, Bpp8
    }

    /// <summary>
    /// This enum and SensorTaps share one member list: Eight 0, Four 1, One 2, Ten 3, Three 4, Two
    /// 5. The integer is never the tap count, and the default is Eight.
    /// </summary>
    public enum SensorDigitizationTaps
    {
        Eight, Four, One, Ten, Three, Two
    }

    public enum SensorShutterMode
    {
        Global, GlobalReset, Rolling
    }

    public enum SensorTaps
    {
        Eight, Four, One, Ten, Three, Two
    }

    public enum SequencerConfigurationMode
    {
        Off, On
    }

    /// <summary>
    /// CounterDuration is the default at 0 and ExposureTime is 7, while
    /// UserSetFeatureSelector.ExposureTime is 40, so same-named feature selectors cannot be
    /// converted by integer.
    /// </summary>
    public enum SequencerFeatureSelector
    {
        CounterDuration, CounterEventActivation, CounterEventSource, CounterResetActivation, CounterResetSource,
        DeviceSpecific, ExposureMode, ExposureTime, Gain, Height, OffsetX, OffsetY, TriggerMode,
        UserOutputValue, UserOutputValueAll, Width
    }

    public enum SequencerMode
    {
        Off, On
    }

    /// <summary>
    /// AnyEdge is 0, FallingEdge 1, LevelHigh 2, LevelLow 3 and RisingEdge 4, the same numbering as
    /// TimerTriggerActivation and TriggerActivation, so the default is AnyEdge in all three.
    /// </summary>
    public enum SequencerTriggerActivation
    {
        AnyEdge, FallingEdge, LevelHigh, LevelLow, RisingEdge
    }

    /// <summary>
    /// Line0 is 29 here, 25 in TimerTriggerSource and 17 in TriggerSource, and Off is 38 here but
    /// 27 in TriggerSource, so these source enums match only by name, never by integer.
    /// </summary>
    public enum SequencerTriggerSource
    {
        AcquisitionEnd, AcquisitionStart, AcquisitionTrigger, AcquisitionTriggerMissed,
        Action0, Action1, Action2,
        CC1, CC2, CC3, CC4,
        Counter0End, Counter0Start, Counter1End, Counter1Start, Counter2End, Counter2Start,
        Encoder0, Encoder1, Encoder2,
        ExposureActive, ExposureEnd, ExposureStart,
        FrameBurstEnd, FrameBurstStart, FrameEnd, FrameStart, FrameTrigger, FrameTriggerMissed,
        Line0, Line1, Line2,
        LinkTrigger0, LinkTrigger1, LinkTrigger2,
        LogicBlock0, LogicBlock1, LogicBlock2,
        Off, ReadOutActive,
        SoftwareSignal0, SoftwareSignal1, SoftwareSignal2,
        Timer0End, Timer0Start, Timer1End, Timer1Start, Timer2End, Timer2Start,
        UserOutput0, UserOutput1, UserOutput2
    }

    public enum ShadingSelector
    {
        Pixel0, Pixel1
    }

    /// <summary>
    /// Off is 3, not 0, so the default is ActiveNoiseReduction.
    /// </summary>
    public enum SharpeningMode
    {
        ActiveNoiseReduction, AdaptiveSharpening, GlobalSharpening, Off
    }

    /// <summary>
    /// Sensor1 is 0 and Sensor2 is 1, one below the digit in each name.
    /// </summary>
    public enum SourceID
    {
        Sensor1, Sensor2
    }

    /// <summary>
    /// All is 0 and SourceN is N+1. TransferSelector follows the same pattern, with All as 0 and
    /// StreamN as N+1.
    /// </summary>
    public enum SourceSelector
    {
        All, Source0, Source1, Source2
    }

    public enum SwitchPortSelector
    {
        Port0, Port1, Port2, Port3, Port4, Port5
    }

    /// <summary>
    /// Black is 0 and so is the default, while Off is 20 and White is 22; an unset test pattern
    /// field holds Black, not Off.
    /// </summary>
    public enum TestPattern
    {
        Black, ColorBar, FrameCounter,
        GreyDiagonalRamp, GreyDiagonalRampHorizontalAndVerticalLineMoving, GreyDiagonalRampHorizontalLineMoving,
        GreyDiagonalRampVerticalLineMoving, GreyDiagonalRampWithLineMoving,
        GreyHorizontalRamp, GreyHorizontalRampHorizontalAndVerticalLineMoving, GreyHorizontalRampHorizontalLineMoving,
        GreyHorizontalRampMoving, GreyHorizontalRampVerticalLineMoving,
        GreyVerticalRamp, GreyVerticalRampHorizontalAndVerticalLineMoving, GreyVerticalRampHorizontalLineMoving,
        GreyVerticalRampMoving, GreyVerticalRampVerticalLineMoving,
        HorizontalAndVerticalLineMoving, HorizontalLineMoving, Off, VerticalLineMoving, White
    }

    /// <summary>
    /// Region0 is 1 here, not 0, because ImageProcessor comes first; Sensor is 4 and
    /// SensorProcessor is 5.
    /// </summary>
    public enum TestPatternGeneratorSelector
    {
        ImageProcessor, Region0, Region1, Region2, Sensor, SensorProcessor
    }

    /// <summary>
    /// Timer0 is 0, so each timer's integer equals its digit; the same holds in UserOutputSelector,
    /// SwitchPortSelector, ShadingSelector and boSerialSelector.
    /// </summary>
    public enum TimerSelector
    {
        Timer0, Timer1, Timer2, Timer3
    }

    public enum TimerTriggerActivation
    {
        AnyEdge, FallingEdge, LevelHigh, LevelLow, RisingEdge
    }

    public enum TimerTriggerSource
    {
        AcquisitionEnd, AcquisitionStart, AcquisitionTrigger, AcquisitionTriggerMissed,
        Action0, Action1, Action2,
        Counter0End, Counter0Start, Counter1End, Counter1Start, Counter2End, Counter2Start,
        Encoder0, Encoder1, Encoder2,
        ExposureEnd, ExposureStart,
        FrameBurstEnd, FrameBurstStart, FrameEnd, FrameStart, FrameTransferSkipped, FrameTrigger, FrameTriggerMissed,
        Line0, Line1, Line2,
        LineEnd, LineStart, LineTrigger, LineTriggerMissed,
        LinkTrigger0, LinkTrigger1, LinkTrigger2,
        LogicBlock0, LogicBlock1, LogicBlock2,
        Off, Software,
        SoftwareSignal0, SoftwareSignal1, SoftwareSignal2,
        Timer0End, Timer0Start, Timer1End, Timer1Start, Timer2End, Timer2Start,
        TriggerSkipped,
        UserOutput0, UserOutput1, UserOutput2
    }

    public enum TransferControlMode
    {
        Automatic, Basic, UserControlled
    }

    public enum TransferOperationMode
    {
        Continuous, MultiBlock
    }

    public enum TransferSelector
    {
        All, Stream0, Stream1, Stream2, Stream3, Stream4
    }

    public enum TransferStatusSelector
    {
        Paused, QueueOverflow, Stopped, Stopping, Streaming
    }

    public enum TriggerActivation
    {
        AnyEdge, FallingEdge, LevelHigh, LevelLow, RisingEdge
    }

    public enum TriggerMode
    {
        Off, On
    }

    public enum TriggerOverlap
    {
        Off, PreviousFrame, PreviousLine, ReadOut
    }

    /// <summary>
    /// AcquisitionActive is 0 and so is the default; FrameStart is 11.
    /// </summary>
    public enum TriggerSelector
    {
        AcquisitionActive, AcquisitionEnd, AcquisitionStart,
        ExposureActive, ExposureEnd, ExposureStart,
        FrameActive, FrameBurstActive, FrameBurstEnd, FrameBurstStart, FrameEnd, FrameStart,
        LineStart, MultiSlopeExposureLimit1
    }

    /// <summary>
    /// Action0 is 0 and so is the default, rather than Off, which is 27. Software is 28, and Line0
    /// to Line3 are 17 to 20.
    /// </summary>
    public enum TriggerSource
    {
        Action0, Action1, Action2, All,
        CC1, CC2, CC3, CC4,
        Counter0End, Counter0Start, Counter1End, Counter1Start, Counter2End, Counter2Start,
        Encoder0, Encoder1, Encoder2,
        Line0, Line1, Line2, Line3,
        LinkTrigger0, LinkTrigger1, LinkTrigger2,
        LogicBlock0, LogicBlock1, LogicBlock2,
        Off, Software,
        SoftwareSignal0, SoftwareSignal1, SoftwareSignal2,
        Timer0End, Timer0Start, Timer1End, Timer1Start, Timer2End, Timer2Start,
        UserOutput0, UserOutput1, UserOutput2
    }

    public enum UserOutputSelector
    {
        UserOutput0, UserOutput1, UserOutput2, UserOutput3, UserOutput4
    }

    /// <summary>
    /// This enum and UserSetSelector list the same members in the same order, so Default is 0 and
    /// UserSetN is N+1 in both, and an int cast between them keeps the member.
    /// </summary>
    public enum UserSetDefault
    {
        Default, UserSet0, UserSet1, UserSet2, UserSet3
    }

    /// <summary>
    /// AcquisitionFrameCount is 0 and so is the default. Members such as PixelFormat or TestPattern
    /// are only positions in this list and have no link to the enum types of the same name.
    /// </summary>
    public enum UserSetFeatureSelector
    {
        AcquisitionFrameCount, AcquisitionFrameRate, AcquisitionFrameRateEnable, AcquisitionMode,
        ActionDeviceKey, ActionGroupKey, ActionGroupMask,
        AutoFeatureHeight, AutoFeatureOffsetX, AutoFeatureOffsetY, AutoFeatureRegionMode, AutoFeatureRegionReference, AutoFeatureWidth,
        BOPFShift, BalanceWhiteAuto,
        BinningHorizontal, BinningHorizontalMode, BinningVertical, BinningVerticalMode,
        BlackLevel, BrightnessAutoNominalValue, BrightnessAutoPriority,
        ChunkEnable, ChunkModeActive,
        ColorTransformationAuto, ColorTransformationValue,
        CounterDuration, CounterEventActivation, CounterEventSource, CounterResetActivation, CounterResetSource,
        DefectPixelCorrection, DeviceLinkThroughputLimit, DeviceSpecific, DeviceTemperatureStatusTransition,
        EventNotification,
        ExposureAuto, ExposureAutoMaxValue, ExposureAutoMinValue, ExposureMode, ExposureTime,
        FixedPatternNoiseCorrection, FrameCounter,
        Gain, GainAuto, GainAutoMaxValue, GainAutoMinValue, Gamma,
        GevSCFTD, GevSCPD,
        Height,
        LUTContent, LUTEnable, LUTValue,
        LineDebouncerHighTimeAbs, LineDebouncerLowTimeAbs, LineInverter, LineMode,
        LinePWMDuration, LinePWMDutyCycle, LinePWMMaxDuration, LinePWMMaxDutyCycle, LinePWMMode, LineSource,
        OffsetX, OffsetY, PixelFormat,
        PtpEnable, PtpMode,
        ReadoutMode, ReverseX, ReverseY,
        SensorADDigitization, SensorShutterMode,
        SequencerMode, SequencerSetNext, SequencerSetStart, SequencerTriggerActivation, SequencerTriggerSource,
        ShortExposureTimeEnable, TestPattern,
        TimerDelay, TimerDuration, TimerTriggerActivation, TimerTriggerSource,
        TransferStart, TransferStop,
        TriggerActivation, TriggerDelay, TriggerMode, TriggerSource,
        UserOutputValue, UserOutputValueAll,
        Width
    }

    public enum UserSetSelector
    {
        Default, UserSet0, UserSet1, UserSet2, UserSet3
    }

    public enum boCalibrationDataConfigurationMode
    {
        Off, On
    }

    public enum boCalibrationMatrixSelector
    {
        CameraMatrix, NewCameraMatrix
    }

    /// <summary>
    /// Members are ordered by their digit pair, so ValueRC is 3*(R-1)+(C-1): Value11 is 0, Value23
    /// is 3*1+2 = 5 and Value33 is 8.
    /// </summary>
    public enum boCalibrationMatrixValueSelector
    {
        Value11, Value12, Value13, Value21, Value22, Value23, Value31, Value32, Value33
    }

    public enum boCalibrationVectorSelector
    {
        rvec, tvec
    }

    /// <summary>
    /// Value1 is 0, Value2 is 1 and Value3 is 2, each one below its digit.
    /// </summary>
    public enum boCalibrationVectorValueSelector
    {
        Value1, Value2, Value3
    }

    public enum boGeometryDistortionValueSelector
    {
        k1, k2, k3, p1, p2
    }

    /// <summary>
    /// Members sort as text, so Baudrate115200Hz is 0, Baudrate19200Hz is 2 and Baudrate9600Hz is
    /// 8. The integer is neither the rate nor ordered by it, and the default is Baudrate115200Hz.
    /// </summary>
    public enum boSerialConfigBaudRate
    {
        Baudrate115200Hz, Baudrate1843200Hz, Baudrate19200Hz, Baudrate230400Hz, Baudrate38400Hz,
        Baudrate460800Hz, Baudrate57600Hz, Baudrate921600Hz, Baudrate9600Hz
    }

    /// <summary>
    /// Eight is 0, Five 1, Seven 2 and Six 3, so the integer never equals the bit count and the
    /// default is Eight.
    /// </summary>
    public enum boSerialConfigDataBits
    {
        Eight, Five, Seven, Six
    }

    /// <summary>
    /// None is 2, so an unset parity is Even, which is 0, and not None.
    /// </summary>
    public enum boSerialConfigParity
    {
        Even, Mark, None, Odd, Space
    }

    public enum boSerialConfigStopBits
    {
        One, OnePtFive, Two
    }

    /// <summary>
    /// Bypass is 0 and so is the default; Off is 1.
    /// </summary>
    public enum boSerialMode
    {
        Bypass, Off, OpticControl, boSerialControl
    }

    public enum boSerialSelector
    {
        UART0, UART1
    }
}
