/*
 * Camera operations for setup code: register frame callbacks, start and stop capture, grab one
 * frame, and reach any GenICam controller.
 */
using BasicCameraModuleSdk.Device;
using GenICamModuleSdk.Device;
using OpenCvSharp;
using System;

namespace FaceDetectionSetup.Device
{
    public interface IFaceDetectionCamera
    {
        void AddOnImageGrabbed(Action<Mat> onImageGrab);
        void Start();
        Mat GetImage();
        void Stop();
        bool IsGenIcam();
        IGenICamDeviceController GetGenICamDeviceController();
    }
}
