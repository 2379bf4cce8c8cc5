using GeneralModuleCore.Dtos;
using GenICamModuleSdk.Device.Dependencies;
using NeoAPI;
using OpenCvSharp;
using LorsaLix.Device;
using LorsaLix.Events;
using System;

namespace GenICamModuleSdk.Device
{
    /// <summary>
    /// Adapter that forwards every call to a driver it creates itself; it adds no checks, retries
    /// or state of its own, so all device behaviour comes from the driver.
    /// </summary>
    public class GenICamDeviceTransporter : IGenICamDeviceTransporter
    {
        #region parameters

        /// <summary>
        /// Only dependency. It is assigned once in the constructor and never replaced, so one
        /// transporter always talks to the same driver instance.
        /// </summary>
        private IGenICamGeneralDeviceDriver _driver;

        #endregion parameters

        #region constructor/destructor

        /// <summary>
        /// Builds a GenICamDeviceDriver directly rather than taking IGenICamGeneralDeviceDriver as
        /// a parameter, so a different driver cannot be passed in from outside.
        /// </summary>
        public GenICamDeviceTransporter()
        {
            _driver = new GenICamDeviceDriver();
        }

        #endregion constructor/destructor

        /// <summary>
        /// Result is the driver's own connect result, passed through unchanged.
        /// </summary>
        public new bool Connect(IIpAddressPortPair ipPair)
        {
            return _driver.Connect(ipPair);
        }

        public bool IsConnected()
        {
            return _driver.IsConnected();
        }

        public bool Reconnect()
        {
           return  _driver.Reconnect();
        }

        /// <summary>
        /// The transporter calls this the electronic serial number; the driver method it maps to is
        /// GetCameraSerialNumber.
        /// </summary>
        public string GetElectronicSerialNumber()
        {
            return _driver.GetCameraSerialNumber();
        }

        #region Acquisiton Methods

        public void SetAcquireMode(EAcquisitionMode mode)
        {
            _driver.SetAcquireMode(mode);
        }

        public void AddOnImageGrabEvent(Action<Mat> onImageGrab)
        {
            _driver.AddOnImageGrabEvent(onImageGrab);
        }

        public void OneShot()
        {
            _driver.OneShot();
        }

        public void ContinuousShot()
        {
            _driver.ContinuousShot();
        }

        public void Stop()
        {
            _driver.Stop();
        }

        #endregion Acquisiton Methods

        #region Camera Properties

        public void SetExposureTime(double exposureTime)
        {
            _driver.SetExposureTime(exposureTime);
        }

        public double? GetExposureTime()
        {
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
        /// Returns a library Image, unlike GetMatImage, which returns an OpenCvSharp Mat.
        /// </summary>
        public Image GetImage()
        {
            // Passes 3 explicitly, the same value as the driver interface default, so the retry
            // count here does not follow later changes to that default.
            return _driver.GetImage(3);
        }

        /// <summary>
        /// Width, height and offsets are all longs here, while the matching getters return int.
        /// </summary>
        public void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY)
        {
            _driver.SetPixelSizeAndOffset(width, height, offsetX, offsetY);
        }

        /// <summary>
        /// Paired with SetPixelSizeAndOffset; it takes no arguments, so the values it restores are
        /// the driver's choice.
        /// </summary>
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
        /// The value is forwarded for whichever diagonal is passed, vertical included, whatever the
        /// parameter name says.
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

        public ECameraBinningMode GetBinningMode(ECameraDiagonals diagonal)
        {
            return _driver.GetBinningMode(diagonal);
        }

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
            // Same fixed retry count of 3 as GetImage.
            return _driver.GetMatImage(3);
        }

        public string GetVendor()
        {
            return _driver.GetVendor();
        }

        /// <summary>
        /// Paired with RegisterNewBufferEvent; both forward without tracking state here, so calling
        /// either twice is handled only by the driver.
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

        public bool IsWhiteBalanceSupported()
        {
            return _driver.IsWhiteBalanceSupported();
        }
        public ECameraSettingOption GetBalanceWhiteAuto()
        {
            return _driver.GetBalanceWhiteAuto();
        }
        /// <summary>
        /// Delegates to the driver; the transporter holds nothing else to release.
        /// </summary>
        public void Disconnect()
        {
            _driver.Disconnect();
        }
        #endregion Camera Properties
    }
}
