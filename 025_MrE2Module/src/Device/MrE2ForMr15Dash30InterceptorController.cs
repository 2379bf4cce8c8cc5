/*
 * Presents the whole controller interface for this device type by holding one inner device
 * controller and handing every property and method straight to it, with the same arguments and the
 * same return value. The constructor builds that inner controller from the electronics properties
 * it is given. After that, the single field is the only state: nothing is cached, checked,
 * converted or reordered on the way through. Any required order of calls, such as connecting
 * before use, is whatever the inner controller enforces, because this class adds none. No member
 * catches exceptions, so anything the inner controller throws reaches the caller as it is.
 */
using GeneralModuleCore.Dtos;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Device.Registers;
using MrE2ModuleSdk.Dto;
using LorsaLix.Dtos;
using LorsaLix.Device;
using System.Collections.Generic;

namespace MrE2Module.Device
{
    /// <summary>
    /// Implements the interceptor interface purely by delegation. Each member body is a single call
    /// on the inner controller, so the interface contract is met only as well as the inner
    /// controller meets it. Code that wants to observe or alter traffic to the device would be
    /// placed in these bodies, between the caller and the forwarded call.
    /// </summary>
    public class MrE2ForMr15Dash30InterceptorController : IMrE2ForMr15Dash30InterceptorController
    {
        /// <summary>
        /// Assigned once in the constructor and never reassigned afterwards. Every member reads it
        /// without a null check, which holds because the constructor always stores a newly created
        /// object here. Its declared type is the device controller interface rather than the
        /// concrete class, so only interface members are reachable through it.
        /// </summary>
        IMrE2ForMr15Dash30DeviceController _sourceController;
        /// <summary>
        /// Each interceptor creates its own concrete controller and does not share it. Two
        /// interceptors built from equal electronics properties therefore hold two separate inner
        /// controllers with separate connection state. The electronics argument is handed on
        /// without inspection, so a null value reaches the inner controller's constructor
        /// unchanged.
        /// </summary>
        public MrE2ForMr15Dash30InterceptorController(ElectronicProperties electronicsType)
        {
            //init the source controller interface
            _sourceController = new MrE2ForMr15Dash30DeviceController(electronicsType);
        }
        /// <summary>
        /// The getter reads the inner controller's list again on every access and keeps no copy.
        /// Whether a caller that changes the returned array also changes the inner controller's
        /// data depends on what that controller returns, not on this class.
        /// </summary>
        public ProductProperties[] ProductTypesList
        {
            get
            {
                return _sourceController.ProductTypesList;
            }
        }

        /// <summary>
        /// Expression-bodied property that reports the inner controller's electronics type. It is
        /// not the constructor argument stored a second time, so it shows whatever the inner
        /// controller currently holds.
        /// </summary>
        public ElectronicProperties ElectronicsType => _sourceController.ElectronicsType;

        /// <summary>
        /// One of two connect overloads. This one takes a device port, and C# overload resolution
        /// chooses it by the argument's static type. The boolean result comes from the inner
        /// controller, and this layer does not retry when it is false.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
            return _sourceController.Connect(port);
        }

        /// <summary>
        /// The optional flag defaults to false at this declaration. Because C# fills in default
        /// arguments from the static type used at the call site, a caller holding the interface
        /// type gets the interface's default. Whatever value results is always passed through
        /// explicitly.
        /// </summary>
        public void AssignProducts(bool isPeriodic = false)
        {
            _sourceController.AssignProducts(isPeriodic);
        }

        /// <summary>
        /// Overload for network targets, taking an address and port pair. Callers that hold both
        /// kinds of target pick the overload by the type they pass. No connection state is tracked
        /// here, so calling one overload after the other is left to the inner controller to handle.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair)
        {
            return _sourceController.Connect(ipPair);
        }

        /// <summary>
        /// Answers by asking the inner controller each time. Callers that poll this before calling
        /// AssignProducts with the periodic flag get a fresh answer on every call.
        /// </summary>
        public bool IsProductRefreshAllowed()
        {
            return _sourceController.IsProductRefreshAllowed();
        }

        /// <summary>
        /// The cleanUp flag passes through unchanged. The interceptor keeps its inner controller
        /// after disconnecting, so the same instance can later be reconnected through Connect or
        /// Reconnect.
        /// </summary>
        public void Disconnect(bool cleanUp)
        {
            _sourceController.Disconnect(cleanUp);
        }

        /// <summary>
        /// Returns the inner controller's success flag. The interceptor neither disconnects nor
        /// changes its own state afterwards, since it has no state of its own.
        /// </summary>
        public bool GoToDfuMode()
        {
            return _sourceController.GoToDfuMode();
        }

        /// <summary>
        /// The two mode-change methods are independent forwards. Their order, or calling one twice
        /// in a row, is left for the inner controller to resolve.
        /// </summary>
        public bool ChangeModeToPro()
        {
            return _sourceController.ChangeModeToPro();
        }

        public bool ChangeModeToSimple()
        {
            return _sourceController.ChangeModeToSimple();
        }

        /// <summary>
        /// Reports the inner controller's view of the connection. Because nothing is cached, the
        /// answer can change between two calls with no call made through this class in between.
        /// </summary>
        public bool IsConnected()
        {
            return _sourceController.IsConnected();
        }

        /// <summary>
        /// Delegates reconnection as one call. The boolean result is the only signal of success,
        /// and no exception handling is added around it.
        /// </summary>
        public bool Reconnect()
        {
            return _sourceController.Reconnect();
        }

        /// <summary>
        /// The string comes straight from the inner controller; null or empty results are passed on
        /// as they are.
        /// </summary>
        public string GetElectronicSerialNumber()
        {
            return _sourceController.GetElectronicSerialNumber();
        }

        public string GetProductSerialNumber()
        {
            return _sourceController.GetProductSerialNumber();
        }

        /// <summary>
        /// The index and length pair passes through unchanged. This class does no bounds or
        /// negative-value check, so out-of-range requests are handled, or rejected, further down.
        /// </summary>
        public byte[] GetMirrorEepromBytes(int index, int length)
        {
            return _sourceController.GetMirrorEepromBytes(index, length);
        }

        /// <summary>
        /// Same passthrough as the mirror read above, aimed at the board memory instead. The
        /// returned array is whatever object the inner controller builds.
        /// </summary>
        public byte[] GetBoardEepromBytes(int index, int length)
        {
            return _sourceController.GetBoardEepromBytes(index, length);
        }

        /// <summary>
        /// Writes start at index and span the array's length; no length parameter exists, so the
        /// array size alone sets how many bytes are sent. Null arrays are not checked here. The
        /// Unlock and Lock methods further down are separate calls, and this forward does not
        /// invoke them itself.
        /// </summary>
        public void SetMirrorEepromBytes(int index, byte[] bytes)
        {
            _sourceController.SetMirrorEepromBytes(index, bytes);
        }

        public string GetGitHeadSha1()
        {
            return _sourceController.GetGitHeadSha1();
        }

        /// <summary>
        /// The board counterpart of the mirror write. It has the same shape and the same lack of
        /// checks, and it is likewise independent of the Lock and Unlock methods below.
        /// </summary>
        public void SetBoardEepromBytes(int index, byte[] bytes)
        {
            _sourceController.SetBoardEepromBytes(index, bytes);
        }

        /// <summary>
        /// Returns the inner controller's property array unchanged. Callers see the same element
        /// order the inner controller produces.
        /// </summary>
        public IProperty[] GetElectronicProperties()
        {
            return _sourceController.GetElectronicProperties();
        }

