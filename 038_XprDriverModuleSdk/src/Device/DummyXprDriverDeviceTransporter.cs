using System.Buffers.Binary;
using LorsaLix.Device;
using GeneralModuleCore.Dtos;
using GeneralModuleCore.Services;
using XprDriverModuleSdk.Utils;

namespace XprDriverModuleSdk.Device;

/// <summary>
/// Simulated transporter chosen by the controller in development mode: a board with fixed
/// identification, an 8 KiB actuator EEPROM held in memory and the run state, sampling
/// frequency of both vector channels. The EEPROM holds a version 14.0 image with valid CRCs
/// (version CRC-8 at 0, version at 1-2, data CRC-16 at 3-4) and the actuator's data block: product
/// serial number "XPR20-01" at <see cref="XprDriverSdkConstants.SerialNumberEepromIndex"/>, a 2 ms
/// transition and 0.45 mm stroke, and on both axes sensitivity 2, resonance 100 Hz and Q factor 100.
/// </summary>
public class DummyXprDriverDeviceTransporter : IXprDriverDeviceTransporter
{
    private readonly byte[] _eeprom = new byte[0x2000];
    private readonly bool[] _running = new bool[2];
    private readonly float[] _frequency = [10000f, 10000f];
    private bool _connected;

    public DummyXprDriverDeviceTransporter()
    {
        System.Text.Encoding.UTF8.GetBytes("XPR20-01").CopyTo(_eeprom, XprDriverSdkConstants.SerialNumberEepromIndex);
        (_eeprom[4461], _eeprom[4462]) = (150, 90);
        foreach (var axis in new[] { 4466, 4472 })
        {
            BinaryPrimitives.WriteUInt16BigEndian(_eeprom.AsSpan(axis), 2000);
            BinaryPrimitives.WriteUInt16LittleEndian(_eeprom.AsSpan(axis + 2), 25000);
            BinaryPrimitives.WriteUInt16BigEndian(_eeprom.AsSpan(axis + 4), 10000);
        }

        var crc = new CrcCcittManager();
        (_eeprom[1], _eeprom[2]) = (14 >> 2, 14 << 6 & 0xFF);
        _eeprom[0] = crc.CrcCcitt8Bit(_eeprom[1..3]);
        BinaryPrimitives.WriteUInt16BigEndian(_eeprom.AsSpan(3), crc.CrcCcitt16Bit(_eeprom[5..XprDriverSdkConstants.SerialNumberEepromIndex]));
    }

    public bool Connect(IDevicePort port) => _connected = true;

    public void Disconnect() => _connected = false;

    public bool IsConnected() => _connected;

    public bool Reconnect() => _connected = true;

    public string GetElectronicSerialNumber() => "SNXD1234";

    public bool ChangeModeToPro() => true;

    public bool ChangeModeToSimple() => true;

    public bool GoToDfuMode() => true;

    public int GetBoardFirmwareBranch() => 1;

    public char GetBoardFirmwareType() => 'R';

    public int GetBoardFirmwareId() => 1200;

    public int GetBoardFirmwareMajorVersion() => 1;

    public int GetBoardFirmwareMinorVersion() => 0;

    public int GetBoardFirmwareRevisionVersion() => 0;

    public int GetBoardFirmwareBuildVersion() => 1;

    public int GetEepromVersion() => 1;

    public string? GetProductSerialNumber() =>
        System.Text.Encoding.UTF8.GetString(_eeprom, XprDriverSdkConstants.SerialNumberEepromIndex, 8);

    public int ReadTemperature() => 25;

    public void WriteInputSystemStageArbitraryVector(EChannel channel) { }

    /// <summary>
    /// Like the board, uploading stops both channels; the samples themselves are not kept.
    /// </summary>
    public void WriteArbitraryVectorValues(EChannel channel, IList<float> values, int requiredStartIndex) =>
        WriteInputSignalArbitraryVectorRunning(false, false);

    public void WriteInputSignalArbitraryVectorRunning(bool channel0Running, bool channel1Running)
    {
        _running[0] = channel0Running;
        _running[1] = channel1Running;
    }

    public void WriteInputSignalArbitraryVectorSamplingFrequency(EChannel channel, float frequency) =>
        _frequency[(int)channel] = frequency;

    public void WriteInputSignalArbitraryVectorUnitType(EChannel channel, EUnitType unitType) { }

    public bool ReadInputSignalArbitraryVectorRunning(EChannel channel) => _running[(int)channel];

    public void UnlockDeviceEepromWriting() { }

    public void LockDeviceEepromWriting() { }

    public void ReparseDeviceEeprom() { }

    public void SetDeviceEepromBytes(int index, byte[] inputBytes) => inputBytes.CopyTo(_eeprom, index);

    public byte[] GetEepromBytes(int currentIndex, int length) => _eeprom.AsSpan(currentIndex, length).ToArray();

    public float ReadInputSignalArbitraryVectorSamplingFrequency(EChannel channel) => _frequency[(int)channel];
}
