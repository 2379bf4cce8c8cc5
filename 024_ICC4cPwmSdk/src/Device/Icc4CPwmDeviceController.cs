/*
 * Wraps one board behind a transporter, picking a dummy transporter when the SDK runs in
 * development mode and a real one otherwise. Nearly every public method forwards straight to that
 * transporter. AssignProducts is the one place with its own logic. It reads the connected device
 * type for every channel, resolves each channel to a product built from the translated type name
 * and the serial number read on its base channel, and groups the channels under those products.
 * The map and ProductTypesList that GetChannels and GetProductProperties read exist only after
 * AssignProducts has run. Connect switches the board to pro mode, and Disconnect can switch it
 * back to simple mode before the port closes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GeneralModuleCore.Device.Properties;
using GeneralModuleCore.Dtos;
using ICC4cPwmSdk.Device.Properties;
using ICC4cPwmSdk.Dtos;
using ICC4cPwmSdk.Services;
using ICC4cPwmSdk.Utils;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device
{
    public class Icc4CPwmDeviceController : IIcc4CPwmDeviceController
    {
        /// <summary>
        /// Every hardware call goes through this transporter, which the constructor fixes for the
        /// controller's lifetime.
        /// </summary>
        private IIcc4CPwmDeviceTransporter _transporter;
        
        /// <summary>
        /// Turns an EConnectedDeviceType into the type name used for ProductType; a null result
        /// marks a channel that yields no product.
        /// </summary>
        private IDeviceTypeTranslatorService _deviceTypeTranslatorService;
        
        /// <summary>
        /// Product-to-channels map that stays null until the first AssignProducts call, so
        /// GetChannels and GetProductProperties must not run before it. Each rebuild replaces it
        /// with a new instance.
        /// </summary>
        private Dictionary<ProductProperties, List<EChannel>> _channelProductDictionary;

        public ElectronicProperties ElectronicsType { get; }
        /// <summary>
        /// Holds the keys of the channel map from the last complete AssignProducts run. It is empty
        /// before the first run and while a run is in progress.
        /// </summary>
        public ProductProperties[] ProductTypesList { get; private set; }

        /// <summary>
        /// The isEthernetConnection flag reaches only the real transporter and has no effect when
        /// the development flag selects the dummy.
        /// </summary>
        public Icc4CPwmDeviceController(ElectronicProperties electronicProperties, bool isEthernetConnection)
        {
            _transporter = Icc4CPwmModuleSdkConstants.IsDevelopment
                ? new DummyIcc4CPwmTransporter()
                : new Icc4CPwmDeviceTransporter(isEthernetConnection);
            _deviceTypeTranslatorService = new DeviceTypeTranslatorService();
            ElectronicsType = electronicProperties;
            ProductTypesList = new ProductProperties[0];
        }

        public List<EChannel> GetChannels(ProductProperties product)
        {
            // Throws ArgumentException when the product was not found by the last AssignProducts,
            // for example after it was unplugged and a refresh dropped it.
            if (!_channelProductDictionary.ContainsKey(product))
            {
                throw new ArgumentException("Product does not exist on the channel");
            }
            return _channelProductDictionary[product];
        } 

        public byte[] GetDeviceEepromBytes(EChannel channel, int index, int length)
        {
            return _transporter.GetDeviceEepromBytes(channel, index, length);
        }

        public void SetInputSignalStageSystem(EChannel channel, EInputSignalStageSystem system)
        {
            _transporter.SetInputSignalStageSystem(channel, system);
        }

        public EInputSignalStageSystem GetInputSignalStageSystem(EChannel channel)
        {
            return _transporter.GetInputSignalStageSystem(channel);
        }

        public void SetInputSignalStaticInputCurrent(EChannel channel, float value)
        {
            _transporter.SetInputSignalStaticInputCurrent(channel, value);
        }

        public float GetInputSignalStaticInputCurrent(EChannel channel)
        {
            return _transporter.GetInputSignalStaticInputCurrent(channel);
        }

        public void SetInputSignalVectorPatternRunning(EChannel[] channels, bool[] running)
        {
            _transporter.SetInputSignalVectorPatternRunning(channels, running);
        }

        public bool[] GetInputSignalVectorPatternRunning(EChannel[] channels)
        {
            return _transporter.GetInputSignalVectorPatternRunning(channels);
        }

        public void SetInputSignalVectorPatternUnitType(EChannel channel, EUnitType unitType)
        {
            _transporter.SetInputSignalVectorPatternUnitType(channel, unitType);
        }

        public void SetInputSignalVectorPatternSamplingFrequency(EChannel channel, float samplingFrequency)
        {
            _transporter.SetInputSignalVectorPatternSamplingFrequency(channel, samplingFrequency);
        }

        public void SetInputSignalVectorPatternValues(EChannel channel0, IList<float> values, int requiredStartIndex)
        {
            _transporter.SetInputSignalVectorPatternValues(channel0, values, requiredStartIndex);
        }

        public void ReparseDeviceEeprom(EChannel channel)
        {
            _transporter.ReparseDeviceEeprom(channel);
        }

        public void LockDeviceEepromWriting(EChannel channel)
        {
            _transporter.LockDeviceEepromWriting(channel);
        }

        public void UnlockDeviceEepromWriting(EChannel channel)
        {
            _transporter.UnlockDeviceEepromWriting(channel);
        }

        public void SetDeviceEepromBytes(EChannel channel, int index, byte[] bytes)
        {
            _transporter.SetDeviceEepromBytes(channel, index, bytes);
        }

        public float GetDeviceTemperatureThreshold(EChannel channel)
        {
            return _transporter.GetDeviceTemperatureThreshold(channel);
        }

        public void SetDeviceTemperatureThreshold(EChannel channel, float temperatureThreshold)
        {
            _transporter.SetDeviceTemperatureThreshold(channel, temperatureThreshold);
        }

        public float GetBoardOutputTemperatureThreshold()
        {
            return _transporter.GetBoardOutputTemperatureThreshold();
        }

        public void SetBoardOutputTemperatureThreshold(float temperatureThreshold)
        {
            _transporter.SetBoardOutputTemperatureThreshold(temperatureThreshold);
        }

        public float ReadBoardOutputTemperature()
        {
            return _transporter.ReadBoardOutputTemperature();
        }

        public float GetBoardPowerTemperatureThreshold()
        {
            return _transporter.GetBoardPowerTemperatureThreshold();
        }

        public void SetBoardPowerTemperatureThreshold(float temperatureThreshold)
        {
            _transporter.SetBoardPowerTemperatureThreshold(temperatureThreshold);
        }

        public float ReadBoardPowerTemperature()
        {
            return _transporter.ReadBoardPowerTemperature();
        }

        public void SetInputSignalStaticInputFocalPower(EChannel channel, float value)
        {
            _transporter.SetInputSignalStaticInputFocalPower(channel, value);
        }

        public float GetInputSignalStaticInputFocalPower(EChannel channel)
        {
            return _transporter.GetInputSignalStaticInputFocalPower(channel);
        }

        public void SetInputSignalSignalGeneratorRunning(EChannel channel, bool value)
        {
            _transporter.SetInputSignalSignalGeneratorRunning(channel, value);
        }

        public SignalGeneratorParametersDto GetSignalGeneratorParameters(EChannel channel)
        {
            return _transporter.GetSignalGeneratorParameters(channel);
        }

        public void SetInputSignalSignalGeneratorUnit(EChannel channel, ELensUnitType unitType)
        {
            _transporter.SetInputSignalSignalGeneratorUnit(channel, unitType);
        }

        public void SetInputSignalSignalGeneratorAmplitude(EChannel channel, float value)
        {
            _transporter.SetInputSignalSignalGeneratorAmplitude(channel, value);
        }

        public void SetInputSignalSignalGeneratorFrequency(EChannel channel, float value)
        {
            _transporter.SetInputSignalSignalGeneratorFrequency(channel, value);
        }

        public void SetInputSignalSignalGeneratorOffset(EChannel channel, float value)
        {
            _transporter.SetInputSignalSignalGeneratorOffset(channel, value);
        }

        public void SetInputSignalSignalGeneratorPhaseDelay(EChannel channel, float value)
        {
            _transporter.SetInputSignalSignalGeneratorPhaseDelay(channel, value);
        }

        public void SetInputSignalSignalGeneratorShape(EChannel channel, EInputSignalSignalGeneratorShape value)
        {
            _transporter.SetInputSignalSignalGeneratorShape(channel, value);
        }

        public void SetInputSignalSignalGeneratorStairNumber(EChannel channel, int value)
        {
            _transporter.SetInputSignalSignalGeneratorStairNumber(channel, value);
        }

        public void SetInputSignalSignalGeneratorTriggerTimeShift(EChannel channel, float value)
        {
            _transporter.SetInputSignalSignalGeneratorTriggerTimeShift(channel, value);
        }

        public void SetInputSignalSignalGeneratorCycles(EChannel channel, int value)
        {
            _transporter.SetInputSignalSignalGeneratorCycles(channel, value);
        }

        public void SetInputSignalSignalGeneratorTriggerDutyCycle(EChannel channel, float value)
        {
            _transporter.SetInputSignalSignalGeneratorTriggerDutyCycle(channel, value);
        }

        public float GetMinLimitForScrollingFlag(EChannel channel)
        {
            return _transporter.GetMinLimitForScrollingFlag(channel);
        }

        public float GetMaxLimitForScrollingFlag(EChannel channel)
        {
            return _transporter.GetMaxLimitForScrollingFlag(channel);
        }

        /// <summary>
        /// Returns both limits from one transporter call as a named tuple, so callers read
        /// result.Minimum and result.Maximum.
        /// </summary>
        public (float Minimum, float Maximum) GetMinimumAndMaximumCurrent(EChannel channel)
        {
            return _transporter.GetMinimumAndMaximumCurrent(channel);
        }

        public bool IsEcc()
        {
            // The null-conditional chain means a missing ElectronicsType or Type does not throw;
            // the comparison then runs against null.
            return ElectronicsType?.Type?.SubType == LorsaLix.LorsaLixConstants.Electronics.Ecc1C;
        }

        public void SetValue(int register, double value)
        {
            _transporter.SetValue(register, value);
        }

        public void SetSignalGeneratorParameters(EChannel channel, SignalGeneratorParametersDto parameters)
        {
            _transporter.SetSignalGeneratorParameters(channel, parameters);
        }

        public void SetInputConditioningOffsetAndScaleOffset(EChannel channel, float offset)
        {
            _transporter.SetInputConditioningOffsetAndScaleOffset(channel, offset);
        }

        public void SetInputConditioningOffsetAndScaleScale(EChannel channel, float scale)
        {
            _transporter.SetInputConditioningOffsetAndScaleScale(channel, scale);
        }

        public float GetInputConditioningOffsetAndScaleOffset(EChannel channel)
        {
            return _transporter.GetInputConditioningOffsetAndScaleOffset(channel);
        }

        public float GetInputConditioningOffsetAndScaleScale(EChannel channel)
        {
            return _transporter.GetInputConditioningOffsetAndScaleScale(channel);
        }

        public EIcc4cControlModeSystems GetControlModeStageSystem(EChannel channel)
        {
            return _transporter.GetControlModeStageSystem(channel);
        }

        public void SetControlModeStageSystem(EChannel channel, EIcc4cControlModeSystems system)
        {
            _transporter.SetControlModeStageSystem(channel, system);
        }

        public int GetBoardFirmwareBuildVersion()
        {
            return _transporter.GetBoardFirmwareBuildVersion();
        }

        public float ReadDeviceTemperature(EChannel channel)
        {
            return _transporter.ReadDeviceTemperature(channel);
        }

        public int GetBoardFirmwareId()
        {
            return _transporter.GetBoardFirmwareId();
        }

        public int GetBoardFirmwareBranch()
        {
            return _transporter.GetBoardFirmwareBranch();
        }

        public char GetBoardFirmwareType()
        {
            return _transporter.GetBoardFirmwareType();
        }

        public int GetBoardFirmwareMajorVersion()
        {
            return _transporter.GetBoardFirmwareMajorVersion();
        }

        public int GetBoardFirmwareMinorVersion()
        {
            return _transporter.GetBoardFirmwareMinorVersion();
        }

        public int GetBoardFirmwareRevisionVersion()
        {
            return _transporter.GetBoardFirmwareRevisionVersion();
        }

        /// <summary>
        /// Rebuilds the product map from scratch on every call, so a repeated call reflects devices
        /// that were plugged in or removed since the previous call.
        /// </summary>
        public void AssignProducts(bool isPeriodic = false)
        {
            // Cleared before the scan so readers get an empty list rather than a stale one, both
            // while the scan runs and if GetConnectedDeviceTypes throws.
            ProductTypesList = new ProductProperties[0];
            // Read once for all channels, so each channel's lookup below uses the same snapshot
            // instead of asking the board per channel.
            List<EConnectedDeviceType> connectedDeviceTypes = GetConnectedDeviceTypes();
            _channelProductDictionary = new Dictionary<ProductProperties, List<EChannel>>();
            // The index i pairs position i of connectedDeviceTypes with the i-th EChannel value in
            // Enum.GetValues order, which is sorted by value. The list therefore needs at least
            // one entry per channel, or the indexer throws.
            int i = 0;
            foreach (EChannel channel in Enum.GetValues(typeof(EChannel)))
            {
                ProductProperties product = GetProductOnChannel(channel, connectedDeviceTypes[i]);
                
                // A null product means either an untranslatable device type or a missing serial
                // number. Such a channel is left out of the map and so out of ProductTypesList.
                if (product != null)
                {
                    // Channels whose ProductProperties compare equal to an existing key are
                    // appended to that key's list. This is how one device occupying several
                    // channels ends up as one product with several channels.
                    if (_channelProductDictionary.ContainsKey(product))
                    {
                        _channelProductDictionary[product].Add(channel);
                    }
                    else
                    {
                        _channelProductDictionary.Add(product, new List<EChannel>{channel});
                    }
                }

                i++;
            }

            // Published only after the full scan, so the list and the map always describe the same
            // set of products.
            ProductTypesList = _channelProductDictionary.Keys.ToArray();
        }

        public List<EConnectedDeviceType> GetConnectedDeviceTypes()
        {
            return _transporter.GetConnectedDeviceTypes();
        }

        /// <summary>
        /// The type name is looked up before any serial number is requested, so channels with an
        /// untranslatable type never cost a serial-number read on the transporter.
        /// </summary>
        private ProductProperties GetProductOnChannel(EChannel channel, EConnectedDeviceType connectedDeviceType)
        {
            var connectedDeviceTypeString = _deviceTypeTranslatorService.GetTranslatedDeviceType(connectedDeviceType);
            if (connectedDeviceTypeString == null)
            {
                return null;
            }
            // The serial number is read on the base channel, not on the channel itself. Channels
            // of one device that map to the same base channel therefore report the same serial
            // number and build equal products.
            EChannel channelBase = GetBaseChannel(channel, connectedDeviceType);
            var serialNumber = GetProductSerialNumber(channelBase);
            if (serialNumber == null)
            {
                return null;
            }
            return new ProductProperties(new ProductType(connectedDeviceTypeString), serialNumber);
        }

        /// <summary>
        /// The channel's integer value minus the offset attribute of its device type. For example,
        /// with offset 1, the channel whose value is 3 maps to the channel whose value is 2. An
        /// offset of 0 returns the channel unchanged.
        /// </summary>
        private static EChannel GetBaseChannel(EChannel channel, EConnectedDeviceType connectedDeviceType)
        {
            var offsetAttribute =  ConnectedDeviceTypeEnumExtender.ToOffsetAttribute(connectedDeviceType);
            var offset = offsetAttribute.Offset;
            return (EChannel)((int)channel - offset);
        }

        public EConnectedDeviceType GetProductType(EChannel channel)
        {
            return _transporter.GetProductType(channel);
        }

        public string GetProductSerialNumber(EChannel channel)
        {
            return _transporter.GetProductSerialNumber(channel);
        }

        /// <summary>
        /// On a successful port connection the board is switched to pro mode. The result of that
        /// switch is not returned, so true here reports only that the port connected.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
            var connect = _transporter.Connect(port);
            if (connect)
            {
                _transporter.ChangeModeToPro();
            }
            return connect;
        }

        /// <summary>
        /// With cleanUp the board is put back into simple mode before the port closes.
        /// </summary>
        public void Disconnect(bool cleanUp = true)
        {
            // The cleanup must run before the transporter disconnects, because switching to simple
            // mode is itself a command sent through the open connection.
            if (cleanUp)
            {
                CleanUpDevice();
            }
            _transporter.Disconnect();
        }

        /// <summary>
        /// Devices can be plugged in and out of the channels, so the products are refreshed
        /// periodically.
        /// </summary>
        public bool IsProductRefreshAllowed()
        {
            // AssignProducts rebuilds everything on each call, so it can be repeated safely
            // whenever the caller refreshes.
            return true;
        }

        public bool IsConnected()
        {
            return _transporter.IsConnected();
        }

        public bool Reconnect()
        {
            return _transporter.Reconnect();
        }

        /// <summary>
        /// Each Get call below is a separate transporter round trip, and GetBoardFirmwareId is
        /// called twice.
        /// </summary>
        public IProperty[] GetElectronicProperties()
        {
            // The firmware id is compared with one fixed value. A match selects the Icc4C driver
            // type, and every other id falls back to the PWM driver type.
            var electronicType = GetBoardFirmwareId() == 14352500 ? Icc4CPwmModuleSdkConstants.Icc4CDriver : Icc4CPwmModuleSdkConstants.PwmDriver;
            // The version string is "major.minor.build (id/100-branch-type)", with the id cut by
            // integer division and the branch padded to two digits. For example, major 1, minor 2,
            // build 3, id 1234567, branch 4 and type 'R' give "1.2.3 (12345-04-R)".
            return new IProperty[]
            {
                new ElectronicTypeProperty(electronicType),
                new ElectronicSerialNumberProperty(ElectronicsType.SerialNumber),
                new BoardVersionProperty(string.Format("{0}.{1}.{2} ({3}-{4:D2}-{5})",
                    GetBoardFirmwareMajorVersion(),
                    GetBoardFirmwareMinorVersion(),
                    GetBoardFirmwareBuildVersion(),
                    (GetBoardFirmwareId() / 100),
                    GetBoardFirmwareBranch(),
                    GetBoardFirmwareType()))
            };
        }

        /// <summary>
        /// The map indexer throws KeyNotFoundException for a product not found by the last
        /// AssignProducts, unlike the ArgumentException from GetChannels. It also throws before the
        /// first AssignProducts, while the map is still null.
        /// </summary>
        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return new IProperty[]
            {
                new ProductTypeProperty(product.Type.Type),
                new ProductSerialNumberProperty(product.SerialNumber),
                new OccupiedChannelsProperty(_channelProductDictionary[product])
            };
        }

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return _transporter.GetDeviceErrorStates();
        }

        public void ResetErrorFlags()
        {
            _transporter.ResetErrorFlags();
        }

        /// <summary>
        /// Cleanup consists only of switching back to simple mode, and the success result of
        /// ChangeModeToSimple is discarded.
        /// </summary>
        public void CleanUpDevice()
        {
            ChangeModeToSimple();
        }

        /// <summary>
        /// Unlike Connect(IDevicePort), this overload does not switch the board to pro mode after
        /// connecting, so the caller must call ChangeModeToPro itself when needed.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair)
        {
            return _transporter.Connect(ipPair);
        }

        public bool GoToDfuMode()
        {
            return _transporter.GoToDfuMode();
        }

        public bool ChangeModeToPro()
        {
            return _transporter.ChangeModeToPro();
        }

        public bool ChangeModeToSimple()
        {
            return _transporter.ChangeModeToSimple();
        }

        /// <summary>
        /// Reads the serial number from the board through the transporter, which can differ from
        /// ElectronicsType.SerialNumber reported by GetElectronicProperties.
        /// </summary>
        public string GetElectronicSerialNumber()
        {
            return _transporter.GetElectronicSerialNumber();
        }
    }
}
