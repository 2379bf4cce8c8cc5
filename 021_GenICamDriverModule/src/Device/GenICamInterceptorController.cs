/*
 * Wraps one GenICam device controller behind the interceptor interface and passes every call
 * straight through to it. Each property and method hands its arguments to the wrapped controller
 * unchanged and in the same order, then returns the controller's result as is. The constructor
 * builds that controller, so all connection, acquisition, lens, focus and camera-setting state
 * lives there and is shared by every call made through one interceptor. Nothing is cached,
 * validated, converted or caught here, so range checks, null results and exceptions all come from
 * the controller. Call-order rules, such as connecting before reading settings, are also the
 * controller's.
 */
using GenICamModuleSdk.Device;
using OpenCvSharp;
using LorsaLix.Device;
using LorsaLix.Dtos;
using System;
using System.ComponentModel.Composition;

namespace GenICamDriverModule.Device
{
    /// <summary>
    /// Exported to MEF under the interface type, so importers asking for
    /// IGenICamInterceptorController can receive this class. Its only constructor takes an
    /// ElectronicProperties argument.
    /// </summary>
    [Export(typeof(IGenICamInterceptorController))]
    public class GenICamInterceptorController : IGenICamInterceptorController
    {
        #region Properties
        /// <summary>
        /// The one controller every member delegates to. It is assigned only in the constructor, so
        /// an interceptor never switches to another device controller during its life.
        /// </summary>
        IGenICamDeviceController _sourceController;

        /// <summary>
        /// Read from the controller on each access rather than stored here, so it reflects whatever
        /// the controller reports at that moment.
        /// </summary>
        public ElectronicProperties ElectronicsType => _sourceController.ElectronicsType;

        /// <summary>
        /// Returns the controller's array without this wrapper adding a copy, so callers see
        /// exactly what the controller hands out.
        /// </summary>
        public ProductProperties[] ProductTypesList => _sourceController.ProductTypesList;
        #endregion

        #region Constructor
        /// <summary>
        /// Each interceptor creates its own GenICamDeviceController from the given electronics
        /// type. Two interceptors built this way never share a controller, and so never share
        /// connection or acquisition state.
        /// </summary>
        public GenICamInterceptorController(ElectronicProperties electronicsType)
        {
            // The controller is created here, before any other member can run, so no member needs
            // a null check on _sourceController.
            _sourceController = new GenICamDeviceController(electronicsType);
        }
        #endregion

        #region Connection

        /// <summary>
        /// One of two Connect overloads: this one takes a device port and the other takes an IP
        /// address and port pair. Both return the controller's success flag unchanged.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
            return _sourceController.Connect(port);
        }

        /// <summary>
        /// The cleanUp flag is passed as is, and what it cleans is decided by the controller;
        /// CleanUpDevice is a separate call.
        /// </summary>
        public void Disconnect(bool cleanUp)
        {
            _sourceController.Disconnect(cleanUp);
        }

        /// <summary>
        /// Asks the controller on each call. The wrapper keeps no connection flag of its own, so
        /// this result cannot drift from the controller's state.
        /// </summary>
        public bool IsConnected()
        {
            return _sourceController.IsConnected();
        }

        /// <summary>
        /// Returns whatever success flag the controller reports for the attempt.
        /// </summary>
        public bool Reconnect()
        {
            return _sourceController.Reconnect();
        }

        /// <summary>
        /// The network overload of Connect; a false result comes from the controller, not from any
        /// check made here.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair)
        {
            return _sourceController.Connect(ipPair);
        }

        #endregion

        #region Device

        /// <summary>
        /// The property array comes from the controller, and the wrapper adds nothing to it.
        /// </summary>
        public IProperty[] GetElectronicProperties()
        {
            return _sourceController.GetElectronicProperties();
        }

