/*
 * Wraps a GenICam camera transporter behind the device-controller interfaces, so callers drive
 * acquisition, image geometry, exposure, gain, binning, white balance and lens or focus control
 * through one object. The constructor picks the transporter: a dummy when
 * GenICamSdkConstants.IsDevelopment is true, the real one otherwise. After that, most members pass
 * their arguments and results through to it unchanged. The class keeps no camera state of its own,
 * so grabbing status, registered image callbacks and current settings all live in the transporter.
 * Identity data comes from the ElectronicProperties given at construction, and product-related
 * members report empty results.
 */
using System;
using GeneralModuleCore.Device;
using GeneralModuleCore.Device.Properties;
using GeneralModuleCore.Dtos;
using GenICamModuleSdk.Utils;
using LorsaLix.Device;
using LorsaLix.Dtos;
using OpenCvSharp;



namespace GenICamModuleSdk.Device
{
    /// <summary>
    /// Uses the transporter field declared by the generic base controller; this class declares no
    /// transporter field of its own. Switching the transporter type therefore means changing the
    /// base's type argument.
    /// </summary>
    public class GenICamDeviceController :
    AbstractDeviceController<IGenICamDeviceTransporter>, IGenICamDeviceController
    {
        #region *** Constructors ***        

        /// <summary>
        /// The electronicsType argument is stored as given and later read by
        /// GetElectronicProperties and GetElectronicSerialNumber. A null argument is not rejected
        /// here; it only fails when one of those members dereferences it.
        /// </summary>
        public GenICamDeviceController(ElectronicProperties electronicsType)
        {
            // The choice is made once per instance, so every later forwarding call in a
            // development build reaches the dummy transporter and returns whatever the dummy
            // produces, not real camera values.
            _transporter = GenICamSdkConstants.IsDevelopment
                ? new DummyGenICamDeviceTransporter()
                : new GenICamDeviceTransporter();
            ElectronicsType = electronicsType;
            // Set to an empty array rather than left null, so callers can enumerate the supported
            // product types without a null check.
            ProductTypesList = new ProductProperties[] { };
        }


        #endregion *** Constructor ***
        
        #region *** Properties ***

        /// <summary>
        /// Get-only and assigned only in the constructor, so the reported electronics type and
        /// serial number cannot change for the life of the controller.
        /// </summary>
        public ElectronicProperties ElectronicsType { get;  }
        
        /// <summary>
        /// Declared with new, which hides the base member of the same signature instead of
        /// overriding it. A call through a reference typed as the base controller binds to the base
        /// version and does not reach this transporter call.
        /// </summary>
        public new bool Connect(IDevicePort port)
        {
            return _transporter.Connect(port);
        }

        #endregion ** Properties ***

        #region *** Methods ***

        /// <summary>
        /// Returns the device types that are supported by this controller instance.
        /// </summary>
        public ProductProperties[] ProductTypesList { get; }
        
        /// <summary>
        /// Constructs an array of property/value pairs that describe the electronics type and serial number.
        /// </summary>
        public IProperty[] GetElectronicProperties()
        {
            // Builds exactly two entries in a fixed order: the electronic type taken from
            // ElectronicsType.Type.Type, then the serial number. Both come from construction data,
            // so no transporter call is made and this works without a connection.
            return new IProperty[]
            {
                new ElectronicTypeProperty(ElectronicsType.Type.Type),
                new ElectronicSerialNumberProperty(ElectronicsType.SerialNumber),
             
            };
        }

        /// <summary>
        /// Constructs an array of property/value pairs that describe a single product.
        /// </summary>
        public IProperty[] GetProductProperties(ProductProperties product)
        {
            // The product argument is ignored; every call gets a new empty, non-null array.
            return new IProperty[] { };
        }

        /// <summary>
        /// Returns either warnings or errors that are active for this device.
        /// </summary>
        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            // Returns a new empty array rather than null, so callers can iterate the result
            // directly.
            return new IDeviceErrorState[] { };
        }

