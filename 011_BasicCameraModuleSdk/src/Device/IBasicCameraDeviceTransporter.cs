/*
 * Transport-layer camera contract used by the controller. It extends the framework transporter
 * interface with an index-based connect, frame access, streaming and resolution members.
 */
using OpenCvSharp;
using LorsaLix.Device;

namespace BasicCameraModuleSdk.Device
{
    public interface IBasicCameraDeviceTransporter : IDeviceTransporter
    {
        bool Connect(int cameraId);

        Mat? GetImage();

        void Start();

        void Stop();

        void AddOnImageGrabbed(Action<Mat> imageGrabbed);

        void SetResolution(int cameraResolutionWidth, int cameraResolutionHeight);

        int GetWidthMin();

        int GetHeightMin();

        int GetHeightMax();

        int GetWidthMax();
    }
}
