using System;
using GeneralModuleCore.Dtos;
using log4net;
using OpenCvSharp;
using LorsaLix.Device;

namespace GenICamModuleSdk.Device {
    public class DummyGenICamDeviceTransporter : IGenICamDeviceTransporter {
        public bool Connect(IDevicePort port) {
            throw new NotImplementedException();}

        /// <summary>
        /// Does nothing, so CleanUpDevice on the controller completes in development mode.
        /// </summary>
        public void Disconnect() {
        }

        /// <summary>
        /// Always reports a live link, so callers that check the connection before acting carry on
        /// as if a camera were attached.
        /// </summary>
        public bool IsConnected() {
            return true;
        }

        public bool Reconnect() {
            throw new NotImplementedException();
        }

        public string GetElectronicSerialNumber() {
            throw new NotImplementedException();
        }

        public double? GetFrameRateMin() {
            throw new NotImplementedException();
        }

        public void SetFrameRateEnabled(bool value) {
            throw new NotImplementedException();
        }

        public bool? GetFrameRateEnabled() {
            throw new NotImplementedException();
        }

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

        public bool IsGrabbing() {
            throw new NotImplementedException();
        }

        public Mat GetMatImage() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A fixed vendor text stands in for the name a real device would report.
        /// </summary>
        public string GetVendor() {
            return "Camera";
        }

        /// <summary>
        /// Does nothing, so the register and unregister calls on the controller can be paired
        /// freely in development mode.
        /// </summary>
        public void UnregisterNewBufferEvent() {
            
        }

        /// <summary>
        /// Does nothing. No buffer handler is attached, so no images arrive through this path.
        /// </summary>
        public void RegisterNewBufferEvent() {
            
        }

        /// <summary>
        /// The option is ignored, so GetBalanceWhiteAuto keeps returning Off after any call here.
        /// </summary>
        public void SetBalanceWhiteAuto(ECameraSettingOption option) {
        }

        /// <summary>
        /// Reports white balance as supported, so callers go on to read and set the auto mode below
        /// rather than hiding the feature.
        /// </summary>
        public bool IsWhiteBalanceSupported() {
            return true;
        }

        /// <summary>
        /// Always Off, whatever was last passed to SetBalanceWhiteAuto.
        /// </summary>
        public ECameraSettingOption GetBalanceWhiteAuto() {
            return ECameraSettingOption.Off;
        }

        /// <summary>
        /// Succeeds without using the address pair or the serial number, so any value, including
        /// null, is accepted.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair, string serialNumber) {
            return true;
        }

        /// <summary>
        /// Succeeds without using the address pair. This is the overload the controller's
        /// Connect(IIpAddressPortPair) reaches.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair) {
            return true;
        }

        public void SetAcquireMode(EAcquisitionMode mode) {
            throw new NotImplementedException();
        }

        public void AddOnImageGrabEvent(Action<Mat> onImageGrab) {
            throw new NotImplementedException();
        }

        public void OneShot() {
            throw new NotImplementedException();
        }

        public void ContinuousShot() {
            throw new NotImplementedException();
        }

        public void Stop() {
            throw new NotImplementedException();
        }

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

        public Image GetImage() {
            throw new NotImplementedException();
        }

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

        public void CleanUpDevice() {
            throw new NotImplementedException();
        }
    }
}
