/*
 * Declares the value sets the NeoAPI namespace uses for settings such as triggers, timers,
 * transfer streams, user sets, serial ports and calibration selectors; there is no logic here. No
 * member is given an explicit value, so each enum numbers its members from zero in the order
 * listed, and that order is alphabetical by character code, not by meaning. A member's integer
 * value therefore only records its position. Inserting or renaming a member shifts every later
 * value, and any integer already stored or passed on would then map to a different name.
 */
namespace NeoAPI
{
    using System.Drawing.Imaging;

    /// <summary>
    /// default(TestPattern) is Black, the first member, not Off.
    /// </summary>
    public enum TestPattern
    {
        Black,
        ColorBar,
        FrameCounter,
        GreyDiagonalRamp,
        GreyDiagonalRampHorizontalAndVerticalLineMoving,
        GreyDiagonalRampHorizontalLineMoving,
        GreyDiagonalRampVerticalLineMoving,
        GreyDiagonalRampWithLineMoving,
        GreyHorizontalRamp,
        GreyHorizontalRampHorizontalAndVerticalLineMoving,
        GreyHorizontalRampHorizontalLineMoving,
        GreyHorizontalRampMoving,
        GreyHorizontalRampVerticalLineMoving,
        GreyVerticalRamp,
        GreyVerticalRampHorizontalAndVerticalLineMoving,
        GreyVerticalRampHorizontalLineMoving,
        GreyVerticalRampMoving,
        GreyVerticalRampVerticalLineMoving,
        HorizontalAndVerticalLineMoving,
        HorizontalLineMoving,
        /// <summary>
        /// Off sits at position 20 because of the alphabetical order, so testing a TestPattern
        /// against zero does not detect "off".
        /// </summary>
        Off,
        VerticalLineMoving,
        White
    }

    /// <summary>
    /// Region0 is 1, not 0, because ImageProcessor comes first alphabetically.
    /// </summary>
    public enum TestPatternGeneratorSelector
    {
        ImageProcessor,
        Region0,
        Region1,
        Region2,
        Sensor,
        SensorProcessor
    }

    /// <summary>
    /// Each member's value equals its digit, so Timer2 is 2.
    /// </summary>
    public enum TimerSelector
    {
        Timer0,
        Timer1,
        Timer2,
        Timer3
    }

    /// <summary>
    /// Has the same members in the same order as TriggerActivation, so a cast between the two keeps
    /// the name, for example FallingEdge is 1 in both.
    /// </summary>
    public enum TimerTriggerActivation
    {
        AnyEdge,
        FallingEdge,
        LevelHigh,
        LevelLow,
        RisingEdge
    }

    /// <summary>
    /// default(TimerTriggerSource) is AcquisitionEnd, not Off.
    /// </summary>
    public enum TimerTriggerSource
    {
        AcquisitionEnd,
        AcquisitionStart,
        AcquisitionTrigger,
        AcquisitionTriggerMissed,
        Action0,
        Action1,
        Action2,
        Counter0End,
        Counter0Start,
        Counter1End,
        Counter1Start,
        Counter2End,
        Counter2Start,
        Encoder0,
        Encoder1,
        Encoder2,
        ExposureEnd,
        ExposureStart,
        FrameBurstEnd,
        FrameBurstStart,
        FrameEnd,
        FrameStart,
        FrameTransferSkipped,
        FrameTrigger,
        FrameTriggerMissed,
        Line0,
        Line1,
        Line2,
        LineEnd,
        LineStart,
        LineTrigger,
        LineTriggerMissed,
        LinkTrigger0,
        LinkTrigger1,
        LinkTrigger2,
        LogicBlock0,
        LogicBlock1,
        LogicBlock2,
        /// <summary>
        /// Off is 38 here but 27 in TriggerSource, so casting between these two source enums by
        /// integer gives a different name; convert by name instead.
        /// </summary>
        Off,
        Software,
        SoftwareSignal0,
        SoftwareSignal1,
        SoftwareSignal2,
        Timer0End,
        Timer0Start,
        Timer1End,
        Timer1Start,
        Timer2End,
        Timer2Start,
        TriggerSkipped,
        UserOutput0,
        UserOutput1,
        UserOutput2
    }

    public enum TransferControlMode
    {
        Automatic,
        Basic,
        UserControlled
    }

    public enum TransferOperationMode
    {
        Continuous,
        MultiBlock
    }

    /// <summary>
    /// All takes 0, so each stream value is its digit plus one, for example Stream3 is 4.
    /// </summary>
    public enum TransferSelector
    {
        All,
        Stream0,
        Stream1,
        Stream2,
        Stream3,
        Stream4
    }

