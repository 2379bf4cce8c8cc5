using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GeneralModuleCore.Device.Zendalin;
using GeneralModuleCore.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrE2ModuleSdk.Device.Registers;
using MrE2ModuleSdk.Utils;

namespace MrE2ModuleSdk.Device
{
    /// <summary>
    /// Simulated board taken in development mode: "DVLP1234" (the host's dummy MR-E-2) with an
    /// MR-15-30 mirror "MR153001". Registers and memory blocks live in memory; unset registers
    /// read as their start value or 0. Snapshots copy the registers; the EEPROMs take writes only
    /// while unlocked, as on the board.
    /// </summary>
    public class DummyMrE2DeviceTransporter : IMrE2DeviceTransporter
    {
        private readonly Dictionary<EmrE2Registers, ValueType> _registers = new Dictionary<EmrE2Registers, ValueType>
        {
            [EmrE2Registers.TemperatureDevice] = 30, [EmrE2Registers.TemperatureDeviceThreshold] = 60,
            [EmrE2Registers.TemperatureElectronic] = 35, [EmrE2Registers.TemperatureElectronicThreshold] = 80,
            [EmrE2Registers.PartConfiguration] = 15, [EmrE2Registers.SnapshotCapacity] = 4,
            [EmrE2Registers.InputSignalStageSystemX] = 80, [EmrE2Registers.InputSignalStageSystemY] = 81,
            [EmrE2Registers.InputConditioningScaleX] = 1f, [EmrE2Registers.InputConditioningScaleY] = 1f,
            [EmrE2Registers.VectorPatternMinimumSamplingRateX] = 1f, [EmrE2Registers.VectorPatternMinimumSamplingRateY] = 1f,
            [EmrE2Registers.VectorPatternMaximumSamplingRateX] = 10000f, [EmrE2Registers.VectorPatternMaximumSamplingRateY] = 10000f,
            [EmrE2Registers.LoggerMinimumSamplingRate] = 1f, [EmrE2Registers.LoggerMaximumSamplingRate] = 10000f
        };

        private readonly Dictionary<int, Dictionary<EmrE2Registers, ValueType>> _snapshots = new Dictionary<int, Dictionary<EmrE2Registers, ValueType>>();

        private readonly Dictionary<int, byte[]> _memory = new Dictionary<int, byte[]>
        {
            [MrE2ModuleSdkConstants.MirrorEepromMemory] = new byte[1024],
            [MrE2ModuleSdkConstants.BoardEepromMemory] = new byte[128],
            [MrE2ModuleSdkConstants.FirmwareSerialNumberMemory] = Encoding.ASCII.GetBytes("FW000001"),
            [MrE2ModuleSdkConstants.GitHeadSha1Memory] = Encoding.ASCII.GetBytes(new string('0', MrE2ModuleSdkConstants.GitHeadSha1Length)),
            [MrE2ModuleSdkConstants.VectorPatternMemory] = new byte[2 * 4 * MrE2ModuleSdkConstants.VectorPointsPerAxis],
            [MrE2ModuleSdkConstants.VectorAdapterMemory] = new byte[256]
        };

        private bool _connected;

        /// <summary>
        /// The mirror EEPROM image: version 1, the serial number at the start of the data, and
        /// both CRCs of its header right.
        /// </summary>
        public DummyMrE2DeviceTransporter()
        {
            var crc = new CrcCcittManager();
            var eeprom = _memory[MrE2ModuleSdkConstants.MirrorEepromMemory];
            eeprom[1] = 1;
            eeprom[0] = crc.CrcCcitt8Bit(new[] { eeprom[1], eeprom[2] });
            Encoding.ASCII.GetBytes("MR153001").CopyTo(eeprom, MrE2ModuleSdkConstants.ProductSerialNumberEepromIndex);
            var dataCrc = crc.CrcCcitt16Bit(eeprom.Skip(5).Take(eeprom.Length - 15).ToArray());
            eeprom[3] = (byte)(dataCrc >> 8);
            eeprom[4] = (byte)dataCrc;
        }

        public bool Connect(IDevicePort port) => _connected = true;

        public void Disconnect() => _connected = false;

        public bool IsConnected() => _connected;

        public bool Reconnect() => _connected = true;

        public string GetElectronicSerialNumber() => "DVLP1234";

        public bool ChangeModeToPro() => true;

        public bool ChangeModeToSimple() => true;

        public bool GoToDfuMode() => true;

        public int GetBoardFirmwareId() => 13816100;

        public int GetBoardFirmwareBranch() => 1;

        public char GetBoardFirmwareType() => 'R';

        public int GetBoardFirmwareMajorVersion() => 1;

        public int GetBoardFirmwareMinorVersion() => 0;

        public int GetBoardFirmwareRevisionVersion() => 0;

        public int GetBoardFirmwareBuildVersion() => 1;

        public int GetEepromVersion() => 1;

        public IDeviceErrorState[] GetDeviceErrorStates() => new IDeviceErrorState[0];

        public void ResetErrorFlags()
        {
        }

        public List<KeyValuePair<EmrE2Registers, ValueType>> GetRegisters(params EmrE2Registers[] registers) =>
            registers.Select(register => new KeyValuePair<EmrE2Registers, ValueType>(register,
                _registers.TryGetValue(register, out var value) ? value : 0)).ToList();

        public void SetRegisters(params KeyValuePair<EmrE2Registers, ValueType>[] registers)
        {
            foreach (var register in registers)
            {
                switch (register.Key)
                {
                    case EmrE2Registers.SnapshotSave:
                        _snapshots[Convert.ToInt32(register.Value)] = new Dictionary<EmrE2Registers, ValueType>(_registers);
                        break;
                    case EmrE2Registers.SnapshotLoad when _snapshots.TryGetValue(Convert.ToInt32(register.Value), out var snapshot):
                        foreach (var value in snapshot)
                        {
                            _registers[value.Key] = value.Value;
                        }
                        break;
                    default:
                        _registers[register.Key] = register.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Bytes past the end of a block read as 0.
        /// </summary>
        public byte[] GetMemoryBytes(int memory, int index, int length)
        {
            var bytes = new byte[length];
            if (_memory.TryGetValue(memory, out var block) && index < block.Length)
            {
                Array.Copy(block, index, bytes, 0, Math.Min(length, block.Length - index));
            }

            return bytes;
        }

        public void SetMemoryBytes(int memory, int index, byte[] bytes)
        {
            if (memory == MrE2ModuleSdkConstants.MirrorEepromMemory && !IsUnlocked(EmrE2Registers.MirrorEepromLock, MrE2ModuleSdkConstants.MirrorEepromUnlockValue)
                || memory == MrE2ModuleSdkConstants.BoardEepromMemory && !IsUnlocked(EmrE2Registers.BoardEepromLock, MrE2ModuleSdkConstants.BoardEepromUnlockValue))
            {
                throw new ZendalinErrorException((int)EZendalinErrorCodes.WriteLocked, 0x04, null);
            }

            if (!_memory.TryGetValue(memory, out var block) || block.Length < index + bytes.Length)
            {
                Array.Resize(ref block, index + bytes.Length);
                _memory[memory] = block;
            }

            bytes.CopyTo(block, index);
        }

        private bool IsUnlocked(EmrE2Registers lockRegister, float unlockValue) =>
            _registers.TryGetValue(lockRegister, out var value) && Convert.ToSingle(value) == unlockValue;
    }
}
