/*
 * Sits between the controller and the camera driver, forwarding connection, streaming, frame and
 * resolution calls to a driver it creates itself. Its only addition is remembering the camera
 * index so the index can be reported as the serial number.
 */
using OpenCvSharp;
using LorsaLix.Device;

namespace BasicCameraModuleSdk.Device
{
    public partial class BasicCameraDeviceTransporter : IBasicCameraDeviceTransporter
    {
        private IBasicCameraDeviceDriver _driver;
        
        private int _cameraId;

        public BasicCameraDeviceTransporter()
        {
            _driver = new BasicCameraDeviceDriver();
        }
        
        public bool Connect(int cameraId)
        {
            _cameraId = cameraId;
            return _driver.Connect(cameraId);
        }

        public void Disconnect()
        {
            _driver.Disconnect();
        }

        public bool IsConnected()
        {
            return _driver.IsConnected();
        }

        public bool Reconnect()
        {
            return _driver.Reconnect();
        }

        public string GetElectronicSerialNumber()
        {
            // The camera index serves as the serial number, e.g. index 0 gives "0"; before Connect
            // the index is still 0, so this also gives "0".
            return _cameraId.ToString();
        }
        
        public Mat? GetImage()
        {
            // Null when no capture is open or the read fails.
            return _driver.GetImage();
        }

        public void Start()
        {
            _driver.Start();
        }

        public void Stop()
        {
            _driver.Stop();
        }

        public void AddOnImageGrabbed(Action<Mat> imageGrabbed)
        {
            _driver.AddOnImageGrabbed(imageGrabbed);
        }

        public void SetResolution(int cameraResolutionWidth, int cameraResolutionHeight)
        {
            _driver.SetResolution(cameraResolutionWidth, cameraResolutionHeight);
        }

        public int GetWidthMin()
        {
            return _driver.GetWidthMin();
        }

        public int GetHeightMin()
        {
            return _driver.GetHeightMin();
        }

        public int GetHeightMax()
        {
            return _driver.GetHeightMax();
        }

        public int GetWidthMax()
        {
            return _driver.GetWidthMax();
        }
    }
}
