/*
 * Adapts a camera driver to the device-transporter contract. Each member passes its arguments to
 * one IGenICamGeneralDeviceDriver instance and returns the driver's result unchanged, so range
 * checks, error handling and camera access all live in the driver. The driver is created in the
 * constructor and kept for the object's lifetime. The class tracks no connection or acquisition
 * state of its own, so any order the calls must follow (connect, configure, register the grab
 * callback, start and stop acquisition, disconnect) is whatever the driver requires. Only two
 * members do more than forward: Connect for a device port refuses without calling the driver, and
 * the two image getters fix the retry count at 3.
 */
using GeneralModuleCore.Dtos;
using OpenCvSharp;
using LorsaLix.Device;
using System;

namespace GenICamModuleSdk.Device
{
    /// <summary>
    /// Every public member is a one-line delegation. Adding a camera feature therefore means
    /// declaring it on IGenICamGeneralDeviceDriver and IGenICamDeviceTransporter and writing the
    /// forwarding body here. An interface member with no body here stops compilation rather than
    /// failing at run time.
    /// </summary>
    public class GenICamDeviceTransporter : IGenICamDeviceTransporter
    {
        #region parameters

        /// <summary>
        /// The only state. It is assigned once in the constructor and never reassigned in the code
        /// shown, so no member checks it for null before use. Its static type is the driver
        /// interface, so only members declared on IGenICamGeneralDeviceDriver can be reached
        /// through it.
        /// </summary>
        private IGenICamGeneralDeviceDriver _driver;

        #endregion parameters

        #region constructor/destructor

        /// <summary>
        /// Builds a concrete GenICamDeviceDriver directly instead of receiving one, so each
        /// transporter owns its own driver instance. Using a different driver requires changing
        /// this line.
        /// </summary>
        public GenICamDeviceTransporter()
        {
            _driver = new GenICamDeviceDriver();
        }

        #endregion constructor/destructor

        /// <summary>
        /// Passes the address and port pair straight to the driver and returns its answer. A false
        /// result or an exception from the driver reaches the caller unchanged, and nothing about
        /// the connection is stored here.
        /// </summary>
        public new bool Connect(IIpAddressPortPair ipPair)
        {
            return _driver.Connect(ipPair);
        }

        /// <summary>
        /// A camera is reached by its id and GenTL producer, never through a device port.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
            // Ignores the port argument, including null, and reports failure without touching the
            // driver. The address overload above is the only Connect that reaches the camera.
            return false;
        }

        public bool IsConnected()
        {
            // The connection state is asked of the driver on every call. No flag is cached here
            // that could go stale after Disconnect or Reconnect.
            return _driver.IsConnected();
        }

        public bool Reconnect()
        {
           // Whatever address Reconnect uses comes from the driver, since this class keeps nothing
           // from the earlier Connect to pass back.
           return  _driver.Reconnect();
        }

        public string GetElectronicSerialNumber()
        {
            // Maps to the driver's GetCameraSerialNumber; the two names refer to the same value on
            // this path.
            return _driver.GetCameraSerialNumber();
        }

        #region Acquisiton Methods

        public void SetAcquireMode(EAcquisitionMode mode)
        {
            // EAcquisitionMode numbers its values differently from NeoAPI.AcquisitionMode:
            // Continuous is 1 here but 0 there. The driver has to translate the value; a cast
            // would pick the wrong mode.
            _driver.SetAcquireMode(mode);
        }

        public void AddOnImageGrabEvent(Action<Mat> onImageGrab)
        {
            // The callback receives each grabbed frame as an OpenCvSharp Mat. The delegate is
            // passed on as is, so adding the same delegate twice is handled by whatever the driver
            // does with duplicates.
            _driver.AddOnImageGrabEvent(onImageGrab);
        }

        public void OneShot()
        {
            // Returns nothing. A frame it produces has to be read through the grab callback or
            // through GetImage and GetMatImage.
            _driver.OneShot();
        }

        public void ContinuousShot()
        {
            // Pairs with Stop below. Neither call checks IsGrabbing first, so starting twice or
            // stopping an idle camera is left to the driver.
            _driver.ContinuousShot();
        }

        public void Stop()
        {
            _driver.Stop();
        }

        #endregion Acquisiton Methods

        #region Camera Properties

