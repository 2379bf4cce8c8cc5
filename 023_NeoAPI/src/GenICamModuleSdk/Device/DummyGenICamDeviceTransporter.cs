/*
 * Answers camera-transporter calls without touching any hardware. GenICamDeviceController creates
 * it in place of GenICamDeviceTransporter when GenICamSdkConstants.IsDevelopment is true, and
 * forwards its calls here. It holds no fields, so every answer is fixed and no setter changes what
 * a later getter returns. These members return without throwing: the two IP-based Connect
 * overloads, IsConnected, Disconnect, GetVendor, the buffer-event register and unregister pair,
 * and the three white-balance members. Every other member throws NotImplementedException. A
 * development session can therefore connect and read those fixed answers, but any acquisition,
 * image, geometry, exposure or lens call raises an exception.
 */
using System;
using GeneralModuleCore.Dtos;
using log4net;
using OpenCvSharp;
using LorsaLix.Device;

namespace GenICamModuleSdk.Device {
    /// <summary>
    /// Implements IGenICamDeviceTransporter with fixed responses. Because the controller picks this
    /// type or the real transporter once, in its constructor, a controller built in development
    /// mode keeps this behaviour for its whole lifetime.
    /// </summary>
    public class DummyGenICamDeviceTransporter : IGenICamDeviceTransporter {
        /// <summary>
        /// Port-based connection throws here, unlike the IP-based overloads further down, which
        /// return true. GenICamDeviceController.Connect(IDevicePort) forwards straight to this
        /// method, so in development mode that controller call fails with NotImplementedException.
        /// </summary>
        public bool Connect(IDevicePort port) {
            throw new NotImplementedException();}

        /// <summary>
        /// Does nothing. GenICamDeviceController.CleanUpDevice calls this method rather than
        /// CleanUpDevice, so controller cleanup finishes without an exception in development mode.
        /// </summary>
        public void Disconnect() {
        }

        /// <summary>
        /// Returns true whether or not any Connect overload has been called, and also after
        /// Disconnect, because no connection state is recorded.
        /// </summary>
        public bool IsConnected() {
            return true;
        }

        /// <summary>
        /// Throws. Any code path that calls Reconnect after a lost connection cannot complete in
        /// development mode.
        /// </summary>
        public bool Reconnect() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, but GenICamDeviceController.GetElectronicSerialNumber never reaches it. That
        /// method returns the serial number from its ElectronicProperties, so serial-number lookups
        /// through the controller still work.
        /// </summary>
        public string GetElectronicSerialNumber() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like the other nullable range and value getters below, this throws instead of returning
        /// null. A caller that treats null as "not available" still has to handle an exception
        /// here.
        /// </summary>
        public double? GetFrameRateMin() {
            throw new NotImplementedException();
        }

        public void SetFrameRateEnabled(bool value) {
            throw new NotImplementedException();
        }

        public bool? GetFrameRateEnabled() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Setting auto gain throws. So does GetAutoGain below, so auto-gain state can be neither
        /// written nor read in development mode.
        /// </summary>
        public void SetAutoGain(ECameraSettingOption cameraSettingOption) {
            throw new NotImplementedException();
        }

        public ECameraSettingOption? GetAutoGain() {
            throw new NotImplementedException();
        }

        public double? GetGainMax() {
            throw new NotImplementedException();
        }

        public double? GetGainMin() {
            throw new NotImplementedException();
        }

        public double? GetGammaMax() {
            throw new NotImplementedException();
        }

        public double? GetGammaMin() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The binning setters and getters all throw, whichever ECameraDiagonals value is passed.
        /// </summary>
        public void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue) {
            throw new NotImplementedException();
        }

        public int GetBinningMin(ECameraDiagonals diagonal) {
            throw new NotImplementedException();
        }

        public int GetBinningMax(ECameraDiagonals diagonal) {
            throw new NotImplementedException();
        }

        public void SetBinningMode(ECameraDiagonals diagonal, ECameraBinningMode binningMode) {
            throw new NotImplementedException();
        }