        public void ResetErrorFlags()
        {
            
        }

        /// <summary>
        /// Cleanup consists only of disconnecting the transporter. Callers that grab images should
        /// stop acquisition first if they need it stopped explicitly, since nothing here calls
        /// Stop.
        /// </summary>
        public override void CleanUpDevice()
        {
            _transporter.Disconnect();
        }

        public void AssignProducts(bool isPeriodic = false)
        {
            //do nothing by default
        }

        #endregion *** Methods ***
        
        #region *** IDeviceController Implementations ***
        
        /// <summary>
        /// Second Connect overload, for an IP address and port pair. It is not marked new, and the
        /// transporter decides how the address is used and what true or false means.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair)
        {
            return _transporter.Connect(ipPair);
        }

        /// <summary>
        /// Always false, so no refresh of the product list is ever allowed for this controller.
        /// </summary>
        public bool IsProductRefreshAllowed()
        {
            return false;
        }

        /// <summary>
        /// Only records the mode on the transporter. OneShot and ContinuousShot are separate calls
        /// that start the acquisition.
        /// </summary>
        public void SetAcquireMode(EAcquisitionMode mode)
        {
            _transporter.SetAcquireMode(mode);
        }

        /// <summary>
        /// The callback is handed to the transporter, which owns the subscription and invokes it
        /// with each grabbed Mat. Nothing here removes it, so a callback stays registered as long
        /// as the transporter keeps it.
        /// </summary>
        public void AddOnImageGrabEvent(Action<Mat> onImageGrab)
        {
            _transporter.AddOnImageGrabEvent(onImageGrab);
        }

        /// <summary>
        /// Triggers a single acquisition. The result arrives through callbacks added with
        /// AddOnImageGrabEvent or can be read with GetImage or GetMatImage.
        /// </summary>
        public void OneShot()
        {
            _transporter.OneShot();
        }

        /// <summary>
        /// Starts continuous grabbing, which runs until Stop is called. IsGrabbing reports the
        /// transporter's view of that state.
        /// </summary>
        public void ContinuousShot()
        {
            _transporter.ContinuousShot();
        }

        public void Stop()
        {
            _transporter.Stop();
        }

        /// <summary>
        /// Reads the serial number from the constructor data, not from the camera, so it can differ
        /// from what the device itself reports.
        /// </summary>
        public string GetElectronicSerialNumber()
        {
            return ElectronicsType.SerialNumber;
        }

        /// <summary>
        /// The value goes through without clamping. Bounding it with GetExposureTimeMin and
        /// GetExposureTimeMax is left to the caller or the transporter.
        /// </summary>
        public void SetExposureTime(double exposureTime)
        {
            _transporter.SetExposureTime(exposureTime);
        }

        /// <summary>
        /// A nullable result is passed through as is, so a null from the transporter reaches the
        /// caller unchanged.
        /// </summary>
        public double? GetExposureTime()
        {
            return _transporter.GetExposureTime();
        }

        public double? GetExposureTimeMin()
        {
            return _transporter.GetExposureTimeMin();
        }

        public double? GetExposureTimeMax()
        {
            return _transporter.GetExposureTimeMax();
        }

        /// <summary>
        /// Image and Mat retrieval are separate transporter calls, so each one fetches from the
        /// transporter independently.
        /// </summary>
        public Image GetImage()
        {
            return _transporter.GetImage();
        }

        public Mat GetMatImage()
        {
            return _transporter.GetMatImage();;
        }