        /// <summary>
        /// Like every setter here, the value is not checked against GetExposureTimeMin and
        /// GetExposureTimeMax. Query those first if out-of-range values must be rejected before
        /// they reach the driver.
        /// </summary>
        public void SetExposureTime(double exposureTime)
        {
            _driver.SetExposureTime(exposureTime);
        }

        public double? GetExposureTime()
        {
            // A null from the driver is returned as null and no default is substituted. Callers
            // must handle null before using the number.
            return _driver.GetExposureTime();
        }

        public double? GetExposureTimeMax()
        {
            return _driver.GetExposureTimeMax();
        }

        public double? GetExposureTimeMin()
        {
            return _driver.GetExposureTimeMin();
        }
        /// <summary>
        /// IGenICamDeviceTransporter.GetImage takes no retry count, so the value 3 is supplied
        /// here; it equals the driver interface's default. Changing this number changes it for
        /// every caller of the transporter.
        /// </summary>
        public Image GetImage()
        {
            return _driver.GetImage(3);
        }

        public void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY)
        {
            // Width, height and both offsets go to the driver in a single call, so the order in
            // which they are written to the camera is the driver's choice. ResetPixelSizeAndOffset
            // is the matching call.
            _driver.SetPixelSizeAndOffset(width, height, offsetX, offsetY);
        }

        public void ResetPixelSizeAndOffset()
        {
            _driver.ResetPixelSizeAndOffset();
        }

        public ECameraSettingOption? GetAutoExposure()
        {
            return _driver.GetAutoExposure();
        }

        public void SetAutoExposure(ECameraSettingOption cameraSettingOption)
        {
            _driver.SetAutoExposure(cameraSettingOption);
        }

        public bool? GetMirrorAroundAxis(ECameraAxis axis)
        {
            // The nullable result lets the driver report no value for an axis; it is returned
            // without change.
            return _driver.GetMirrorAroundAxis(axis);
        }

        public void SetMirrorAroundAxis(ECameraAxis axis, bool mirror)
        {
            _driver.SetMirrorAroundAxis(axis, mirror);
        }

        public long? GetSubSampling(ECameraDiagonals diagonal)
        {
            return _driver.GetSubSampling(diagonal);
        }

        public void SetSubSampling(ECameraDiagonals diagonal, long subSampling)
        {
            _driver.SetSubSampling(diagonal, subSampling);
        }

        public void SetFrameRate(double frameRate)
        {
            _driver.SetFrameRate(frameRate);
        }

        public double? GetGammaFactor()
        {
            return _driver.GetGammaFactor();
        }

        public void SetGammaFactor(double gamma)
        {
            _driver.SetGammaFactor(gamma);
        }

        public double? GetGainFactor()
        {
            return _driver.GetGainFactor();
        }

        public void SetGainFactor(double gain)
        {
            _driver.SetGainFactor(gain);
        }

        public double? GetFrameRate()
        {
            return _driver.GetFrameRate();
        }

        public double? GetFrameRateMax()
        {
            return _driver.GetFrameRateMax();
        }

        public double? GetFrameRateMin()
        {
            return _driver.GetFrameRateMin();
        }

        public void SetFrameRateEnabled(bool value)
        {
            _driver.SetFrameRateEnabled(value);
        }

        public bool? GetFrameRateEnabled()
        {
            return _driver.GetFrameRateEnabled();
        }

        public void SetAutoGain(ECameraSettingOption cameraSettingOption)
        {
            _driver.SetAutoGain(cameraSettingOption);
        }

        public ECameraSettingOption? GetAutoGain()
        {
            return _driver.GetAutoGain();
        }

        public double? GetGainMax()
        {
            return _driver.GetGainMax();
        }

        public double? GetGainMin()
        {
            return _driver.GetGainMin();
        }

        public double? GetGammaMax()
        {
            return _driver.GetGammaMax();
        }

        public double? GetGammaMin()
        {
            return _driver.GetGammaMin();
        }

        /// <summary>
        /// The argument name mentions the horizontal direction, but the value is forwarded together
        /// with whichever diagonal the caller passes, including Vertical.
        /// </summary>
        public void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue)
        {
            _driver.SetBinning(diagonal, horizontalBinningValue);
        }

        public int GetBinningMin(ECameraDiagonals diagonal)
        {
            return _driver.GetBinningMin(diagonal);
        }

        public int GetBinningMax(ECameraDiagonals diagonal)
        {
            return _driver.GetBinningMax(diagonal);
        }

        public void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode)
        {
            _driver.SetBinningMode(diagonal, binningMode);
        }

        /// <summary>
        /// ECameraBinningMode numbers Sum as 0 and Average as 1, the reverse of
        /// NeoAPI.BinningHorizontalMode (Average 0, Sum 1). Translating between them is left to the
        /// driver.
        /// </summary>
        public ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal)
        {
            return _driver.GetBinningMode(diagonal);
        }

        /// <summary>
        /// Returns a plain int, unlike GetSubSampling, so a missing value cannot come back as null
        /// through this path.
        /// </summary>
        public int GetBinning(ECameraDiagonals diagonal)
        {
            return _driver.GetBinning(diagonal);
        }

        public bool GetBinningAllowed()
        {
            return _driver.GetBinningAllowed();
        }

        public bool GetSubSamplingAllowed()
        {
            return _driver.GetSubSamplingAllowed();
        }

        public long GetSubSamplingMin(ECameraDiagonals diagonal)
        {
            return _driver.GetSubSamplingMin(diagonal);
        }

        public long GetSubSamplingMax(ECameraDiagonals diagonal)
        {
            return _driver.GetSubSamplingMax(diagonal);
        }

        public int GetWidthMin()
        {
            return _driver.GetWidthMin();
        }

        public int GetWidthMax()
        {
            return _driver.GetWidthMax();
        }

        public int GetWidth()
        {
            return _driver.GetWidth();
        }

        public int GetOffsetXMin()
        {
            return _driver.GetOffsetXMin();
        }

        public int GetOffsetX()
        {
            return _driver.GetOffsetX();
        }

        public int GetHeightMin()
        {
            return _driver.GetHeightMin();
        }

        public int GetHeight()
        {
            return _driver.GetHeight();
        }

        public int GetHeightMax()
        {
            return _driver.GetHeightMax();
        }

        public int GetOffsetYMin()
        {
            return _driver.GetOffsetYMin();
        }

        public int GetOffsetY()
        {
            return _driver.GetOffsetY();
        }

        public bool IsGrabbing()
        {
            return _driver.IsGrabbing();
        }

        public Mat GetMatImage()
        {
            // Uses the same fixed retry count of 3 as GetImage, but returns an OpenCvSharp Mat
            // instead of an Image.
            return _driver.GetMatImage(3);
        }

        public string GetVendor()
        {
            return _driver.GetVendor();
        }

        /// <summary>
        /// Registration is not recorded here. Keeping RegisterNewBufferEvent and
        /// UnregisterNewBufferEvent calls balanced is the caller's job.
        /// </summary>
        public void UnregisterNewBufferEvent()
        {
            _driver.UnregisterNewBufferEvent();
        }

        public void RegisterNewBufferEvent()
        {
            _driver.RegisterNewBufferEvent();
        }

        public void SetBalanceWhiteAuto(ECameraSettingOption option)
        {
            _driver.SetBalanceWhiteAuto(option);
        }

        /// <summary>
        /// Not consulted by SetBalanceWhiteAuto or GetBalanceWhiteAuto. On a camera without white
        /// balance, their outcome depends on the driver.
        /// </summary>
        public bool IsWhiteBalanceSupported()
        {
            return _driver.IsWhiteBalanceSupported();
        }
        /// <summary>
        /// Returns a non-nullable option, unlike GetAutoGain and GetAutoExposure, so the driver
        /// must produce some value.
        /// </summary>
        public ECameraSettingOption GetBalanceWhiteAuto()
        {
            return _driver.GetBalanceWhiteAuto();
        }
        /// <summary>
        /// IGenICamDeviceTransporter does not declare this member, yet the class exposes it. The
        /// method leaves _driver assigned, so Connect or Reconnect can follow on the same object.
        /// </summary>
        public void Disconnect()
        {
            _driver.Disconnect();
        }
        #endregion Camera Properties

        #region Lens control

        /// <summary>
        /// Lens and focus members follow the same rules as the camera members above: no range
        /// checks, nullable results passed through, and nothing cached.
        /// </summary>
        public string GetLensConnection() => _driver.GetLensConnection();
        public void SetLensConnection(string connection) => _driver.SetLensConnection(connection);
        public string GetLensStatus() => _driver.GetLensStatus();
        public void SetFocalPower(double focalPower) => _driver.SetFocalPower(focalPower);
        public double? GetFocalPower() => _driver.GetFocalPower();
        public double? GetFocalPowerMin() => _driver.GetFocalPowerMin();
        public double? GetFocalPowerMax() => _driver.GetFocalPowerMax();
        public bool IsFocalPowerPresent() => _driver.IsFocalPowerPresent();
        /// <summary>
        /// Generic access by parameter name. The value is written as an int but read back as a
        /// double, and which names are accepted is decided by the driver.
        /// </summary>
        public void SetCameraParameter(string parameter, int value) => _driver.SetCameraParameter(parameter, value);
        public double GetCameraParameter(string parameterName) => _driver.GetCameraParameter(parameterName);
        public bool IsAutoFocusPresent() => _driver.IsAutoFocusPresent();
        public void SetFocusAuto(ECameraSettingOption option) => _driver.SetFocusAuto(option);
        public ECameraSettingOption? GetFocusAuto() => _driver.GetFocusAuto();
        public void ExecuteAutoFocusReset() => _driver.ExecuteAutoFocusReset();
        public void SetAutoFocusROISelector(EAutoFocusROISelector value) => _driver.SetAutoFocusROISelector(value);
        /// <summary>
        /// The selector is set as an EAutoFocusROISelector but read back as a string, so comparing
        /// the two needs a conversion on one side.
        /// </summary>
        public string GetAutoFocusROISelector() => _driver.GetAutoFocusROISelector();
        public void SetAutoFocusROIOffsetX(int offsetX) => _driver.SetAutoFocusROIOffsetX(offsetX);
        public void SetAutoFocusROIOffsetY(int offsetY) => _driver.SetAutoFocusROIOffsetY(offsetY);
        public void SetFocusStepper(double value) => _driver.SetFocusStepper(value);
        public double? GetFocusStepper() => _driver.GetFocusStepper();
        public double? GetFocusStepperMin() => _driver.GetFocusStepperMin();
        public double? GetFocusStepperMax() => _driver.GetFocusStepperMax();
        public void SetFocusStepperLowerLimit(double value) => _driver.SetFocusStepperLowerLimit(value);
        public double? GetFocusStepperLowerLimit() => _driver.GetFocusStepperLowerLimit();
        public double? GetFocusStepperLowerLimitMin() => _driver.GetFocusStepperLowerLimitMin();
        public double? GetFocusStepperLowerLimitMax() => _driver.GetFocusStepperLowerLimitMax();
        public void SetFocusStepperUpperLimit(double value) => _driver.SetFocusStepperUpperLimit(value);
        public double? GetFocusStepperUpperLimit() => _driver.GetFocusStepperUpperLimit();
        public double? GetFocusStepperUpperLimitMin() => _driver.GetFocusStepperUpperLimitMin();
        public double? GetFocusStepperUpperLimitMax() => _driver.GetFocusStepperUpperLimitMax();
        public void SetFocusInitialize(string value) => _driver.SetFocusInitialize(value);
        public string GetFocusInitialize() => _driver.GetFocusInitialize();
        public void ExecuteOeAutofocus() => _driver.ExecuteOeAutofocus();
        public void SetLensCurrent(float value) => _driver.SetLensCurrent(value);
        public void SetLensPower(float value) => _driver.SetLensPower(value);
        public void SetAoiOffsetX(float value) => _driver.SetAoiOffsetX(value);
        public void SetAoiOffsetY(float value) => _driver.SetAoiOffsetY(value);
        public void SetStartPower(float value) => _driver.SetStartPower(value);
        public void SetStopPower(float value) => _driver.SetStopPower(value);
        public void SetStartCurrent(float value) => _driver.SetStartCurrent(value);
        public void SetStopCurrent(float value) => _driver.SetStopCurrent(value);
        /// <summary>
        /// Takes a float, while GetAutofocusFrameCount returns an int; any rounding between the two
        /// happens in the driver.
        /// </summary>
        public void SetAutofocusFrameCount(float value) => _driver.SetAutofocusFrameCount(value);
        public float GetMaxPositiveCurrentMin() => _driver.GetMaxPositiveCurrentMin();
        public float GetMaxPositiveCurrentMax() => _driver.GetMaxPositiveCurrentMax();
        public float GetMaxNegativeCurrentMin() => _driver.GetMaxNegativeCurrentMin();
        public float GetMaxNegativeCurrentMax() => _driver.GetMaxNegativeCurrentMax();
        public float GetLensPowerMin() => _driver.GetLensPowerMin();
        public float GetLensPowerMax() => _driver.GetLensPowerMax();
        public float GetAOIOffsetXMin() => _driver.GetAOIOffsetXMin();
        public float GetAOIOffsetXMax() => _driver.GetAOIOffsetXMax();
        public float GetAOIOffsetYMin() => _driver.GetAOIOffsetYMin();
        public float GetAOIOffsetYMax() => _driver.GetAOIOffsetYMax();
        public float GetAutofocusFrameCountMin() => _driver.GetAutofocusFrameCountMin();
        public float GetAutofocusFrameCountMax() => _driver.GetAutofocusFrameCountMax();
        public float GetStartCurrentMin() => _driver.GetStartCurrentMin();
        public float GetStartCurrentMax() => _driver.GetStartCurrentMax();
        public float GetStopCurrentMin() => _driver.GetStopCurrentMin();
        public float GetStopCurrentMax() => _driver.GetStopCurrentMax();
        public float GetStopPowerMin() => _driver.GetStopPowerMin();
        public float GetStopPowerMax() => _driver.GetStopPowerMax();
        public float GetStartPowerMin() => _driver.GetStartPowerMin();
        public float GetStartPowerMax() => _driver.GetStartPowerMax();
        public void SetAoiSizeOption(EAutofocusAoiSizeOptions value) => _driver.SetAoiSizeOption(value);
        public void SetConfigDataOption(EConfigDataOptions value) => _driver.SetConfigDataOption(value);
        public bool IsOeLensControlPresent() => _driver.IsOeLensControlPresent();
        public bool IsOeAutofocusPresent() => _driver.IsOeAutofocusPresent();
        public void SetLensModeOption(ELensModeOptions value) => _driver.SetLensModeOption(value);
        public void SetOeLensControlEnabled(bool value) => _driver.SetOeLensControlEnabled(value);
        public void SetOeAutofocusEnabled(bool value) => _driver.SetOeAutofocusEnabled(value);
        public bool GetOeLensControlEnabled() => _driver.GetOeLensControlEnabled();
        public bool GetOeAutofocusEnabled() => _driver.GetOeAutofocusEnabled();
        public EAutofocusAoiSizeOptions GetAutofocusAOISize() => _driver.GetAutofocusAOISize();
        public EConfigDataOptions GetSelectedConfigData() => _driver.GetSelectedConfigData();
        public ELensModeOptions GetSelectedLensMode() => _driver.GetSelectedLensMode();
        public string GetLensSerialNumber() => _driver.GetLensSerialNumber();
        public float GetLensTemperature() => _driver.GetLensTemperature();
        public string GetOeAutofocusStatus() => _driver.GetOeAutofocusStatus();
        public int GetAutofocusFrameCount() => _driver.GetAutofocusFrameCount();
        public float GetMaxPositiveCurrent() => _driver.GetMaxPositiveCurrent();
        public float GetMaxNegativeCurrent() => _driver.GetMaxNegativeCurrent();
        public float GetLensCurrent() => _driver.GetLensCurrent();
        public float GetLensPower() => _driver.GetLensPower();
        /// <summary>
        /// The resulting current and power have getters only; no setter is offered for them here.
        /// </summary>
        public float GetResultingCurrent() => _driver.GetResultingCurrent();
        public float GetResultingPower() => _driver.GetResultingPower();
        public float GetAOIOffsetX() => _driver.GetAOIOffsetX();
        public float GetAOIOffsetY() => _driver.GetAOIOffsetY();
        public float GetStartCurrent() => _driver.GetStartCurrent();
        public float GetStartPower() => _driver.GetStartPower();
        public float GetStopCurrent() => _driver.GetStopCurrent();
        public float GetStopPower() => _driver.GetStopPower();

        #endregion Lens control
    }
}