        public ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal) {
            throw new NotImplementedException();
        }

        public int GetBinning(ECameraDiagonals diagonal) {
            throw new NotImplementedException();
        }

        public bool GetBinningAllowed() {
            throw new NotImplementedException();
        }

        public bool GetSubSamplingAllowed() {
            throw new NotImplementedException();
        }

        public long GetSubSamplingMin(ECameraDiagonals diagonal) {
            throw new NotImplementedException();
        }

        public long GetSubSamplingMax(ECameraDiagonals diagonal) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The width, height and offset getters all throw. Code that sizes a region of interest
        /// from these limits before calling SetPixelSizeAndOffset fails at the first query.
        /// </summary>
        public int GetWidthMin() {
            throw new NotImplementedException();
        }

        public int GetWidthMax() {
            throw new NotImplementedException();
        }

        public int GetWidth() {
            throw new NotImplementedException();
        }

        public int GetOffsetXMin() {
            throw new NotImplementedException();
        }

        public int GetOffsetX() {
            throw new NotImplementedException();
        }

        public int GetHeightMin() {
            throw new NotImplementedException();
        }

        public int GetHeight() {
            throw new NotImplementedException();
        }

        public int GetHeightMax() {
            throw new NotImplementedException();
        }

        public int GetOffsetYMin() {
            throw new NotImplementedException();
        }

        public int GetOffsetY() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws rather than returning false. A caller that polls IsGrabbing to decide whether to
        /// stop acquisition gets an exception instead of an answer.
        /// </summary>
        public bool IsGrabbing() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, so no Mat is ever produced. Together with the throwing acquisition commands
        /// below, no image data can come out of this transporter.
        /// </summary>
        public Mat GetMatImage() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always returns the literal "Camera". It is one of the few calls that give a usable
        /// answer in development mode, and the controller's GetVendor passes it through unchanged.
        /// </summary>
        public string GetVendor() {
            return "Camera";
        }

        /// <summary>
        /// Returns without doing anything. Unregistering is harmless even if RegisterNewBufferEvent
        /// was never called.
        /// </summary>
        public void UnregisterNewBufferEvent() {
            
        }

        /// <summary>
        /// Returns without doing anything. No buffer events are ever raised, and
        /// AddOnImageGrabEvent throws, so registering here never leads to a callback.
        /// </summary>
        public void RegisterNewBufferEvent() {
            
        }

        /// <summary>
        /// The option is ignored. GetBalanceWhiteAuto still reports Off after this is called with
        /// any value.
        /// </summary>
        public void SetBalanceWhiteAuto(ECameraSettingOption option) {
        }

        /// <summary>
        /// Always true. A caller that checks support before calling SetBalanceWhiteAuto and
        /// GetBalanceWhiteAuto will go on to those two members, and both return normally.
        /// </summary>
        public bool IsWhiteBalanceSupported() {
            return true;
        }

        /// <summary>
        /// Always Off, independent of any earlier SetBalanceWhiteAuto call, because nothing is
        /// stored.
        /// </summary>
        public ECameraSettingOption GetBalanceWhiteAuto() {
            return ECameraSettingOption.Off;
        }

        /// <summary>
        /// Returns true without reading ipPair or serialNumber. Any address, and even null
        /// arguments, reports a successful connection.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair, string serialNumber) {
            return true;
        }

        /// <summary>
        /// Returns true for any ipPair, including null.
        /// GenICamDeviceController.Connect(IIpAddressPortPair) forwards here, so connecting through
        /// the controller succeeds in development mode.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair) {
            return true;
        }

        /// <summary>
        /// Throws, so no acquisition mode can be chosen before OneShot or ContinuousShot, which
        /// also throw.
        /// </summary>
        public void SetAcquireMode(EAcquisitionMode mode) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws before the handler is stored anywhere, so the callback is never registered.
        /// </summary>
        public void AddOnImageGrabEvent(Action<Mat> onImageGrab) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The single-shot, continuous and stop commands all throw. Acquisition can be neither
        /// started nor stopped.
        /// </summary>
        public void OneShot() {
            throw new NotImplementedException();
        }

        public void ContinuousShot() {
            throw new NotImplementedException();
        }

        public void Stop() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The exposure setter, getter and both limit getters all throw.
        /// </summary>
        public void SetExposureTime(double exposureTime) {
            throw new NotImplementedException();
        }

        public double? GetExposureTime() {
            throw new NotImplementedException();
        }

        public double? GetExposureTimeMax() {
            throw new NotImplementedException();
        }

        public double? GetExposureTimeMin() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, like GetMatImage, so neither image form is available.
        /// </summary>
        public Image GetImage() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws for any size and offset. ResetPixelSizeAndOffset below throws as well.
        /// </summary>
        public void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY) {
            throw new NotImplementedException();
        }

        public void ResetPixelSizeAndOffset() {
            throw new NotImplementedException();
        }

        public ECameraSettingOption? GetAutoExposure() {
            throw new NotImplementedException();
        }

        public void SetAutoExposure(ECameraSettingOption cameraSettingOption) {
            throw new NotImplementedException();
        }

        public bool? GetMirrorAroundAxis(ECameraAxis axis) {
            throw new NotImplementedException();
        }

        public void SetMirrorAroundAxis(ECameraAxis axis, bool mirror) {
            throw new NotImplementedException();
        }

        public long? GetSubSampling(ECameraDiagonals diagonal) {
            throw new NotImplementedException();
        }

        public void SetSubSampling(ECameraDiagonals diagonal, long subSampling) {
            throw new NotImplementedException();
        }

        public void SetFrameRate(double frameRate) {
            throw new NotImplementedException();
        }

        public double? GetGammaFactor() {
            throw new NotImplementedException();
        }

        public void SetGammaFactor(double gamma) {
            throw new NotImplementedException();
        }

        public double? GetGainFactor() {
            throw new NotImplementedException();
        }

        public void SetGainFactor(double gain) {
            throw new NotImplementedException();
        }

        public double? GetFrameRate() {
            throw new NotImplementedException();
        }

        public double? GetFrameRateMax() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Throws if called directly. GenICamDeviceController.CleanUpDevice calls Disconnect
        /// instead, so controller cleanup never reaches this method.
        /// </summary>
        public void CleanUpDevice() {
            throw new NotImplementedException();
        }

        #region Lens control

        /// <summary>
        /// Every lens-control member in this region throws NotImplementedException, whether it is a
        /// query, a setter or a command. The region returns nothing usable in development mode.
        /// </summary>
        public string GetLensConnection() => throw new NotImplementedException();
        public void SetLensConnection(string connection) => throw new NotImplementedException();
        public string GetLensStatus() => throw new NotImplementedException();
        public void SetFocalPower(double focalPower) => throw new NotImplementedException();
        public double? GetFocalPower() => throw new NotImplementedException();
        public double? GetFocalPowerMin() => throw new NotImplementedException();
        public double? GetFocalPowerMax() => throw new NotImplementedException();
        public bool IsFocalPowerPresent() => throw new NotImplementedException();
        /// <summary>
        /// Throws for any parameter name and value, so generic parameter access is also unavailable
        /// here.
        /// </summary>
        public void SetCameraParameter(string parameter, int value) => throw new NotImplementedException();
        public double GetCameraParameter(string parameterName) => throw new NotImplementedException();
        public bool IsAutoFocusPresent() => throw new NotImplementedException();
        public void SetFocusAuto(ECameraSettingOption option) => throw new NotImplementedException();
        public ECameraSettingOption? GetFocusAuto() => throw new NotImplementedException();
        public void ExecuteAutoFocusReset() => throw new NotImplementedException();
        public void SetAutoFocusROISelector(EAutoFocusROISelector value) => throw new NotImplementedException();
        public string GetAutoFocusROISelector() => throw new NotImplementedException();
        public void SetAutoFocusROIOffsetX(int offsetX) => throw new NotImplementedException();
        public void SetAutoFocusROIOffsetY(int offsetY) => throw new NotImplementedException();
        public void SetFocusStepper(double value) => throw new NotImplementedException();
        public double? GetFocusStepper() => throw new NotImplementedException();
        public double? GetFocusStepperMin() => throw new NotImplementedException();
        public double? GetFocusStepperMax() => throw new NotImplementedException();
        public void SetFocusStepperLowerLimit(double value) => throw new NotImplementedException();
        public double? GetFocusStepperLowerLimit() => throw new NotImplementedException();
        public double? GetFocusStepperLowerLimitMin() => throw new NotImplementedException();
        public double? GetFocusStepperLowerLimitMax() => throw new NotImplementedException();
        public void SetFocusStepperUpperLimit(double value) => throw new NotImplementedException();
        public double? GetFocusStepperUpperLimit() => throw new NotImplementedException();
        public double? GetFocusStepperUpperLimitMin() => throw new NotImplementedException();
        public double? GetFocusStepperUpperLimitMax() => throw new NotImplementedException();
        public void SetFocusInitialize(string value) => throw new NotImplementedException();
        public string GetFocusInitialize() => throw new NotImplementedException();
        /// <summary>
        /// Running the autofocus command throws, as does each of its configuration setters above
        /// and below.
        /// </summary>
        public void ExecuteOeAutofocus() => throw new NotImplementedException();
        public void SetLensCurrent(float value) => throw new NotImplementedException();
        public void SetLensPower(float value) => throw new NotImplementedException();
        public void SetAoiOffsetX(float value) => throw new NotImplementedException();
        public void SetAoiOffsetY(float value) => throw new NotImplementedException();
        public void SetStartPower(float value) => throw new NotImplementedException();
        public void SetStopPower(float value) => throw new NotImplementedException();
        public void SetStartCurrent(float value) => throw new NotImplementedException();
        public void SetStopCurrent(float value) => throw new NotImplementedException();
        public void SetAutofocusFrameCount(float value) => throw new NotImplementedException();
        public float GetMaxPositiveCurrentMin() => throw new NotImplementedException();
        public float GetMaxPositiveCurrentMax() => throw new NotImplementedException();
        public float GetMaxNegativeCurrentMin() => throw new NotImplementedException();
        public float GetMaxNegativeCurrentMax() => throw new NotImplementedException();
        public float GetLensPowerMin() => throw new NotImplementedException();
        public float GetLensPowerMax() => throw new NotImplementedException();
        public float GetAOIOffsetXMin() => throw new NotImplementedException();
        public float GetAOIOffsetXMax() => throw new NotImplementedException();
        public float GetAOIOffsetYMin() => throw new NotImplementedException();
        public float GetAOIOffsetYMax() => throw new NotImplementedException();
        public float GetAutofocusFrameCountMin() => throw new NotImplementedException();
        public float GetAutofocusFrameCountMax() => throw new NotImplementedException();
        public float GetStartCurrentMin() => throw new NotImplementedException();
        public float GetStartCurrentMax() => throw new NotImplementedException();
        public float GetStopCurrentMin() => throw new NotImplementedException();
        public float GetStopCurrentMax() => throw new NotImplementedException();
        public float GetStopPowerMin() => throw new NotImplementedException();
        public float GetStopPowerMax() => throw new NotImplementedException();
        public float GetStartPowerMin() => throw new NotImplementedException();
        public float GetStartPowerMax() => throw new NotImplementedException();
        public void SetAoiSizeOption(EAutofocusAoiSizeOptions value) => throw new NotImplementedException();
        public void SetConfigDataOption(EConfigDataOptions value) => throw new NotImplementedException();
        /// <summary>
        /// The presence checks throw rather than returning false. A caller cannot use them to
        /// detect that lens control is missing; it has to catch the exception.
        /// </summary>
        public bool IsOeLensControlPresent() => throw new NotImplementedException();
        public bool IsOeAutofocusPresent() => throw new NotImplementedException();
        public void SetLensModeOption(ELensModeOptions value) => throw new NotImplementedException();
        public void SetOeLensControlEnabled(bool value) => throw new NotImplementedException();
        public void SetOeAutofocusEnabled(bool value) => throw new NotImplementedException();
        public bool GetOeLensControlEnabled() => throw new NotImplementedException();
        public bool GetOeAutofocusEnabled() => throw new NotImplementedException();
        public EAutofocusAoiSizeOptions GetAutofocusAOISize() => throw new NotImplementedException();
        public EConfigDataOptions GetSelectedConfigData() => throw new NotImplementedException();
        public ELensModeOptions GetSelectedLensMode() => throw new NotImplementedException();
        public string GetLensSerialNumber() => throw new NotImplementedException();
        public float GetLensTemperature() => throw new NotImplementedException();
        public string GetOeAutofocusStatus() => throw new NotImplementedException();
        public int GetAutofocusFrameCount() => throw new NotImplementedException();
        public float GetMaxPositiveCurrent() => throw new NotImplementedException();
        public float GetMaxNegativeCurrent() => throw new NotImplementedException();
        public float GetLensCurrent() => throw new NotImplementedException();
        public float GetLensPower() => throw new NotImplementedException();
        public float GetResultingCurrent() => throw new NotImplementedException();
        public float GetResultingPower() => throw new NotImplementedException();
        public float GetAOIOffsetX() => throw new NotImplementedException();
        public float GetAOIOffsetY() => throw new NotImplementedException();
        public float GetStartCurrent() => throw new NotImplementedException();
        public float GetStartPower() => throw new NotImplementedException();
        public float GetStopCurrent() => throw new NotImplementedException();
        /// <summary>
        /// Throws, as do all the other current and power readbacks in this region.
        /// </summary>
        public float GetStopPower() => throw new NotImplementedException();

        #endregion Lens control
    }
}
