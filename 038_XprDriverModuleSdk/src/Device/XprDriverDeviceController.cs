/*
 * Controls one XPR device by delegating nearly every call to an IXprDriverDeviceTransporter chosen
 * at construction: the hardware transporter, or a dummy one in development mode. Connect opens the
 * port and switches the device to pro mode, and CleanUpDevice switches it back to simple mode.
 * AssignProducts reads the product serial number and turns it into a single-entry
 * ProductTypesList. GetElectronicProperties builds the board version text from six separate
 * firmware reads: major 1, minor 2, build 3, id 12345, branch 7, type 'R' give "1.2.3 (123-07-R)".
 * The id is integer-divided by 100 and the branch is padded to two digits.
 */
using LorsaLix.Device;
using LorsaLix.Dtos;
using GeneralModuleCore.Dtos;
using GeneralModuleCore.Device.Properties;
using GeneralModuleCore.Device;
using XprDriverModuleSdk.Device.Properties;
using XprDriverModuleSdk.Utils;
using XprDriverModuleSdk.Services;
using BoardVersionProperty = XprDriverModuleSdk.Device.Properties.BoardVersionProperty;

namespace XprDriverModuleSdk.Device;

/// <summary>
/// Contains all methods to control a connection of an XPR device.
/// </summary>
public class XprDriverDeviceController : AbstractDeviceController<IXprDriverDeviceTransporter>, IXprDriverDeviceController
{
    /// <summary>
    /// Maps a product serial number to the product type name used in AssignProducts.
    /// </summary>
    private GeneralModuleCore.Services.IXprCategorizationService
        _xprCategorizationService = new XprDriverXprCategorizationService();

    /// <summary>
    /// Creates a controller for an XPR device.
    /// </summary>
    /// <param name="electronicsType">The electronic of this device.</param>
    public XprDriverDeviceController(ElectronicProperties electronicsType)
    {
        // IsDevelopment is a mutable static field read only here, so it must be set before the
        // controller is constructed; changing it later leaves an existing controller's transporter
        // unchanged.
        if (!XprDriverSdkConstants.IsDevelopment)
        {
            _transporter = new XprDriverDeviceTransporter();
        }
        else
        {
            _transporter = new DummyXprDriverDeviceTransporter();
        }

        ElectronicsType = electronicsType;
    }

    /// <inheritdoc />
    public ElectronicProperties ElectronicsType { get; }

    /// <inheritdoc />
    public ProductProperties[] ProductTypesList { get; private set; } = [];

    /// <inheritdoc />
    public void AssignProducts(bool isPeriodic = false)
    {
        // Each call reads the serial from the device again instead of reusing the earlier result,
        // so the list always reflects the latest read.
        string? productSerialNumber = GetProductSerialNumber();

        // A null serial, returned when the EEPROM read yields no bytes, clears the list rather
        // than keeping the previous product.
        if (productSerialNumber is not null)
        {
            // The categorization service maps the serial to a product type name, and that name
            // plus the same serial string form the only entry in the list.
            string productType = _xprCategorizationService.CategorizeXpr(productSerialNumber);
            ProductTypesList =
            [
                new ProductProperties(new ProductType(productType), productSerialNumber)
            ];
        }
        else
        {
            ProductTypesList = [];
        }
    }

    /// <inheritdoc />
    public bool Connect(IIpAddressPortPair ipPair) => false;

    /// <inheritdoc />
    public bool IsProductRefreshAllowed() => true;

    /// <inheritdoc />
    public bool Connect(IDevicePort port)
    {
        // Only port connections are supported; the IP overload always returns false.
        bool connected = _transporter.Connect(port);

        if (connected)
        {
            // Pro mode is requested only after a successful connect; its return value is not
            // checked, so the connect result alone decides what Connect returns.
            _transporter.ChangeModeToPro();
        }

        return connected;
    }

    /// <inheritdoc />
    public IProperty[] GetElectronicProperties() =>
    [
        new ElectronicTypeProperty(ElectronicsType.Type.Type),
        new ElectronicSerialNumberProperty(ElectronicsType.SerialNumber),
        new BoardVersionProperty(
            $"{GetBoardFirmwareMajorVersion()}.{GetBoardFirmwareMinorVersion()}.{GetBoardFirmwareBuildVersion()} " +
            $"({GetBoardFirmwareId() / 100}-{GetBoardFirmwareBranch():D2}-{GetBoardFirmwareType()})")
    ];

    /// <inheritdoc />
    public int GetBoardFirmwareId() => _transporter.GetBoardFirmwareId();

