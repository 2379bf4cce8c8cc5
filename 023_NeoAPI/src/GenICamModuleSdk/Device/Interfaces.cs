/*
 * Declares the option enums and three layered contracts of the camera module.
 * IGenICamDeviceController faces the rest of the program, and IGenICamDeviceTransporter is
 * implemented by GenICamDeviceTransporter. IGenICamGeneralDeviceDriver is the driver that the
 * transporter forwards every call to. The three interfaces list nearly the same camera and lens
 * members, so a new feature must be added to each of them and to the forwarding bodies. They
 * differ at the edges: only the driver interface declares Disconnect, IsConnected, Reconnect,
 * GetCameraSerialNumber and retry counts on the image getters, while the controller declares
 * GetElectronicSerialNumber and no Connect.
 */
using GeneralModuleCore.Dtos;
using OpenCvSharp;
using LorsaLix.Device;
using System;

namespace GenICamModuleSdk.Device
{
   

    /// <summary>
    /// One option set serves auto exposure, auto gain, white balance and auto focus. Its numbers
    /// (Off 0, Once 1, Continuous 2) do not match NeoAPI.BalanceWhiteAuto (Continuous 0, Off 1,
    /// Once 2). Casting ECameraSettingOption.Off to BalanceWhiteAuto yields Continuous, so
    /// conversions must go by name or through an explicit mapping.
    /// </summary>
    public enum ECameraSettingOption
    {
        Off = 0,
        Once = 1,
        Continuous = 2,
        /// <summary>
        /// On and Auto have no counterpart in NeoAPI.BalanceWhiteAuto. Cast there, 3 and 4 become
        /// undefined enum values rather than raising an error.
        /// </summary>
        On = 3,
        Auto = 4
    }

    /// <summary>
    /// NeoAPI.AcquisitionMode uses Continuous 0, MultiFrame 1 and SingleFrame 2. Casting Continuous
    /// (1) from this enum would select MultiFrame, and this enum has no multi-frame option of its
    /// own.
    /// </summary>
    public enum EAcquisitionMode
    {
        SingleFrame = 0,
        Continuous = 1
    }

    /// <summary>
    /// Picks the axis for the mirror getter and setter; X and Y are the only values.
    /// </summary>
    public enum ECameraAxis
    {
        X = 0,
        Y = 1
    }

    /// <summary>
    /// Picks the direction that binning and subsampling calls act on: Horizontal 0 or Vertical 1.
    /// </summary>
    public enum ECameraDiagonals
    {
        Horizontal = 0,
        Vertical = 1
    }

    /// <summary>
    /// Implicit numbering makes Sum 0 and Average 1, the reverse of NeoAPI.BinningHorizontalMode
    /// and BinningVerticalMode. A direct cast between them therefore swaps the modes.
    /// </summary>
    public enum ECameraBinningMode
    {
        Sum,
        Average,
        /// <summary>
        /// SumTwo and AverageTwo share the values of Sum and Average, so the type holds only two
        /// distinct values. SumTwo == Sum is true, and a switch cannot list both as cases. ToString
        /// on 0 may return either name.
        /// </summary>
        SumTwo = Sum,
        AverageTwo = Average
    }

    #region Interfaces

    /// <summary>
    /// Contract the rest of the program uses for a GenICam camera, combined with
    /// ISpecificDeviceController and IElectronicController. It declares no Connect or Disconnect of
    /// its own.
    /// </summary>
    public interface IGenICamDeviceController: ISpecificDeviceController, IElectronicController
    {
        void SetAcquireMode(EAcquisitionMode mode);

        /// <summary>
        /// Frames reach the callback as OpenCvSharp Mat objects, while GetImage returns an Image
        /// instead.
        /// </summary>
        void AddOnImageGrabEvent(Action<Mat> onImageGrab);

        void OneShot();

        void ContinuousShot();

        void Stop();

        /// <summary>
        /// The same value the driver interface calls GetCameraSerialNumber; the transporter maps
        /// one name to the other.
        /// </summary>
        string GetElectronicSerialNumber();

