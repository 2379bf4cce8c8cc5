/*
 * Lowest-level camera contract: opens a capture device by index and provides frame reads,
 * streaming control, frame callbacks and resolution limits. The transporter calls it directly.
 */
using OpenCvSharp;

namespace BasicCameraModuleSdk.Device
{
    public interface IBasicCameraDeviceDriver
    {
        bool Connect(int cameraId);
        
        void Disconnect();

        bool IsConnected();

        bool Reconnect();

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