    public enum TransferStatusSelector
    {
        Paused,
        QueueOverflow,
        Stopped,
        Stopping,
        Streaming
    }

    /// <summary>
    /// Values run AnyEdge 0 through RisingEdge 4, matching TimerTriggerActivation member for
    /// member.
    /// </summary>
    public enum TriggerActivation
    {
        AnyEdge,
        FallingEdge,
        LevelHigh,
        LevelLow,
        RisingEdge
    }

    /// <summary>
    /// Off is 0, so default(TriggerMode) is Off.
    /// </summary>
    public enum TriggerMode
    {
        Off,
        On
    }

    public enum TriggerOverlap
    {
        Off,
        PreviousFrame,
        PreviousLine,
        ReadOut
    }

    /// <summary>
    /// default(TriggerSelector) is AcquisitionActive, and FrameStart is 11.
    /// </summary>
    public enum TriggerSelector
    {
        AcquisitionActive,
        AcquisitionEnd,
        AcquisitionStart,
        ExposureActive,
        ExposureEnd,
        ExposureStart,
        FrameActive,
        FrameBurstActive,
        FrameBurstEnd,
        FrameBurstStart,
        FrameEnd,
        FrameStart,
        LineStart,
        MultiSlopeExposureLimit1
    }

    /// <summary>
    /// All sits at 3, between Action2 and CC1, because the list is sorted by name.
    /// </summary>
    public enum TriggerSource
    {
        Action0,
        Action1,
        Action2,
        All,
        CC1,
        CC2,
        CC3,
        CC4,
        Counter0End,
        Counter0Start,
        Counter1End,
        Counter1Start,
        Counter2End,
        Counter2Start,
        Encoder0,
        Encoder1,
        Encoder2,
        Line0,
        Line1,
        Line2,
        Line3,
        LinkTrigger0,
        LinkTrigger1,
        LinkTrigger2,
        LogicBlock0,
        LogicBlock1,
        LogicBlock2,
        /// <summary>
        /// Off is 27 and Software 28, counting Action0 through LogicBlock2 as 0 to 26.
        /// </summary>
        Off,
        Software,
        SoftwareSignal0,
        SoftwareSignal1,
        SoftwareSignal2,
        Timer0End,
        Timer0Start,
        Timer1End,
        Timer1Start,
        Timer2End,
        Timer2Start,
        UserOutput0,
        UserOutput1,
        UserOutput2
    }

    /// <summary>
    /// Each member's value equals its digit, 0 through 4.
    /// </summary>
    public enum UserOutputSelector
    {
        UserOutput0,
        UserOutput1,
        UserOutput2,
        UserOutput3,
        UserOutput4
    }

    /// <summary>
    /// Has the same five members in the same order as UserSetSelector, so a cast between them keeps
    /// the name, with Default at 0.
    /// </summary>
    public enum UserSetDefault
    {
        Default,
        UserSet0,
        UserSet1,
        UserSet2,
        UserSet3
    }

