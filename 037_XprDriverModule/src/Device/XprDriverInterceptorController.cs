/*
 * Wraps a device controller it builds itself and hands every call straight to it, so callers see
 * the same results as if they used that controller directly. The constructor creates the inner
 * controller from the given electronics type, and each property and method then forwards its
 * arguments unchanged and returns the inner result unchanged. The wrapper adds no state, checks or
 * ordering of its own, so any call order the device needs is the caller's concern.
 */
using System.Collections.Generic;
using GeneralModuleCore.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;
using XprDriverModuleSdk.Device;
using XprDriverModuleSdk.Utils;

namespace XprDriverModule.Device
{
    /// <summary>
    /// demonstrator of an intercepted controller class
    /// </summary>
    public class XprDriverInterceptorController : IXprDriverInterceptorController
    {
        /// <summary>
        /// The single controller every member delegates to; it is assigned only in the constructor,
        /// so all later calls reach the same device instance.
        /// </summary>
        private IXprDriverDeviceController _sourceController;

        /// <summary>
        /// The electronics type is handed to the new inner controller, and the ElectronicsType
        /// property below reads it back from that controller rather than storing its own copy.
        /// </summary>
        public XprDriverInterceptorController(ElectronicProperties electronicsType)
        {
            _sourceController = new XprDriverDeviceController(electronicsType);
        }

        public ElectronicProperties ElectronicsType => _sourceController.ElectronicsType;
        public ProductProperties[] ProductTypesList => _sourceController.ProductTypesList;

        /// <summary>
        /// This overload and the one taking an address-and-port pair both forward to the matching
        /// overload on the inner controller, which decides how the connection is made.
        /// </summary>
        public bool Connect(IDevicePort port) => _sourceController.Connect(port);

        /// <summary>
        /// The default of false is forwarded explicitly, so a caller that omits the argument passes
        /// false to the inner controller.
        /// </summary>
        public void AssignProducts(bool isPeriodic = false) => _sourceController
            .AssignProducts(isPeriodic);

        public bool Connect(IIpAddressPortPair ipPair) => _sourceController.Connect(ipPair);

        public bool IsProductRefreshAllowed() => _sourceController.IsProductRefreshAllowed();

        public void Disconnect(bool cleanUp) => _sourceController.Disconnect(cleanUp);

        public bool IsConnected() => _sourceController.IsConnected();

        public bool Reconnect() => _sourceController.Reconnect();

        public IProperty[] GetElectronicProperties() => _sourceController
            .GetElectronicProperties();

        public IProperty[] GetProductProperties(ProductProperties product) => _sourceController
            .GetProductProperties(product);

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings() => _sourceController.GetDeviceErrorsAndWarnings();

        public void ResetErrorFlags() => _sourceController.ResetErrorFlags();

        public void CleanUpDevice() => _sourceController.CleanUpDevice();
        public bool GoToDfuMode() => _sourceController.GoToDfuMode();
        public bool ChangeModeToPro() => _sourceController.ChangeModeToPro();
        public bool ChangeModeToSimple() => _sourceController.ChangeModeToSimple();

        public string GetElectronicSerialNumber() => _sourceController.GetElectronicSerialNumber();

        /// <summary>
        /// The firmware identity comes back in parts, one call each for id, branch, type, major,
        /// minor, revision and build; a caller building a full version string makes several calls
        /// to the device.
        /// </summary>
        public int GetBoardFirmwareId() => _sourceController.GetBoardFirmwareId();
        public int GetBoardFirmwareBranch() => _sourceController.GetBoardFirmwareBranch();
        public char GetBoardFirmwareType() => _sourceController.GetBoardFirmwareType();
        public int GetBoardFirmwareMajorVersion() => _sourceController.GetBoardFirmwareMajorVersion();
        public int GetBoardFirmwareMinorVersion() => _sourceController.GetBoardFirmwareMinorVersion();
        public int GetBoardFirmwareRevisionVersion() => _sourceController.GetBoardFirmwareRevisionVersion();
        public int GetBoardFirmwareBuildVersion() => _sourceController.GetBoardFirmwareBuildVersion();

        public int GetEepromVersion() => _sourceController.GetEepromVersion();
        public int ReadTemperature() => _sourceController.ReadTemperature();

        public byte[] GetEepromBytes(int currentIndex, int length) => _sourceController.GetEepromBytes(currentIndex, length);

        public void WriteInputSystemStageArbitraryVector(EChannel channel) => _sourceController.WriteInputSystemStageArbitraryVector(channel);

        /// <summary>
        /// The start index defaults to 0 here and is passed on as given, so an omitted index writes
        /// from the start of the vector.
        /// </summary>
        public void WriteArbitraryVectorValues(EChannel channel, IList<float> values, int requiredStartIndex = 0) => _sourceController.WriteArbitraryVectorValues(channel, values, requiredStartIndex);
        /// <summary>
        /// Sets the running flag for both channels in one call, while the matching read below
        /// queries one channel at a time.
        /// </summary>
        public void WriteInputSignalArbitraryVectorRunning(bool channel0Running, bool channel1Running) => _sourceController.WriteInputSignalArbitraryVectorRunning(channel0Running, channel1Running);
        public void WriteInputSignalArbitraryVectorSamplingFrequency(EChannel channel, float frequency) => _sourceController.WriteInputSignalArbitraryVectorSamplingFrequency(channel, frequency);

        public void WriteInputSignalArbitraryVectorUnitType(EChannel channel, EUnitType unitType) => _sourceController.WriteInputSignalArbitraryVectorUnitType(channel, unitType);

        public bool ReadInputSignalArbitraryVectorRunning(EChannel channel) => _sourceController.ReadInputSignalArbitraryVectorRunning(channel);
        /// <summary>
        /// The EEPROM unlock, lock, byte-write and reparse calls are each forwarded on their own;
        /// this class enforces no sequence between them.
        /// </summary>
        public void UnlockDeviceEepromWriting()=>_sourceController.UnlockDeviceEepromWriting();
        public void LockDeviceEepromWriting() => _sourceController.LockDeviceEepromWriting();
        public void ReparseDeviceEeprom() => _sourceController.ReparseDeviceEeprom();
        public void SetDeviceEepromBytes(int index, byte[] inputBytes) => _sourceController.SetDeviceEepromBytes(index, inputBytes);

        public float ReadInputSignalArbitraryVectorSamplingFrequency(EChannel channel) => _sourceController.ReadInputSignalArbitraryVectorSamplingFrequency(channel);

        public string GetProductSerialNumber() => _sourceController.GetProductSerialNumber();
    }
}
