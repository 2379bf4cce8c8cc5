/*
 * Wraps a camera device controller and forwards every interface property and method to it
 * unchanged, returning its results as they come. The constructor builds the wrapped
 * BasicCameraDeviceController from the given electronic properties. That one instance is kept for
 * the interceptor's whole lifetime, so all connection, acquisition and parameter state lives in
 * it. No member adds checks, logic or call ordering of its own, so whatever call order the wrapped
 * controller requires applies through this class as well.
 */
using System;
using OpenCvSharp;
using BasicCameraModuleSdk.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using BasicCameraModuleSdk.Utils;

namespace BasicCameraModule.Device
{
    public class BasicCameraInterceptorController : IBasicCameraInterceptorController
    {
        /// <summary>
        /// The single wrapped controller, set once in the constructor and not reassigned anywhere
        /// in this class, so every forwarded call reaches the same instance.
        /// </summary>
        private IBasicCameraDeviceController _sourceController;
        public BasicCameraInterceptorController(ElectronicProperties electronicsType)
        {
            _sourceController = new BasicCameraDeviceController(electronicsType);
        }
        #region IDeviceController
        public ElectronicProperties ElectronicsType => _sourceController.ElectronicsType;

        /// <summary>
        /// Connect has two overloads, one taking a device port and one taking an IP and port pair,
        /// and both pass straight through.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
            return _sourceController.Connect(port);
        }

        public void Disconnect(bool cleanUp)
        {
            _sourceController.Disconnect(cleanUp);
        }

        public bool IsConnected()
        {
            return _sourceController.IsConnected();
        }

        public bool Reconnect()
        {
            return _sourceController.Reconnect();
        }
        #endregion

        #region ISpecificDeviceController

        public ProductProperties[] ProductTypesList => _sourceController.ProductTypesList;

        public IProperty[] GetElectronicProperties()
        {
            return _sourceController.GetElectronicProperties();
        }

        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return _sourceController.GetProductProperties(product);
        }

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return _sourceController.GetDeviceErrorsAndWarnings();
        }

        public void ResetErrorFlags()
        {
            _sourceController.ResetErrorFlags();
        }

        public void CleanUpDevice()
        {
            _sourceController.CleanUpDevice();
        }

        /// <summary>
        /// The isPeriodic argument is forwarded, so the wrapped controller receives the caller's
        /// value on every call.
        /// </summary>
        public void AssignProducts(bool isPeriodic = false)
        {
            _sourceController.AssignProducts(isPeriodic);
        }

        public bool Connect(IIpAddressPortPair ipPair)
        {
            return _sourceController.Connect(ipPair);
        }

        public bool IsProductRefreshAllowed()
        {
            return _sourceController.IsProductRefreshAllowed();
        }
        #endregion

        #region IBasicCameraDeviceController
        /// <summary>
        /// The Mat comes straight from the wrapped controller with no copy made here, so its
        /// ownership and disposal follow that controller's rules.
        /// </summary>
        public Mat GetImage()
        {

            return _sourceController.GetImage();
        }

        public void Start()
        {
            _sourceController.Start();
        }

        public void Stop()
        {
            _sourceController.Stop();
        }

        /// <summary>
        /// The callback is registered on the wrapped controller, so grabbed frames reach it from
        /// there rather than through this class.
        /// </summary>
        public void AddOnImageGrabbed(Action<Mat> imageGrabbed)
        {
            _sourceController.AddOnImageGrabbed(imageGrabbed);
        }

        /// <summary>
        /// Width and height are passed on without range checks; the min and max getters below
        /// report the wrapped controller's limits.
        /// </summary>
        public void SetResolution(int cameraResolutionWidth, int cameraResolutionHeight)
        {
            _sourceController.SetResolution(cameraResolutionWidth, cameraResolutionHeight);
        }
        #endregion

        #region Parameters
        public int GetWidthMin()
        {
            return _sourceController.GetWidthMin();
        }

        public int GetHeightMin()
        {
            return _sourceController.GetHeightMin();
        }

        public int GetHeightMax()
        {
            return _sourceController.GetHeightMax();
        }

        public int GetWidthMax()
        {
            return _sourceController.GetWidthMax();
        }
        #endregion
    }
}
