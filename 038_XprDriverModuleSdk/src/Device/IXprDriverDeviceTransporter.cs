/*
 * Declares the low-level operations the XPR controller forwards to: mode switches, firmware and
 * EEPROM version reads, serial number and temperature reads, EEPROM byte access and arbitrary
 * vector register access per channel.
 */
using LorsaLix.Device;
using GeneralModuleCore.Dtos;
using XprDriverModuleSdk.Utils;

namespace XprDriverModuleSdk.Device;

/// <summary>
/// Interface for the low level transporter of the XPR driver device.
/// </summary>
public interface IXprDriverDeviceTransporter : IDeviceTransporter
{
    /// <summary>
    /// The mode calls return a success flag, but the controller's Connect does not check the
    /// pro-mode result.
    /// </summary>
    bool ChangeModeToPro();
    bool ChangeModeToSimple();
    bool GoToDfuMode();

    int GetBoardFirmwareBranch();

    char GetBoardFirmwareType();

    int GetBoardFirmwareId();

    int GetBoardFirmwareMajorVersion();

    int GetBoardFirmwareMinorVersion();

    int GetBoardFirmwareRevisionVersion();

    int GetBoardFirmwareBuildVersion();

    int GetEepromVersion();

    string? GetProductSerialNumber();

    int ReadTemperature();

    void WriteInputSystemStageArbitraryVector(EChannel channel);

    void WriteArbitraryVectorValues(EChannel channel, IList<float> values, int requiredStartIndex);

    void WriteInputSignalArbitraryVectorRunning(bool channel0Running, bool channel1Running);

    void WriteInputSignalArbitraryVectorSamplingFrequency(EChannel channel, float frequency);

    void WriteInputSignalArbitraryVectorUnitType(EChannel channel, EUnitType unitType);

    bool ReadInputSignalArbitraryVectorRunning(EChannel channel);

    void UnlockDeviceEepromWriting();

    void LockDeviceEepromWriting();

    void ReparseDeviceEeprom();

    void SetDeviceEepromBytes(int index, byte[] inputBytes);

    byte[] GetEepromBytes(int currentIndex, int length);

    float ReadInputSignalArbitraryVectorSamplingFrequency(EChannel channel);
}