        /// <summary>
        /// The product argument is typically one entry from ProductTypesList, but this layer does
        /// not check that it is.
        /// </summary>
        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return _sourceController.GetProductProperties(product);
        }

        /// <summary>
        /// Returns the current error and warning entries as the inner controller reports them.
        /// Nothing is filtered or merged here.
        /// </summary>
        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return _sourceController.GetDeviceErrorsAndWarnings();
        }

        /// <summary>
        /// Forwards the reset with no follow-up read. A caller who wants to confirm the reset calls
        /// GetDeviceErrorsAndWarnings again afterwards.
        /// </summary>
        public void ResetErrorFlags()
        {
            _sourceController.ResetErrorFlags();
        }

        /// <summary>
        /// A separate cleanup entry point from Disconnect's cleanUp flag. The two are distinct
        /// calls on the inner controller, and this class does not link them.
        /// </summary>
        public void CleanUpDevice()
        {
            _sourceController.CleanUpDevice();
        }

        /// <summary>
        /// This and the six firmware getters after it each make an independent call. A caller that
        /// builds one version value from several of them performs several round trips through the
        /// inner controller, with no guarantee that they form a single consistent snapshot.
        /// </summary>
        public int GetBoardFirmwareId()
        {
            return _sourceController.GetBoardFirmwareId();
        }

        public int GetBoardFirmwareBranch()
        {
            return _sourceController.GetBoardFirmwareBranch();
        }

        public char GetBoardFirmwareType()
        {
            return _sourceController.GetBoardFirmwareType();
        }

        public int GetBoardFirmwareMajorVersion()
        {
            return _sourceController.GetBoardFirmwareMajorVersion();
        }
        public int GetBoardFirmwareMinorVersion()
        {
            return _sourceController.GetBoardFirmwareMinorVersion();
        }
        public int GetBoardFirmwareRevisionVersion()
        {
            return _sourceController.GetBoardFirmwareRevisionVersion();
        }
        public int GetBoardFirmwareBuildVersion()
        {
            return _sourceController.GetBoardFirmwareBuildVersion();
        }

        /// <summary>
        /// The two FPGA version getters return plain integers from the inner controller without any
        /// decoding.
        /// </summary>
        public int GetProxyFpgaVersion()
        {
            return _sourceController.GetProxyFpgaVersion();
        }

        public int GetCpuFpgaVersion()
        {
            return _sourceController.GetCpuFpgaVersion();
        }

        public string GetFirmwareSerialNumber()
        {
            return _sourceController.GetFirmwareSerialNumber();
        }

        /// <summary>
        /// Version and sub-version are fetched by separate calls. Each returns the inner
        /// controller's integer unchanged.
        /// </summary>
        public int GetEepromVersion()
        {
            return _sourceController.GetEepromVersion();
        }

        public int GetEepromSubVersion()
        {
            return _sourceController.GetEepromSubVersion();
        }

        public int GetPartConfiguration()
        {
            return _sourceController.GetPartConfiguration();
        }

        public int GetPartConfigurationVersion()
        {
            return _sourceController.GetPartConfigurationVersion();
        }

        /// <summary>
        /// The positive and negative current limits are separate integer reads, and no unit
        /// conversion is applied to either.
        /// </summary>
        public int GetMaxPositiveCurrent()
        {
            return _sourceController.GetMaxPositiveCurrent();
        }

        public int GetMaxNegativeCurrent()
        {
            return _sourceController.GetMaxNegativeCurrent();
        }

        /// <summary>
        /// This and the three following getters return the A and B offset and gradient pairs as raw
        /// integers, one call each.
        /// </summary>
        public int GetTemperatureOffsetA()
        {
            return _sourceController.GetTemperatureOffsetA();
        }

        public int GetTemperatureGradientA()
        {
            return _sourceController.GetTemperatureGradientA();
        }

        public int GetTemperatureOffsetB()
        {
            return _sourceController.GetTemperatureOffsetB();
        }

        public int GetTemperatureGradientB()
        {
            return _sourceController.GetTemperatureGradientB();
        }

        /// <summary>
        /// Axis-scoped writes like this one pass the axis enum and the float through. Out-of-range
        /// enum values or NaN floats are not filtered here.
        /// </summary>
        public void WriteInputSignalCurrent(EAxis axis, float value)
        {
            _sourceController.WriteInputSignalCurrent(axis, value);
        }

        public void WriteInputSignalOpticalFeedback(EAxis axis, float value)
        {
            _sourceController.WriteInputSignalOpticalFeedback(axis, value);
        }

        /// <summary>
        /// Returns an EUnitType for the axis. The enum value is whatever the inner controller
        /// yields, including values outside the declared members.
        /// </summary>
        public EUnitType ReadInputSignalActiveStaticInputType(EAxis axis)
        {
            return _sourceController.ReadInputSignalActiveStaticInputType(axis);
        }

        /// <summary>
        /// The raw value is a ushort from the inner controller and is not scaled.
        /// </summary>
        public ushort ReadInputSignalAnalogInputAdcRawValue(EAxis axis)
        {
            return _sourceController.ReadInputSignalAnalogInputAdcRawValue(axis);
        }

        public EUnitType ReadInputSignalAnalogInputActiveInputType(EAxis axis)
        {
            return _sourceController.ReadInputSignalAnalogInputActiveInputType(axis);
        }

        /// <summary>
        /// The angle write pairs with ReadInputSignalAngle below. This interceptor does not keep
        /// the written value, so a later read asks the inner controller again.
        /// </summary>
        public void WriteInputSignalAngle(EAxis axis, float value)
        {
            _sourceController.WriteInputSignalAngle(axis, value);
        }

        /// <summary>
        /// Each axis read is its own call. Reading current, angle and optical feedback for one axis
        /// takes three separate forwards.
        /// </summary>
        public float ReadInputSignalCurrent(EAxis axis)
        {
            return _sourceController.ReadInputSignalCurrent(axis);
        }

        public float ReadInputSignalAngle(EAxis axis)
        {
            return _sourceController.ReadInputSignalAngle(axis);
        }

        public float ReadInputSignalOpticalFeedback(EAxis axis)
        {
            return _sourceController.ReadInputSignalOpticalFeedback(axis);
        }

        /// <summary>
        /// The signal generator settings can be read one at a time through methods like this, or
        /// all at once through ReadInputSignalSignalGenerator further down, which returns a single
        /// object.
        /// </summary>
        public float ReadInputSignalSignalGeneratorAmplitude(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorAmplitude(axis);
        }

        public float ReadInputSignalSignalGeneratorFrequency(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorFrequency(axis);
        }

        public float ReadInputSignalSignalGeneratorOffset(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorOffset(axis);
        }

        public float ReadInputSignalSignalGeneratorPhaseDelay(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorPhaseDelay(axis);
        }

        /// <summary>
        /// Returns the shape enum unchanged; pairs with WriteInputSignalSignalGeneratorShape.
        /// </summary>
        public EWaveformShape ReadInputSignalSignalGeneratorShape(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorShape(axis);
        }

        /// <summary>
        /// Starting or stopping is a single boolean write. This layer does not check that the
        /// shape, amplitude or frequency were set first.
        /// </summary>
        public void WriteInputSignalSignalGeneratorRunning(EAxis axis, bool isRunning)
        {
            _sourceController.WriteInputSignalSignalGeneratorRunning(axis, isRunning);
        }

        public bool ReadInputSignalSignalGeneratorRunning(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorRunning(axis);
        }

        /// <summary>
        /// The individual generator writes from here down to the unit write each send one value for
        /// one axis. Setting several fields takes several calls in whatever order the caller
        /// chooses.
        /// </summary>
        public void WriteInputSignalSignalGeneratorShape(EAxis axis, EWaveformShape value)
        {
            _sourceController.WriteInputSignalSignalGeneratorShape(axis, value);
        }

        public void WriteInputSignalSignalGeneratorAmplitude(EAxis axis, float value)
        {
            _sourceController.WriteInputSignalSignalGeneratorAmplitude(axis, value);
        }

        public void WriteInputSignalSignalGeneratorFrequency(EAxis axis, float value)
        {
            _sourceController.WriteInputSignalSignalGeneratorFrequency(axis, value);
        }

        public void WriteInputSignalSignalGeneratorOffset(EAxis axis, float offset)
        {
            _sourceController.WriteInputSignalSignalGeneratorOffset(axis, offset);
        }

        public void WriteInputSignalSignalGeneratorPhaseDelay(EAxis axis, float phaseDelay)
        {
            _sourceController.WriteInputSignalSignalGeneratorPhaseDelay(axis, phaseDelay);
        }

        /// <summary>
        /// Cycles are an int, while the duty cycle methods below use float. Both pass through
        /// untouched.
        /// </summary>
        public int ReadInputSignalSignalGeneratorCycles(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorCycles(axis);
        }

        public void WriteInputSignalSignalGeneratorCycles(EAxis axis, int cycles)
        {
            _sourceController.WriteInputSignalSignalGeneratorCycles(axis, cycles);
        }

        public float ReadInputSignalSignalGeneratorDutyCycles(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorDutyCycles(axis);
        }

        public void WriteInputSignalSignalGeneratorDutyCycles(EAxis axis, float dutyCycles)
        {
            _sourceController.WriteInputSignalSignalGeneratorDutyCycles(axis, dutyCycles);
        }

        /// <summary>
        /// The generator external-trigger flag is a separate setting from the analog-input
        /// external-trigger methods further down. Each forwards to its own inner member.
        /// </summary>
        public bool ReadInputSignalSignalGeneratorExternalTrigger(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorExternalTrigger(axis);
        }

        public void WriteInputSignalSignalGeneratorExternalTrigger(EAxis axis, bool trigger)
        {
            _sourceController.WriteInputSignalSignalGeneratorExternalTrigger(axis, trigger);
        }

        public void WriteInputSignalSignalGeneratorUnit(EAxis axis, EUnitType unit)
        {
            _sourceController.WriteInputSignalSignalGeneratorUnit(axis, unit);
        }

        public EUnitType ReadInputSignalSignalGeneratorUnit(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGeneratorUnit(axis);
        }

        /// <summary>
        /// Offset and scale each have their own read and write. The four methods are spread through
        /// the class, but each is still a one-to-one forward.
        /// </summary>
        public void WriteInputConditioningOffsetAndScaleOffset(EAxis axis, float offset)
        {
            _sourceController.WriteInputConditioningOffsetAndScaleOffset(axis, offset);
        }

        /// <summary>
        /// Despite the shared prefix, this boolean read and the Switch method below are separate
        /// from the Angle PID gain-scheduling pair further down. Each calls its own inner member.
        /// </summary>
        public bool ReadControlModeOfPidGainScheduling(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidGainScheduling(axis);
        }

        public void SwitchControlModeOfPidGainScheduling(EAxis axis, bool enabled)
        {
            _sourceController.SwitchControlModeOfPidGainScheduling(axis, enabled);
        }

        public void WriteInputConditioningOffsetAndScaleScale(EAxis axis, float scale)
        {
            _sourceController.WriteInputConditioningOffsetAndScaleScale(axis, scale);
        }

        public float ReadInputConditioningOffsetAndScaleOffset(EAxis axis)
        {
            return _sourceController.ReadInputConditioningOffsetAndScaleOffset(axis);
        }

        public void WriteInputSignalAnalogInputExternalTrigger(EAxis axis, bool trigger)
        {
            _sourceController.WriteInputSignalAnalogInputExternalTrigger(axis, trigger);
        }

        public float ReadInputConditioningOffsetAndScaleScale(EAxis axis)
        {
            return _sourceController.ReadInputConditioningOffsetAndScaleScale(axis);
        }

        /// <summary>
        /// Switches the active input stage for one axis. ReadActiveInputStageSystem returns the
        /// inner controller's current value, not a value remembered from this call.
        /// </summary>
        public void ChangeActiveInputStageSystem(EAxis axis, EmrE2InputStageSystems inputStageSystem)
        {
            _sourceController.ChangeActiveInputStageSystem(axis, inputStageSystem);
        }

        /// <summary>
        /// Name used as it stands. Returns the uint from the inner controller, alongside
        /// ReaI2CErrorResponse0 further down.
        /// </summary>
        public uint ReaI2CErrorResponse1()
        {
            return _sourceController.ReaI2CErrorResponse1();
        }

        public EmrE2InputStageSystems ReadActiveInputStageSystem(EAxis axis)
        {
            return _sourceController.ReadActiveInputStageSystem(axis);
        }

        public EMrE2ControlModeSystems ReadActiveControlModeStageSystem(EAxis axis)
        {
            return _sourceController.ReadActiveControlModeStageSystem(axis);
        }

        /// <summary>
        /// The parameter order here is mode first, then axis, the reverse of most axis methods in
        /// this class. It is forwarded in that same order.
        /// </summary>
        public void ChangeActiveControlModeStageSystem(EMrE2ControlModeSystems mrE2ControlModeSystem, EAxis axis)
        {
            _sourceController.ChangeActiveControlModeStageSystem(mrE2ControlModeSystem, axis);
        }

        /// <summary>
        /// Sends a whole set of generator values for one axis in a single call, with the DTO first
        /// and the axis second. This class does not copy or validate the DTO.
        /// </summary>
        public void WriteInputSignalSignalGenerator(SignalGeneratorValuesDto singleAxis, EAxis axis)
        {
            _sourceController.WriteInputSignalSignalGenerator(singleAxis, axis);
        }

        /// <summary>
        /// Returns the inner controller's DTO for the axis. Changes to the returned object are not
        /// written back unless the caller passes it to the write method above.
        /// </summary>
        public SignalGeneratorValuesDto ReadInputSignalSignalGenerator(EAxis axis)
        {
            return _sourceController.ReadInputSignalSignalGenerator(axis);
        }

        /// <summary>
        /// Returns the stored vector values as an IList from the inner controller. An empty list is
        /// returned as is.
        /// </summary>
        public IList<float> ReadArbitraryVectorValues(EAxis axis)
        {
            return _sourceController.ReadArbitraryVectorValues(axis);
        }

        /// <summary>
        /// startIndex defaults to 0, so a caller that omits it writes from the beginning. The
        /// values list is passed by reference without being copied, so changes made to it during
        /// the call would be seen by the inner controller.
        /// </summary>
        public void WriteArbitraryVectorValues(EAxis axis, IList<float> values, int startIndex = 0)
        {
            _sourceController.WriteArbitraryVectorValues(axis, values, startIndex);
        }

        /// <summary>
        /// The running flag is separate from writing values. This class does not check that values
        /// were written before starting.
        /// </summary>
        public void WriteInputSignalArbitraryVectorRunning(EAxis axis, bool running)
        {
            _sourceController.WriteInputSignalArbitraryVectorRunning(axis, running);
        }

        public bool ReadInputSignalArbitraryVectorRunning(EAxis axis)
        {
            return _sourceController.ReadInputSignalArbitraryVectorRunning(axis);
        }

        /// <summary>
        /// The sample-rate write is not clamped to the minimum and maximum reads below. A caller
        /// wanting to respect that range reads both first.
        /// </summary>
        public void WriteInputSignalArbitraryVectorSampleRate(EAxis axis, float value)
        {
            _sourceController.WriteInputSignalArbitraryVectorSampleRate(axis, value);
        }

        public float ReadInputSignalArbitraryVectorMinimumSamplingRate(EAxis axis)
        {
            return _sourceController.ReadInputSignalArbitraryVectorMinimumSamplingRate(axis);
        }

        public float ReadInputSignalArbitraryVectorMaximumSamplingRate(EAxis axis)
        {
            return _sourceController.ReadInputSignalArbitraryVectorMaximumSamplingRate(axis);
        }

        /// <summary>
        /// The analog-input cycle count and trigger methods mirror the generator ones but call
        /// different inner members.
        /// </summary>
        public int ReadInputSignalAnalogInputCycles(EAxis axis)
        {
            return _sourceController.ReadInputSignalAnalogInputCycles(axis);
        }

        public void WriteInputSignalAnalogInputCycles(EAxis axis, int cycles)
        {
            _sourceController.WriteInputSignalAnalogInputCycles(axis, cycles);
        }

        public bool ReadInputSignalAnalogInputExternalTrigger(EAxis axis)
        {
            return _sourceController.ReadInputSignalAnalogInputExternalTrigger(axis);
        }

        public void WriteInputSignalArbitraryVectorUnit(EAxis axis, EUnitType unit)
        {
            _sourceController.WriteInputSignalArbitraryVectorUnit(axis, unit);
        }

        public EUnitType ReadInputSignalArbitraryVectorUnit(EAxis axis)
        {
            return _sourceController.ReadInputSignalArbitraryVectorUnit(axis);
        }

        public float ReadInputSignalArbitraryVectorSampleRate(EAxis axis)
        {
            return _sourceController.ReadInputSignalArbitraryVectorSampleRate(axis);
        }

        /// <summary>
        /// The board dump size write sits apart from its read,
        /// ReadMiscellaneousFeaturesBoardEepromDumpSize, further down. Both forward independently.
        /// </summary>
        public void WriteMiscellaneousFeaturesBoardEepromDumpSize(int eepromDumpSize)
        {
            _sourceController.WriteMiscellaneousFeaturesBoardEepromDumpSize(eepromDumpSize);
        }

        /// <summary>
        /// Persisting is a separate step. None of the write methods in this class call it, so
        /// values written earlier are persisted only when a caller makes this call.
        /// </summary>
        public void SaveMemoryPersistence()
        {
            _sourceController.SaveMemoryPersistence();
        }

        /// <summary>
        /// This Angle PID cut-off write sits apart from ReadControlModeAnglePidCutOffFrequency near
        /// the end of the class. The pair still talks to the inner controller directly.
        /// </summary>
        public void WriteControlModeAnglePidCutOffFrequency(EAxis axis, float frequency)
        {
            _sourceController.WriteControlModeAnglePidCutOffFrequency(axis, frequency);
        }

        /// <summary>
        /// The limit read and write and the actual-current read are separate axis calls. Comparing
        /// actual current against the limit takes two forwards.
        /// </summary>
        public float ReadLinearOutputStageCurrentLimit(EAxis axis)
        {
            return _sourceController.ReadLinearOutputStageCurrentLimit(axis);
        }

        public void WriteLinearOutputStageCurrentLimit(EAxis axis, float value)
        {
            _sourceController.WriteLinearOutputStageCurrentLimit(axis, value);
        }

        public int ReadLinearOutputStageChannelNumber(EAxis axis)
        {
            return _sourceController.ReadLinearOutputStageChannelNumber(axis);
        }

        public float ReadLinearOutputStageActualCurrent(EAxis axis)
        {
            return _sourceController.ReadLinearOutputStageActualCurrent(axis);
        }

        /// <summary>
        /// The electronics and device thresholds are separate ints, each with a read and a write.
        /// ReadTemperatureElectronic and ReadTemperatureDevice further down return the matching
        /// live values.
        /// </summary>
        public void WriteTemperatureElectronicThreshold(int temperatureThreshold)
        {
            _sourceController.WriteTemperatureElectronicThreshold(temperatureThreshold);
        }

        public int ReadTemperatureElectronicThreshold()
        {
            return _sourceController.ReadTemperatureElectronicThreshold();
        }

        public void WriteTemperatureDeviceThreshold(int temperatureThreshold)
        {
            _sourceController.WriteTemperatureDeviceThreshold(temperatureThreshold);
        }

        public int ReadTemperatureDeviceThreshold()
        {
            return _sourceController.ReadTemperatureDeviceThreshold();
        }
        /// <summary>
        /// Reads the actual output value for one axis as a float; the angle read below follows the
        /// same pattern.
        /// </summary>
        public float ReadOfManagerActualOutputOpticalFeedback(EAxis axis)
        {
            return _sourceController.ReadOfManagerActualOutputOpticalFeedback(axis);
        }

        public float ReadOfManagerActualOutputAngle(EAxis axis)
        {
            return _sourceController.ReadOfManagerActualOutputAngle(axis);
        }

        /// <summary>
        /// The four stability criterion reads take no axis argument, unlike the outputs above.
        /// </summary>
        public float ReadOfManagerStabilityCriterionPositionParameterA()
        {
            return _sourceController.ReadOfManagerStabilityCriterionPositionParameterA();
        }

        public float ReadOfManagerStabilityCriterionPositionParameterB()
        {
            return _sourceController.ReadOfManagerStabilityCriterionPositionParameterB();
        }

        public float ReadOfManagerStabilityCriterionVelocityParameterA()
        {
            return _sourceController.ReadOfManagerStabilityCriterionVelocityParameterA();
        }

        public float ReadOfManagerStabilityCriterionVelocityParameterB()
        {
            return _sourceController.ReadOfManagerStabilityCriterionVelocityParameterB();
        }

        /// <summary>
        /// Four raw photodiode reads, Pd0 to Pd3, each a separate call with no axis argument.
        /// </summary>
        public float ReadOfManagerRawPhotoDiodePd0()
        {
            return _sourceController.ReadOfManagerRawPhotoDiodePd0();
        }

        public float ReadOfManagerRawPhotoDiodePd1()
        {
            return _sourceController.ReadOfManagerRawPhotoDiodePd1();
        }

        public float ReadOfManagerRawPhotoDiodePd2()
        {
            return _sourceController.ReadOfManagerRawPhotoDiodePd2();
        }

        public float ReadOfManagerRawPhotoDiodePd3()
        {
            return _sourceController.ReadOfManagerRawPhotoDiodePd3();
        }

        /// <summary>
        /// The filtered counterparts of the raw reads above. Raw and filtered values for one diode
        /// come from two separate calls.
        /// </summary>
        public float ReadOfManagerFilteredPhotoDiodePd0()
        {
            return _sourceController.ReadOfManagerFilteredPhotoDiodePd0();
        }

        public float ReadOfManagerFilteredPhotoDiodePd1()
        {
            return _sourceController.ReadOfManagerFilteredPhotoDiodePd1();
        }

        public float ReadOfManagerFilteredPhotoDiodePd2()
        {
            return _sourceController.ReadOfManagerFilteredPhotoDiodePd2();
        }

        public float ReadOfManagerFilteredPhotoDiodePd3()
        {
            return _sourceController.ReadOfManagerFilteredPhotoDiodePd3();
        }
        /// <summary>
        /// Slot number in, address out. This class does not bound-check registerNumber.
        /// </summary>
        public int ReadLoggedRegisterAddress(int registerNumber)
        {
            return _sourceController.ReadLoggedRegisterAddress(registerNumber);
        }

        /// <summary>
        /// The address is a ushort while ReadLoggedRegisterAddress returns int. The types are
        /// forwarded as declared, with no conversion in this class.
        /// </summary>
        public void WriteLoggedRegisterAddress(int registerNumber, ushort registerAddress)
        {
            _sourceController.WriteLoggedRegisterAddress(registerNumber, registerAddress);
        }

        /// <summary>
        /// Start and stop are plain forwards. This class does not track whether the logger is
        /// running; IsLoggerRunning asks the inner controller each time.
        /// </summary>
        public void StartLogger()
        {
            _sourceController.StartLogger();
        }

        public void StopLogger()
        {
            _sourceController.StopLogger();
        }

        public bool IsLoggerRunning()
        {

            return _sourceController.IsLoggerRunning();
        }

        /// <summary>
        /// The sampling rate read and write are not clamped to the minimum and maximum frequency
        /// reads below.
        /// </summary>
        public float ReadLoggerSamplingRate()
        {
            return _sourceController.ReadLoggerSamplingRate();
        }

        public void WriteLoggerSamplingRate(float samplingRate)
        {
            _sourceController.WriteLoggerSamplingRate(samplingRate);
        }

        public float ReadLoggerMinimumSamplingFrequency()
        {
            return _sourceController.ReadLoggerMinimumSamplingFrequency();
        }

        public float ReadLoggerMaximumSamplingFrequency()
        {
            return _sourceController.ReadLoggerMaximumSamplingFrequency();
        }

        /// <summary>
        /// startIndex defaults to 0 and count to 5000 at this declaration. A call that omits both
        /// therefore asks the inner controller for up to 5000 values from the start of the log,
        /// unless the caller's static type declares different defaults.
        /// </summary>
        public IList<float> ReadLoggerRegisterLog(int registerNumber, int startIndex = 0, int count = 5000)
        {
            return _sourceController.ReadLoggerRegisterLog(registerNumber, startIndex, count);
        }

        /// <summary>
        /// The LED intensity is a float read and write pair, passed through unchanged.
        /// </summary>
        public float ReadMiscellaneousFeaturesMirrorLedIntensity()
        {
            return _sourceController.ReadMiscellaneousFeaturesMirrorLedIntensity();
        }

        public void WriteMiscellaneousFeaturesMirrorLedIntensity(float ledIntensity)
        {
            _sourceController.WriteMiscellaneousFeaturesMirrorLedIntensity(ledIntensity);
        }

        /// <summary>
        /// The switch methods for clock and status LEDs each take one boolean and return nothing,
        /// so success can only be seen by reading state afterwards.
        /// </summary>
        public void MiscellaneousFeaturesSwitchProxyFpgaClock(bool enabled)
        {
            _sourceController.MiscellaneousFeaturesSwitchProxyFpgaClock(enabled);
        }

        public void MiscellaneousFeaturesSwitchCpuBoardStatusLed(bool enabled)
        {
            _sourceController.MiscellaneousFeaturesSwitchCpuBoardStatusLed(enabled);
        }

        /// <summary>
        /// The three dump methods return nothing. Any dumped content is produced and handled by the
        /// inner controller, not returned here.
        /// </summary>
        public void MiscellaneousFeaturesDumpFpgaMappedMemory()
        {
            _sourceController.MiscellaneousFeaturesDumpFpgaMappedMemory();
        }

        public void MiscellaneousFeaturesDumpDeviceEepromMappedMemory()
        {
            _sourceController.MiscellaneousFeaturesDumpDeviceEepromMappedMemory();
        }

        public int ReadMiscellaneousFeaturesFpgaStatusRegister()
        {
            return _sourceController.ReadMiscellaneousFeaturesFpgaStatusRegister();
        }

        public void MiscellaneousFeaturesDumpBoardEepromMappedMemory()
        {
            _sourceController.MiscellaneousFeaturesDumpBoardEepromMappedMemory();
        }

        public void MiscellaneousFeaturesSwitchProxyBoardStatusLed(bool enabled)
        {
            _sourceController.MiscellaneousFeaturesSwitchProxyBoardStatusLed(enabled);
        }

        /// <summary>
        /// The firmware reset is forwarded with no disconnect or reconnect around it. IsConnected
        /// and Reconnect are available for callers that need them afterwards.
        /// </summary>
        public void MiscellaneousFeaturesResetFirmware()
        {
            _sourceController.MiscellaneousFeaturesResetFirmware();
        }

        /// <summary>
        /// The device dump size read and write form a pair next to the board ones.
        /// </summary>
        public int ReadMiscellaneousFeaturesDeviceEepromDumpSize()
        {
            return _sourceController.ReadMiscellaneousFeaturesDeviceEepromDumpSize();
        }

        public void WriteMiscellaneousFeaturesDeviceEepromDumpSize(int eepromDumpSize)
        {
            _sourceController.WriteMiscellaneousFeaturesDeviceEepromDumpSize(eepromDumpSize);
        }

        public int ReadMiscellaneousFeaturesBoardEepromDumpSize()
        {
            return _sourceController.ReadMiscellaneousFeaturesBoardEepromDumpSize();
        }

        public int ReadTemperatureElectronic()
        {
            return _sourceController.ReadTemperatureElectronic();
        }

        public int ReadTemperatureDevice()
        {
            return _sourceController.ReadTemperatureDevice();
        }

        /// <summary>
        /// The snapshot number is passed through. ReadNumberOfAvailableSnapshots is not consulted
        /// first, so range checking happens further down if at all.
        /// </summary>
        public void LoadSnapshot(int snapshotNumber)
        {
            _sourceController.LoadSnapshot(snapshotNumber);
        }

        public void SaveSnapshot(int snapshotNumber)
        {
            _sourceController.SaveSnapshot(snapshotNumber);
        }

        /// <summary>
        /// The count comes straight from the inner controller.
        /// </summary>
        public int ReadNumberOfAvailableSnapshots()
        {
            return _sourceController.ReadNumberOfAvailableSnapshots();
        }

        /// <summary>
        /// From here, each PID gain has a read and write pair for one axis. The interceptor stores
        /// none of them, so every read asks the inner controller again.
        /// </summary>
        public float ReadControlModeOfPidPGain(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidPGain(axis);
        }

        public void WriteControlModeOfPidPGain(EAxis axis, float pGain)
        {
            _sourceController.WriteControlModeOfPidPGain(axis, pGain);
        }

        public float ReadControlModeOfPidIGain(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidIGain(axis);
        }

        public void WriteControlModeOfPidIGain(EAxis axis, float iGain)
        {
            _sourceController.WriteControlModeOfPidIGain(axis, iGain);
        }

        public float ReadControlModeOfPidDGain(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidDGain(axis);
        }

        public void WriteControlModeOfPidDGain(EAxis axis, float dGain)
        {
            _sourceController.WriteControlModeOfPidDGain(axis, dGain);
        }

        public float ReadControlModeOfPidMinimumOutput(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidMinimumOutput(axis);
        }

        public void WriteControlModeOfPidMinimumOutput(EAxis axis, float minimumOutput)
        {
            _sourceController.WriteControlModeOfPidMinimumOutput(axis, minimumOutput);
        }

        public float ReadControlModeOfPidMaximumOutput(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidMaximumOutput(axis);
        }

        public void WriteControlModeOfPidMaximumOutput(EAxis axis, float maximumOutput)
        {
            _sourceController.WriteControlModeOfPidMaximumOutput(axis, maximumOutput);
        }

        public float ReadControlModeOfPidMinimumIntegral(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidMinimumIntegral(axis);
        }

        public void WriteControlModeOfPidMinimumIntegral(EAxis axis, float minimumIntegral)
        {
            _sourceController.WriteControlModeOfPidMinimumIntegral(axis, minimumIntegral);
        }

        public float ReadControlModeOfPidMaximumIntegral(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidMaximumIntegral(axis);
        }

        public void WriteControlModeOfPidMaximumIntegral(EAxis axis, float maximumIntegral)
        {
            _sourceController.WriteControlModeOfPidMaximumIntegral(axis, maximumIntegral);
        }

        public float ReadControlModeOfPidDesiredSetPoint(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidDesiredSetPoint(axis);
        }

        /// <summary>
        /// The proportional, integral and derivative gains each have quadratic, linear and constant
        /// terms, nine pairs in all. Every one of them is a plain forward.
        /// </summary>
        public float ReadControlModeOfPidProportionalGainQuadraticTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidProportionalGainQuadraticTermMultiplier(axis);
        }

        public void WriteControlModeOfPidProportionalGainQuadraticTermMultiplier(EAxis axis, float aP)
        {
            _sourceController.WriteControlModeOfPidProportionalGainQuadraticTermMultiplier(axis, aP);
        }

        public float ReadControlModeOfPidProportionalGainLinearTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidProportionalGainLinearTermMultiplier(axis);
        }

        public void WriteControlModeOfPidProportionalGainLinearTermMultiplier(EAxis axis, float bP)
        {
            _sourceController.WriteControlModeOfPidProportionalGainLinearTermMultiplier(axis, bP);
        }

        public float ReadControlModeOfPidProportionalGainConstantTerm(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidProportionalGainConstantTerm(axis);
        }

        public void WriteControlModeOfPidProportionalGainConstantTerm(EAxis axis, float cP)
        {
            _sourceController.WriteControlModeOfPidProportionalGainConstantTerm(axis, cP);
        }

        public float ReadControlModeOfPidIntegralGainQuadraticTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidIntegralGainQuadraticTermMultiplier(axis);
        }

        public void WriteControlModeOfPidIntegralGainQuadraticTermMultiplier(EAxis axis, float aI)
        {
            _sourceController.WriteControlModeOfPidIntegralGainQuadraticTermMultiplier(axis, aI);
        }

        public float ReadControlModeOfPidIntegralGainLinearTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidIntegralGainLinearTermMultiplier(axis);
        }

        public void WriteControlModeOfPidIntegralGainLinearTermMultiplier(EAxis axis, float bI)
        {
            _sourceController.WriteControlModeOfPidIntegralGainLinearTermMultiplier(axis, bI);
        }

        public float ReadControlModeOfPidIntegralGainConstantTerm(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidIntegralGainConstantTerm(axis);
        }

        public void WriteControlModeOfPidIntegralGainConstantTerm(EAxis axis, float cI)
        {
            _sourceController.WriteControlModeOfPidIntegralGainConstantTerm(axis, cI);
        }

        public float ReadControlModeOfPidDerivativeGainQuadraticTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidDerivativeGainQuadraticTermMultiplier(axis);
        }

        public void WriteControlModeOfPidDerivativeGainQuadraticTermMultiplier(EAxis axis, float aD)
        {
            _sourceController.WriteControlModeOfPidDerivativeGainQuadraticTermMultiplier(axis, aD);
        }

        public float ReadControlModeOfPidDerivativeGainLinearTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidDerivativeGainLinearTermMultiplier(axis);
        }

        public void WriteControlModeOfPidDerivativeGainLinearTermMultiplier(EAxis axis, float bD)
        {
            _sourceController.WriteControlModeOfPidDerivativeGainLinearTermMultiplier(axis, bD);
        }

        public float ReadControlModeOfPidDerivativeGainConstantTerm(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidDerivativeGainConstantTerm(axis);
        }

        public void WriteControlModeOfPidDerivativeGainConstantTerm(EAxis axis, float cD)
        {
            _sourceController.WriteControlModeOfPidDerivativeGainConstantTerm(axis, cD);
        }

        /// <summary>
        /// Reads and writes the GainSchedulingVariable for an axis. The value passes through with
        /// no check against the enable flag read by ReadControlModeOfPidGainScheduling.
        /// </summary>
        public GainSchedulingVariable ReadControlModeOfPidGainSchedulingVariable(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidGainSchedulingVariable(axis);
        }

        public void WriteControlModeOfPidGainSchedulingVariable(EAxis axis, GainSchedulingVariable variable)
        {
            _sourceController.WriteControlModeOfPidGainSchedulingVariable(axis, variable);
        }

        /// <summary>
        /// The derivative filter enable and the cut-off frequency below are separate calls;
        /// enabling does not set a frequency.
        /// </summary>
        public bool ReadControlModeOfPidDerivativeTermFilterEnabled(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidDerivativeTermFilterEnabled(axis);
        }

        public void SwitchControlModeOfPidDerivativeTermFilter(EAxis axis, bool enabled)
        {
            _sourceController.SwitchControlModeOfPidDerivativeTermFilter(axis, enabled);
        }

        public float ReadControlModeOfPidCutOffFrequency(EAxis axis)
        {
            return _sourceController.ReadControlModeOfPidCutOffFrequency(axis);
        }

        public void WriteControlModeOfPidCutOffFrequency(EAxis axis, float frequency)
        {
            _sourceController.WriteControlModeOfPidCutOffFrequency(axis, frequency);
        }

        /// <summary>
        /// The Angle PID group starting here repeats the methods above, but calls the inner
        /// controller's Angle-named members.
        /// </summary>
        public bool ReadControlModeAnglePidGainScheduling(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidGainScheduling(axis);
        }

        public void SwitchControlModeAnglePidGainScheduling(EAxis axis, bool enabled)
        {
            _sourceController.SwitchControlModeAnglePidGainScheduling(axis, enabled);
        }

        public float ReadControlModeAnglePidPGain(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidPGain(axis);
        }

        public void WriteControlModeAnglePidPGain(EAxis axis, float pGain)
        {
            _sourceController.WriteControlModeAnglePidPGain(axis, pGain);
        }

        public float ReadControlModeAnglePidIGain(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidIGain(axis);
        }

        public void WriteControlModeAnglePidIGain(EAxis axis, float iGain)
        {
            _sourceController.WriteControlModeAnglePidIGain(axis, iGain);
        }

        public float ReadControlModeAnglePidDGain(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidDGain(axis);
        }

        public void WriteControlModeAnglePidDGain(EAxis axis, float dGain)
        {
            _sourceController.WriteControlModeAnglePidDGain(axis, dGain);
        }

        public float ReadControlModeAnglePidMinimumOutput(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidMinimumOutput(axis);
        }

        public void WriteControlModeAnglePidMinimumOutput(EAxis axis, float minimumOutput)
        {
            _sourceController.WriteControlModeAnglePidMinimumOutput(axis, minimumOutput);
        }

        public float ReadControlModeAnglePidMaximumOutput(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidMaximumOutput(axis);
        }

        public void WriteControlModeAnglePidMaximumOutput(EAxis axis, float maximumOutput)
        {
            _sourceController.WriteControlModeAnglePidMaximumOutput(axis, maximumOutput);
        }

        public float ReadControlModeAnglePidMinimumIntegral(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidMinimumIntegral(axis);
        }

        public void WriteControlModeAnglePidMinimumIntegral(EAxis axis, float minimumIntegral)
        {
            _sourceController.WriteControlModeAnglePidMinimumIntegral(axis, minimumIntegral);
        }

        public float ReadControlModeAnglePidMaximumIntegral(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidMaximumIntegral(axis);
        }

        public void WriteControlModeAnglePidMaximumIntegral(EAxis axis, float maximumIntegral)
        {
            _sourceController.WriteControlModeAnglePidMaximumIntegral(axis, maximumIntegral);
        }

        /// <summary>
        /// The desired set point has a read only, both here and in the earlier PID group.
        /// </summary>
        public float ReadControlModeAnglePidDesiredSetPoint(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidDesiredSetPoint(axis);
        }

        public float ReadControlModeAnglePidProportionalGainQuadraticTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidProportionalGainQuadraticTermMultiplier(axis);
        }

        public void WriteControlModeAnglePidProportionalGainQuadraticTermMultiplier(EAxis axis, float aP)
        {
            _sourceController.WriteControlModeAnglePidProportionalGainQuadraticTermMultiplier(axis, aP);
        }

        public float ReadControlModeAnglePidProportionalGainLinearTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidProportionalGainLinearTermMultiplier(axis);
        }

        public void WriteControlModeAnglePidProportionalGainLinearTermMultiplier(EAxis axis, float bP)
        {
            _sourceController.WriteControlModeAnglePidProportionalGainLinearTermMultiplier(axis, bP);
        }

        public float ReadControlModeAnglePidProportionalGainConstantTerm(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidProportionalGainConstantTerm(axis);
        }

        public void WriteControlModeAnglePidProportionalGainConstantTerm(EAxis axis, float cP)
        {
            _sourceController.WriteControlModeAnglePidProportionalGainConstantTerm(axis, cP);
        }

        public float ReadControlModeAnglePidIntegralGainQuadraticTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidIntegralGainQuadraticTermMultiplier(axis);
        }

        public void WriteControlModeAnglePidIntegralGainQuadraticTermMultiplier(EAxis axis, float aI)
        {
            _sourceController.WriteControlModeAnglePidIntegralGainQuadraticTermMultiplier(axis, aI);
        }

        public float ReadControlModeAnglePidIntegralGainLinearTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidIntegralGainLinearTermMultiplier(axis);
        }

        public void WriteControlModeAnglePidIntegralGainLinearTermMultiplier(EAxis axis, float bI)
        {
            _sourceController.WriteControlModeAnglePidIntegralGainLinearTermMultiplier(axis, bI);
        }

        public float ReadControlModeAnglePidIntegralGainConstantTerm(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidIntegralGainConstantTerm(axis);
        }

        public void WriteControlModeAnglePidIntegralGainConstantTerm(EAxis axis, float cI)
        {
            _sourceController.WriteControlModeAnglePidIntegralGainConstantTerm(axis, cI);
        }

        public float ReadControlModeAnglePidDerivativeGainQuadraticTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidDerivativeGainQuadraticTermMultiplier(axis);
        }

        public void WriteControlModeAnglePidDerivativeGainQuadraticTermMultiplier(EAxis axis, float aD)
        {
            _sourceController.WriteControlModeAnglePidDerivativeGainQuadraticTermMultiplier(axis, aD);
        }

        public float ReadControlModeAnglePidDerivativeGainLinearTermMultiplier(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidDerivativeGainLinearTermMultiplier(axis);
        }

        public void WriteControlModeAnglePidDerivativeGainLinearTermMultiplier(EAxis axis, float bD)
        {
            _sourceController.WriteControlModeAnglePidDerivativeGainLinearTermMultiplier(axis, bD);
        }

        public float ReadControlModeAnglePidDerivativeGainConstantTerm(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidDerivativeGainConstantTerm(axis);
        }

        public void WriteControlModeAnglePidDerivativeGainConstantTerm(EAxis axis, float cD)
        {
            _sourceController.WriteControlModeAnglePidDerivativeGainConstantTerm(axis, cD);
        }

        public GainSchedulingVariable ReadControlModeAnglePidGainSchedulingVariable(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidGainSchedulingVariable(axis);
        }

        public void WriteControlModeAnglePidGainSchedulingVariable(EAxis axis, GainSchedulingVariable variable)
        {
            _sourceController.WriteControlModeAnglePidGainSchedulingVariable(axis, variable);
        }

        public bool ReadControlModeAnglePidDerivativeTermFilterEnabled(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidDerivativeTermFilterEnabled(axis);
        }

        public void SwitchControlModeAnglePidDerivativeTermFilter(EAxis axis, bool enabled)
        {
            _sourceController.SwitchControlModeAnglePidDerivativeTermFilter(axis, enabled);
        }

        /// <summary>
        /// This read pairs with WriteControlModeAnglePidCutOffFrequency, which is declared earlier
        /// in the class.
        /// </summary>
        public float ReadControlModeAnglePidCutOffFrequency(EAxis axis)
        {
            return _sourceController.ReadControlModeAnglePidCutOffFrequency(axis);
        }

        /// <summary>
        /// The lock and unlock methods are standalone forwards. SetMirrorEepromBytes and
        /// SetBoardEepromBytes do not call them, so the caller decides when each is called.
        /// </summary>
        public void UnlockMirrorEepromWriting()
        {
            _sourceController.UnlockMirrorEepromWriting();
        }

        public void LockMirrorEepromWriting()
        {
            _sourceController.LockMirrorEepromWriting();
        }

        public void LockBoardEepromWriting()
        {
            _sourceController.LockBoardEepromWriting();
        }

        public void UnlockBoardEepromWriting()
        {
            _sourceController.UnlockBoardEepromWriting();
        }

        /// <summary>
        /// The startup snapshot number is a separate setting from LoadSnapshot and SaveSnapshot.
        /// </summary>
        public int ReadStartupSnapshotNumber()
        {
            return _sourceController.ReadStartupSnapshotNumber();
        }

        public void WriteStartupSnapshotNumber(int snapshotNumber)
        {
            _sourceController.WriteStartupSnapshotNumber(snapshotNumber);
        }

        /// <summary>
        /// The system ID, register ID and value are three separate reads. Putting them together is
        /// left to the caller.
        /// </summary>
        public int ReadSnapshotManagerErrorSystemId()
        {
            return _sourceController.ReadSnapshotManagerErrorSystemId();
        }

        public int ReadSnapshotManagerErrorRegisterId()
        {
            return _sourceController.ReadSnapshotManagerErrorRegisterId();
        }

        public int ReadSnapshotManagerErrorValue()
        {
            return _sourceController.ReadSnapshotManagerErrorValue();
        }

        /// <summary>
        /// Vector data is raw bytes. Address, index, size and the read and write triggers below are
        /// separate forwards, so any setup order is the caller's to follow.
        /// </summary>
        public byte[] ReadVectorAdapterVectorData()
        {
            return _sourceController.ReadVectorAdapterVectorData();
        }

        public void WriteVectorAdapterVectorData(byte[] vectorData)
        {
            _sourceController.WriteVectorAdapterVectorData(vectorData);
        }

        public int ReadVectorAdapterVectorAddress()
        {
            return _sourceController.ReadVectorAdapterVectorAddress();
        }

        /// <summary>
        /// Name used as it stands. It is the write partner of ReadVectorAdapterVectorAddress and
        /// forwards the int unchanged.
        /// </summary>
        public void WriteVectorAddress(int vectorAddress)
        {
            _sourceController.WriteVectorAddress(vectorAddress);
        }

        public uint ReadVectorAdapterVectorIndex()
        {
            return _sourceController.ReadVectorAdapterVectorIndex();
        }

        /// <summary>
        /// Index and data size are uint, while the address is int. The types are kept as declared.
        /// </summary>
        public void WriteVectorAdapterVectorIndex(uint vectorIndex)
        {
            _sourceController.WriteVectorAdapterVectorIndex(vectorIndex);
        }

        public uint ReadVectorAdapterDataSize()
        {
            return _sourceController.ReadVectorAdapterDataSize();
        }

        public void WriteVectorAdapterDataSize(uint dataSize)
        {
            _sourceController.WriteVectorAdapterDataSize(dataSize);
        }

        /// <summary>
        /// These two trigger methods take no arguments and return nothing. They act on whatever
        /// data, address, index and size the inner controller holds when they are called, and
        /// ReadVectorAdapterErrorFlag is how a caller checks the outcome.
        /// </summary>
        public void VectorAdapterWriteVector()
        {
            _sourceController.VectorAdapterWriteVector();
        }

        public void VectorAdapterReadVector()
        {
            _sourceController.VectorAdapterReadVector();
        }

        public int ReadVectorAdapterErrorFlag()
        {
            return _sourceController.ReadVectorAdapterErrorFlag();
        }

        /// <summary>
        /// Each of the two SPI pointer addresses has its own read and write pair.
        /// </summary>
        public int ReadSpiReadPointer0Address()
        {
            return _sourceController.ReadSpiReadPointer0Address();
        }

        public void WriteSpiReadPointer0Address(int address)
        {
            _sourceController.WriteSpiReadPointer0Address(address);
        }

        public int ReadSpiReadPointer1Address()
        {
            return _sourceController.ReadSpiReadPointer1Address();
        }

        public void WriteSpiReadPointer1Address(int address)
        {
            _sourceController.WriteSpiReadPointer1Address(address);
        }

        /// <summary>
        /// Returns the tick as a uint, fetched fresh on each call.
        /// </summary>
        public uint ReadSpiSystemTick()
        {
            return _sourceController.ReadSpiSystemTick();
        }

        /// <summary>
        /// The I2C pointer pairs follow the same pattern as the SPI ones above.
        /// </summary>
        public int ReadI2CReadPointer0Address()
        {
            return _sourceController.ReadI2CReadPointer0Address();
        }

        public void WriteI2CReadPointer0Address(int address)
        {
            _sourceController.WriteI2CReadPointer0Address(address);
        }

        public int ReadI2CReadPointer1Address()
        {
            return _sourceController.ReadI2CReadPointer1Address();
        }

        public void WriteI2CReadPointer1Address(int address)
        {
            _sourceController.WriteI2CReadPointer1Address(address);
        }

        /// <summary>
        /// Name used as it stands. Returns the uint for response 0, and ReaI2CErrorResponse1 serves
        /// response 1.
        /// </summary>
        public uint ReaI2CErrorResponse0()
        {
            return _sourceController.ReaI2CErrorResponse0();
        }

        /// <summary>
        /// A single forward with no argument and no result.
        /// </summary>
        public void ReparseMirrorEeprom()
        {
            _sourceController.ReparseMirrorEeprom();
        }

        /// <summary>
        /// The average-limit period and sum and the cooldown period each have an axis read and
        /// write pair, passed through as floats.
        /// </summary>
        public float ReadLinearOutputStageAverageLimitPeriod(EAxis axis)
        {
            return _sourceController.ReadLinearOutputStageAverageLimitPeriod(axis);
        }

        public void WriteLinearOutputStageAverageLimitPeriod(EAxis axis, float value)
        {
            _sourceController.WriteLinearOutputStageAverageLimitPeriod(axis, value);
        }

        public float ReadLinearOutputStageAverageLimitSum(EAxis axis)
        {
            return _sourceController.ReadLinearOutputStageAverageLimitSum(axis);
        }

        public void WriteLinearOutputStageAverageLimitSum(EAxis axis, float value)
        {
            _sourceController.WriteLinearOutputStageAverageLimitSum(axis, value);
        }

        public float ReadLinearOutputStageCooldownPeriod(EAxis axis)
        {
            return _sourceController.ReadLinearOutputStageCooldownPeriod(axis);
        }

        public void WriteLinearOutputStageCooldownPeriod(EAxis axis, float value)
        {
            _sourceController.WriteLinearOutputStageCooldownPeriod(axis, value);
        }

        /// <summary>
        /// Returns the inner controller's status DTO object unchanged.
        /// </summary>
        public ActualStatusDto ReadActualStatus()
        {
            return _sourceController.ReadActualStatus();
        }

        /// <summary>
        /// params lets callers list pairs inline. The compiler builds one array, and that array is
        /// passed on as a single argument rather than re-expanded. Values are boxed as
        /// System.ValueType, and this class does not check them against each register.
        /// </summary>
        public void SetMultipleMrE2Registers(params KeyValuePair<EmrE2Registers, System.ValueType>[] registerValuePairs)
        {
            _sourceController.SetMultipleMrE2Registers(registerValuePairs);
        }

        /// <summary>
        /// The register IDs array passes through, and the list of pairs comes back exactly as built
        /// by the inner controller. An empty ID list gives whatever the inner controller returns
        /// for it.
        /// </summary>
        public List<KeyValuePair<EmrE2Registers, System.ValueType>> GetMultipleMrE2Registers(params EmrE2Registers[] registerIds)
        {
            return _sourceController.GetMultipleMrE2Registers(registerIds);
        }

        /// <summary>
        /// The amplitude, frequency and axis-current reads from here to the end each make one
        /// separate call.
        /// </summary>
        public float ReadActualMechanicalAmplitude()
        {
            return _sourceController.ReadActualMechanicalAmplitude();
        }
        /// <summary>
        /// This boolean is independent of the desired amplitude, since each is its own call on the
        /// inner controller.
        /// </summary>
        public bool ReadResonantAmplitudeControlEnabled()
        {
            return _sourceController.ReadResonantAmplitudeControlEnabled();
        }
        public float ReadCurrentDrivingResonantAxis()
        {
           return _sourceController.ReadCurrentDrivingResonantAxis();
        }
        public float ReadActualDrivenFrequency()
        {
            return _sourceController.ReadActualDrivenFrequency();
        }
        public float ReadDesiredMechanicalAmplitude()
        {
            return _sourceController.ReadDesiredMechanicalAmplitude();
        }
        /// <summary>
        /// Enabling control and setting the desired amplitude are separate writes. Their order is
        /// left to the caller.
        /// </summary>
        public void WriteResonantAmplitudeControlEnabled(bool isEnabled)
        {
            _sourceController.WriteResonantAmplitudeControlEnabled(isEnabled);
        }
        /// <summary>
        /// The last forward in the class, sending the float as given.
        /// </summary>
        public void WriteDesiredMechanicalAmplitude(float desiredMechanicalAmplitude)
        {
            _sourceController.WriteDesiredMechanicalAmplitude(desiredMechanicalAmplitude);
        }
    }
}