        #region Camera Properties

        void SetExposureTime(double exposureTime);

        /// <summary>
        /// The nullable return lets an implementation answer with null instead of a number. Callers
        /// must check for it before using the value.
        /// </summary>
        double? GetExposureTime();

        double? GetExposureTimeMin();

        double? GetExposureTimeMax();

        Image GetImage();

        Mat GetMatImage();

        /// <summary>
        /// Takes long values, while the width, height and offset getters return int. Values read
        /// back are therefore narrower than what the setter accepts.
        /// </summary>
        void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY);

        void ResetPixelSizeAndOffset();

        ECameraSettingOption? GetAutoExposure();

        void SetAutoExposure(ECameraSettingOption cameraSettingOption);

        bool? GetMirrorAroundAxis(ECameraAxis axis);

        void SetMirrorAroundAxis(ECameraAxis axis, bool mirror);

        /// <summary>
        /// Returns long?, whereas GetBinning returns a plain int, so subsampling can report no
        /// value but binning cannot.
        /// </summary>
        long? GetSubSampling(ECameraDiagonals diagonal);

        void SetSubSampling(ECameraDiagonals diagonal, long subSampling);

        void SetFrameRate(double frameRate);

        double? GetGammaFactor();

        void SetGammaFactor(double gamma);

        double? GetGainFactor();

        void SetGainFactor(double gain);

        double? GetFrameRate();

        double? GetFrameRateMin();

        double? GetFrameRateMax();

        void SetFrameRateEnabled(bool value);

        bool? GetFrameRateEnabled();

        void SetAutoGain(ECameraSettingOption cameraSettingOption);

        ECameraSettingOption? GetAutoGain();

        double? GetGainMin();

        double? GetGainMax();

        double? GetGammaMin();

        double? GetGammaMax();