    /// <inheritdoc />
    public int GetBoardFirmwareBranch() => _transporter.GetBoardFirmwareBranch();

    /// <inheritdoc />
    public char GetBoardFirmwareType() => _transporter.GetBoardFirmwareType();

    /// <inheritdoc />
    public int GetBoardFirmwareMajorVersion() => _transporter.GetBoardFirmwareMajorVersion();

    /// <inheritdoc />
    public int GetBoardFirmwareMinorVersion() => _transporter.GetBoardFirmwareMinorVersion();

    /// <inheritdoc />
    public int GetBoardFirmwareRevisionVersion() => _transporter.GetBoardFirmwareRevisionVersion();

    /// <inheritdoc />
    public int GetBoardFirmwareBuildVersion() => _transporter.GetBoardFirmwareBuildVersion();

    /// <inheritdoc />
    public int GetEepromVersion() => _transporter.GetEepromVersion();

    /// <inheritdoc />
    public int ReadTemperature() => _transporter.ReadTemperature();

    /// <inheritdoc />
    public byte[] GetEepromBytes(int currentIndex, int length) => _transporter.GetEepromBytes(currentIndex, length);

    /// <inheritdoc />
    public void WriteInputSystemStageArbitraryVector(EChannel channel) => _transporter.WriteInputSystemStageArbitraryVector(channel);

    /// <inheritdoc />
    public void WriteArbitraryVectorValues(EChannel channel, IList<float> values, int requiredStartIndex = 0) =>
        _transporter.WriteArbitraryVectorValues(channel, values, requiredStartIndex);

    /// <inheritdoc />
    public void WriteInputSignalArbitraryVectorRunning(bool channel0Running, bool channel1Running) =>
        _transporter.WriteInputSignalArbitraryVectorRunning(channel0Running, channel1Running);

    /// <inheritdoc />
    public void WriteInputSignalArbitraryVectorSamplingFrequency(EChannel channel, float frequency) =>
        _transporter.WriteInputSignalArbitraryVectorSamplingFrequency(channel, frequency);

    /// <inheritdoc />
    public void WriteInputSignalArbitraryVectorUnitType(EChannel channel, EUnitType unitType) =>
        _transporter.WriteInputSignalArbitraryVectorUnitType(channel, unitType);

    /// <inheritdoc />
    public bool ReadInputSignalArbitraryVectorRunning(EChannel channel) => _transporter.ReadInputSignalArbitraryVectorRunning(channel);

    /// <inheritdoc />
    public void UnlockDeviceEepromWriting() => _transporter.UnlockDeviceEepromWriting();

    /// <inheritdoc />
    public void LockDeviceEepromWriting() => _transporter.LockDeviceEepromWriting();

    /// <inheritdoc />
    public void ReparseDeviceEeprom() => _transporter.ReparseDeviceEeprom();

    /// <inheritdoc />
    public void SetDeviceEepromBytes(int index, byte[] inputBytes) => _transporter.SetDeviceEepromBytes(index, inputBytes);

    /// <inheritdoc />
    public float ReadInputSignalArbitraryVectorSamplingFrequency(EChannel channel) =>
        _transporter.ReadInputSignalArbitraryVectorSamplingFrequency(channel);

    /// <inheritdoc />
    public IProperty[] GetProductProperties(ProductProperties product) =>
    [
        new ProductTypeProperty(product.Type.Type),
        new ProductSerialNumberProperty(product.SerialNumber),
        new EepromVersionProperty(GetEepromVersion().ToString())
    ];

    /// <inheritdoc />
    public IDeviceErrorState[] GetDeviceErrorsAndWarnings() => [];

    /// <inheritdoc />
    public void ResetErrorFlags()
    {
        // Do not reset device specific error flags since these do not exist
    }

    /// <inheritdoc />
    public override void CleanUpDevice()
    {
        // Returns the device to simple mode, reversing the pro-mode switch made in Connect.
        ChangeModeToSimple();
    }

    /// <inheritdoc />
    public bool GoToDfuMode() => _transporter.GoToDfuMode();

    /// <inheritdoc />
    public bool ChangeModeToPro() => _transporter.ChangeModeToPro();

    /// <inheritdoc />
    public bool ChangeModeToSimple() => _transporter.ChangeModeToSimple();

    /// <inheritdoc />
    public string? GetElectronicSerialNumber() => _transporter.GetElectronicSerialNumber();

    /// <inheritdoc />
    public string? GetProductSerialNumber() => _transporter.GetProductSerialNumber();
}
