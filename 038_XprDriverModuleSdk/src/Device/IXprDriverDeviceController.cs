/*
 * Declares what an XPR device controller offers on top of the general Kummenberg controller. It
 * covers reading the firmware and EEPROM version fields, the product serial number and the
 * temperature, and reading and writing raw EEPROM bytes. It also covers setting up the per-channel
 * arbitrary vector: selecting the input stage, writing point values, and setting sampling
 * frequency, unit type and run flags.
 */
using LorsaLix.Device;
using GeneralModuleCore.Dtos;
using XprDriverModuleSdk.Utils;

namespace XprDriverModuleSdk.Device;

/// <summary>
/// Controller interface for the <see cref="IXprDriverDeviceController" /> device.
/// </summary>
public interface IXprDriverDeviceController : ISpecificKummenbergDeviceController
{
    int GetBoardFirmwareId();

    string? GetProductSerialNumber();

    int GetBoardFirmwareBranch();

    char GetBoardFirmwareType();

    int GetBoardFirmwareMajorVersion();

    int GetBoardFirmwareMinorVersion();

    int GetBoardFirmwareRevisionVersion();

    int GetBoardFirmwareBuildVersion();

    int GetEepromVersion();

    int ReadTemperature();

    byte[] GetEepromBytes(int currentIndex, int length);

    void WriteInputSystemStageArbitraryVector(EChannel channel);

    /// <summary>
    /// requiredStartIndex defaults to 0 here, while the transporter's method has no default, so
    /// code calling the transporter directly must pass it.
    /// </summary>
    void WriteArbitraryVectorValues(EChannel channel, IList<float> values, int requiredStartIndex = 0);

    void WriteInputSignalArbitraryVectorRunning(bool channel0Runing, bool channel1Runing);

    void WriteInputSignalArbitraryVectorSamplingFrequency(EChannel channel, float frequency);

    void WriteInputSignalArbitraryVectorUnitType(EChannel channel, EUnitType unitType);

    bool ReadInputSignalArbitraryVectorRunning(EChannel channel);

    void UnlockDeviceEepromWriting();

    void LockDeviceEepromWriting();

    void ReparseDeviceEeprom();

    void SetDeviceEepromBytes(int index, byte[] inputBytes);

    float ReadInputSignalArbitraryVectorSamplingFrequency(EChannel channel);
}
