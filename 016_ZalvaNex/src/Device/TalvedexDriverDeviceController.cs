/*
 * Wraps a Talvedex driver transporter behind the device-controller interfaces and forwards nearly
 * every read and write straight to it. The constructor uses a dummy transporter when the SDK's
 * development flag is set and the real transporter otherwise. AssignProducts is the only method
 * with logic of its own. It reads the lens serial number, checks the transporter's status list for
 * a disconnection, and then either clears the product list or fills it with one entry whose type
 * comes from the lens categorization service. Property arrays are built on demand from stored
 * electronics data plus a live firmware read.
 */
using GeneralModuleCore.Device;
using GeneralModuleCore.Device.Talvedex;
using GeneralModuleCore.Device.Properties;
using GeneralModuleCore.Services;
using ZalvaNex.Services;
using ZalvaNex.Utils;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace ZalvaNex.Device;

/// <summary>
/// Controller for managing Talvedex driver devices.
/// </summary>
/// <remarks>
/// This class extends <see cref="AbstractDeviceController{T}"/>.
/// It implements <see cref="ITalvedexDriverDeviceController"/>
/// </remarks>
public class TalvedexDriverDeviceController : AbstractDeviceController<ITalvedexDriverDeviceTransporter>, ITalvedexDriverDeviceController
{
    /// <summary>
    /// Maps a lens serial number to a product type string. It is created once in the constructor
    /// and used only by AssignProducts.
    /// </summary>
    private readonly ILensCategorizationService _lensCategorizationService;

    public TalvedexDriverDeviceController(ElectronicProperties electronicsType, bool isEthernetConnection)
    {
        // The connection flag reaches only the real transporter, because the dummy is built
        // without arguments.
        _transporter = TalvedexDriverSdkConstants.IsDevelopment ? new DummyTalvedexDriverDeviceTransporter() : new TalvedexDeviceTransporter(isEthernetConnection);
        _lensCategorizationService = new TalvedexLensCategorizationService();
        ElectronicsType = electronicsType;
        // Starts empty, so callers see no products until AssignProducts has run.
        ProductTypesList = new ProductProperties[] { };
    }

    /// <summary>
    /// The result is always either empty or exactly one entry. For example, serial "S1" categorized
    /// as type T gives one ProductProperties with type T and serial "S1".
    /// </summary>
    public void AssignProducts(bool isPeriodic = false)
    {
        var lensSerialNumber = GetLensSerialNumber();

        // Prevents infinite loaders when the controller reads from a device that has been disconnected
        if (lensSerialNumber == null || IsDeviceDisconnected())
        {
            // A fresh empty array replaces any earlier entry, so a lens that has been unplugged
            // does not stay listed.
            ProductTypesList = new ProductProperties[] { };
            return;
        }

        string productType = _lensCategorizationService.CategorizeLens(lensSerialNumber);
        ProductTypesList = new ProductProperties[]
        {
            new ProductProperties(new ProductType(productType), lensSerialNumber)
        };
    }

