/*
 * Presents a basic camera controller and a GenICam controller as one camera, either of which may
 * be absent. Start, Stop and callback registration go to every controller that is present, so both
 * stream when both are set. Single-image reads and the width and height limits each use one
 * controller, and they pick it in opposite orders.
 */
using System;
using GenICamModuleSdk.Device;
using OpenCvSharp;
using BasicCameraModuleSdk.Device;

namespace GeneralAutofocusSetup.Device
{
    public class GeneralSetupCamera : IGeneralSetupCamera
    {
        private IBasicCameraDeviceController _basicCamera;
        private IGenICamDeviceController _genICamCamera;
        
        /// <summary>
        /// Either argument may be null, and each method checks for null or chooses by it; at least
        /// one must be given, or GetImage and the size getters have no device to call.
        /// </summary>
        public GeneralSetupCamera(IBasicCameraDeviceController basicCamera,IGenICamDeviceController genICamCamera)
        {
            _basicCamera = basicCamera;
            _genICamCamera = genICamCamera;
        }

        public void AddOnImageGrabbed(Action<Mat> onImageGrab)
        {
            _basicCamera?.AddOnImageGrabbed(onImageGrab);
            _genICamCamera?.AddOnImageGrabEvent(onImageGrab);        
        }

        public void Start()
        {
            _basicCamera?.Start();
            _genICamCamera?.ContinuousShot();
        }

        public Mat GetImage()
        {
            // The basic controller wins whenever it is set, even if a GenICam controller is also
            // present; GenICam is only read when basic is null.
            return _basicCamera!=null ? _basicCamera.GetImage(): _genICamCamera.GetMatImage();
        }

        public void Stop()
        {
            _basicCamera?.Stop();
            _genICamCamera?.Stop();
        }

        public bool IsGenIcam()
        {
            return _genICamCamera != null;
        }

        public IGenICamDeviceController GetGenICamDeviceController()
        {
            return _genICamCamera;
        }

        public int GetWidthMin()
        {
            // Unlike GetImage, the size limits prefer GenICam, so with both controllers set the
            // image and its reported limits come from different devices.
            return IsGenIcam() ? _genICamCamera.GetWidthMin() : _basicCamera.GetWidthMin();
        }

        public int GetHeightMin()
        {
            return IsGenIcam() ? _genICamCamera.GetHeightMin() : _basicCamera.GetHeightMin();
        }

        public int GetHeightMax()
        {
            return IsGenIcam() ? _genICamCamera.GetHeightMax() : _basicCamera.GetHeightMax();
        }

        public int GetWidthMax()
        {
            return IsGenIcam() ? _genICamCamera.GetWidthMax() : _basicCamera.GetWidthMax();
        }
    }
}
