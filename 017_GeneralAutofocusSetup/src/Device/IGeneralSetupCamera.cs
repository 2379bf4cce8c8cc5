/*
 * Declares the camera operations the autofocus setup relies on: frame callbacks, start and stop,
 * single grabs, GenICam detection and access, and size limits.
 */
using System;
using GenICamModuleSdk.Device;
using OpenCvSharp;

namespace GeneralAutofocusSetup.Device
{
    public interface IGeneralSetupCamera
    {
        void AddOnImageGrabbed(Action<Mat> onImageGrab);

        void Start();

        Mat GetImage();

        void Stop();

        bool IsGenIcam();

        IGenICamDeviceController GetGenICamDeviceController();

        int GetWidthMin();

        int GetHeightMin();

        int GetHeightMax();

        int GetWidthMax();
    }
}
