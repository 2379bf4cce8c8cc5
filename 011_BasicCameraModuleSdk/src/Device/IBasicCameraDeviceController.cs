/*
 * Camera controller contract: on-demand frame reads, start and stop of streaming with frame
 * callbacks, and resolution changes within the reported width and height limits.
 */
using OpenCvSharp;
using LorsaLix.Device;

namespace BasicCameraModuleSdk.Device
{
    public interface IBasicCameraDeviceController : ISpecificDeviceController
    {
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
