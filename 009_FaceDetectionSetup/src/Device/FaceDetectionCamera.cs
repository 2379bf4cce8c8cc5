/*
 * Presents either a basic camera controller or a GenICam controller as one face-detection camera.
 * The constructor stores both, and either may be null. Frame callbacks, start and stop go to each
 * controller that is not null. If both are set, both run.
 */
using BasicCameraModuleSdk.Device;
using GenICamModuleSdk.Device;
using OpenCvSharp;
using System;

namespace FaceDetectionSetup.Device
{
    public class FaceDetectionCamera : IFaceDetectionCamera
    {
        private IBasicCameraDeviceController _basicCamera;
        private IGenICamDeviceController _genICamCamera;
        public FaceDetectionCamera(IBasicCameraDeviceController basicCamera, IGenICamDeviceController genICamCamera)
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

        /// <summary>
        /// The basic camera wins when both controllers are set; otherwise the frame comes from the
        /// GenICam controller.
        /// </summary>
        public Mat GetImage() => _basicCamera != null ? _basicCamera.GetImage() : _genICamCamera.GetMatImage();

        public void Stop()
        {
            _basicCamera?.Stop();
            _genICamCamera?.Stop();
        }

        /// <summary>
        /// True whenever a GenICam controller was supplied, even if a basic camera was also
        /// supplied.
        /// </summary>
        public bool IsGenIcam() => _genICamCamera != null;
        public IGenICamDeviceController GetGenICamDeviceController() => _genICamCamera;

    }
}