    /// <summary>
    /// BOPFShift comes before BalanceWhiteAuto because the sort compares character codes, which
    /// place upper case before lower case. The 94 members run from AcquisitionFrameCount at 0 to
    /// Width at 93.
    /// </summary>
    public enum UserSetFeatureSelector
    {
        AcquisitionFrameCount,
        AcquisitionFrameRate,
        AcquisitionFrameRateEnable,
        AcquisitionMode,
        ActionDeviceKey,
        ActionGroupKey,
        ActionGroupMask,
        AutoFeatureHeight,
        AutoFeatureOffsetX,
        AutoFeatureOffsetY,
        AutoFeatureRegionMode,
        AutoFeatureRegionReference,
        AutoFeatureWidth,
        BOPFShift,
        BalanceWhiteAuto,
        BinningHorizontal,
        BinningHorizontalMode,
        BinningVertical,
        BinningVerticalMode,
        BlackLevel,
        BrightnessAutoNominalValue,
        BrightnessAutoPriority,
        ChunkEnable,
        ChunkModeActive,
        ColorTransformationAuto,
        ColorTransformationValue,
        CounterDuration,
        CounterEventActivation,
        CounterEventSource,
        CounterResetActivation,
        CounterResetSource,
        DefectPixelCorrection,
        DeviceLinkThroughputLimit,
        DeviceSpecific,
        DeviceTemperatureStatusTransition,
        EventNotification,
        ExposureAuto,
        ExposureAutoMaxValue,
        ExposureAutoMinValue,
        ExposureMode,
        ExposureTime,
        FixedPatternNoiseCorrection,
        FrameCounter,
        Gain,
        GainAuto,
        GainAutoMaxValue,
        GainAutoMinValue,
        Gamma,
        GevSCFTD,
        GevSCPD,
        Height,
        LUTContent,
        LUTEnable,
        LUTValue,
        LineDebouncerHighTimeAbs,
        LineDebouncerLowTimeAbs,
        LineInverter,
        LineMode,
        LinePWMDuration,
        LinePWMDutyCycle,
        LinePWMMaxDuration,
        LinePWMMaxDutyCycle,
        LinePWMMode,
        LineSource,
        OffsetX,
        OffsetY,
        PixelFormat,
        PtpEnable,
        PtpMode,
        ReadoutMode,
        ReverseX,
        ReverseY,
        SensorADDigitization,
        SensorShutterMode,
        SequencerMode,
        SequencerSetNext,
        SequencerSetStart,
        SequencerTriggerActivation,
        SequencerTriggerSource,
        ShortExposureTimeEnable,
        TestPattern,
        TimerDelay,
        TimerDuration,
        TimerTriggerActivation,
        TimerTriggerSource,
        TransferStart,
        TransferStop,
        TriggerActivation,
        TriggerDelay,
        TriggerMode,
        TriggerSource,
        UserOutputValue,
        UserOutputValueAll,
        Width
    }

    public enum UserSetSelector
    {
        Default,
        UserSet0,
        UserSet1,
        UserSet2,
        UserSet3
    }

    public enum boCalibrationDataConfigurationMode
    {
        Off,
        On
    }

    public enum boCalibrationMatrixSelector
    {
        CameraMatrix,
        NewCameraMatrix
    }

    /// <summary>
    /// Ordered row by row, a member named ValueRC has value 3*(R-1)+(C-1); for example, Value23 is
    /// 3*1+2 = 5 and Value33 is 8.
    /// </summary>
    public enum boCalibrationMatrixValueSelector
    {
        Value11,
        Value12,
        Value13,
        Value21,
        Value22,
        Value23,
        Value31,
        Value32,
        Value33
    }

    public enum boCalibrationVectorSelector
    {
        rvec,
        tvec
    }

    /// <summary>
    /// Each value is its digit minus one, so Value3 is 2.
    /// </summary>
    public enum boCalibrationVectorValueSelector
    {
        Value1,
        Value2,
        Value3
    }

    /// <summary>
    /// Values follow the listed order: k1 0, k2 1, k3 2, p1 3, p2 4.
    /// </summary>
    public enum boGeometryDistortionValueSelector
    {
        k1,
        k2,
        k3,
        p1,
        p2
    }

    /// <summary>
    /// The values follow the text of the names rather than the rate. Baudrate115200Hz is 0 and
    /// Baudrate9600Hz is 8, so the slowest rate has the largest value, and integer comparison does
    /// not order by speed.
    /// </summary>
    public enum boSerialConfigBaudRate
    {
        Baudrate115200Hz,
        Baudrate1843200Hz,
        Baudrate19200Hz,
        Baudrate230400Hz,
        Baudrate38400Hz,
        Baudrate460800Hz,
        Baudrate57600Hz,
        Baudrate921600Hz,
        Baudrate9600Hz
    }

    /// <summary>
    /// Eight is 0, Five 1, Seven 2 and Six 3, so the integer value is not the bit count.
    /// </summary>
    public enum boSerialConfigDataBits
    {
        Eight,
        Five,
        Seven,
        Six
    }

    /// <summary>
    /// None is 2, so default(boSerialConfigParity) is Even.
    /// </summary>
    public enum boSerialConfigParity
    {
        Even,
        Mark,
        None,
        Odd,
        Space
    }

    /// <summary>
    /// One is 0, OnePtFive 1 and Two 2, so the integer value is not the number of stop bits.
    /// </summary>
    public enum boSerialConfigStopBits
    {
        One,
        OnePtFive,
        Two
    }

    /// <summary>
    /// boSerialControl comes last, at 3, because its lower-case first letter sorts after all the
    /// upper-case names. default(boSerialMode) is Bypass.
    /// </summary>
    public enum boSerialMode
    {
        Bypass,
        Off,
        OpticControl,
        boSerialControl
    }

    /// <summary>
    /// UART0 is 0 and UART1 is 1.
    /// </summary>
    public enum boSerialSelector
    {
        UART0,
        UART1
    }
}
