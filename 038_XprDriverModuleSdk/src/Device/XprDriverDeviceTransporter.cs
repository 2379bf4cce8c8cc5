/*
 * Turns XPR driver operations into register reads and writes and EEPROM byte transfers, using
 * helpers inherited from the Kummenberg transporter base class. Arbitrary-vector upload runs in a
 * fixed order: stop both channels, write the float samples in chunks of at most ten, then set that
 * channel's start and end index registers. Register choice mostly branches on EChannel, with any
 * value other than Channel0 treated as channel 1. Firmware, mode and EEPROM-write calls are
 * explicit interface members that forward to the base class.
 */
using LorsaLix;
using LorsaLix.Device;
using LorsaLix.Dtos;
using GeneralModuleCore.Dtos;
using GeneralModuleCore.Device.Kummenberg;
using XprDriverModuleSdk.Device.Registers;
using XprDriverModuleSdk.Utils;

namespace XprDriverModuleSdk.Device;

/// <summary>
/// Transporter class for the XPR driver device. Used by the
/// <see cref="XprDriverDeviceController"/> to access the low level driver to execute
/// commands on the hardware.
/// </summary>
public class XprDriverDeviceTransporter : AbstractKummenbergSpecificDeviceTransporter<XprDriverDeviceDriver,
        IXprDriverDeviceDriver, XprDriverRegisters>,
    IXprDriverDeviceTransporter
{
    /// <summary>
    /// This transporter adds no device-specific error states, and GetLoggerRegisters adds no logger
    /// registers.
    /// </summary>
    protected override IEnumerable<IDeviceErrorState> SpecificDeviceErrorList => [];

    protected override ILoggerRegister<TRegisters>[] GetLoggerRegisters<TRegisters>() => [];

    /// <summary>
    /// Explicit interface implementation, so these forwarders are reachable only through an
    /// IXprDriverDeviceTransporter reference.
    /// </summary>
    bool IXprDriverDeviceTransporter.ChangeModeToPro() => base.ChangeModeToPro();

    bool IXprDriverDeviceTransporter.ChangeModeToSimple() => base.ChangeModeToSimple();

    bool IXprDriverDeviceTransporter.GoToDfuMode() => base.GoToDfuMode();

    int IXprDriverDeviceTransporter.GetBoardFirmwareBranch() => base.GetBoardFirmwareBranch();

    char IXprDriverDeviceTransporter.GetBoardFirmwareType() => base.GetBoardFirmwareType();

    int IXprDriverDeviceTransporter.GetBoardFirmwareId() => base.GetBoardFirmwareId();

    int IXprDriverDeviceTransporter.GetBoardFirmwareMajorVersion() => base.GetBoardFirmwareMajorVersion();

    int IXprDriverDeviceTransporter.GetBoardFirmwareMinorVersion() => base.GetBoardFirmwareMinorVersion();

    int IXprDriverDeviceTransporter.GetBoardFirmwareRevisionVersion() => base.GetBoardFirmwareRevisionVersion();

    int IXprDriverDeviceTransporter.GetBoardFirmwareBuildVersion() => base.GetBoardFirmwareBuildVersion();

    int IXprDriverDeviceTransporter.GetEepromVersion() => base.GetEepromVersion();

    void IXprDriverDeviceTransporter.SetDeviceEepromBytes(int index, byte[] inputBytes) => base.SetDeviceEepromBytes(index, inputBytes);

    public string? GetProductSerialNumber()
    {
        // Reads eight bytes at the serial-number EEPROM index and returns null if the read gives
        // null. Otherwise all eight bytes are decoded as UTF-8, with nothing trimmed.
        byte[]? serialBytes = GetDeviceEepromBytes(XprDriverSdkConstants.SerialNumberEepromIndex, 8, false);
        return serialBytes is null ? null : System.Text.Encoding.UTF8.GetString(serialBytes);
    }

    public int ReadTemperature() => GetSingleRegisterValueInt(XprDriverRegisters.DeviceTemperature);

    /// <summary>
    /// Passes false for the third argument, as GetProductSerialNumber does.
    /// </summary>
    public byte[] GetEepromBytes(int currentIndex, int length) => GetDeviceEepromBytes(currentIndex, length, false);

    public float ReadInputSignalArbitraryVectorSamplingFrequency(EChannel channel) =>
        GetSingleRegisterValueFloat(channel == EChannel.Channel0
            ? XprDriverRegisters.Ism005VpuFrequencyChannel0
            : XprDriverRegisters.Ism005VpuFrequencyChannel1);

    /// <summary>
    /// Writes the unlock constant to the lock register; LockDeviceEepromWriting writes 0 to the
    /// same register.
    /// </summary>
    public void UnlockDeviceEepromWriting() =>
        SetRegisterValue(XprDriverRegisters.MirrorEepromLock, XprDriverSdkConstants.MirrorEepromUnlockValue);

    public void LockDeviceEepromWriting() => SetRegisterValue(XprDriverRegisters.MirrorEepromLock, 0);

    public void WriteInputSystemStageArbitraryVector(EChannel channel)
    {
        if (channel == EChannel.Channel0)
        {
            // The stage register gets the int value of the arbitrary-vector system-id enum member
            // for the same channel.
            SetRegisterValue(XprDriverRegisters.InputSignalStageSystemChannel0, (int)XprDriverRegisters.SystemIdS1ArbitraryVectorChannel0);
        }
        else
        {
            SetRegisterValue(XprDriverRegisters.InputSignalStageSystemChannel1, (int)XprDriverRegisters.SystemIdS1ArbitraryVectorChannel1);
        }
    }

    public void WriteArbitraryVectorValues(EChannel channel, IList<float> values, int requiredStartIndex)
    {
        // Stops playback on both channels, not only the target one, before any sample bytes are
        // written.
        WriteInputSignalArbitraryVectorRunning(false, false);
        const int maxNumPointsPerMessage = 10;
        int numberOfPoints = values.Count;
        // messageIndex counts points and steps by ten. For 25 values, messages start at points 0,
        // 10 and 20 and carry 10, 10 and 5 points.
        for (int messageIndex = 0; messageIndex < numberOfPoints; messageIndex += maxNumPointsPerMessage)
        {
            int currentNumberOfPoints = GetCurrentNumberOfPoints(numberOfPoints, messageIndex);
            SetPointsInSingleMessage((int)channel, values, requiredStartIndex, currentNumberOfPoints, messageIndex,
                numberOfPoints);
        }

        // Index registers are written only after every chunk has been sent.
        SetArbitraryVectorStartIndex(channel, requiredStartIndex, numberOfPoints);
        SetArbitraryVectorEndIndex(channel, requiredStartIndex, numberOfPoints);
    }

    private void SetArbitraryVectorStartIndex(EChannel channel, int startIndex, int numberOfPoints)
    {
        if (channel == EChannel.Channel0)
        {
            SetRegisterValue(XprDriverRegisters.Ism005VpuStartIndexChannel0, startIndex);
        }
        else
        {
            // For channel 1 the start is offset by numberOfPoints. With startIndex 0 and 25
            // points, channel 0 gets 0 to 25 and channel 1 gets 25 to 50.
            SetRegisterValue(XprDriverRegisters.Ism005VpuStartIndexChannel1, startIndex + numberOfPoints);
        }
    }

    private void SetArbitraryVectorEndIndex(EChannel channel, int startIndex, int numberOfPoints)
    {
        if (channel == EChannel.Channel0)
        {
            SetRegisterValue(XprDriverRegisters.Ism005VpuEndIndexChannel0, startIndex + numberOfPoints);
        }
        else
        {
            SetRegisterValue(XprDriverRegisters.Ism005VpuEndIndexChannel1, startIndex + 2 * numberOfPoints);
        }
    }

    /// <summary>
    /// Byte offset of a channel's block: 0 for channel 0, and for channel 1 four bytes per point.
    /// For example, 12 points place channel 1 at byte 48.
    /// </summary>
    private int GetStartIndex(int numberOfPoints, int channel) =>
        channel == 0 ? 0 : numberOfPoints * 4;

    /// <summary>
    /// Reads the ReparseEeprom register and discards the value.
    /// </summary>
    public void ReparseDeviceEeprom() => GetSingleRegisterValueInt(XprDriverRegisters.ReparseEeprom);

    /// <summary>
    /// Both run flags go out in one multi-register call, as 1 for running and 0 for stopped.
    /// </summary>
    public void WriteInputSignalArbitraryVectorRunning(bool channel0Running, bool channel1Running) =>
        SetMultipleRegistersValues(
        [
            new KeyValuePair<XprDriverRegisters, ValueType>(XprDriverRegisters.Ism005VpuRunChannel0,
                channel0Running ? 1 : 0),
            new KeyValuePair<XprDriverRegisters, ValueType>(XprDriverRegisters.Ism005VpuRunChannel1,
                channel1Running ? 1 : 0)
        ]);

    public void WriteInputSignalArbitraryVectorSamplingFrequency(EChannel channel, float frequency) =>
        SetRegisterValue(
            channel == EChannel.Channel0
                ? XprDriverRegisters.Ism005VpuFrequencyChannel0
                : XprDriverRegisters.Ism005VpuFrequencyChannel1, frequency);

    public void WriteInputSignalArbitraryVectorUnitType(EChannel channel, EUnitType unitType) =>
        SetRegisterValue(
            channel == EChannel.Channel0 ? XprDriverRegisters.Ism005VpuUnitChannel0 : XprDriverRegisters.Ism005VpuUnitChannel1,
            (int)unitType);

    /// <summary>
    /// Only a register value of exactly 1 reads as running.
    /// </summary>
    public bool ReadInputSignalArbitraryVectorRunning(EChannel channel) =>
        GetSingleRegisterValueInt(channel == EChannel.Channel0
            ? XprDriverRegisters.Ism005VpuRunChannel0
            : XprDriverRegisters.Ism005VpuRunChannel1) == 1;

    /// <summary>
    /// Passes the fixed base 9728 to SetVectorBytes, with index as the offset.
    /// </summary>
    public void SetVpmBytes(int index, byte[] inputBytes) => SetVectorBytes(9728, index, inputBytes);

    private static int GetCurrentNumberOfPoints(int numberOfPoints, int messageIndex)
    {
        // Points left from messageIndex, capped at ten. With 25 points, messageIndex 20 leaves 5.
        int num = numberOfPoints - messageIndex;

        if (num >= 10)
        {
            return 10;
        }

        return num;
    }

    /// <summary>
    /// messageIndex is a point index, so multiplying by four gives a byte offset.
    /// </summary>
    private int GetMessageOffset(int messageIndex) => messageIndex * 4;

    private void SetPointsInSingleMessage(int channel, IList<float> values, int requiredStartIndex,
        int currentNumberOfPoints, int messageIndex, int numberOfPoints)
    {
        // Four bytes per float sample.
        byte[] pointBytes = new byte[currentNumberOfPoints * 4];

        for (int i = 0; i < currentNumberOfPoints; i++)
        {
            // Each float's bytes go through LorsaLixConstants.ReverseArray before being copied
            // into the message buffer.
            byte[] value = BitConverter.GetBytes(values[messageIndex + i]);
            LorsaLixConstants.ReverseArray(value);

            Array.Copy(value, 0, pointBytes, i * 4, 4);
        }

        // Byte target = channel block + 4 * requiredStartIndex + message offset. For example, channel
        // 1 with 25 points and the message at index 10 gives 100 + 4s + 40.
        SetVpmBytes(GetStartIndex(numberOfPoints, channel) + requiredStartIndex * 4 + GetMessageOffset(messageIndex),
            pointBytes);
    }
}
