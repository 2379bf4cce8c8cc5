/*
 * Adapts the generic device-controller contract to ElE4 electronics by forwarding connection calls
 * and lens commands to a transporter it creates itself. The constructor stores the electronics
 * description. The property queries build their lists from that description, or from the passed
 * product, without any device traffic. Mode, diopter and focal-power-limit calls pass straight
 * through to the transporter, so they reach the device only over its connection. Error, clean-up
 * and product members return empty results or do nothing.
 */
using ElE4ModuleSdk.Dtos;
using GeneralModuleCore.Device.ElE4;
using GeneralModuleCore.Device.Properties;
using GeneralModuleCore.Resources;
using LorsaLix.Device;
using LorsaLix.Dtos;
using System;

namespace ElE4ModuleSdk.Device
{
    public class ElE4DeviceController : IElE4DeviceController
    {
        /// <summary>
        /// Created once in the constructor and never replaced.
        /// </summary>
        private IElE4DeviceTransporter _transporter;

        public ElectronicProperties ElectronicsType { get; }

        public ElE4DeviceController(ElectronicProperties electronicsType)
        {
            ElectronicsType = electronicsType;

            _transporter = new ElE4DeviceTransporter();
        }

        public bool Connect(IDevicePort port)
        {
            return _transporter.Connect(port);
        }

        /// <summary>
        /// cleanUp is not read; the transporter is disconnected in either case.
        /// </summary>
        public void Disconnect(bool cleanUp = true)
        {
            _transporter.Disconnect();
        }

        public bool IsConnected()
        {
            return _transporter.IsConnected();
        }

        public bool Reconnect()
        {
            return _transporter.Reconnect();
        }

        /// <summary>
        /// Null until AssignProducts runs, which sets it to an empty array.
        /// </summary>
        public ProductProperties[] ProductTypesList { get; private set; }

        /// <summary>
        /// Serial number first, then type, rebuilt on each call.
        /// </summary>
        public IProperty[] GetElectronicProperties()
        {
            return new IProperty[]
            {
                new ElectronicSerialNumberProperty(ElectronicsType.SerialNumber),
                new ElectronicTypeProperty(ElectronicsType.Type.Type),
            };
        }

        public IProperty[] GetProductProperties(ProductProperties product)
        {
            return new IProperty[]
            {
                new ProductSerialNumberProperty(product.SerialNumber), 
                new ProductTypeProperty(product.Type.Type)
            };
        }

        public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
        {
            return new IDeviceErrorState[]
            {
            };
        }

        public void ResetErrorFlags()
        {
        }

        public void CleanUpDevice()
        {
        }

        public void AssignProducts(bool isPeriodic = false)
        {
            // isPeriodic is not read; each call replaces the list with a new empty array.
            ProductTypesList = new ProductProperties[]
            {
            };
        }

        /// <summary>
        /// Not Implemented for this  Electronic Type
        /// </summary>
        /// <param name="ipPair">IP and port to connect</param>
        public bool Connect(IIpAddressPortPair ipPair)
        {
            return false;
        }

        public bool IsProductRefreshAllowed()
        {
            return false;
        }

        public void SetMode(EElE4Mode mode)
        {
            _transporter.SetMode(mode);
        }

        public void SetDiopter(float value)
        {
            _transporter.SetDiopter(value);
        }

        public FocalPowerLimits GetMinimumMaximumFocalPower()
        {
            return _transporter.GetMinimumMaximumFocalPower();
        }

        public float GetDiopter()
        {
            return _transporter.GetDiopter();
        }
    }
}
