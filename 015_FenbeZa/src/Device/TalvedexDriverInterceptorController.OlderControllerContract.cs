/*
 * Sits between callers and the concrete lens driver controller. The resolver asks the container
 * for ITalvedexDriverInterceptorController, and the container builds this class from the two
 * constructor values and wraps it in the interception proxy. Each member then passes its arguments
 * to the inner controller and returns its result unchanged, with no checks, conversions or caching
 * added.
 */
using ZalvaNex.Device;
using ZalvaNex.Utils;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace FenbeZa.Device
{

    /// <summary>
    /// Forwards every member to one TalvedexDriverDeviceController that it creates and owns. The
    /// registrar sets up interface interception, so calls through
    /// ITalvedexDriverInterceptorController pass the interception behavior before they reach the
    /// device.
    /// </summary>
    public class TalvedexDriverInterceptorController : ITalvedexDriverInterceptorController
    {
        /// <summary>
        /// This is the only state the wrapper holds. It is assigned only in the constructor, so
        /// every call on one wrapper reaches the same inner controller.
        /// </summary>
        private ITalvedexDriverDeviceController _sourceController;

        /// <summary>
        /// The resolver fills both parameters by name through Unity parameter overrides.
        /// isEthernetConnection is true only when the requested connection type is Ethernet.
        /// </summary>
        public TalvedexDriverInterceptorController(
            ElectronicProperties electronicsType,
            bool isEthernetConnection)
        {
            // The inner controller is created with new rather than resolved from the container, so
            // it carries no interception of its own. The behavior runs once per call made on this
            // wrapper's interface and not again inside the device controller.
            _sourceController = new TalvedexDriverDeviceController(electronicsType, isEthernetConnection);
        }

        #region Overrides of IDeviceController

        /// <summary>
        /// Both properties are read through on each access rather than cached, so they always show
        /// the inner controller's current values.
        /// </summary>
        public ElectronicProperties ElectronicsType => _sourceController.ElectronicsType;

        public ProductProperties[] ProductTypesList => _sourceController.ProductTypesList;

        public bool Connect(IDevicePort port)
        {
            // The cast binds the call to the member declared on IDeviceController. Disconnect,
            // IsConnected and Reconnect below use the same cast, while the IP pair overload calls
            // the inner controller directly.
            return ((IDeviceController)_sourceController).Connect(port);
        }

        public void AssignProducts()
        {
            _sourceController.AssignProducts();
        }

        public bool Connect(IIpAddressPortPair ipPair)
        {
            return _sourceController.Connect(ipPair);
        }

        public void Disconnect()
        {
            ((IDeviceController)_sourceController).Disconnect();
        }

        public bool IsConnected()
        {
            return ((IDeviceController)_sourceController).IsConnected();
        }

        public bool Reconnect()
        {
            return ((IDeviceController)_sourceController).Reconnect();
        }

        public IProperty[] GetElectronicProperties()
        {
            return _sourceController.GetElectronicProperties();
        }

        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return _sourceController.GetProductProperties(product);
        }

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return _sourceController.GetDeviceErrorsAndWarnings();
        }

        public void ResetErrorFlags()
        {
            _sourceController.ResetErrorFlags();
        }

        public void CleanUpDevice()
        {
            _sourceController.CleanUpDevice();
        }

        #endregion

        #region Implementation of ITalvedexDriverDeviceController

        public string GetLensSerialNumber()
        {
            return _sourceController.GetLensSerialNumber();
        }

        public string GetLensModel()
        {
            return _sourceController.GetLensModel();
        }

        public string GetFirmwareVersion()
        {
            return _sourceController.GetFirmwareVersion();
        }

        public float ReadActualFocalPower()
        {
            return _sourceController.ReadActualFocalPower();
        }

        public float ReadMinimumFocalPower()
        {
            return _sourceController.ReadMinimumFocalPower();
        }

        public float ReadMaximumFocalPower()
        {
            return _sourceController.ReadMaximumFocalPower();
        }

        /// <summary>
        /// The focal power passes through as given. This wrapper does not compare it with the
        /// minimum and maximum read above.
        /// </summary>
        public void WriteFocalPowerContinuousMode(float focalPower)
        {
            _sourceController.WriteFocalPowerContinuousMode(focalPower);
        }

        public void WriteFocalPowerNoResponseContinuousMode(float focalPower)
        {
            _sourceController.WriteFocalPowerNoResponseContinuousMode(focalPower);
        }

        public void WriteActiveIdleFocalPowerSwitchedMode(float activeFocalPower, float idleFocalPower)
        {
            _sourceController.WriteActiveIdleFocalPowerSwitchedMode(activeFocalPower, idleFocalPower);
        }

        public void WriteTriggerSenseFlag(bool activeFlag)
        {
            _sourceController.WriteTriggerSenseFlag(activeFlag);
        }

        public bool ReadTriggerSenseFlag()
        {
            return _sourceController.ReadTriggerSenseFlag();
        }

        public float ReadActiveFocalPower()
        {
            return _sourceController.ReadActiveFocalPower();
        }

        public float ReadIdleFocalPower()
        {
            return _sourceController.ReadIdleFocalPower();
        }

        public void SaveConfigurationToMemory()
        {
            _sourceController.SaveConfigurationToMemory();
        }

        public void ClearConfiguration()
        {
            _sourceController.ClearConfiguration();
        }

        public string[] ReadConfiguration()
        {
            return _sourceController.ReadConfiguration();
        }

        public ETalvedexDriverMode ReaDriverMode()
        {
            return _sourceController.ReaDriverMode();
        }

        public void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower, float maximumFocalPower)
        {
            _sourceController.SetNoEepromConfiguration(minimumCurrentValue, maximumCurrentValue, minimumFocalPower, maximumFocalPower);
        }

        public float ReadTemperature()
        {
            return _sourceController.ReadTemperature();
        }

        public void WriteWaveformRange(float rangeMaxValue, float rangeMinValue)
        {
            _sourceController.WriteWaveformRange(rangeMaxValue, rangeMinValue);
        }

        /// <summary>
        /// A call made through an interface uses the interface's default for staircase, because C#
        /// takes optional parameter defaults from the call's static type. The 0 here applies only
        /// to calls typed as this class.
        /// </summary>
        public void WriteWaveformParameters(ETalvedexDriverMode waveform, int period, int staircase = 0)
        {
            _sourceController.WriteWaveformParameters(waveform, period, staircase);
        }

        public void SetProgrammableStepCount(int stepPointsCount)
        {
            _sourceController.SetProgrammableStepCount(stepPointsCount);
        }

        /// <summary>
        /// Index, focal power and time reach the inner controller unchecked. This wrapper does not
        /// compare index with the count set by SetProgrammableStepCount.
        /// </summary>
        public void SetProgrammableStep(int index, float focalPower, float time)
        {
            _sourceController.SetProgrammableStep(index, focalPower, time);
        }

        public void TurnOffNonLinearAnalogTransition()
        {
            _sourceController.TurnOffNonLinearAnalogTransition();
        }

        public void SetAnalogMode()
        {
            _sourceController.SetAnalogMode();
        }

        public void SetAnalogNumberOfPoints(int pointsCount)
        {
            _sourceController.SetAnalogNumberOfPoints(pointsCount);
        }

        public void SetAnalogPoint(int index, float voltage, float focalPower)
        {
            _sourceController.SetAnalogPoint(index, voltage, focalPower);
        }

        public float ReadActualAnalogInputVoltage()
        {
            return _sourceController.ReadActualAnalogInputVoltage();
        }

        #endregion

        #region Implementation of IEepromStorageController

        /// <summary>
        /// Index and length are not range-checked here. The array returned is the same reference
        /// the inner controller returned.
        /// </summary>
        public byte[] GetEepromBytes(int index, int length)
        {
            return _sourceController.GetEepromBytes(index, length);
        }

        public void SetEepromBytes(int index, byte[] bytes)
        {
            _sourceController.SetEepromBytes(index, bytes);
        }

        #endregion
    }

}
