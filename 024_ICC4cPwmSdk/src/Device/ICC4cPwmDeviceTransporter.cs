/*
 * Exposes a four-channel PWM board's settings as typed reads and writes built on the base
 * transporter's register calls. Per-channel registers are reached in two ways: through the
 * register objects in _channelRegisters, or by adding a fixed step times the channel's integer
 * value to a channel 0 register. Other settings sit behind one shared set of registers that
 * applies to whichever channel was last written to DeviceEepromActiveChannel. Each of those
 * accesses therefore selects the channel and then reads or writes while holding
 * _activeChannelLock. Vector patterns are written to pattern memory in messages of at most ten
 * floats, and their start and end indices are set afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GeneralModuleCore.Device.Kummenberg;
using GeneralModuleCore.Dtos;
using ICC4cPwmSdk.Device.Errors;
using ICC4cPwmSdk.Device.Registers;
using ICC4cPwmSdk.Dtos;
using ICC4cPwmSdk.Utils;
using LorsaLix;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device
{
    public class Icc4CPwmDeviceTransporter
        : AbstractKummenbergSpecificDeviceTransporter<Icc4CPwmDeviceDriver, IIcc4CPwmDeviceDriver,
            EIcc4CRegisters>, IIcc4CPwmDeviceTransporter
    {
        /// <summary>
        /// Guards each select-then-access pair on the shared active-channel register, so another
        /// thread cannot switch the channel between the select and the access. Methods whose
        /// register address already encodes the channel do not take this lock.
        /// </summary>
        private readonly object _activeChannelLock = new object();

        /// <summary>
        /// Searched by GetChannelRegister(EChannel) through IsCorrectChannel.
        /// GetConnectedDeviceTypes also indexes it directly, so positions 0 to 3 set the order of
        /// that method's list.
        /// </summary>
        private readonly IIcc4CPwmRegisters[] _channelRegisters =
        {
            new Channel0Registers(),
            new Channel1Registers(),
            new Channel2Registers(),
            new Channel3Registers()
        };

        /// <summary>
        /// The flag picks which driver class Driver holds, and Connect below hands that driver the
        /// address.
        /// </summary>
        public Icc4CPwmDeviceTransporter(bool isEthernetConnection)
        {
            Driver = isEthernetConnection ? new Icc4CPwmEthernetDeviceDriver() : new Icc4CPwmDeviceDriver();
        }

        /// <summary>
        /// Each access builds new instances. For each of the four channels there are detection,
        /// over-current and output-fault states, each paired with its "Was" counterpart, plus
        /// board-level I2C, temperature, EEPROM and sensor pairs.
        /// </summary>
        protected override IEnumerable<IDeviceErrorState> SpecificDeviceErrorList =>
            new IDeviceErrorState[]
            {
                new DeviceNotDetectedChannel0(), new DeviceNotDetectedChannel1(),
                new DeviceNotDetectedChannel2(), new DeviceNotDetectedChannel3(), new DeviceWasNotDetectedChannel0(),
                new DeviceWasNotDetectedChannel1(), new DeviceWasNotDetectedChannel2(),
                new DeviceWasNotDetectedChannel3(), new OverCurrentFaultChannel0(), new OverCurrentFaultChannel1(),
                new OverCurrentFaultChannel2(), new OverCurrentFaultChannel3(), new OverCurrentFaultWasOnChannel0(),
                new OverCurrentFaultWasOnChannel1(), new OverCurrentFaultWasOnChannel2(),
                new OverCurrentFaultWasOnChannel3(), new DriverOutputFaultConditionChannel0(),
                new DriverOutputFaultConditionChannel1(), new DriverOutputFaultConditionChannel2(),
                new DriverOutputFaultConditionChannel3(), new DriverOutputWasFaultConditionChannel0(),
                new DriverOutputWasFaultConditionChannel1(), new DriverOutputWasFaultConditionChannel2(),
                new DriverOutputWasFaultConditionChannel3(), new I2CCommunicationError(), new I2CHadCommunicationError(),
                new DriverTemperatureOverHeatFault(), new DriverTemperatureWasOverheated(),
                new EepromParsingError(), new EepromParsingErrorOccurred(), new SensorOutOfRange(),
                new SensorWasOutOfRange()
            };

        public bool Connect(IIpAddressPortPair ipPair)
        {
            // Only IpAddress is taken from the pair.
            return Driver.ConnectLocked(ipPair.IpAddress);
        }

        public string GetProductSerialNumber(EChannel channel)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                // Reads 8 bytes from the start of the selected channel's EEPROM area and decodes
                // them as UTF-8. A null read returns null. Zero bytes are not trimmed, so they
                // stay in the string as '\0' characters.
                var bytes = GetVectorBytes((int) EIcc4CRegisters.DeviceEepromBytesStartIndex, 0, 8);
                return bytes != null ? Encoding.UTF8.GetString(bytes) : null;
            }
        }

        private void ChangeActiveChannel(EChannel channel)
        {
            // Writes the channel's integer value to the shared selector register. Every caller
            // here runs it inside _activeChannelLock, together with the access that follows it.
            SetRegisterValue(EIcc4CRegisters.DeviceEepromActiveChannel, (int) channel);
        }

        public byte[] GetDeviceEepromBytes(EChannel channel, int index, int length)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                // The channel-less base overload runs while the lock is still held, directly after
                // the select.
                return GetDeviceEepromBytes(index, length);
            }
        }

        public void SetInputSignalStaticInputCurrent(EChannel channel, float value)
        {
            SetRegisterValue(GetChannelRegister(channel).InputStageStaticInputCurrent, value);
        }

        public void SetInputSignalVectorPatternUnitType(EChannel channel, EUnitType unitType)
        {
            SetRegisterValue(GetChannelRegister(channel).InputStageVectorPatternUnitType, (int) unitType);
        }

        public void SetInputSignalVectorPatternSamplingFrequency(EChannel channel, float samplingFrequency)
        {
            SetRegisterValue(GetChannelRegister(channel).InputStageVectorPatternSampleRate, samplingFrequency);
        }

        public void SetInputSignalVectorPatternValues(EChannel channel, IList<float> values, int requiredStartIndex)
        {
            // Stops this channel's pattern before its memory is overwritten. Nothing here starts
            // it again, so a caller who wants playback must set it running afterwards.
            SetInputSignalVectorPatternRunning(new[] {channel}, new[] {false});
            var numberOfPoints = values.Count;
            // Sends the values in messages of up to ten points. For 25 values, messageIndex takes
            // 0, 10 and 20, and the messages carry 10, 10 and 5 points. An empty list sends no
            // message but still writes both indices below.
            for (var messageIndex = 0; messageIndex < numberOfPoints; messageIndex += 10)
            {
                var currentNumberOfPoints = GetCurrentNumberOfPoints(numberOfPoints, messageIndex);
                SetPointsInSingleMessage(channel, values, requiredStartIndex, currentNumberOfPoints, messageIndex,
                    numberOfPoints);
            }
            // The channel's register object turns the point count into start and end positions.
            // Both are shifted by requiredStartIndex, the same shift used for each message's
            // memory address.
            SetRegisterValue(GetChannelRegister(channel).InputStageVectorPatternStartIndex, requiredStartIndex + GetChannelRegister(channel).GetVectorStartIndex(numberOfPoints));
            SetRegisterValue(GetChannelRegister(channel).InputStageVectorPatternEndIndex, requiredStartIndex + GetChannelRegister(channel).GetVectorEndIndex(numberOfPoints));
        }

        public bool[] GetInputSignalVectorPatternRunning(EChannel[] channels)
        {
            // Reads the run registers of all the given channels in one request. Each returned
            // value maps to true only when it equals 1, so any other value reads as stopped.
            return GetMultipleRegistersValue(channels
                .Select(channel => GetChannelRegister(channel).InputStageVectorPatternRun).ToArray())
                .Select((KeyValuePair<EIcc4CRegisters, System.ValueType> value) => System.Convert.ToInt32(value.Value) == 1)
                .ToArray();
        }

        public void ReparseDeviceEeprom(EChannel channel)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                // The value read is discarded; the only effect performed here is the read of
                // ReparseEeprom after the channel select.
                GetSingleRegisterValueInt(EIcc4CRegisters.ReparseEeprom);
            }
        }

        public void LockDeviceEepromWriting(EChannel channel)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                SetRegisterValue(EIcc4CRegisters.DeviceEepromLock, 0);
            }
        }

        public void UnlockDeviceEepromWriting(EChannel channel)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                // Unlocking writes DeviceEepromUnlockValue where LockDeviceEepromWriting writes 0
                // to the same register. Both select the channel first, under the lock.
                SetRegisterValue(EIcc4CRegisters.DeviceEepromLock, Icc4CPwmModuleSdkConstants.DeviceEepromUnlockValue);
            }
        }

        public void SetDeviceEepromBytes(EChannel channel, int index, byte[] bytes)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                // As in the read overload, the channel-less base write runs inside the lock, right
                // after the select.
                SetDeviceEepromBytes(index, bytes);
            }
        }


        public EConnectedDeviceType GetProductType(EChannel channel)
        {
            // Casts the raw integer straight to EConnectedDeviceType, with no range check.
            return (EConnectedDeviceType) GetSingleRegisterValueInt(GetChannelRegister(channel).ConnectedDeviceType);
        }

        public List<EConnectedDeviceType> GetConnectedDeviceTypes()
        {
            // Requests the four channels' device-type registers together, in _channelRegisters
            // order, and casts each returned value to EConnectedDeviceType.
            return GetMultipleRegistersValue(new[] {_channelRegisters[0].ConnectedDeviceType, _channelRegisters[1].ConnectedDeviceType, 
                    _channelRegisters[2].ConnectedDeviceType, _channelRegisters[3].ConnectedDeviceType })
                .Select(type => (EConnectedDeviceType) System.Convert.ToInt32(type.Value)).ToList();
        }

        public float GetDeviceTemperatureThreshold(EChannel channel)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                // The device temperature threshold sits behind the selector. The board thresholds
                // below are single registers and are accessed without a select or the lock.
                return GetSingleRegisterValueFloat(EIcc4CRegisters.DeviceTemperatureThreshold);
            }
        }

        public void SetDeviceTemperatureThreshold(EChannel channel, float temperatureThreshold)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                SetRegisterValue(EIcc4CRegisters.DeviceTemperatureThreshold, temperatureThreshold);
            }
        }

        /// <summary>
        /// Board-level registers do not depend on a channel, so these methods neither select a
        /// channel nor lock.
        /// </summary>
        public float GetBoardOutputTemperatureThreshold()
        {
            return GetSingleRegisterValueFloat(EIcc4CRegisters.BoardOutputTemperatureThreshold);
        }

        public void SetBoardOutputTemperatureThreshold(float temperatureThreshold)
        {
            SetRegisterValue(EIcc4CRegisters.BoardOutputTemperatureThreshold, temperatureThreshold);
        }

        public float ReadBoardOutputTemperature()
        {
            return GetSingleRegisterValueFloat(EIcc4CRegisters.BoardOutputTemperature);
        }

        public float GetBoardPowerTemperatureThreshold()
        {
            return GetSingleRegisterValueFloat(EIcc4CRegisters.BoardPowerTemperatureThreshold);
        }

        public void SetBoardPowerTemperatureThreshold(float temperatureThreshold)
        {
            SetRegisterValue(EIcc4CRegisters.BoardPowerTemperatureThreshold, temperatureThreshold);
        }

        public float ReadBoardPowerTemperature()
        {
            return GetSingleRegisterValueFloat(EIcc4CRegisters.BoardPowerTemperature);
        }

        public float GetInputSignalStaticInputCurrent(EChannel channel)
        {
            return GetSingleRegisterValueFloat(GetChannelRegister(channel).InputStageStaticInputCurrent);
        }

        public EInputSignalStageSystem GetInputSignalStageSystem(EChannel channel)
        {
            // Reads the raw stage-system id and compares it with the three ids defined by the
            // channel's register object.
            var currentSystem = GetSingleRegisterValueInt(GetChannelRegister(channel).InputSignalStageSystem);
            var channelRegisters = GetChannelRegister(channel);
            if (currentSystem == (int) channelRegisters.InputStageStaticInputId)
            {
                return EInputSignalStageSystem.StaticInput;
            }
            if (currentSystem == (int) channelRegisters.InputStageSignalGeneratorId)
            {
                return EInputSignalStageSystem.SignalGenerator;
            }
            if (currentSystem == (int) channelRegisters.InputStageVectorPatternId)
            {
                return EInputSignalStageSystem.VectorPattern;
            }
            // An id that matches none of the three falls back to StaticInput instead of failing.
            return EInputSignalStageSystem.StaticInput;
        }

        public void SetInputConditioningOffsetAndScaleOffset(EChannel channel, float offset)
        {
            SetRegisterValue(GetChannelRegister(channel).InputConditioningOffsetAndScaleOffset, offset);
        }

        public void SetInputConditioningOffsetAndScaleScale(EChannel channel, float scale)
        {
            SetRegisterValue(GetChannelRegister(channel).InputConditioningOffsetAndScaleGain, scale);
        }

        public float GetInputConditioningOffsetAndScaleOffset(EChannel channel)
        {
            return GetSingleRegisterValueFloat(GetChannelRegister(channel).InputConditioningOffsetAndScaleOffset);
        }

        public void SetInputSignalVectorPatternRunning(EChannel[] channels, bool[] running)
        {
            // Builds one pair per channel so that all run flags go out in a single write. running
            // is indexed in step with channels, so it must be at least as long as channels.
            var vpmRunRegisters = new List<KeyValuePair<EIcc4CRegisters, ValueType>>();
            int index = 0;
            foreach (var channel in channels)
            {
                // true is written as 1 and false as 0, the encoding that
                // GetInputSignalVectorPatternRunning reads back.
                vpmRunRegisters.Add(new KeyValuePair<EIcc4CRegisters, ValueType>(GetChannelRegister(channel).InputStageVectorPatternRun, running[index] ? 1 : 0));
                index++;
            }

            SetMultipleRegistersValues(vpmRunRegisters.ToArray());
        }

        private static int GetCurrentNumberOfPoints(int numberOfPoints, int messageIndex)
        {
            // Caps a message at ten points. With 25 points and messageIndex 20, 5 points are left,
            // so 5 is returned.
            var numberOfPointsLeft = numberOfPoints - messageIndex;
            if (numberOfPointsLeft >= 10)
            {
                return 10;
            }
            return numberOfPointsLeft;
        }

    private void SetPointsInSingleMessage(EChannel channel, IList<float> values, int requiredStartIndex, int currentNumberOfPoints, int messageIndex,
            int numberOfPoints)
        {
            // One message holds currentNumberOfPoints floats of FloatSize bytes each.
            var message = new byte[currentNumberOfPoints*Icc4CPwmModuleSdkConstants.FloatSize];
            for (var floatIndex = 0; floatIndex < currentNumberOfPoints; floatIndex++)
            {
                var message1 = BitConverter.GetBytes(values[messageIndex + floatIndex]);
                // BitConverter yields the host byte order. Each float's bytes are reversed before
                // being copied to that float's slot in the message.
                LorsaLixConstants.ReverseArray(message1);
                Array.Copy(message1, 0, message, floatIndex*Icc4CPwmModuleSdkConstants.FloatSize,
                    Icc4CPwmModuleSdkConstants.FloatSize);
            }
            // The memory address is the channel base plus 4 bytes per point, counting from the
            // caller's start index. For example, with start 0 the second message starts at base + 40.
            SetVpmBytes(GetChannelRegister(channel).GetVpmMemoryIndex(numberOfPoints) + GetMessageOffset(requiredStartIndex + messageIndex), message);
        }

        /// <summary>
        /// Despite the parameter name, callers pass a point position that already includes
        /// requiredStartIndex. The result is that position as a byte offset.
        /// </summary>
        private int GetMessageOffset(int messageIndex)
        {
            return messageIndex*Icc4CPwmModuleSdkConstants.FloatSize;
        }

        private void SetVpmBytes(int index, byte[] inputBytes)
        {
            // Every pattern write goes to the VectorPatternMemory vector, at the byte index built
            // in SetPointsInSingleMessage.
            SetVectorBytes((int) EIcc4CRegisters.VectorPatternMemory, index, inputBytes);
        }

        public void SetInputSignalStageSystem(EChannel channel, EInputSignalStageSystem system)
        {
            // An enum value outside these three cases writes nothing.
            switch (system)
            {
                case EInputSignalStageSystem.StaticInput:
                    SetRegisterValue(GetChannelRegister(channel).InputSignalStageSystem,
                        (int) GetChannelRegister(channel).InputStageStaticInputId);
                    break;

                case EInputSignalStageSystem.SignalGenerator:
                    SetRegisterValue(GetChannelRegister(channel).InputSignalStageSystem,
                        (int) GetChannelRegister(channel).InputStageSignalGeneratorId);
                    break;

                case EInputSignalStageSystem.VectorPattern:
                    SetRegisterValue(GetChannelRegister(channel).InputSignalStageSystem,
                        (int) GetChannelRegister(channel).InputStageVectorPatternId);
                    break;
            }
        }

        public float ReadDeviceTemperature(EChannel channel)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                // The device temperature is read through the channel selector, like its threshold.
                return GetSingleRegisterValueFloat(EIcc4CRegisters.DeviceTemperature);
            }
        }

        /// <summary>
        /// The static input holds the focal power at offset 1 of the channel's block, as
        /// ELensUnitType.FocalPower is 1 (current is at offset 0).
        /// </summary>
        public void SetInputSignalStaticInputFocalPower(EChannel channel, float value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageStaticInputOfChannel0, channel), value);
        }

        public float GetInputSignalStaticInputFocalPower(EChannel channel)
        {
            return GetSingleRegisterValueFloat(GetChannelRegister(EIcc4CRegisters.InputStageStaticInputOfChannel0, channel));
        }

        public void SetInputSignalSignalGeneratorRunning(EChannel channel, bool value)
        {
            // The run register receives 1 or 0, using the default step of 256 per channel.
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorWaveformRunChannel0, channel), value ? 1 : 0);
        }

        /// <summary>
        /// Reads all parameters in one request; running means a run value of exactly 1.
        /// </summary>
        public SignalGeneratorParametersDto GetSignalGeneratorParameters(EChannel channel)
        {
            // Each channel 0 register is shifted to the requested channel before the single
            // grouped read. The results are then used only by position.
            var values = GetMultipleRegistersValue(new[]
                {
                    EIcc4CRegisters.InputStageSignalGeneratorAmplitudeChannel0, EIcc4CRegisters.InputStageSignalGeneratorFrequencyChannel0,
                    EIcc4CRegisters.InputStageSignalGeneratorOffsetChannel0, EIcc4CRegisters.InputStageSignalGeneratorPhaseDelayChannel0,
                    EIcc4CRegisters.InputStageSignalGeneratorShapeChannel0, EIcc4CRegisters.InputStageSignalGeneratorWaveformRunChannel0,
                    EIcc4CRegisters.InputStageSignalGeneratorWaveformUnitChannel0
                }.Select(register => GetChannelRegister(register, channel)).ToArray())
                .Select(value => value.Value).ToArray();
            // Positions follow the request order above: 0 amplitude, 1 frequency, 2 offset, 3
            // phase delay, 4 shape, 5 run, 6 unit. Run counts as true only when it equals 1.
            return new SignalGeneratorParametersDto(System.Convert.ToSingle(values[0]), System.Convert.ToSingle(values[1]),
                System.Convert.ToSingle(values[2]), System.Convert.ToSingle(values[3]),
                (EInputSignalSignalGeneratorShape) System.Convert.ToInt32(values[4]), System.Convert.ToInt32(values[5]) == 1,
                (ELensUnitType) System.Convert.ToInt32(values[6]));
        }

        public void SetInputSignalSignalGeneratorUnit(EChannel channel, ELensUnitType unitType)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorWaveformUnitChannel0, channel), (int) unitType);
        }

        public void SetInputSignalSignalGeneratorAmplitude(EChannel channel, float value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorAmplitudeChannel0, channel), value);
        }

        public void SetInputSignalSignalGeneratorFrequency(EChannel channel, float value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorFrequencyChannel0, channel), value);
        }

        public void SetInputSignalSignalGeneratorOffset(EChannel channel, float value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorOffsetChannel0, channel), value);
        }

        public void SetInputSignalSignalGeneratorPhaseDelay(EChannel channel, float value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorPhaseDelayChannel0, channel), value);
        }

        public void SetInputSignalSignalGeneratorShape(EChannel channel, EInputSignalSignalGeneratorShape value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorShapeChannel0, channel), (int) value);
        }

        /// <summary>
        /// Stair number, trigger time shift, cycles and duty cycle are set one register at a time.
        /// They are not part of the grouped parameter read or write.
        /// </summary>
        public void SetInputSignalSignalGeneratorStairNumber(EChannel channel, int value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorStairNumberChannel0, channel), value);
        }

        public void SetInputSignalSignalGeneratorTriggerTimeShift(EChannel channel, float value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorTriggerTimeShiftChannel0, channel), value);
        }

        public void SetInputSignalSignalGeneratorCycles(EChannel channel, int value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorCyclesChannel0, channel), value);
        }

        public void SetInputSignalSignalGeneratorTriggerDutyCycle(EChannel channel, float value)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.InputStageSignalGeneratorDutyCycleChannel0, channel), value);
        }

        public float GetMinLimitForScrollingFlag(EChannel channel)
        {
            // Both scrolling limits are read from the channel's static input block, using the
            // default step of 256.
            return GetSingleRegisterValueFloat(GetChannelRegister(EIcc4CRegisters.InputStageStaticInputOfMinimumLimitChannel0, channel));
        }

        public float GetMaxLimitForScrollingFlag(EChannel channel)
        {
            return GetSingleRegisterValueFloat(GetChannelRegister(EIcc4CRegisters.InputStageStaticInputOfMaximumLimitChannel0, channel));
        }

        /// <summary>
        /// The device settings hold both limits as magnitudes in mA; the negative one bounds the
        /// range from below.
        /// </summary>
        public (float Minimum, float Maximum) GetMinimumAndMaximumCurrent(EChannel channel)
        {
            lock (_activeChannelLock)
            {
                ChangeActiveChannel(channel);
                var values = GetMultipleRegistersValue(new[] { EIcc4CRegisters.MaxNegativeCurrent, EIcc4CRegisters.MaxPositiveCurrent })
                    .Select(register => System.Convert.ToSingle(register.Value)).ToArray();
                // The first value is made negative whatever its sign, so a stored 120 or -120 both
                // give a minimum of -120. The maximum is returned as read.
                return (-Math.Abs(values[0]), values[1]);
            }
        }

        public void SetValue(int register, double value)
        {
            // Casts any integer to a register id and writes the double as a single pair through
            // the grouped write. No channel mapping is applied.
            SetMultipleRegistersValues(new[] { new KeyValuePair<EIcc4CRegisters, ValueType>((EIcc4CRegisters) register, value) });
        }

        /// <summary>
        /// Writes all parameters in one request, so the board applies them together.
        /// </summary>
        public void SetSignalGeneratorParameters(EChannel channel, SignalGeneratorParametersDto parameters)
        {
            // Run is written last in the request, after unit, shape, frequency, amplitude, offset
            // and phase delay. Stair number, trigger and cycle settings are left untouched.
            SetMultipleRegistersValues(new[]
            {
                GetChannelValue(EIcc4CRegisters.InputStageSignalGeneratorWaveformUnitChannel0, channel, (int) parameters.UnitType),
                GetChannelValue(EIcc4CRegisters.InputStageSignalGeneratorShapeChannel0, channel, (int) parameters.Shape),
                GetChannelValue(EIcc4CRegisters.InputStageSignalGeneratorFrequencyChannel0, channel, parameters.Frequency),
                GetChannelValue(EIcc4CRegisters.InputStageSignalGeneratorAmplitudeChannel0, channel, parameters.Amplitude),
                GetChannelValue(EIcc4CRegisters.InputStageSignalGeneratorOffsetChannel0, channel, parameters.Offset),
                GetChannelValue(EIcc4CRegisters.InputStageSignalGeneratorPhaseDelayChannel0, channel, parameters.PhaseDelay),
                GetChannelValue(EIcc4CRegisters.InputStageSignalGeneratorWaveformRunChannel0, channel, parameters.WaveformRun ? 1 : 0)
            });
        }

        public float GetInputConditioningOffsetAndScaleScale(EChannel channel)
        {
            return GetSingleRegisterValueFloat(GetChannelRegister(channel).InputConditioningOffsetAndScaleGain);
        }

        public EIcc4cControlModeSystems GetControlModeStageSystem(EChannel channel)
        {
            // Control-mode registers use a step of 5 per channel, not 256. For a channel whose
            // integer value is 3, the register is channel 0's plus 15.
            return (EIcc4cControlModeSystems) GetSingleRegisterValueInt(GetChannelRegister(EIcc4CRegisters.ControlModeStageSystemChannel0, channel, 5));
        }

        public void SetControlModeStageSystem(EChannel channel, EIcc4cControlModeSystems system)
        {
            SetRegisterValue(GetChannelRegister(EIcc4CRegisters.ControlModeStageSystemChannel0, channel, 5), (int) system);
        }

        /// <summary>
        /// The register of the given channel that matches a channel 0 register; the channel
        /// blocks are step addresses apart.
        /// </summary>
        private static EIcc4CRegisters GetChannelRegister(EIcc4CRegisters channel0Register, EChannel channel, int step = 256)
        {
            // For example, a channel whose integer value is 2 gives channel0Register + 512 with
            // the default step. The sum is cast back to EIcc4CRegisters without checking that such
            // a member exists.
            return (EIcc4CRegisters) ((int) channel0Register + step * (int) channel);
        }

        private static KeyValuePair<EIcc4CRegisters, ValueType> GetChannelValue(EIcc4CRegisters channel0Register, EChannel channel, ValueType value)
        {
            // Pairs a channel-shifted register, using the default step, with its value so that
            // several can go out in one grouped write.
            return new KeyValuePair<EIcc4CRegisters, ValueType>(GetChannelRegister(channel0Register, channel), value);
        }

        private IIcc4CPwmRegisters GetChannelRegister(EChannel channel)
        {
            // Returns the first register object whose IsCorrectChannel accepts the channel, or
            // null when none does. Callers use the result directly, so in that case they throw on
            // the member access.
            return _channelRegisters.FirstOrDefault(channelRegisters => channelRegisters.IsCorrectChannel(channel));
        }
    }
}