        /// <summary>
        /// The product argument goes to the controller unchanged; this method does not check that
        /// it appears in ProductTypesList.
        /// </summary>
        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return _sourceController.GetProductProperties(product);
        }

        /// <summary>
        /// Errors and warnings come back together in one array, as the controller builds it.
        /// </summary>
        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return _sourceController.GetDeviceErrorsAndWarnings();
        }

        /// <summary>
        /// The wrapper holds no copy of the flags, so clearing them happens only in the controller.
        /// </summary>
        public void ResetErrorFlags()
        {
            _sourceController.ResetErrorFlags();
        }

        public void CleanUpDevice()
        {
            _sourceController.CleanUpDevice();
        }

        /// <summary>
        /// Callers that omit isPeriodic pass false, because the default belongs to this method and
        /// is forwarded as a plain bool.
        /// </summary>
        public void AssignProducts(bool isPeriodic = false)
        {
            _sourceController.AssignProducts(isPeriodic);
        }

        /// <summary>
        /// The answer comes from the controller on each call. Callers may check it before
        /// AssignProducts, but this wrapper does not enforce that order.
        /// </summary>
        public bool IsProductRefreshAllowed()
        {
            return _sourceController.IsProductRefreshAllowed();
        }

        /// <summary>
        /// The acquisition mode enum value goes to the controller unchanged.
        /// </summary>
        public void SetAcquireMode(EAcquisitionMode mode)
        {
            _sourceController.SetAcquireMode(mode);
        }

        #endregion

        #region Lens

        /// <summary>
        /// The lens connection is a plain string in both directions; SetLensConnection passes any
        /// string, including an empty one, without checking it.
        /// </summary>
        public string GetLensConnection()
        {
            return _sourceController.GetLensConnection();
        }

        public void SetLensConnection(string connection)
        {
            _sourceController.SetLensConnection(connection);
        }

        public string GetLensStatus()
        {
            return _sourceController.GetLensStatus();
        }

        /// <summary>
        /// No range check against GetFocalPowerMin or GetFocalPowerMax happens here; a value of 5.0
        /// is forwarded even if the reported maximum were lower.
        /// </summary>
        public void SetFocalPower(double focalPower)
        {
            _sourceController.SetFocalPower(focalPower);
        }

        /// <summary>
        /// A null from the controller comes back as null; IsFocalPowerPresent is a separate query
        /// that is not consulted here.
        /// </summary>
        public double? GetFocalPower()
        {
            return _sourceController.GetFocalPower();
        }

        public double? GetFocalPowerMin()
        {
            return _sourceController.GetFocalPowerMin();
        }

        public double? GetFocalPowerMax()
        {
            return _sourceController.GetFocalPowerMax();
        }

        public bool IsFocalPowerPresent()
        {
            return _sourceController.IsFocalPowerPresent();
        }

        #endregion

        #region Acquisition

        /// <summary>
        /// The handler is handed to the controller and not stored here; frames reach it as
        /// OpenCvSharp Mat objects.
        /// </summary>
        public void AddOnImageGrabEvent(Action<Mat> onImageGrab)
        {
            _sourceController.AddOnImageGrabEvent(onImageGrab);
        }

        /// <summary>
        /// OneShot, ContinuousShot, Stop and IsGrabbing all act on or read the same controller's
        /// acquisition state.
        /// </summary>
        public void OneShot()
        {
            _sourceController.OneShot();
        }

        public void ContinuousShot()
        {
            _sourceController.ContinuousShot();
        }

        public void Stop()
        {
            _sourceController.Stop();
        }

        public string GetElectronicSerialNumber()
        {
            return _sourceController.GetElectronicSerialNumber();
        }

        /// <summary>
        /// Written with the full GeneralModuleCore.Dtos namespace because this file has no using
        /// directive for it; the image object is whatever the controller returns.
        /// </summary>
        public GeneralModuleCore.Dtos.Image GetImage()
        {
            return _sourceController.GetImage();
        }

        /// <summary>
        /// The Mat counterpart of GetImage. The Mat is returned as is, with no clone made here.
        /// </summary>
        public Mat GetMatImage()
        {
            return _sourceController.GetMatImage();
        }

        public bool IsGrabbing()
        {
            return _sourceController.IsGrabbing();
        }

        public string GetVendor()
        {
            return _sourceController.GetVendor();
        }

        /// <summary>
        /// Register and unregister both forward with no bookkeeping, so calling either one twice
        /// does whatever the controller does on a repeated call.
        /// </summary>
        public void UnregisterNewBufferEvent()
        {
            _sourceController.UnregisterNewBufferEvent();
        }

        public void RegisterNewBufferEvent()
        {
            _sourceController.RegisterNewBufferEvent();
        }

        #endregion

        #region Camera properties

        /// <summary>
        /// Exposure time is written without comparison to GetExposureTimeMin or GetExposureTimeMax,
        /// so callers that need a valid value should read the range first.
        /// </summary>
        public void SetExposureTime(double exposureTime)
        {
            _sourceController.SetExposureTime(exposureTime);
        }

        /// <summary>
        /// Like the focal power getters, a null from the controller passes through to the caller.
        /// </summary>
        public double? GetExposureTime()
        {
            return _sourceController.GetExposureTime();
        }

        public double? GetExposureTimeMin()
        {
            return _sourceController.GetExposureTimeMin();
        }

        public double? GetExposureTimeMax()
        {
            return _sourceController.GetExposureTimeMax();
        }

        /// <summary>
        /// All four values keep their order: (640, 480, 16, 8) reaches the controller as width 640,
        /// height 480, offset X 16 and offset Y 8. The getters further down return int, while these
        /// parameters are long.
        /// </summary>
        public void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY)
        {
            _sourceController.SetPixelSizeAndOffset(width, height, offsetX, offsetY);
        }

        /// <summary>
        /// Takes no arguments; the values it restores are chosen in the controller.
        /// </summary>
        public void ResetPixelSizeAndOffset()
        {
            _sourceController.ResetPixelSizeAndOffset();
        }

        /// <summary>
        /// The nullable option passes through. By contrast, GetBalanceWhiteAuto returns a
        /// non-nullable option.
        /// </summary>
        public ECameraSettingOption? GetAutoExposure()
        {
            return _sourceController.GetAutoExposure();
        }

        public void SetAutoExposure(ECameraSettingOption cameraSettingOption)
        {
            _sourceController.SetAutoExposure(cameraSettingOption);
        }

        /// <summary>
        /// Mirroring is set and read per axis, and a null result from the controller passes
        /// through.
        /// </summary>
        public bool? GetMirrorAroundAxis(ECameraAxis axis)
        {
            return _sourceController.GetMirrorAroundAxis(axis);
        }

        public void SetMirrorAroundAxis(ECameraAxis axis, bool mirror)
        {
            _sourceController.SetMirrorAroundAxis(axis, mirror);
        }

        /// <summary>
        /// Sub-sampling is addressed per diagonal and uses long, while binning uses int for the
        /// same diagonal argument.
        /// </summary>
        public long? GetSubSampling(ECameraDiagonals diagonal)
        {
            return _sourceController.GetSubSampling(diagonal);
        }

        public void SetSubSampling(ECameraDiagonals diagonal, long subSampling)
        {
            _sourceController.SetSubSampling(diagonal, subSampling);
        }

        /// <summary>
        /// The frame rate value and the flag set by SetFrameRateEnabled are separate controller
        /// settings, and the wrapper does not tie the two together.
        /// </summary>
        public void SetFrameRate(double frameRate)
        {
            _sourceController.SetFrameRate(frameRate);
        }

        public double? GetGammaFactor()
        {
            return _sourceController.GetGammaFactor();
        }

        public void SetGammaFactor(double gamma)
        {
            _sourceController.SetGammaFactor(gamma);
        }

        public double? GetGainFactor()
        {
            return _sourceController.GetGainFactor();
        }

        public void SetGainFactor(double gain)
        {
            _sourceController.SetGainFactor(gain);
        }

        /// <summary>
        /// The current, minimum and maximum frame rates come from three separate controller calls
        /// rather than one combined read.
        /// </summary>
        public double? GetFrameRate()
        {
            return _sourceController.GetFrameRate();
        }

        public double? GetFrameRateMin()
        {
            return _sourceController.GetFrameRateMin();
        }

        public double? GetFrameRateMax()
        {
            return _sourceController.GetFrameRateMax();
        }

        public void SetFrameRateEnabled(bool value)
        {
            _sourceController.SetFrameRateEnabled(value);
        }

        public bool? GetFrameRateEnabled()
        {
            return _sourceController.GetFrameRateEnabled();
        }

        /// <summary>
        /// Auto gain mirrors auto exposure: the option is passed unchanged, and the getter's
        /// nullable result passes through.
        /// </summary>
        public void SetAutoGain(ECameraSettingOption cameraSettingOption)
        {
            _sourceController.SetAutoGain(cameraSettingOption);
        }

        public ECameraSettingOption? GetAutoGain()
        {
            return _sourceController.GetAutoGain();
        }

        public double? GetGainMin()
        {
            return _sourceController.GetGainMin();
        }

        public double? GetGainMax()
        {
            return _sourceController.GetGainMax();
        }

        public double? GetGammaMin()
        {
            return _sourceController.GetGammaMin();
        }

        public double? GetGammaMax()
        {
            return _sourceController.GetGammaMax();
        }

        /// <summary>
        /// The value is sent together with the caller's diagonal argument, with no check against
        /// GetBinningMin or GetBinningMax here.
        /// </summary>
        public void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue)
        {
            _sourceController.SetBinning(diagonal, horizontalBinningValue);
        }

        public int GetBinningMin(ECameraDiagonals diagonal)
        {
            return _sourceController.GetBinningMin(diagonal);
        }

        public int GetBinningMax(ECameraDiagonals diagonal)
        {
            return _sourceController.GetBinningMax(diagonal);
        }

        /// <summary>
        /// Binning mode is set and read per diagonal, separately from the binning value itself.
        /// </summary>
        public void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode)
        {
            _sourceController.SetBinningMode(diagonal, binningMode);
        }

        public ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal)
        {
            return _sourceController.GetBinningMode(diagonal);
        }

        public int GetBinning(ECameraDiagonals diagonal)
        {
            return _sourceController.GetBinning(diagonal);
        }

        /// <summary>
        /// GetBinningAllowed and GetSubSamplingAllowed take no diagonal, unlike the min, max and
        /// value getters around them.
        /// </summary>
        public bool GetBinningAllowed()
        {
            return _sourceController.GetBinningAllowed();
        }

        public bool GetSubSamplingAllowed()
        {
            return _sourceController.GetSubSamplingAllowed();
        }

        public long GetSubSamplingMin(ECameraDiagonals diagonal)
        {
            return _sourceController.GetSubSamplingMin(diagonal);
        }

        public long GetSubSamplingMax(ECameraDiagonals diagonal)
        {
            return _sourceController.GetSubSamplingMax(diagonal);
        }

        /// <summary>
        /// The width, height and offset getters return int, while SetPixelSizeAndOffset takes long,
        /// so a value read here widens to long without loss when passed back.
        /// </summary>
        public int GetWidthMin()
        {
            return _sourceController.GetWidthMin();
        }

        public int GetWidthMax()
        {
            return _sourceController.GetWidthMax();
        }

        public int GetWidth()
        {
            return _sourceController.GetWidth();
        }

        /// <summary>
        /// Each offset getter makes its own controller call; the minimum and the current value are
        /// not read together.
        /// </summary>
        public int GetOffsetXMin()
        {
            return _sourceController.GetOffsetXMin();
        }

        public int GetOffsetX()
        {
            return _sourceController.GetOffsetX();
        }

        public int GetHeightMin()
        {
            return _sourceController.GetHeightMin();
        }

        public int GetHeight()
        {
            return _sourceController.GetHeight();
        }

        public int GetHeightMax()
        {
            return _sourceController.GetHeightMax();
        }

        public int GetOffsetYMin()
        {
            return _sourceController.GetOffsetYMin();
        }

        public int GetOffsetY()
        {
            return _sourceController.GetOffsetY();
        }

        /// <summary>
        /// The option is passed unchanged; IsWhiteBalanceSupported is a separate query and is not
        /// checked first.
        /// </summary>
        public void SetBalanceWhiteAuto(ECameraSettingOption option)
        {
            _sourceController.SetBalanceWhiteAuto(option);
        }

        public bool IsWhiteBalanceSupported()
        {
            return _sourceController.IsWhiteBalanceSupported();
        }

        /// <summary>
        /// Non-nullable, unlike GetAutoExposure and GetAutoGain, so this getter has no null to
        /// signal an unreadable setting.
        /// </summary>
        public ECameraSettingOption GetBalanceWhiteAuto()
        {
            return _sourceController.GetBalanceWhiteAuto();
        }

        /// <summary>
        /// Parameter names are free strings passed straight through; the value written is always an
        /// int, while the value read back is a double (e.g. a frame rate).
        /// </summary>
        public void SetCameraParameter(string parameter, int value)
        {
            _sourceController.SetCameraParameter(parameter, value);
        }

        /// <summary>
        /// The parameter name is passed unchanged, and the double result is returned as the
        /// controller gives it.
        /// </summary>
        public double GetCameraParameter(string parameterName)
        {
            return _sourceController.GetCameraParameter(parameterName);
        }

        #endregion

        #region Focus

        /// <summary>
        /// None of the focus calls below check IsAutoFocusPresent first; callers decide whether to
        /// query it.
        /// </summary>
        public bool IsAutoFocusPresent()
        {
            return _sourceController.IsAutoFocusPresent();
        }

        public void SetFocusAuto(ECameraSettingOption option)
        {
            _sourceController.SetFocusAuto(option);
        }

        public ECameraSettingOption? GetFocusAuto()
        {
            return _sourceController.GetFocusAuto();
        }

        /// <summary>
        /// Nothing is returned, so any failure reaches the caller only if the controller throws.
        /// </summary>
        public void ExecuteAutoFocusReset()
        {
            _sourceController.ExecuteAutoFocusReset();
        }

        /// <summary>
        /// The ROI selector is set as an enum but read back as a string by GetAutoFocusROISelector,
        /// so callers comparing the two must convert.
        /// </summary>
        public void SetAutoFocusROISelector(EAutoFocusROISelector value)
        {
            _sourceController.SetAutoFocusROISelector(value);
        }

        public string GetAutoFocusROISelector()
        {
            return _sourceController.GetAutoFocusROISelector();
        }

        /// <summary>
        /// The X and Y offsets of the auto focus ROI are set by two separate calls, and this class
        /// has no getter for them.
        /// </summary>
        public void SetAutoFocusROIOffsetX(int offsetX)
        {
            _sourceController.SetAutoFocusROIOffsetX(offsetX);
        }

        public void SetAutoFocusROIOffsetY(int offsetY)
        {
            _sourceController.SetAutoFocusROIOffsetY(offsetY);
        }

        /// <summary>
        /// The stepper value is not checked against GetFocusStepperMin or GetFocusStepperMax here.
        /// </summary>
        public void SetFocusStepper(double value)
        {
            _sourceController.SetFocusStepper(value);
        }

        /// <summary>
        /// The controller's nullable result is returned as is, so a null there is returned here as
        /// null, matching the nullable return
        /// type.
        /// </summary>
        public double? GetFocusStepper()
        {
            return _sourceController.GetFocusStepper();
        }

        /// <summary>
        /// Same as above: a null minimum from the controller passes
        /// through.
        /// </summary>
        public double? GetFocusStepperMin()
        {
            return _sourceController.GetFocusStepperMin();
        }

        /// <summary>
        /// Same as above: a null maximum passes through.
        /// </summary>
        public double? GetFocusStepperMax()
        {
            return _sourceController.GetFocusStepperMax();
        }

        /// <summary>
        /// The lower and upper limits are set independently; nothing here keeps the lower limit
        /// below the upper one.
        /// </summary>
        public void SetFocusStepperLowerLimit(double value)
        {
            _sourceController.SetFocusStepperLowerLimit(value);
        }

        /// <summary>
        /// The lower limit and its range below follow the same rule: a null result from the
        /// controller passes through.
        /// </summary>
        public double? GetFocusStepperLowerLimit()
        {
            return _sourceController.GetFocusStepperLowerLimit();
        }

        public double? GetFocusStepperLowerLimitMin()
        {
            return _sourceController.GetFocusStepperLowerLimitMin();
        }

        public double? GetFocusStepperLowerLimitMax()
        {
            return _sourceController.GetFocusStepperLowerLimitMax();
        }

        public void SetFocusStepperUpperLimit(double value)
        {
            _sourceController.SetFocusStepperUpperLimit(value);
        }

        /// <summary>
        /// The upper limit and its range below follow the same rule: a null result from the
        /// controller passes through.
        /// </summary>
        public double? GetFocusStepperUpperLimit()
        {
            return _sourceController.GetFocusStepperUpperLimit();
        }

        public double? GetFocusStepperUpperLimitMin()
        {
            return _sourceController.GetFocusStepperUpperLimitMin();
        }

        public double? GetFocusStepperUpperLimitMax()
        {
            return _sourceController.GetFocusStepperUpperLimitMax();
        }

        /// <summary>
        /// Focus initialize is a string in both directions and is passed through unchanged.
        /// </summary>
        public void SetFocusInitialize(string value)
        {
            _sourceController.SetFocusInitialize(value);
        }

        public string GetFocusInitialize()
        {
            return _sourceController.GetFocusInitialize();
        }

        #endregion

        #region Lens control

        /// <summary>
        /// Starts the lens autofocus in the controller; its state afterwards is read with
        /// GetOeAutofocusStatus.
        /// </summary>
        public void ExecuteOeAutofocus()
        {
            _sourceController.ExecuteOeAutofocus();
        }

        /// <summary>
        /// The current and power setters in this region take float, and none is checked against its
        /// matching Min and Max getter here.
        /// </summary>
        public void SetLensCurrent(float value)
        {
            _sourceController.SetLensCurrent(value);
        }

        public void SetLensPower(float value)
        {
            _sourceController.SetLensPower(value);
        }

        /// <summary>
        /// These AOI offsets are floats, separate from the int image offsets and from the auto
        /// focus ROI offsets set above.
        /// </summary>
        public void SetAoiOffsetX(float value)
        {
            _sourceController.SetAoiOffsetX(value);
        }

        public void SetAoiOffsetY(float value)
        {
            _sourceController.SetAoiOffsetY(value);
        }

        /// <summary>
        /// Start and stop power and current are four independent setters; nothing here keeps a
        /// start value below its stop value.
        /// </summary>
        public void SetStartPower(float value)
        {
            _sourceController.SetStartPower(value);
        }

        public void SetStopPower(float value)
        {
            _sourceController.SetStopPower(value);
        }

        public void SetStartCurrent(float value)
        {
            _sourceController.SetStartCurrent(value);
        }

        public void SetStopCurrent(float value)
        {
            _sourceController.SetStopCurrent(value);
        }

        /// <summary>
        /// Takes a float, while GetAutofocusFrameCount returns an int; any conversion between the
        /// two happens in the controller.
        /// </summary>
        public void SetAutofocusFrameCount(float value)
        {
            _sourceController.SetAutofocusFrameCount(value);
        }

        /// <summary>
        /// The range getters in this region return plain floats rather than nullable values, so
        /// they have no null to signal an absent feature.
        /// </summary>
        public float GetMaxPositiveCurrentMin()
        {
            return _sourceController.GetMaxPositiveCurrentMin();
        }

        public float GetMaxPositiveCurrentMax()
        {
            return _sourceController.GetMaxPositiveCurrentMax();
        }

        public float GetMaxNegativeCurrentMin()
        {
            return _sourceController.GetMaxNegativeCurrentMin();
        }

        public float GetMaxNegativeCurrentMax()
        {
            return _sourceController.GetMaxNegativeCurrentMax();
        }

        public float GetLensPowerMin()
        {
            return _sourceController.GetLensPowerMin();
        }

        public float GetLensPowerMax()
        {
            return _sourceController.GetLensPowerMax();
        }

        public float GetAOIOffsetXMin()
        {
            return _sourceController.GetAOIOffsetXMin();
        }

        public float GetAOIOffsetXMax()
        {
            return _sourceController.GetAOIOffsetXMax();
        }

        public float GetAOIOffsetYMin()
        {
            return _sourceController.GetAOIOffsetYMin();
        }

        public float GetAOIOffsetYMax()
        {
            return _sourceController.GetAOIOffsetYMax();
        }

        public float GetAutofocusFrameCountMin()
        {
            return _sourceController.GetAutofocusFrameCountMin();
        }

        public float GetAutofocusFrameCountMax()
        {
            return _sourceController.GetAutofocusFrameCountMax();
        }

        public float GetStartCurrentMin()
        {
            return _sourceController.GetStartCurrentMin();
        }

        public float GetStartCurrentMax()
        {
            return _sourceController.GetStartCurrentMax();
        }

        public float GetStopCurrentMin()
        {
            return _sourceController.GetStopCurrentMin();
        }

        public float GetStopCurrentMax()
        {
            return _sourceController.GetStopCurrentMax();
        }

        public float GetStopPowerMin()
        {
            return _sourceController.GetStopPowerMin();
        }

        public float GetStopPowerMax()
        {
            return _sourceController.GetStopPowerMax();
        }

        public float GetStartPowerMin()
        {
            return _sourceController.GetStartPowerMin();
        }

        public float GetStartPowerMax()
        {
            return _sourceController.GetStartPowerMax();
        }

        /// <summary>
        /// The AOI size, config data and lens mode options are set as enums and read back as the
        /// same enum types by the getters further down.
        /// </summary>
        public void SetAoiSizeOption(EAutofocusAoiSizeOptions value)
        {
            _sourceController.SetAoiSizeOption(value);
        }

        public void SetConfigDataOption(EConfigDataOptions value)
        {
            _sourceController.SetConfigDataOption(value);
        }

        /// <summary>
        /// The presence checks for lens control and lens autofocus are separate from the enabled
        /// flags, which have their own setters and getters.
        /// </summary>
        public bool IsOeLensControlPresent()
        {
            return _sourceController.IsOeLensControlPresent();
        }

        public bool IsOeAutofocusPresent()
        {
            return _sourceController.IsOeAutofocusPresent();
        }

        public void SetLensModeOption(ELensModeOptions value)
        {
            _sourceController.SetLensModeOption(value);
        }

        /// <summary>
        /// Lens control enabled and autofocus enabled are separate flags; setting one does not
        /// change the other here.
        /// </summary>
        public void SetOeLensControlEnabled(bool value)
        {
            _sourceController.SetOeLensControlEnabled(value);
        }

        public void SetOeAutofocusEnabled(bool value)
        {
            _sourceController.SetOeAutofocusEnabled(value);
        }

        public bool GetOeLensControlEnabled()
        {
            return _sourceController.GetOeLensControlEnabled();
        }

        public bool GetOeAutofocusEnabled()
        {
            return _sourceController.GetOeAutofocusEnabled();
        }

        public EAutofocusAoiSizeOptions GetAutofocusAOISize()
        {
            return _sourceController.GetAutofocusAOISize();
        }

        public EConfigDataOptions GetSelectedConfigData()
        {
            return _sourceController.GetSelectedConfigData();
        }

        public ELensModeOptions GetSelectedLensMode()
        {
            return _sourceController.GetSelectedLensMode();
        }

        /// <summary>
        /// The lens's own serial number, distinct from GetElectronicSerialNumber above.
        /// </summary>
        public string GetLensSerialNumber()
        {
            return _sourceController.GetLensSerialNumber();
        }

        /// <summary>
        /// The temperature comes back as a float straight from the controller, with no unit
        /// conversion applied here.
        /// </summary>
        public float GetLensTemperature()
        {
            return _sourceController.GetLensTemperature();
        }

        public string GetOeAutofocusStatus()
        {
            return _sourceController.GetOeAutofocusStatus();
        }

        public int GetAutofocusFrameCount()
        {
            return _sourceController.GetAutofocusFrameCount();
        }

        /// <summary>
        /// Pairs with the Min and Max getters above; each is read from the controller on its own
        /// call.
        /// </summary>
        public float GetMaxPositiveCurrent()
        {
            return _sourceController.GetMaxPositiveCurrent();
        }

        public float GetMaxNegativeCurrent()
        {
            return _sourceController.GetMaxNegativeCurrent();
        }

        public float GetLensCurrent()
        {
            return _sourceController.GetLensCurrent();
        }

        public float GetLensPower()
        {
            return _sourceController.GetLensPower();
        }

        /// <summary>
        /// Resulting current and power are only read here; this class has no setter for them.
        /// </summary>
        public float GetResultingCurrent()
        {
            return _sourceController.GetResultingCurrent();
        }

        public float GetResultingPower()
        {
            return _sourceController.GetResultingPower();
        }

        /// <summary>
        /// Returns the offsets written by SetAoiOffsetX and SetAoiOffsetY, as the controller
        /// reports them.
        /// </summary>
        public float GetAOIOffsetX()
        {
            return _sourceController.GetAOIOffsetX();
        }

        public float GetAOIOffsetY()
        {
            return _sourceController.GetAOIOffsetY();
        }

        /// <summary>
        /// The start and stop current and power values are read back one by one, each through its
        /// own controller call.
        /// </summary>
        public float GetStartCurrent()
        {
            return _sourceController.GetStartCurrent();
        }

        public float GetStartPower()
        {
            return _sourceController.GetStartPower();
        }

        public float GetStopCurrent()
        {
            return _sourceController.GetStopCurrent();
        }

        /// <summary>
        /// Like every member here, this returns the controller's value without change.
        /// </summary>
        public float GetStopPower()
        {
            return _sourceController.GetStopPower();
        }

        #endregion
    }
}