        /// <summary>
        /// The four values keep their order: width, height, offsetX, offsetY. For example, (640,
        /// 480, 16, 8) reaches the transporter as those same values in that order. They are long
        /// here, while GetWidth, GetHeight, GetOffsetX and GetOffsetY return int.
        /// </summary>
        public void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY)
        {
            _transporter.SetPixelSizeAndOffset(width,height,offsetX,offsetY);
        }

        /// <summary>
        /// Hands the reset of region size and offset entirely to the transporter; no values are
        /// computed here.
        /// </summary>
        public void ResetPixelSizeAndOffset()
        {
            _transporter.ResetPixelSizeAndOffset();
        }

        /// <summary>
        /// The get and set pairs for auto exposure, mirroring and subsampling all use nullable or
        /// enum types defined by the transporter interface and pass them through unchanged.
        /// </summary>
        public ECameraSettingOption? GetAutoExposure()
        {
            return _transporter.GetAutoExposure();
        }

        public void SetAutoExposure(ECameraSettingOption cameraSettingOption)
        {
            _transporter.SetAutoExposure(cameraSettingOption);
        }

        public bool? GetMirrorAroundAxis(ECameraAxis axis)
        {
            return _transporter.GetMirrorAroundAxis(axis);
        }

        public void SetMirrorAroundAxis(ECameraAxis axis, bool mirror)
        {
            _transporter.SetMirrorAroundAxis(axis, mirror);
        }

        /// <summary>
        /// Subsampling is read and written per diagonal. GetSubSamplingAllowed, GetSubSamplingMin
        /// and GetSubSamplingMax give the transporter's availability flag and range for the same
        /// diagonal.
        /// </summary>
        public long? GetSubSampling(ECameraDiagonals diagonal)
        {
            return _transporter.GetSubSampling(diagonal);
        }

        public void SetSubSampling(ECameraDiagonals diagonal, long subSampling)
        {
            _transporter.SetSubSampling(diagonal,subSampling);
        }

        /// <summary>
        /// Frame rate, gamma and gain setters do no range checks. The matching Min and Max getters
        /// come from the transporter, and callers should read them to keep values in range.
        /// </summary>
        public void SetFrameRate(double frameRate)
        {
            _transporter.SetFrameRate(frameRate);
        }

        public double? GetGammaFactor()
        {
            return _transporter.GetGammaFactor();
        }

        public void SetGammaFactor(double gamma)
        {
            _transporter.SetGammaFactor(gamma);
        }

        public double? GetGainFactor()
        {
            return _transporter.GetGainFactor();
        }

        public void SetGainFactor(double gain)
        {
            _transporter.SetGainFactor(gain);
        }

        public double? GetFrameRate()
        {
            return _transporter.GetFrameRate();
        }

        public double? GetFrameRateMin()
        {
            return _transporter.GetFrameRateMin();
        }

        public double? GetFrameRateMax()
        {
            return _transporter.GetFrameRateMax();
        }

        /// <summary>
        /// Enabling and setting the frame rate are separate calls, so the order in which callers
        /// apply them is decided by the caller.
        /// </summary>
        public void SetFrameRateEnabled(bool value)
        {
            _transporter.SetFrameRateEnabled(value);
        }

        public bool? GetFrameRateEnabled()
        {
            return _transporter.GetFrameRateEnabled();
        }

        /// <summary>
        /// Auto gain uses the same ECameraSettingOption values as auto exposure and auto white
        /// balance.
        /// </summary>
        public void SetAutoGain(ECameraSettingOption cameraSettingOption)
        {
            _transporter.SetAutoGain(cameraSettingOption);
        }

        public ECameraSettingOption? GetAutoGain()
        {
            return _transporter.GetAutoGain();
        }

        public double? GetGainMin()
        {
            return _transporter.GetGainMin();
        }

        public double? GetGainMax()
        {
            return _transporter.GetGainMax();
        }

        public double? GetGammaMin()
        {
            return _transporter.GetGammaMin();
        }

        public double? GetGammaMax()
        {
            return _transporter.GetGammaMax();
        }

        /// <summary>
        /// The binning value is forwarded together with the diagonal it applies to. GetBinningMin
        /// and GetBinningMax give the transporter's range for that diagonal.
        /// </summary>
        public void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue)
        {
            _transporter.SetBinning(diagonal,horizontalBinningValue);
        }

        public int GetBinningMin(ECameraDiagonals diagonal)
        {
            return _transporter.GetBinningMin(diagonal);
        }

        public int GetBinningMax(ECameraDiagonals diagonal)
        {
            return _transporter.GetBinningMax(diagonal);
        }

        /// <summary>
        /// Binning mode is also set per diagonal and can be read back with GetBinningMode for the
        /// same diagonal.
        /// </summary>
        public void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode)
        {
            _transporter.SetBinningMode(diagonal,binningMode);
        }

        public ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal)
        {
            return _transporter.GetBinningMode(diagonal);
        }

        public int GetBinning(ECameraDiagonals diagonal)
        {
            return _transporter.GetBinning(diagonal);
        }

        /// <summary>
        /// A single flag for the whole device, not one per diagonal, unlike the binning range and
        /// mode getters.
        /// </summary>
        public bool GetBinningAllowed()
        {
            return _transporter.GetBinningAllowed();
        }

        public bool GetSubSamplingAllowed()
        {
            return _transporter.GetSubSamplingAllowed();
        }

        public long GetSubSamplingMin(ECameraDiagonals diagonal)
        {
            return _transporter.GetSubSamplingMin(diagonal);
        }

        public long GetSubSamplingMax(ECameraDiagonals diagonal)
        {
            return _transporter.GetSubSamplingMax(diagonal);;
        }

        /// <summary>
        /// The geometry getters return int limits and values straight from the transporter, for use
        /// before SetPixelSizeAndOffset.
        /// </summary>
        public int GetWidthMin()
        {
            return _transporter.GetWidthMin();
        }

        public int GetWidthMax()
        {
            return _transporter.GetWidthMax();
        }

        public int GetWidth()
        {
            return _transporter.GetWidth();
        }

        public int GetOffsetXMin()
        {
            return _transporter.GetOffsetXMin();
        }

        public int GetOffsetX()
        {
            return _transporter.GetOffsetX();
        }

        public int GetHeightMin()
        {
            return _transporter.GetHeightMin();
        }

        public int GetHeight()
        {
            return _transporter.GetHeight();
        }

        public int GetHeightMax()
        {
            return _transporter.GetHeightMax();
        }

        public int GetOffsetYMin()
        {
            return _transporter.GetOffsetYMin();
        }

        public int GetOffsetY()
        {
            return _transporter.GetOffsetY();
        }

        /// <summary>
        /// Reports the transporter's grabbing state, which ContinuousShot and Stop change.
        /// </summary>
        public bool IsGrabbing()
        {
            return _transporter.IsGrabbing();
        }

        public string GetVendor()
        {
            return _transporter.GetVendor();
        }

        /// <summary>
        /// Unregister and Register are paired forwarders. Any bookkeeping that stops a double
        /// registration is up to the transporter.
        /// </summary>
        public void UnregisterNewBufferEvent()
        {
            _transporter.UnregisterNewBufferEvent();
        }

        public void RegisterNewBufferEvent()
        {
            _transporter.RegisterNewBufferEvent();
        }

        /// <summary>
        /// White balance getters and setters are forwarded whether or not IsWhiteBalanceSupported
        /// returns true, so callers should check that flag first.
        /// </summary>
        public void SetBalanceWhiteAuto(ECameraSettingOption option)
        {
            _transporter.SetBalanceWhiteAuto(option);
        }

        public bool IsWhiteBalanceSupported()
        {
            return _transporter.IsWhiteBalanceSupported();
        }

        public ECameraSettingOption GetBalanceWhiteAuto()
        {
            return _transporter.GetBalanceWhiteAuto();
        }

        #region ExplicitNamingDefinitions

        /// <summary>
        /// Reachable only through an IDeviceController reference. It forwards the cleanUp flag to
        /// the inherited Disconnect, which decides what cleanup means.
        /// </summary>
        void IDeviceController.Disconnect(bool cleanUp=true)
        {
            Disconnect(cleanUp);
        }

        /// <summary>
        /// Connection status is whatever the inherited IsConnected reports, not a direct query of
        /// the transporter from this class.
        /// </summary>
        bool IDeviceController.IsConnected()
        {
            return IsConnected();
        }

        /// <summary>
        /// Forwards to the inherited Reconnect and returns its result unchanged.
        /// </summary>
        bool IDeviceController.Reconnect()
        {
           return Reconnect();
        }

       
        #endregion ExplicitNamingDefinitions
        #endregion *** IDeviceController Implementations ***

        #region Lens control

        /// <summary>
        /// Lens connection is exchanged as a plain string, and the transporter interprets and
        /// checks it.
        /// </summary>
        public string GetLensConnection() => _transporter.GetLensConnection();
        public void SetLensConnection(string connection) => _transporter.SetLensConnection(connection);
        public string GetLensStatus() => _transporter.GetLensStatus();
        /// <summary>
        /// Focal power follows the same pattern as exposure: set without clamping, with nullable
        /// current, Min and Max values, and IsFocalPowerPresent to check for support first.
        /// </summary>
        public void SetFocalPower(double focalPower) => _transporter.SetFocalPower(focalPower);
        public double? GetFocalPower() => _transporter.GetFocalPower();
        public double? GetFocalPowerMin() => _transporter.GetFocalPowerMin();
        public double? GetFocalPowerMax() => _transporter.GetFocalPowerMax();
        public bool IsFocalPowerPresent() => _transporter.IsFocalPowerPresent();
        /// <summary>
        /// Generic access by parameter name. The value is written as an int but read back as a
        /// double, so a round trip of 5 returns 5.0.
        /// </summary>
        public void SetCameraParameter(string parameter, int value) => _transporter.SetCameraParameter(parameter, value);
        public double GetCameraParameter(string parameterName) => _transporter.GetCameraParameter(parameterName);
        public bool IsAutoFocusPresent() => _transporter.IsAutoFocusPresent();
        /// <summary>
        /// The focus-auto, autofocus-reset and ROI calls are separate steps, so the caller controls
        /// their order.
        /// </summary>
        public void SetFocusAuto(ECameraSettingOption option) => _transporter.SetFocusAuto(option);
        public ECameraSettingOption? GetFocusAuto() => _transporter.GetFocusAuto();
        public void ExecuteAutoFocusReset() => _transporter.ExecuteAutoFocusReset();
        /// <summary>
        /// The selector is set with an enum but read back as a string, so comparisons after a round
        /// trip must use the transporter's string form.
        /// </summary>
        public void SetAutoFocusROISelector(EAutoFocusROISelector value) => _transporter.SetAutoFocusROISelector(value);
        public string GetAutoFocusROISelector() => _transporter.GetAutoFocusROISelector();
        public void SetAutoFocusROIOffsetX(int offsetX) => _transporter.SetAutoFocusROIOffsetX(offsetX);
        public void SetAutoFocusROIOffsetY(int offsetY) => _transporter.SetAutoFocusROIOffsetY(offsetY);
        /// <summary>
        /// The stepper position has its own Min and Max, separate from the lower and upper limits
        /// below, which have their own Min and Max ranges.
        /// </summary>
        public void SetFocusStepper(double value) => _transporter.SetFocusStepper(value);
        public double? GetFocusStepper() => _transporter.GetFocusStepper();
        public double? GetFocusStepperMin() => _transporter.GetFocusStepperMin();
        public double? GetFocusStepperMax() => _transporter.GetFocusStepperMax();
        /// <summary>
        /// Lower and upper stepper limits are written independently. Nothing here checks that the
        /// lower limit stays below the upper one.
        /// </summary>
        public void SetFocusStepperLowerLimit(double value) => _transporter.SetFocusStepperLowerLimit(value);
        public double? GetFocusStepperLowerLimit() => _transporter.GetFocusStepperLowerLimit();
        public double? GetFocusStepperLowerLimitMin() => _transporter.GetFocusStepperLowerLimitMin();
        public double? GetFocusStepperLowerLimitMax() => _transporter.GetFocusStepperLowerLimitMax();
        public void SetFocusStepperUpperLimit(double value) => _transporter.SetFocusStepperUpperLimit(value);
        public double? GetFocusStepperUpperLimit() => _transporter.GetFocusStepperUpperLimit();
        public double? GetFocusStepperUpperLimitMin() => _transporter.GetFocusStepperUpperLimitMin();
        public double? GetFocusStepperUpperLimitMax() => _transporter.GetFocusStepperUpperLimitMax();
        /// <summary>
        /// The initialization value is an opaque string passed both ways without interpretation.
        /// </summary>
        public void SetFocusInitialize(string value) => _transporter.SetFocusInitialize(value);
        public string GetFocusInitialize() => _transporter.GetFocusInitialize();
        /// <summary>
        /// Starts the transporter's autofocus run. Its settings come from the float setters and
        /// option enums below, and its progress from GetOeAutofocusStatus.
        /// </summary>
        public void ExecuteOeAutofocus() => _transporter.ExecuteOeAutofocus();
        /// <summary>
        /// These autofocus setters all take float. The frame count is set as a float but read back
        /// as an int by GetAutofocusFrameCount, so fractional values depend on the transporter's
        /// conversion.
        /// </summary>
        public void SetLensCurrent(float value) => _transporter.SetLensCurrent(value);
        public void SetLensPower(float value) => _transporter.SetLensPower(value);
        public void SetAoiOffsetX(float value) => _transporter.SetAoiOffsetX(value);
        public void SetAoiOffsetY(float value) => _transporter.SetAoiOffsetY(value);
        public void SetStartPower(float value) => _transporter.SetStartPower(value);
        public void SetStopPower(float value) => _transporter.SetStopPower(value);
        public void SetStartCurrent(float value) => _transporter.SetStartCurrent(value);
        public void SetStopCurrent(float value) => _transporter.SetStopCurrent(value);
        public void SetAutofocusFrameCount(float value) => _transporter.SetAutofocusFrameCount(value);
        /// <summary>
        /// The range getters return plain float rather than nullable values, unlike the focal power
        /// and stepper ranges, so no null signal for an unavailable value exists here.
        /// </summary>
        public float GetMaxPositiveCurrentMin() => _transporter.GetMaxPositiveCurrentMin();
        public float GetMaxPositiveCurrentMax() => _transporter.GetMaxPositiveCurrentMax();
        public float GetMaxNegativeCurrentMin() => _transporter.GetMaxNegativeCurrentMin();
        public float GetMaxNegativeCurrentMax() => _transporter.GetMaxNegativeCurrentMax();
        public float GetLensPowerMin() => _transporter.GetLensPowerMin();
        public float GetLensPowerMax() => _transporter.GetLensPowerMax();
        public float GetAOIOffsetXMin() => _transporter.GetAOIOffsetXMin();
        public float GetAOIOffsetXMax() => _transporter.GetAOIOffsetXMax();
        public float GetAOIOffsetYMin() => _transporter.GetAOIOffsetYMin();
        public float GetAOIOffsetYMax() => _transporter.GetAOIOffsetYMax();
        public float GetAutofocusFrameCountMin() => _transporter.GetAutofocusFrameCountMin();
        public float GetAutofocusFrameCountMax() => _transporter.GetAutofocusFrameCountMax();
        public float GetStartCurrentMin() => _transporter.GetStartCurrentMin();
        public float GetStartCurrentMax() => _transporter.GetStartCurrentMax();
        public float GetStopCurrentMin() => _transporter.GetStopCurrentMin();
        public float GetStopCurrentMax() => _transporter.GetStopCurrentMax();
        public float GetStopPowerMin() => _transporter.GetStopPowerMin();
        public float GetStopPowerMax() => _transporter.GetStopPowerMax();
        public float GetStartPowerMin() => _transporter.GetStartPowerMin();
        public float GetStartPowerMax() => _transporter.GetStartPowerMax();
        /// <summary>
        /// The AOI size, config data and lens mode options are enums, and each can be read back
        /// with its matching getter further down.
        /// </summary>
        public void SetAoiSizeOption(EAutofocusAoiSizeOptions value) => _transporter.SetAoiSizeOption(value);
        public void SetConfigDataOption(EConfigDataOptions value) => _transporter.SetConfigDataOption(value);
        /// <summary>
        /// Check these presence flags before using the lens-control and autofocus setters, since
        /// those setters are forwarded unconditionally.
        /// </summary>
        public bool IsOeLensControlPresent() => _transporter.IsOeLensControlPresent();
        public bool IsOeAutofocusPresent() => _transporter.IsOeAutofocusPresent();
        public void SetLensModeOption(ELensModeOptions value) => _transporter.SetLensModeOption(value);
        /// <summary>
        /// Enabling lens control and enabling autofocus are independent flags, each with its own
        /// getter.
        /// </summary>
        public void SetOeLensControlEnabled(bool value) => _transporter.SetOeLensControlEnabled(value);
        public void SetOeAutofocusEnabled(bool value) => _transporter.SetOeAutofocusEnabled(value);
        public bool GetOeLensControlEnabled() => _transporter.GetOeLensControlEnabled();
        public bool GetOeAutofocusEnabled() => _transporter.GetOeAutofocusEnabled();
        public EAutofocusAoiSizeOptions GetAutofocusAOISize() => _transporter.GetAutofocusAOISize();
        public EConfigDataOptions GetSelectedConfigData() => _transporter.GetSelectedConfigData();
        public ELensModeOptions GetSelectedLensMode() => _transporter.GetSelectedLensMode();
        public string GetLensSerialNumber() => _transporter.GetLensSerialNumber();
        /// <summary>
        /// The lens serial number and temperature are read from the transporter, unlike
        /// GetElectronicSerialNumber, which uses construction data.
        /// </summary>
        public float GetLensTemperature() => _transporter.GetLensTemperature();
        public string GetOeAutofocusStatus() => _transporter.GetOeAutofocusStatus();
        public int GetAutofocusFrameCount() => _transporter.GetAutofocusFrameCount();
        public float GetMaxPositiveCurrent() => _transporter.GetMaxPositiveCurrent();
        public float GetMaxNegativeCurrent() => _transporter.GetMaxNegativeCurrent();
        public float GetLensCurrent() => _transporter.GetLensCurrent();
        public float GetLensPower() => _transporter.GetLensPower();
        /// <summary>
        /// The resulting current and power are read-only values with no matching setter, as opposed
        /// to the requested lens current and power set above.
        /// </summary>
        public float GetResultingCurrent() => _transporter.GetResultingCurrent();
        public float GetResultingPower() => _transporter.GetResultingPower();
        public float GetAOIOffsetX() => _transporter.GetAOIOffsetX();
        public float GetAOIOffsetY() => _transporter.GetAOIOffsetY();
        public float GetStartCurrent() => _transporter.GetStartCurrent();
        public float GetStartPower() => _transporter.GetStartPower();
        public float GetStopCurrent() => _transporter.GetStopCurrent();
        /// <summary>
        /// The start and stop getters return the values last held by the transporter, bounded by
        /// the corresponding Min and Max getters above.
        /// </summary>
        public float GetStopPower() => _transporter.GetStopPower();

        #endregion Lens control
    }
}
