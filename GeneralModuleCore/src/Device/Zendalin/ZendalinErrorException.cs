using System;

namespace GeneralModuleCore.Device.Zendalin
{
    /// <summary>
    /// Status codes a Zendalin board puts in its answer when it refuses a command.
    /// </summary>
    public enum EZendalinErrorCodes
    {
        UnknownCommand = 1,
        CrcMismatch = 2,
        UnknownRegister = 3,
        ValueOutOfRange = 4,
        WriteLocked = 5
    }

    /// <summary>
    /// The board understood the message but answered with an error status.
    /// </summary>
    public class ZendalinErrorException : Exception
    {
        public ZendalinErrorException(int errorCode, byte commandId, byte[] response)
            : base($"The device refused command 0x{commandId:X2} with error {errorCode}.")
        {
            ErrorCode = errorCode;
            CommandId = commandId;
            Response = response;
        }

        public int ErrorCode { get; }

        public byte CommandId { get; }

        public byte[] Response { get; }
    }
}