    /// <summary>
    /// Asks the transporter for its status again on every call and returns true at the first
    /// DeviceIsDisconnected entry. An empty status list counts as connected.
    /// </summary>
    private bool IsDeviceDisconnected()
    {
        foreach (IDeviceErrorState error in GetDeviceErrorsAndWarnings())
        {
            if (error is Errors.DeviceIsDisconnected)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// This overload and the port overload below both return the transporter's own success value
    /// unchanged.
    /// </summary>
    public bool Connect(IIpAddressPortPair ipPair)
    {
        return _transporter.Connect(ipPair);
    }

    /// <summary>
    /// Always true, so this controller never blocks a product refresh.
    /// </summary>
    public bool IsProductRefreshAllowed()
    {
        return true;
    }

    public ElectronicProperties ElectronicsType { get; }

    public bool Connect(IDevicePort port)
    {
        return _transporter.Connect(port);
    }

    public ProductProperties[] ProductTypesList { get; private set; }

    /// <summary>
    /// Type and serial come from the stored ElectronicsType, but the firmware version is read from
    /// the transporter each time. Building these properties therefore costs a device read.
    /// </summary>
    public IProperty[] GetElectronicProperties()
    {
        return new IProperty[]
        {
            new ElectronicTypeProperty(ElectronicsType.Type.Type),
            new ElectronicSerialNumberProperty(ElectronicsType.SerialNumber),
            new Properties.FirmwareVersionProperty(GetFirmwareVersion()),
        };
    }

    public string GetLensModel()
    {
        return _transporter.GetLensModel();
    }
    public string GetFirmwareVersion()
    {
        return _transporter.GetFirmwareVersion();
    }

    public float ReadActualFocalPower()
    {
        return _transporter.ReadActualFocalPower();
    }

    public float ReadMinimumFocalPower()
    {
        return _transporter.ReadMinimumFocalPower();
    }

    public float ReadMaximumFocalPower()
    {
        return _transporter.ReadMaximumFocalPower();
    }

    public void WriteFocalPowerContinuousMode(float focalPower)
    {
        _transporter.WriteFocalPowerContinuousMode(focalPower);
    }

    public void WriteFocalPowerNoResponseContinuousMode(float focalPower)
    {
        _transporter.WriteFocalPowerNoResponseContinuousMode(focalPower);
    }

    public void WriteActiveIdleFocalPowerSwitchedMode(float activeFocalPower, float idleFocalPower)
    {
        _transporter.WriteActiveIdleFocalPowerSwitchedMode(activeFocalPower, idleFocalPower);
    }

    public void WriteTriggerSenseFlag(bool activeFlag)
    {
        _transporter.WriteTriggerSenseFlag(activeFlag);
    }

    public bool ReadTriggerSenseFlag()
    {
        return _transporter.ReadTriggerSenseFlag();
    }

    public float ReadActiveFocalPower()
    {
        return _transporter.ReadActiveFocalPower();
    }

    public float ReadIdleFocalPower()
    {
        return _transporter.ReadIdleFocalPower();
    }

    public void SaveConfigurationToMemory()
    {
        _transporter.SaveConfigurationToMemory();
    }

    public void ClearConfiguration()
    {
        _transporter.ClearConfiguration();
    }

    public string[] ReadConfiguration()
    {
        return _transporter.ReadConfiguration();
    }

    /// <summary>
    /// Returns the transporter's mode value unchanged.
    /// </summary>
    public ETalvedexDriverMode ReaDriverMode()
    {
        return _transporter.ReaDriverMode();
    }

    public void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower,
        float maximumFocalPower)
    {
        _transporter.SetNoEepromConfiguration(minimumCurrentValue, maximumCurrentValue, minimumFocalPower, maximumFocalPower);
    }

    public float ReadTemperature()
    {
        return _transporter.ReadTemperature();
    }

    public void WriteWaveformRange(float rangeMaxValue, float rangeMinValue)
    {
        _transporter.WriteWaveformRange(rangeMaxValue, rangeMinValue);
    }

    /// <summary>
    /// A staircase left at its default of 0 is still passed through to the transporter.
    /// </summary>
    public void WriteWaveformParameters(ETalvedexDriverMode waveform, int period, int staircase = 0)
    {
        _transporter.WriteWaveformParameters(waveform, period, staircase);
    }

    public void SetProgrammableStepCount(int stepPointsCount)
    {
        _transporter.SetProgrammableStepCount(stepPointsCount);
    }

    public void SetProgrammableStep(int index, float focalPower, float time)
    {
        _transporter.SetProgrammableStep(index, focalPower, time);
    }

    public void TurnOffNonLinearAnalogTransition()
    {
        _transporter.TurnOffNonLinearAnalogTransition();
    }

    public void SetAnalogMode()
    {
        _transporter.SetAnalogMode();
    }

    public void SetAnalogNumberOfPoints(int pointsCount)
    {
        _transporter.SetAnalogNumberOfPoints(pointsCount);
    }

    public void SetAnalogPoint(int index, float voltage, float focalPower)
    {
        _transporter.SetAnalogPoint(index, voltage, focalPower);
    }

    public float ReadActualAnalogInputVoltage()
    {
        return _transporter.ReadActualAnalogInputVoltage();
    }

    /// <summary>
    /// The index and length reach the transporter without any bounds check here. The same holds for
    /// SetEepromBytes.
    /// </summary>
    public byte[] GetEepromBytes(int index, int length)
    {
        return _transporter.GetEepromBytes(index, length);
    }

    public void SetEepromBytes(int index, byte[] bytes)
    {
        _transporter.SetEepromBytes(index, bytes);
    }

    /// <summary>
    /// Built only from the product passed in; it does not look at ProductTypesList.
    /// </summary>
    public IProperty[] GetProductProperties(ProductProperties product)
    {
        return new IProperty[]
        {
            new ProductTypeProperty(product.Type.Type),
            new ProductSerialNumberProperty(product.SerialNumber)
        };
    }

    /// <summary>
    /// This is also the source IsDeviceDisconnected scans, so a disconnection shows up both here
    /// and in AssignProducts.
    /// </summary>
    public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
    {
        return _transporter.GetDeviceStatus();
    }

    public void ResetErrorFlags()
    {
        // Does nothing
    }

    public override void CleanUpDevice()
    {
        // Does nothing
    }

    /// <summary>
    /// A null result makes AssignProducts clear the product list.
    /// </summary>
    public string? GetLensSerialNumber()
    {
        return _transporter.GetLensSerialNumber();
    }

    /// <summary>
    /// These explicit interface members pass IDeviceController calls on to the
    /// AbstractDeviceController base implementations.
    /// </summary>
    void IDeviceController.Disconnect(bool cleanUp) => base.Disconnect(cleanUp);
    bool IDeviceController.IsConnected() => base.IsConnected();
    bool IDeviceController.Reconnect() => base.Reconnect();
}
