/*
 * Implements the Talvedex driver transporter without touching any device. Every read returns a
 * fixed value, every write or setup call does nothing, and a single boolean tracks connection
 * state across Connect, Disconnect and Reconnect. The controller in this document picks this class
 * when TalvedexDriverSdkConstants.IsDevelopment is set, so the code above the transporter can run
 * without hardware.
 */
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace ZalvaNex.Device;

public class DummyTalvedexDriverDeviceTransporter : ITalvedexDriverDeviceTransporter
{
    /// <summary>
    /// The only state the class keeps. The port Connect and Reconnect set it, Disconnect clears it,
    /// and IsConnected reads it.
    /// </summary>
    private bool _connected = false;

    public bool Connect(IDevicePort port)
    {
        // Assigns and returns true in one expression, so connecting never fails whatever port is
        // passed.
        return _connected = true;
    }

    public void Disconnect()
    {
        _connected = false;
    }

    public bool IsConnected()
    {
        return _connected;
    }

    public bool Reconnect()
    {
        return _connected = true;
    }

    public string GetElectronicSerialNumber()
    {
        return "SNAB1234";
    }

    public string GetLensSerialNumber()
    {
        return "LENS1234";
    }

    public string GetFirmwareVersion()
    {
        return "CL190 (HW01) V001";
    }

    /// <summary>
    /// The fixed powers are consistent with each other: the actual power of 15 lies between the
    /// minimum of 10 and the maximum of 20.
    /// </summary>
    public float ReadActualFocalPower()
    {
        return 15.0f;
    }

    public float ReadMinimumFocalPower()
    {
        return 10.0f;
    }

    public float ReadMaximumFocalPower()
    {
        return 20.0f;
    }

    public void WriteFocalPowerContinuousMode(float focalPower) { }
    public void WriteActiveIdleFocalPowerSwitchedMode(float activeFocalPower, float idleFocalPower) { }
    public void WriteTriggerSenseFlag(bool activeFlag) { }
    public bool ReadTriggerSenseFlag()
    {
        return true;
    }

    /// <summary>
    /// The active power of 12 and the idle power of 10 also fall inside the 10 to 20 range reported
    /// above.
    /// </summary>
    public float ReadActiveFocalPower()
    {
        return 12.0f;
    }

    public float ReadIdleFocalPower()
    {
        return 10.0f;
    }

    public void SaveConfigurationToMemory() { }
    public void ClearConfiguration() { }
    public string[] ReadConfiguration()
    {
        return new string[] { };
    }

    public ETalvedexDriverMode ReaDriverMode()
    {
        return ETalvedexDriverMode.ContinuousMode;
    }

    public void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower, float maximumFocalPower) { }

    public float ReadTemperature()
    {
        return 20.0f;
    }

    public void WriteWaveformRange(float rangeMaxValue, float rangeMinValue) { }
    public void WriteWaveformParameters(ETalvedexDriverMode waveform, int period, int staircase = 0) { }
    public void SetProgrammableStepCount(int stepPointsCount) { }
    public void SetProgrammableStep(int index, float focalPower, float time) { }
    public void TurnOffNonLinearAnalogTransition() { }
    public void SetAnalogMode() { }
    public void SetAnalogNumberOfPoints(int pointsCount) { }
    public void SetAnalogPoint(int index, float voltage, float focalPower) { }

    /// <summary>
    /// Returns true without setting _connected, so IsConnected stays false after this overload
    /// until the port Connect or Reconnect runs.
    /// </summary>
    public bool Connect(IIpAddressPortPair ipPair)
    {
        return true;
    }

    public string GetLensModel()
    {
        return "EL-16-40-TC";
    }

    public float ReadActualAnalogInputVoltage()
    {
        return 0.0f;
    }

    public byte[] GetEepromBytes(int index, int length)
    {
        return new byte[] { };
    }

    public void SetEepromBytes(int index, byte[] bytes) { }

    /// <summary>
    /// With an empty status list, the controller's disconnection check finds no error, so
    /// AssignProducts goes on to categorize the fixed lens serial number.
    /// </summary>
    public IDeviceErrorState[] GetDeviceStatus()
    {
        return new IDeviceErrorState[] { };
    }

    public void WriteFocalPowerNoResponseContinuousMode(float focalPower) { }
}
