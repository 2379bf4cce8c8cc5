/*
 * Exposes a camera to the surrounding device framework as a device controller. Connection, frame
 * capture, streaming and resolution calls are forwarded to a transporter, which drives the capture
 * device. Product, error and network-address features answer with empty or negative results.
 * Callers connect through a port, register frame handlers and then call Start to receive frames.
 */
using BasicCameraModuleSdk.Utils;
using GeneralModuleCore.Device;
using OpenCvSharp;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace BasicCameraModuleSdk.Device
{
    public partial class BasicCameraDeviceController : AbstractDeviceController<IBasicCameraDeviceTransporter>, IBasicCameraDeviceController
    {
        public ElectronicProperties ElectronicsType { get; }

        public BasicCameraDeviceController(ElectronicProperties electronicsType)
        {
            ElectronicsType = electronicsType;
            // Assigns the inherited transporter field that every forwarding method below relies
            // on, so each controller owns its own transporter and driver.
            _transporter = new BasicCameraDeviceTransporter();
        }

        public bool Connect(IDevicePort port)
        {
            // The port's Id is used as the camera index, e.g. Id 0 opens the first capture device.
            return _transporter.Connect(port.Id);
        }

        public ProductProperties[] ProductTypesList => new ProductProperties[0];

        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return new IProperty[0];
        }

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return new IDeviceErrorState[0];
        }

        public void ResetErrorFlags()
        {
            
        }

        public override void CleanUpDevice()
        {
            
        }

        public void AssignProducts(bool isPeriodic = false)
        {
            
        }

        public bool Connect(IIpAddressPortPair ipPair)
        {
            // Connections by network address are not supported, so this returns false whatever the
            // input.
            return false;
        }

        public bool IsProductRefreshAllowed()
        {
            return false;
        }

        public Mat GetImage()
        {
            // Passes the driver's result through, which is null when no capture is open or the
            // read throws.
            return _transporter.GetImage();
        }

        public void Start()
        {
            _transporter.Start();
        }

        public void Stop()
        {
            _transporter.Stop();
        }

        public void AddOnImageGrabbed(Action<Mat> imageGrabbed)
        {
            // Handlers are invoked on a worker task and only get frames after Start has been
            // called.
            _transporter.AddOnImageGrabbed(imageGrabbed);
        }

        public void SetResolution(int cameraResolutionWidth, int cameraResolutionHeight)
        {
            _transporter.SetResolution(cameraResolutionWidth, cameraResolutionHeight);
        }

        public int GetWidthMin()
        {
            return _transporter.GetWidthMin();
        }

        public int GetHeightMin()
        {
            return _transporter.GetHeightMin();
        }

        public int GetHeightMax()
        {
            return _transporter.GetHeightMax();
        }

        public int GetWidthMax()
        {
            return _transporter.GetWidthMax();
        }

        #region WeirdBaseClassImplementation

        /// <summary>
        /// These explicit implementations route the core controller interface to the base class
        /// versions.
        /// </summary>
        void IDeviceController.Disconnect(bool cleanUp)
        {
            base.Disconnect(cleanUp);
        }

        bool IDeviceController.IsConnected()
        {
            return base.IsConnected();
        }

        bool IDeviceController.Reconnect()
        {
            return base.Reconnect();
        }

        #endregion
    }
}
