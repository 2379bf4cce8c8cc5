using LorsaLix.Dtos;

namespace MrE2ModuleSdk.Device.Errors
{
    /// <summary>
    /// Error flags of the board's error register (register 8, see AbstractKummenbergSpecificDeviceTransporter).
    /// Each present condition has a bit and its latched "was" form the next bit; writing 0 clears the latches.
    /// </summary>
    public abstract class AbstractMrE2DeviceError : IDeviceErrorState
    {
        public abstract EDeviceErrorType ErrorType { get; }

        public abstract int Code { get; }
    }

    /// <summary>
    /// The mirror head is not connected to the board.
    /// </summary>
    public class DeviceIsDisconnected : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Disconnect;

        public override int Code => 0x0001;
    }

    /// <summary>Latched: the condition above has occurred since the last reset.</summary>
    public class DeviceWasDisconnected : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Warning;

        public override int Code => 0x0002;
    }

    /// <summary>
    /// The X/Y input exceeds the range and is cut.
    /// </summary>
    public class XyInputIsTrimmed : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Warning;

        public override int Code => 0x0004;
    }

    /// <summary>Latched: the condition above has occurred since the last reset.</summary>
    public class XyInputWasTrimmed : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Warning;

        public override int Code => 0x0008;
    }

    /// <summary>
    /// The linear output stage limits its current.
    /// </summary>
    public class LinearOutputLimitIsReached : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Fail;

        public override int Code => 0x0010;
    }

    /// <summary>Latched: the condition above has occurred since the last reset.</summary>
    public class LinearOutputLimitWasReached : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Warning;

        public override int Code => 0x0020;
    }

    /// <summary>
    /// The average output current limit is reached; the stage cools down.
    /// </summary>
    public class LinearOutputAverageLimitIsReached : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Fail;

        public override int Code => 0x0040;
    }

    /// <summary>Latched: the condition above has occurred since the last reset.</summary>
    public class LinearOutputAverageLimitWasReached : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Warning;

        public override int Code => 0x0080;
    }

    /// <summary>
    /// The mirror is above its temperature threshold.
    /// </summary>
    public class MirrorIsOverheated : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Critical;

        public override int Code => 0x0100;
    }

    /// <summary>Latched: the condition above has occurred since the last reset.</summary>
    public class MirrorWasOverheated : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Warning;

        public override int Code => 0x0200;
    }

    /// <summary>
    /// The proxy (electronics) board is above its temperature threshold.
    /// </summary>
    public class ProxyIsOverheated : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Critical;

        public override int Code => 0x0400;
    }

    /// <summary>Latched: the condition above has occurred since the last reset.</summary>
    public class ProxyWasOverheated : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Warning;

        public override int Code => 0x0800;
    }

    /// <summary>
    /// The mirror EEPROM fails its CRC check.
    /// </summary>
    public class MirrorEepromNotValid : AbstractMrE2DeviceError
    {
        public override EDeviceErrorType ErrorType => EDeviceErrorType.Fail;

        public override int Code => 0x1000;
    }
}
