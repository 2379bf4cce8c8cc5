using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GeneralModuleCore.Device.Gardasoft;
using GeneralModuleCore.Device.Talvedex;
using LorsaLix.Device;
using LorsaLix.Dtos;
using ZalvaNex.Device.Errors;

namespace ZalvaNex.Device;

/// <summary>
/// Talks to the driver in its text protocol: one command line, one answer line (see
/// AbstractGardasoftGeneralDriver). A read is the key alone ("FP") and is answered with the value;
/// a write is the key followed by its values, separated by commas ("FP1.5"), and is answered "OK".
/// Numbers use the invariant culture. Keys: LS lens serial number, LM lens model, FP focal power,
/// FPMIN/FPMAX focal power range, AF/IF active/idle focal power of switched mode, FL trigger sense
/// (0 = active), MD mode (ETalvedexDriverMode), TE temperature, CF configuration (the lines of it
/// joined by ';'), SV save the configuration, CL clear it, NE limits without lens EEPROM (minimum
/// current, maximum current, minimum focal power, maximum focal power), WR waveform range
/// (maximum, minimum), WF waveform (mode, period, staircase), SC/ST step count and step (index,
/// focal power, time), NL non-linear analog transition (0 = off), AC/AP analog point count and
/// point (index, voltage, focal power), AV analog input voltage, ER/EW lens EEPROM read
/// (index, length) and write (index, bytes), the bytes as hexadecimal text.
/// </summary>
public class TalvedexDeviceTransporter : AbstractGardasoftGeneralTransporter<ITalvedexDeviceDriver>, ITalvedexDriverDeviceTransporter
{
    /// <summary>
    /// An Ethernet driver is reached through Connect(IIpAddressPortPair), a serial one through
    /// Connect(IDevicePort); both links carry the same protocol, so the flag changes nothing here.
    /// </summary>
    public TalvedexDeviceTransporter(bool isEthernetConnection)
    {
        Driver = new TalvedexDeviceDriver();
    }

    public bool Connect(IIpAddressPortPair ipPair) => Driver.ConnectLocked($"{ipPair.IpAddress}:{ipPair.Port}");

    /// <summary>
    /// Null when the driver gives no answer (no lens or no driver).
    /// </summary>
    public string GetLensSerialNumber() => Driver.SendCommandWithResponseLocked("LS");

    public string GetLensModel() => Read("LM");

    public float ReadActualFocalPower() => ReadFloat("FP");

    public float ReadMinimumFocalPower() => ReadFloat("FPMIN");

    public float ReadMaximumFocalPower() => ReadFloat("FPMAX");

    public void WriteFocalPowerContinuousMode(float focalPower) => Write("FP", focalPower);

    /// <summary>
    /// Does not wait for the answer, so a fast sequence of values is not slowed down.
    /// </summary>
    public void WriteFocalPowerNoResponseContinuousMode(float focalPower) =>
        Driver.SendCommandWithNoResponseLocked("FP" + Format(focalPower));

    public void WriteActiveIdleFocalPowerSwitchedMode(float activeFocalPower, float idleFocalPower)
    {
        Write("AF", activeFocalPower);
        Write("IF", idleFocalPower);
    }

    public void WriteTriggerSenseFlag(bool activeFlag) => Write("FL", activeFlag ? 0 : 1);

    public bool ReadTriggerSenseFlag() => ReadInt("FL") == 0;

    public float ReadActiveFocalPower() => ReadFloat("AF");

    public float ReadIdleFocalPower() => ReadFloat("IF");

    public void SaveConfigurationToMemory() => Write("SV");

    public void ClearConfiguration() => Write("CL");

    public string[] ReadConfiguration() => Read("CF").Split(';');

    public ETalvedexDriverMode ReaDriverMode() => (ETalvedexDriverMode)ReadInt("MD");

    public void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower, float maximumFocalPower) =>
        Write("NE", minimumCurrentValue, maximumCurrentValue, minimumFocalPower, maximumFocalPower);

    public float ReadTemperature() => ReadFloat("TE");

    public void WriteWaveformRange(float rangeMaxValue, float rangeMinValue) => Write("WR", rangeMaxValue, rangeMinValue);

    public void WriteWaveformParameters(ETalvedexDriverMode waveform, int period, int staircase = 0) =>
        Write("WF", (int)waveform, period, staircase);

    public void SetProgrammableStepCount(int stepPointsCount) => Write("SC", stepPointsCount);

    public void SetProgrammableStep(int index, float focalPower, float time) => Write("ST", index, focalPower, time);

    public void TurnOffNonLinearAnalogTransition() => Write("NL", 0);

    public void SetAnalogMode() => Write("MD", (int)ETalvedexDriverMode.Analog);

    public void SetAnalogNumberOfPoints(int pointsCount) => Write("AC", pointsCount);

    public void SetAnalogPoint(int index, float voltage, float focalPower) => Write("AP", index, voltage, focalPower);

    public float ReadActualAnalogInputVoltage() => ReadFloat("AV");

    public byte[] GetEepromBytes(int index, int length) => Convert.FromHexString(Read("ER" + Format(index, length)));

    public void SetEepromBytes(int index, byte[] bytes) => Write("EW", index, Convert.ToHexString(bytes));

    /// <summary>
    /// DeviceIsDisconnected when the driver does not answer its version query, else no error.
    /// </summary>
    public IDeviceErrorState[] GetDeviceStatus() =>
        GetFirmwareVersion() == null ? new IDeviceErrorState[] { new DeviceIsDisconnected() } : new IDeviceErrorState[] { };

    private string Read(string key) =>
        Driver.SendCommandWithResponseLocked(key) ?? throw new IOException($"The driver did not answer \"{key}\".");

    private float ReadFloat(string key) => float.Parse(Read(key), CultureInfo.InvariantCulture);

    private int ReadInt(string key) => int.Parse(Read(key), CultureInfo.InvariantCulture);

    /// <summary>
    /// Throws when the driver does not acknowledge the command with "OK".
    /// </summary>
    private void Write(string key, params object[] values)
    {
        var answer = Read(key + Format(values));
        if (answer != "OK")
        {
            throw new IOException($"The driver refused \"{key}\": {answer}");
        }
    }

    private static string Format(params object[] values) =>
        string.Join(",", values.Select(value => Convert.ToString(value, CultureInfo.InvariantCulture)));
}
