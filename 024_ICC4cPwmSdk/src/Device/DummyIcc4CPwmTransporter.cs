/*
 * Stands in for the board transporter when development mode is on, so the controller can run
 * without hardware. Setters accept their arguments and do nothing, and getters return fixed
 * values, so a value written is never read back. Only the connection flag holds state: the port
 * Connect and Reconnect set it, and Disconnect clears it. EEPROM reads are the one exception to
 * fixed answers, because they return random bytes on every call. The canned device list and serial
 * numbers are what the controller's product assignment sees in this mode.
 */
using System;
using System.Collections.Generic;
using GeneralModuleCore.Dtos;
using ICC4cPwmSdk.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device
{
    public class DummyIcc4CPwmTransporter : IIcc4CPwmDeviceTransporter
    {
        /// <summary>
        /// The only state here, reported by IsConnected. It starts false, so IsConnected is false
        /// until Connect or Reconnect runs.
        /// </summary>
        private bool _connected;
        
        /// <summary>
        /// Assigns and returns true in one expression, so the port argument is never inspected and
        /// connecting cannot fail.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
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
            return "DUMMYSN1";
        }

        public IDeviceErrorState[] GetDeviceErrorStates()
        {
            return new IDeviceErrorState[]{};
        }

        public void ResetErrorFlags()
        {
            
        }

        /// <summary>
        /// Returns true without setting the connection flag, so IsConnected keeps whatever the last
        /// port Connect, Reconnect or Disconnect left.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair)
        {
            return true;
        }

        public bool GoToDfuMode()
        {
            return true;
        }

        public bool ChangeModeToPro()
        {
            return true;
        }

        public bool ChangeModeToSimple()
        {
            return true;
        }

        /// <summary>
        /// Channel0 and Channel1 share one serial, so both report "PRODSER0". Any other channel
        /// gets "PRODSER" followed by its enum number, so a channel whose value is 3 gives
        /// "PRODSER3".
        /// </summary>
        public string GetProductSerialNumber(EChannel channel)
        {
            if (channel == EChannel.Channel0 || channel == EChannel.Channel1)
            {
                return "PRODSER" + 0;
            }
            return "PRODSER" + ((int)channel);
        }

        /// <summary>
        /// The index is ignored, and a new Random fills a fresh array of the requested length, so
        /// two reads of the same range differ. A length of zero gives an empty array, and a
        /// negative length throws from the array creation.
        /// </summary>
        public byte[] GetDeviceEepromBytes(EChannel channel, int index, int length)
        {
            var bytes = new byte[length];
            new Random().NextBytes(bytes);
            return bytes;
        }

        public void SetInputSignalStageSystem(EChannel channel, EInputSignalStageSystem system)
        {
            
        }

        public void SetInputSignalStaticInputCurrent(EChannel channel, float value)
        {
            
        }

        public void SetInputSignalVectorPatternRunning(EChannel[] channels, bool[] running)
        {
            
        }

        public void SetInputSignalVectorPatternUnitType(EChannel channel, EUnitType unitType)
        {
            
        }

        public void SetInputSignalVectorPatternSamplingFrequency(EChannel channel, float samplingFrequency)
        {
            
        }

        public void SetInputSignalVectorPatternValues(EChannel channel0, IList<float> values, int requiredStartIndex)
        {
            
        }

        /// <summary>
        /// One entry per requested channel, and a new bool array is all false, so no pattern ever
        /// reports running.
        /// </summary>
        public bool[] GetInputSignalVectorPatternRunning(EChannel[] channels)
        {
            return new bool[channels.Length];
        }

        public void ReparseDeviceEeprom(EChannel channel)
        {
            
        }

        public void LockDeviceEepromWriting(EChannel channel)
        {
            
        }

        public void UnlockDeviceEepromWriting(EChannel channel)
        {
            
        }

        public void SetDeviceEepromBytes(EChannel channel, int index, byte[] bytes)
        {
            
        }

        /// <summary>
        /// The firmware getters return fixed numbers: branch, major, minor, revision and build are
        /// 1, and the type is 'A'. With the id of 0 below, the controller's version string reads
        /// "1.1.1 (0-01-A)".
        /// </summary>
        public int GetBoardFirmwareBranch()
        {
            return 1;
        }

        public char GetBoardFirmwareType()
        {
            return 'A';
        }

        public int GetBoardFirmwareMajorVersion()
        {
            return 1;
        }

        public int GetBoardFirmwareMinorVersion()
        {
            return 1;
        }

        public int GetBoardFirmwareRevisionVersion()
        {
            return 1;
        }

        public int GetBoardFirmwareBuildVersion()
        {
            return 1;
        }

        public EConnectedDeviceType GetProductType(EChannel channel)
        {
            return EConnectedDeviceType.XPR20;
        }

        /// <summary>
        /// Four entries, which AssignProducts pairs in order with the EChannel values. DISCONNECTED
        /// has no translated name, so the channel paired with it gets no product.
        /// </summary>
        public List<EConnectedDeviceType> GetConnectedDeviceTypes()
        {
            return new List<EConnectedDeviceType>()
            {
                EConnectedDeviceType.XPR20,
                EConnectedDeviceType.XPR20_2CH,
                EConnectedDeviceType.EL1030,
                EConnectedDeviceType.DISCONNECTED,
            };
        }

        public float GetDeviceTemperatureThreshold(EChannel channel)
        {
            return 80;
        }

        public void SetDeviceTemperatureThreshold(EChannel channel, float temperatureThreshold)
        {
            
        }

        public float GetBoardOutputTemperatureThreshold()
        {
            return 90;
        }

        public void SetBoardOutputTemperatureThreshold(float temperatureThreshold)
        {
            
        }

        /// <summary>
        /// The fixed readings stay below their thresholds: board output is 22 against 90, board
        /// power is 25 against 80, and the device is 20 against 80.
        /// </summary>
        public float ReadBoardOutputTemperature()
        {
            return 22;
        }

        public float GetBoardPowerTemperatureThreshold()
        {
            return 80;
        }

        public void SetBoardPowerTemperatureThreshold(float temperatureThreshold)
        {
            
        }

        public float ReadBoardPowerTemperature()
        {
            return 25;
        }

        public float GetInputSignalStaticInputCurrent(EChannel channel)
        {
            return 0;
        }

        public void SetInputSignalStaticInputFocalPower(EChannel channel, float value)
        {
            
        }

        public EInputSignalStageSystem GetInputSignalStageSystem(EChannel channel)
        {
            return EInputSignalStageSystem.StaticInput;
        }

        public float GetInputSignalStaticInputFocalPower(EChannel channel)
        {
            return 1;
        }

        public void SetInputSignalSignalGeneratorRunning(EChannel channel, bool value)
        {
            
        }

        public SignalGeneratorParametersDto GetSignalGeneratorParameters(EChannel channel)
        {
            // Amplitude, frequency, offset and phase delay are all zero, with a sinusoidal shape,
            // the waveform not running and current as the unit.
            return new SignalGeneratorParametersDto(0, 0, 0, 0, EInputSignalSignalGeneratorShape.Sinusoidal, false, ELensUnitType.Current);
        }

        public void SetInputSignalSignalGeneratorUnit(EChannel channel, ELensUnitType unitType)
        {
            
        }

        public void SetInputSignalSignalGeneratorAmplitude(EChannel channel, float value)
        {
            
        }

        public void SetInputSignalSignalGeneratorFrequency(EChannel channel, float value)
        {
            
        }

        public void SetInputSignalSignalGeneratorOffset(EChannel channel, float value)
        {
            
        }

        public void SetInputSignalSignalGeneratorPhaseDelay(EChannel channel, float value)
        {
            
        }

        public void SetInputSignalSignalGeneratorShape(EChannel channel, EInputSignalSignalGeneratorShape value)
        {
            
        }

        public void SetInputSignalSignalGeneratorStairNumber(EChannel channel, int value)
        {
        }

        public void SetInputSignalSignalGeneratorTriggerTimeShift(EChannel channel, float value)
        {
        }

        public void SetInputSignalSignalGeneratorCycles(EChannel channel, int value)
        {
        }

        public void SetInputSignalSignalGeneratorTriggerDutyCycle(EChannel channel, float value)
        {
        }

        public float GetMinLimitForScrollingFlag(EChannel channel)
        {
            return -2;
        }

        public float GetMaxLimitForScrollingFlag(EChannel channel)
        {
            return 3;
        }

        public (float Minimum, float Maximum) GetMinimumAndMaximumCurrent(EChannel channel)
        {
            // The same range of minus 120 to 120 for every channel.
            return (-120, 120);
        }

        public void SetValue(int register, double value)
        {
        }

        public void SetSignalGeneratorParameters(EChannel channel, SignalGeneratorParametersDto parameters)
        {
            
        }

        public void SetInputConditioningOffsetAndScaleOffset(EChannel channel, float offset)
        {
            
        }

        public void SetInputConditioningOffsetAndScaleScale(EChannel channel, float scale)
        {
            
        }

        public float GetInputConditioningOffsetAndScaleOffset(EChannel channel)
        {
            return 0;
        }

        public float GetInputConditioningOffsetAndScaleScale(EChannel channel)
        {
            return  0;
        }

        public EIcc4cControlModeSystems GetControlModeStageSystem(EChannel channel)
        {
            return EIcc4cControlModeSystems.CurrentMode;
        }

        public void SetControlModeStageSystem(EChannel channel, EIcc4cControlModeSystems system)
        {
            
        }

        public float ReadDeviceTemperature(EChannel channel)
        {
            return 20;
        }

        /// <summary>
        /// Zero is not the id the controller treats as ICC-4c, so the board is reported as the PWM
        /// driver.
        /// </summary>
        public int GetBoardFirmwareId()
        {
            return 0;
        }
    }
}
