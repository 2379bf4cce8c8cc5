/*
 * Gives typed access to a native enumeration object through the DeviceRegistersEndianness enum,
 * converting to int on each native call. The Value property forwards to Get and Set. Each native
 * call is followed by a check that rethrows an exception left pending by native code, and
 * swigCMemOwn records whether Dispose must delete the native object.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceRegistersEndianness : EnumerationFeature {
        private HandleRef swigCPtr;

        internal CDeviceRegistersEndianness(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceRegistersEndianness_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CDeviceRegistersEndianness obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceRegistersEndianness() {
            Dispose();
        }

        public override void Dispose() {
            lock(this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    // Only owning wrappers, which come from the public constructors, delete the
                    // native object; wrappers returned by Set just drop their handle.
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceRegistersEndianness(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                // This runs whether or not the handle was live, so every Dispose suppresses the
                // finalizer and disposes the base.
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceRegistersEndianness Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        public CDeviceRegistersEndianness(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceRegistersEndianness__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceRegistersEndianness(CDeviceRegistersEndianness feature) : this(neoapi_csharpPINVOKE.new_CDeviceRegistersEndianness__SWIG_1(CDeviceRegistersEndianness.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceRegistersEndianness Set(DeviceRegistersEndianness value) {
          // The enum is sent as its int value, and the native result becomes a non-owning wrapper
          // over the object it returns.
          CDeviceRegistersEndianness ret = new CDeviceRegistersEndianness(neoapi_csharpPINVOKE.CDeviceRegistersEndianness_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceRegistersEndianness Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceRegistersEndianness_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return (DeviceRegistersEndianness)ret;
        }
    }
}
