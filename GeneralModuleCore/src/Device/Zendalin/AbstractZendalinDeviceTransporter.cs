using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Text;
using GeneralModuleCore.Services;
using LorsaLix.Device;

namespace GeneralModuleCore.Device.Zendalin
{
    /// <summary>
    /// Pro-mode protocol of the Zendalin (Kummenberg) boards. Every message is
    /// [command][count][body][CRC], every answer [command][count][status][data][CRC]; the CRC is
    /// the 16-bit CRC-CCITT of the bytes before it, and all numbers are big-endian.
    /// <list type="bullet">
    /// <item>0x01 read registers: count addresses of 2 bytes; data: count values of 4 bytes.</item>
    /// <item>0x02 write registers: count pairs of address (2) and value (4); no data.</item>
    /// <item>0x03 read memory: count bytes from memory block (2) at index (4); data: the bytes.</item>
    /// <item>0x04 write memory: count bytes to memory block (2) at index (4), then the bytes.</item>
    /// </list>
    /// Values are int32 or float32. A status other than 0 is an EZendalinErrorCodes value and is
    /// thrown as ZendalinErrorException; a missing or corrupt answer throws IOException. Registers
    /// 0 to 7 hold the firmware id, branch, type (a character code), major, minor, revision and
    /// build numbers and the EEPROM version; memory block 0x0010 holds the 8-character board serial
    /// number and block 0x1000 the device EEPROM.
    /// </summary>
    public abstract class AbstractZendalinDeviceTransporter<TDriver, TIDriver>
        where TDriver : TIDriver, new()
        where TIDriver : IKummenbergDeviceDriver
    {
        private const byte ReadRegistersCommand = 0x01;
        private const byte WriteRegistersCommand = 0x02;
        private const byte ReadMemoryCommand = 0x03;
        private const byte WriteMemoryCommand = 0x04;
        private const int MaxBlockLength = 255;
        private const int SerialNumberMemory = 0x0010;
        private const int DeviceEepromMemory = 0x1000;

        private readonly ICrcCcittManager _crcCcittManager = new CrcCcittManager();

        protected AbstractZendalinDeviceTransporter()
        {
            Driver = new TDriver();
        }

        protected TIDriver Driver { get; set; }

        public bool Connect(IDevicePort port) => Driver.ConnectLocked(port.Name);

        public void Disconnect() => Driver.DisconnectLocked();

        public bool IsConnected() => Driver.IsConnectedLocked();

        public bool Reconnect() => Driver.ReconnectLocked();

        public bool ChangeModeToPro() => Driver.ChangeModeToProLocked();

        public bool ChangeModeToSimple() => Driver.ChangeModeToSimpleLocked();

        public bool GoToDfuMode() => Driver.GoToDfuModeLocked();

        /// <summary>
        /// Null when the board gives no valid answer (e.g. it is no Zendalin board).
        /// </summary>
        public string GetElectronicSerialNumber()
        {
            try
            {
                return Encoding.ASCII.GetString(GetVectorBytes(SerialNumberMemory, 0, 8));
            }
            catch (Exception exception) when (exception is IOException or ZendalinErrorException)
            {
                return null;
            }
        }

        public int GetBoardFirmwareId() => ReadIntRegister(0);

        public int GetBoardFirmwareBranch() => ReadIntRegister(1);

        public char GetBoardFirmwareType() => (char)ReadIntRegister(2);

        public int GetBoardFirmwareMajorVersion() => ReadIntRegister(3);

        public int GetBoardFirmwareMinorVersion() => ReadIntRegister(4);

        public int GetBoardFirmwareRevisionVersion() => ReadIntRegister(5);

        public int GetBoardFirmwareBuildVersion() => ReadIntRegister(6);

        public int GetEepromVersion() => ReadIntRegister(7);

        /// <summary>
        /// With throwOnDeviceError false, a refused or missing answer gives null.
        /// </summary>
        protected byte[] GetDeviceEepromBytes(int index, int length, bool throwOnDeviceError = true)
        {
            try
            {
                return GetVectorBytes(DeviceEepromMemory, index, length);
            }
            catch (Exception exception) when (!throwOnDeviceError && exception is IOException or ZendalinErrorException)
            {
                return null;
            }
        }

        protected void SetDeviceEepromBytes(int index, byte[] bytes) => SetVectorBytes(DeviceEepromMemory, index, bytes);

        protected byte[] GetVectorBytes(int register, int index, int length)
        {
            var bytes = new byte[length];
            for (var offset = 0; offset < length; offset += MaxBlockLength)
            {
                var count = Math.Min(MaxBlockLength, length - offset);
                Exchange(ReadMemoryCommand, count, MemoryAddress(register, index + offset), count).CopyTo(bytes, offset);
            }

            return bytes;
        }

        protected void SetVectorBytes(int register, int index, byte[] bytes)
        {
            for (var offset = 0; offset < bytes.Length; offset += MaxBlockLength)
            {
                var count = Math.Min(MaxBlockLength, bytes.Length - offset);
                Exchange(WriteMemoryCommand, count, MemoryAddress(register, index + offset).Concat(bytes.Skip(offset).Take(count)).ToArray(), 0);
            }
        }

        /// <summary>
        /// The 4-byte words of the given registers, in the given order.
        /// </summary>
        protected byte[][] ReadRegisterWords(int[] addresses)
        {
            var data = Exchange(ReadRegistersCommand, addresses.Length, addresses.SelectMany(Address).ToArray(), 4 * addresses.Length);
            return addresses.Select((_, i) => data.Skip(4 * i).Take(4).ToArray()).ToArray();
        }

        protected void WriteRegisterWords((int Address, byte[] Word)[] registers)
        {
            Exchange(WriteRegistersCommand, registers.Length, registers.SelectMany(register => Address(register.Address).Concat(register.Word)).ToArray(), 0);
        }

        private int ReadIntRegister(int address) => BinaryPrimitives.ReadInt32BigEndian(ReadRegisterWords(new[] { address })[0]);

        private byte[] Exchange(byte command, int count, byte[] body, int dataLength)
        {
            var answer = Driver.SendMessageWithResponseLocked(WithCrc(new[] { command, (byte)count }.Concat(body).ToArray()), 5 + dataLength);
            if (answer == null || answer[0] != command || answer[1] != (byte)count
                || !WithCrc(answer.Take(answer.Length - 2).ToArray()).SequenceEqual(answer))
            {
                throw new IOException($"No valid answer to command 0x{command:X2}.");
            }

            if (answer[2] != 0)
            {
                throw new ZendalinErrorException(answer[2], command, answer);
            }

            return answer.Skip(3).Take(dataLength).ToArray();
        }

        private byte[] WithCrc(byte[] bytes)
        {
            var crc = _crcCcittManager.CrcCcitt16Bit(bytes);
            return bytes.Concat(new[] { (byte)(crc >> 8), (byte)crc }).ToArray();
        }

        private static byte[] Address(int address) => new[] { (byte)(address >> 8), (byte)address };

        private static byte[] MemoryAddress(int register, int index)
        {
            var bytes = new byte[6];
            BinaryPrimitives.WriteUInt16BigEndian(bytes, (ushort)register);
            BinaryPrimitives.WriteInt32BigEndian(bytes.AsSpan(2), index);
            return bytes;
        }
    }
}
