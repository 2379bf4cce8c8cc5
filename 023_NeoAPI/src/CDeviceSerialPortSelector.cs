/*
 * Wraps a native enumeration object so it can be accessed as a DeviceSerialPortSelector. Value
 * forwards to Get and Set, which convert through int and rethrow any exception the native call
 * left pending. Wrappers from the public constructors own their native object and delete it on
 * Dispose, while those returned by Set only hold a handle.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceSerialPortSelector : EnumerationFeature {
        /// <summary>
        /// Dispose sets this to a zero handle, so later calls skip the native delete.
        /// </summary>
        private HandleRef swigCPtr;

        internal CDeviceSerialPortSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceSerialPortSelector_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CDeviceSerialPortSelector obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceSerialPortSelector() {
            // Frees an owned native object that was never disposed explicitly.
            Dispose();
        }

        public override void Dispose() {
            lock(this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceSerialPortSelector(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceSerialPortSelector Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        /// <summary>
        /// The CamBase is turned into a handle through CamBase.getCPtr before the native
        /// constructor call.
        /// </summary>
        public CDeviceSerialPortSelector(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceSerialPortSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSerialPortSelector(CDeviceSerialPortSelector feature) : this(neoapi_csharpPINVOKE.new_CDeviceSerialPortSelector__SWIG_1(CDeviceSerialPortSelector.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSerialPortSelector Set(DeviceSerialPortSelector value) {
          // Example: the value goes to native code as an int, and the returned pointer becomes a
          // wrapper built with ownership false, so disposing it deletes nothing through this
          // class.
          CDeviceSerialPortSelector ret = new CDeviceSerialPortSelector(neoapi_csharpPINVOKE.CDeviceSerialPortSelector_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceSerialPortSelector Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceSerialPortSelector_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return (DeviceSerialPortSelector)ret;
        }
    }
}