        /// <summary>
        /// The parameter name mentions the horizontal direction, but the value applies to whichever
        /// diagonal is passed.
        /// </summary>
        void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue);

        int GetBinningMin(ECameraDiagonals diagonal);

        int GetBinningMax(ECameraDiagonals diagonal);

        void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode);

        ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal);

        int GetBinning(ECameraDiagonals diagonal);

        /// <summary>
        /// GetBinningAllowed and GetSubSamplingAllowed are separate flags. Neither is required
        /// before the matching setters, so callers decide whether to consult them.
        /// </summary>
        bool GetBinningAllowed();

        bool GetSubSamplingAllowed();

        long GetSubSamplingMin(ECameraDiagonals diagonal);

        long GetSubSamplingMax(ECameraDiagonals diagonal);

        int GetWidthMin();

        int GetWidthMax();

        int GetWidth();

        /// <summary>
        /// Minimum getters exist for both offsets, but no maximum getter is declared for either.
        /// </summary>
        int GetOffsetXMin();

        int GetOffsetX();

        int GetHeightMin();

        int GetHeight();

        int GetHeightMax();

        int GetOffsetYMin();

        int GetOffsetY();

        bool IsGrabbing();

        string GetVendor();

        void UnregisterNewBufferEvent();

        void RegisterNewBufferEvent();

        void SetBalanceWhiteAuto(ECameraSettingOption option);

        bool IsWhiteBalanceSupported();

        /// <summary>
        /// Non-nullable, unlike GetAutoExposure and GetAutoGain, so an implementation must return
        /// some option even when IsWhiteBalanceSupported is false.
        /// </summary>
        ECameraSettingOption GetBalanceWhiteAuto();
        #region Lens control
        /// <summary>
        /// Lens members mix numeric types. Focal power and the focus stepper use double?, while
        /// current, power, AOI and frame-count values use a non-nullable float, so those getters
        /// cannot report an absent value with null.
        /// </summary>
        string GetLensConnection();
        void SetLensConnection(string connection);
        string GetLensStatus();
        void SetFocalPower(double focalPower);
        double? GetFocalPower();
        double? GetFocalPowerMin();
        double? GetFocalPowerMax();
        bool IsFocalPowerPresent();
        /// <summary>
        /// Written as an int by parameter name but read back as a double, so a round trip changes
        /// the type.
        /// </summary>
        void SetCameraParameter(string parameter, int value);
        double GetCameraParameter(string parameterName);
        bool IsAutoFocusPresent();
        void SetFocusAuto(ECameraSettingOption option);
        ECameraSettingOption? GetFocusAuto();
        void ExecuteAutoFocusReset();
        /// <summary>
        /// Set with EAutoFocusROISelector but read back as a string by GetAutoFocusROISelector;
        /// comparing the two requires a conversion.
        /// </summary>
        void SetAutoFocusROISelector(EAutoFocusROISelector value);
        string GetAutoFocusROISelector();
        void SetAutoFocusROIOffsetX(int offsetX);
        void SetAutoFocusROIOffsetY(int offsetY);
        void SetFocusStepper(double value);
        double? GetFocusStepper();
        double? GetFocusStepperMin();
        double? GetFocusStepperMax();
        void SetFocusStepperLowerLimit(double value);
        double? GetFocusStepperLowerLimit();
        double? GetFocusStepperLowerLimitMin();
        double? GetFocusStepperLowerLimitMax();
        void SetFocusStepperUpperLimit(double value);
        double? GetFocusStepperUpperLimit();
        double? GetFocusStepperUpperLimitMin();
        double? GetFocusStepperUpperLimitMax();
        /// <summary>
        /// Both directions use a string, so valid values are not constrained by the type system
        /// here.
        /// </summary>
        void SetFocusInitialize(string value);
        string GetFocusInitialize();
        void ExecuteOeAutofocus();
        void SetLensCurrent(float value);
        void SetLensPower(float value);
        void SetAoiOffsetX(float value);
        void SetAoiOffsetY(float value);
        void SetStartPower(float value);
        void SetStopPower(float value);
        void SetStartCurrent(float value);
        void SetStopCurrent(float value);
        /// <summary>
        /// Takes a float, while GetAutofocusFrameCount returns an int.
        /// </summary>
        void SetAutofocusFrameCount(float value);
        float GetMaxPositiveCurrentMin();
        float GetMaxPositiveCurrentMax();
        float GetMaxNegativeCurrentMin();
        float GetMaxNegativeCurrentMax();
        float GetLensPowerMin();
        float GetLensPowerMax();
        float GetAOIOffsetXMin();
        float GetAOIOffsetXMax();
        float GetAOIOffsetYMin();
        float GetAOIOffsetYMax();
        float GetAutofocusFrameCountMin();
        float GetAutofocusFrameCountMax();
        float GetStartCurrentMin();
        float GetStartCurrentMax();
        float GetStopCurrentMin();
        float GetStopCurrentMax();
        float GetStopPowerMin();
        float GetStopPowerMax();
        float GetStartPowerMin();
        float GetStartPowerMax();
        /// <summary>
        /// Each of these option setters has an enum-typed getter further down: GetAutofocusAOISize,
        /// GetSelectedConfigData and GetSelectedLensMode.
        /// </summary>
        void SetAoiSizeOption(EAutofocusAoiSizeOptions value);
        void SetConfigDataOption(EConfigDataOptions value);
        bool IsOeLensControlPresent();
        bool IsOeAutofocusPresent();
        void SetLensModeOption(ELensModeOptions value);
        void SetOeLensControlEnabled(bool value);
        void SetOeAutofocusEnabled(bool value);
        bool GetOeLensControlEnabled();
        bool GetOeAutofocusEnabled();
        EAutofocusAoiSizeOptions GetAutofocusAOISize();
        EConfigDataOptions GetSelectedConfigData();
        ELensModeOptions GetSelectedLensMode();
        string GetLensSerialNumber();
        float GetLensTemperature();
        string GetOeAutofocusStatus();
        int GetAutofocusFrameCount();
        float GetMaxPositiveCurrent();
        float GetMaxNegativeCurrent();
        float GetLensCurrent();
        float GetLensPower();
        /// <summary>
        /// Getters only; no setter for the resulting current or power is declared.
        /// </summary>
        float GetResultingCurrent();
        float GetResultingPower();
        float GetAOIOffsetX();
        float GetAOIOffsetY();
        float GetStartCurrent();
        float GetStartPower();
        float GetStopCurrent();
        float GetStopPower();
        #endregion Lens control
        #endregion Camera Properties
    }

    /// <summary>
    /// Contract implemented by GenICamDeviceTransporter on top of IDeviceTransporter. It declares
    /// no Disconnect, IsConnected, Reconnect or serial-number getter of its own.
    /// </summary>
    public interface IGenICamDeviceTransporter :  IDeviceTransporter
    {
        /// <summary>
        /// The new modifier marks this Connect as hiding any inherited member with the same
        /// signature. GenICamDeviceTransporter implements it with a matching public method.
        /// </summary>
        new bool Connect(IIpAddressPortPair ipPair);

        #region Acquisiton Methods

        void SetAcquireMode(EAcquisitionMode mode);

        void AddOnImageGrabEvent(Action<Mat> onImageGrab);

        void OneShot();

        void ContinuousShot();

        void Stop();

        #endregion Acquisiton Methods

        #region Camera Properties

        void SetExposureTime(double exposureTime);

        double? GetExposureTime();

        double? GetExposureTimeMax();

        double? GetExposureTimeMin();

        /// <summary>
        /// No retry count here; the implementation supplies one when it calls the driver.
        /// </summary>
        Image GetImage();

        void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY);

        void ResetPixelSizeAndOffset();

        ECameraSettingOption? GetAutoExposure();

        void SetAutoExposure(ECameraSettingOption cameraSettingOption);

        bool? GetMirrorAroundAxis(ECameraAxis axis);

        void SetMirrorAroundAxis(ECameraAxis axis, bool mirror);

        long? GetSubSampling(ECameraDiagonals diagonal);

        void SetSubSampling(ECameraDiagonals diagonal, long subSampling);

        void SetFrameRate(double frameRate);

        double? GetGammaFactor();

        void SetGammaFactor(double gamma);

        double? GetGainFactor();

        void SetGainFactor(double gain);

        double? GetFrameRate();

        double? GetFrameRateMax();

        double? GetFrameRateMin();

        void SetFrameRateEnabled(bool value);

        bool? GetFrameRateEnabled();

        void SetAutoGain(ECameraSettingOption cameraSettingOption);

        ECameraSettingOption? GetAutoGain();

        double? GetGainMax();

        double? GetGainMin();

        double? GetGammaMax();

        double? GetGammaMin();

        /// <summary>
        /// As in the controller contract, the value applies to the diagonal passed, whatever the
        /// parameter name says.
        /// </summary>
        void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue);

        int GetBinningMin(ECameraDiagonals diagonal);

        int GetBinningMax(ECameraDiagonals diagonal);

        void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode);

        ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal);

        int GetBinning(ECameraDiagonals diagonal);

        bool GetBinningAllowed();

        bool GetSubSamplingAllowed();

        long GetSubSamplingMin(ECameraDiagonals diagonal);

        long GetSubSamplingMax(ECameraDiagonals diagonal);

        int GetWidthMin();

        int GetWidthMax();

        int GetWidth();

        int GetOffsetXMin();

        int GetOffsetX();

        int GetHeightMin();

        int GetHeight();

        int GetHeightMax();

        int GetOffsetYMin();

        int GetOffsetY();

        bool IsGrabbing();

        /// <summary>
        /// Returns a Mat from the same camera that GetImage reads, for callers working with
        /// OpenCvSharp.
        /// </summary>
        Mat GetMatImage();

        string GetVendor();

        void UnregisterNewBufferEvent();

        void RegisterNewBufferEvent();

        void SetBalanceWhiteAuto(ECameraSettingOption option);

        bool IsWhiteBalanceSupported();

        /// <summary>
        /// Non-nullable, like the controller's version, so an implementation must return an option
        /// even where white balance is unsupported.
        /// </summary>
        ECameraSettingOption GetBalanceWhiteAuto();
        #region Lens control
        string GetLensConnection();
        void SetLensConnection(string connection);
        string GetLensStatus();
        void SetFocalPower(double focalPower);
        double? GetFocalPower();
        double? GetFocalPowerMin();
        double? GetFocalPowerMax();
        bool IsFocalPowerPresent();
        void SetCameraParameter(string parameter, int value);
        double GetCameraParameter(string parameterName);
        bool IsAutoFocusPresent();
        void SetFocusAuto(ECameraSettingOption option);
        ECameraSettingOption? GetFocusAuto();
        void ExecuteAutoFocusReset();
        /// <summary>
        /// The enum-in, string-out pairing matches the other two interfaces.
        /// </summary>
        void SetAutoFocusROISelector(EAutoFocusROISelector value);
        string GetAutoFocusROISelector();
        void SetAutoFocusROIOffsetX(int offsetX);
        void SetAutoFocusROIOffsetY(int offsetY);
        void SetFocusStepper(double value);
        double? GetFocusStepper();
        double? GetFocusStepperMin();
        double? GetFocusStepperMax();
        void SetFocusStepperLowerLimit(double value);
        double? GetFocusStepperLowerLimit();
        double? GetFocusStepperLowerLimitMin();
        double? GetFocusStepperLowerLimitMax();
        void SetFocusStepperUpperLimit(double value);
        double? GetFocusStepperUpperLimit();
        double? GetFocusStepperUpperLimitMin();
        double? GetFocusStepperUpperLimitMax();
        void SetFocusInitialize(string value);
        string GetFocusInitialize();
        void ExecuteOeAutofocus();
        void SetLensCurrent(float value);
        void SetLensPower(float value);
        void SetAoiOffsetX(float value);
        void SetAoiOffsetY(float value);
        void SetStartPower(float value);
        void SetStopPower(float value);
        void SetStartCurrent(float value);
        void SetStopCurrent(float value);
        void SetAutofocusFrameCount(float value);
        float GetMaxPositiveCurrentMin();
        float GetMaxPositiveCurrentMax();
        float GetMaxNegativeCurrentMin();
        float GetMaxNegativeCurrentMax();
        float GetLensPowerMin();
        float GetLensPowerMax();
        float GetAOIOffsetXMin();
        float GetAOIOffsetXMax();
        float GetAOIOffsetYMin();
        float GetAOIOffsetYMax();
        float GetAutofocusFrameCountMin();
        float GetAutofocusFrameCountMax();
        float GetStartCurrentMin();
        float GetStartCurrentMax();
        float GetStopCurrentMin();
        float GetStopCurrentMax();
        float GetStopPowerMin();
        float GetStopPowerMax();
        float GetStartPowerMin();
        float GetStartPowerMax();
        void SetAoiSizeOption(EAutofocusAoiSizeOptions value);
        void SetConfigDataOption(EConfigDataOptions value);
        bool IsOeLensControlPresent();
        bool IsOeAutofocusPresent();
        void SetLensModeOption(ELensModeOptions value);
        void SetOeLensControlEnabled(bool value);
        void SetOeAutofocusEnabled(bool value);
        bool GetOeLensControlEnabled();
        bool GetOeAutofocusEnabled();
        EAutofocusAoiSizeOptions GetAutofocusAOISize();
        EConfigDataOptions GetSelectedConfigData();
        ELensModeOptions GetSelectedLensMode();
        string GetLensSerialNumber();
        float GetLensTemperature();
        string GetOeAutofocusStatus();
        int GetAutofocusFrameCount();
        float GetMaxPositiveCurrent();
        float GetMaxNegativeCurrent();
        float GetLensCurrent();
        float GetLensPower();
        float GetResultingCurrent();
        float GetResultingPower();
        float GetAOIOffsetX();
        float GetAOIOffsetY();
        float GetStartCurrent();
        float GetStartPower();
        float GetStopCurrent();
        float GetStopPower();
        #endregion Lens control
        #endregion Camera Properties
    }


    /// <summary>
    /// Lowest contract in this group; GenICamDeviceTransporter holds one of these and forwards to
    /// it. Besides the shared camera and lens members, it alone covers the connection lifecycle.
    /// </summary>
    public interface IGenICamGeneralDeviceDriver
    {
        /// <summary>
        /// Carries no new modifier because this interface inherits nothing.
        /// </summary>
        bool Connect(IIpAddressPortPair ipPair);

        #region Acquisiton Methods

        void SetAcquireMode(EAcquisitionMode mode);

        void AddOnImageGrabEvent(Action<Mat> onImageGrab);

        void OneShot();

        void ContinuousShot();

        void Stop();

        /// <summary>
        /// Disconnect, IsConnected and Reconnect sit in the acquisition region but manage the
        /// connection; the transporter forwards each of them.
        /// </summary>
        void Disconnect();

        bool IsConnected();

        bool Reconnect();
        #endregion Acquisiton Methods

        #region Camera Properties

        double? GetExposureTime();

        void SetExposureTime(double exposureTime);

        double? GetExposureTimeMax();

        double? GetExposureTimeMin();

        /// <summary>
        /// The default of 3 is bound at the call site from this declaration. A caller typed as this
        /// interface that omits the argument gets 3, even if an implementation declares a different
        /// default.
        /// </summary>
        Image GetImage(int retries = 3);

        void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY);

        void ResetPixelSizeAndOffset();

        ECameraSettingOption? GetAutoExposure();

        void SetAutoExposure(ECameraSettingOption cameraSettingOption);

        bool? GetMirrorAroundAxis(ECameraAxis axis);

        void SetMirrorAroundAxis(ECameraAxis axis, bool mirror);

        long? GetSubSampling(ECameraDiagonals diagonal);

        void SetSubSampling(ECameraDiagonals diagonal, long subSampling);

        void SetFrameRate(double frameRate);

        double? GetGammaFactor();

        void SetGammaFactor(double gamma);

        double? GetGainFactor();

        void SetGainFactor(double gain);

        double? GetFrameRate();

        double? GetFrameRateMax();

        double? GetFrameRateMin();

        void SetFrameRateEnabled(bool value);

        bool? GetFrameRateEnabled();

        void SetAutoGain(ECameraSettingOption cameraSettingOption);

        ECameraSettingOption? GetAutoGain();

        double? GetGainMax();

        double? GetGainMin();

        double? GetGammaMin();

        double? GetGammaMax();

        /// <summary>
        /// The value applies to the diagonal passed, for both directions.
        /// </summary>
        void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue);

        int GetBinningMin(ECameraDiagonals diagonal);

        int GetBinningMax(ECameraDiagonals diagonal);

        void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode);

        ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal);

        int GetBinning(ECameraDiagonals diagonal);

        bool GetBinningAllowed();

        bool GetSubSamplingAllowed();

        long GetSubSamplingMin(ECameraDiagonals diagonal);

        long GetSubSamplingMax(ECameraDiagonals diagonal);

        int GetWidthMin();

        int GetWidthMax();

        int GetWidth();

        int GetOffsetXMin();

        int GetOffsetX();

        int GetHeightMin();

        int GetHeight();

        int GetHeightMax();

        int GetOffsetYMin();

        int GetOffsetY();

        bool IsGrabbing();

        /// <summary>
        /// The transporter exposes this value under the name GetElectronicSerialNumber.
        /// </summary>
        string GetCameraSerialNumber();

        /// <summary>
        /// Same call-site default of 3 as GetImage.
        /// </summary>
        Mat GetMatImage(int retries = 3);

        string GetVendor();

        void UnregisterNewBufferEvent();

        void RegisterNewBufferEvent();

        void SetBalanceWhiteAuto(ECameraSettingOption option);

        bool IsWhiteBalanceSupported();

        /// <summary>
        /// Non-nullable, so the driver must return an option even when IsWhiteBalanceSupported is
        /// false.
        /// </summary>
        ECameraSettingOption GetBalanceWhiteAuto();
        #region Lens control
        string GetLensConnection();
        void SetLensConnection(string connection);
        string GetLensStatus();
        void SetFocalPower(double focalPower);
        double? GetFocalPower();
        double? GetFocalPowerMin();
        double? GetFocalPowerMax();
        bool IsFocalPowerPresent();
        void SetCameraParameter(string parameter, int value);
        /// <summary>
        /// Returns double for a parameter that SetCameraParameter writes as an int.
        /// </summary>
        double GetCameraParameter(string parameterName);
        bool IsAutoFocusPresent();
        void SetFocusAuto(ECameraSettingOption option);
        ECameraSettingOption? GetFocusAuto();
        void ExecuteAutoFocusReset();
        void SetAutoFocusROISelector(EAutoFocusROISelector value);
        string GetAutoFocusROISelector();
        void SetAutoFocusROIOffsetX(int offsetX);
        void SetAutoFocusROIOffsetY(int offsetY);
        void SetFocusStepper(double value);
        double? GetFocusStepper();
        double? GetFocusStepperMin();
        double? GetFocusStepperMax();
        void SetFocusStepperLowerLimit(double value);
        double? GetFocusStepperLowerLimit();
        double? GetFocusStepperLowerLimitMin();
        double? GetFocusStepperLowerLimitMax();
        void SetFocusStepperUpperLimit(double value);
        double? GetFocusStepperUpperLimit();
        double? GetFocusStepperUpperLimitMin();
        double? GetFocusStepperUpperLimitMax();
        void SetFocusInitialize(string value);
        string GetFocusInitialize();
        void ExecuteOeAutofocus();
        void SetLensCurrent(float value);
        void SetLensPower(float value);
        void SetAoiOffsetX(float value);
        void SetAoiOffsetY(float value);
        void SetStartPower(float value);
        void SetStopPower(float value);
        void SetStartCurrent(float value);
        void SetStopCurrent(float value);
        void SetAutofocusFrameCount(float value);
        float GetMaxPositiveCurrentMin();
        float GetMaxPositiveCurrentMax();
        float GetMaxNegativeCurrentMin();
        float GetMaxNegativeCurrentMax();
        float GetLensPowerMin();
        float GetLensPowerMax();
        float GetAOIOffsetXMin();
        float GetAOIOffsetXMax();
        float GetAOIOffsetYMin();
        float GetAOIOffsetYMax();
        float GetAutofocusFrameCountMin();
        float GetAutofocusFrameCountMax();
        float GetStartCurrentMin();
        float GetStartCurrentMax();
        float GetStopCurrentMin();
        float GetStopCurrentMax();
        float GetStopPowerMin();
        float GetStopPowerMax();
        float GetStartPowerMin();
        float GetStartPowerMax();
        void SetAoiSizeOption(EAutofocusAoiSizeOptions value);
        void SetConfigDataOption(EConfigDataOptions value);
        bool IsOeLensControlPresent();
        bool IsOeAutofocusPresent();
        void SetLensModeOption(ELensModeOptions value);
        void SetOeLensControlEnabled(bool value);
        void SetOeAutofocusEnabled(bool value);
        bool GetOeLensControlEnabled();
        bool GetOeAutofocusEnabled();
        EAutofocusAoiSizeOptions GetAutofocusAOISize();
        EConfigDataOptions GetSelectedConfigData();
        ELensModeOptions GetSelectedLensMode();
        string GetLensSerialNumber();
        float GetLensTemperature();
        string GetOeAutofocusStatus();
        int GetAutofocusFrameCount();
        float GetMaxPositiveCurrent();
        float GetMaxNegativeCurrent();
        float GetLensCurrent();
        float GetLensPower();
        float GetResultingCurrent();
        float GetResultingPower();
        float GetAOIOffsetX();
        float GetAOIOffsetY();
        float GetStartCurrent();
        float GetStartPower();
        float GetStopCurrent();
        float GetStopPower();
        #endregion Lens control
        #endregion Camera Properties
    }

    #endregion Interfaces
}
