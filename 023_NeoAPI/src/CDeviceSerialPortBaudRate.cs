/*
 * Presents a native enumeration object as a DeviceSerialPortBaudRate value that Get reads and Set
 * writes, both converting through int. The public constructors obtain an owned native object from
 * a CamBase handle with a name, or from another wrapper. The internal constructor also serves Set,
 * whose result it wraps without ownership, and each native call ends with a check that rethrows a
 * pending native exception.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceSerialPortBaudRate : EnumerationFeature {
        private HandleRef swigCPtr;

        /// <summary>
        /// The upcast pointer for the base and the raw pointer kept here both come from the one
        /// native pointer passed in.
        /// </summary>
        internal CDeviceSerialPortBaudRate(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceSerialPortBaudRate_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CDeviceSerialPortBaudRate obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceSerialPortBaudRate() {
            Dispose();
        }

        /// <summary>
        /// Overrides the base Dispose and calls it last, inside the lock, after releasing this
        /// class's handle.
        /// </summary>
        public override void Dispose() {
            lock(this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceSerialPortBaudRate(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceSerialPortBaudRate Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        public CDeviceSerialPortBaudRate(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceSerialPortBaudRate__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSerialPortBaudRate(CDeviceSerialPortBaudRate feature) : this(neoapi_csharpPINVOKE.new_CDeviceSerialPortBaudRate__SWIG_1(CDeviceSerialPortBaudRate.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSerialPortBaudRate Set(DeviceSerialPortBaudRate value) {
          // The enum's int value is sent, and the pointer that comes back is wrapped without
          // ownership.
          CDeviceSerialPortBaudRate ret = new CDeviceSerialPortBaudRate(neoapi_csharpPINVOKE.CDeviceSerialPortBaudRate_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceSerialPortBaudRate Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceSerialPortBaudRate_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          // An int with no matching named member is still cast and returned.
          return (DeviceSerialPortBaudRate)ret;
        }
    }
}
