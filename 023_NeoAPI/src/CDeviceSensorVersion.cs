/*
 * Wraps a native enumeration object for the DeviceSensorVersion enum. Get casts the native int
 * result to the enum, and Set sends the enum as int and wraps the returned pointer without
 * ownership. The wrapper keeps its own pointer in swigCPtr, plus an ownership flag that Dispose
 * checks before deleting.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceSensorVersion : EnumerationFeature {
        /// <summary>
        /// Pointer to the native object as this type, passed to each native call in this class.
        /// </summary>
        private HandleRef swigCPtr;

        internal CDeviceSensorVersion(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceSensorVersion_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CDeviceSensorVersion obj) {
            // Returns the stored handle, even after Dispose has zeroed it.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceSensorVersion() {
            Dispose();
        }

        public override void Dispose() {
            // Serializes Dispose on this instance so the check, delete and zero steps are not
            // interleaved.
            lock(this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceSensorVersion(swigCPtr);
                    }
                    // The handle is zeroed whether or not this wrapper owned the object, so
                    // non-owning wrappers also stop referring to it.
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceSensorVersion Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        /// <summary>
        /// If the native constructor reports an error, the exception is thrown after the wrapper is
        /// built around whatever pointer came back.
        /// </summary>
        public CDeviceSensorVersion(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceSensorVersion__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSensorVersion(CDeviceSensorVersion feature) : this(neoapi_csharpPINVOKE.new_CDeviceSensorVersion__SWIG_1(CDeviceSensorVersion.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSensorVersion Set(DeviceSensorVersion value) {
          CDeviceSensorVersion ret = new CDeviceSensorVersion(neoapi_csharpPINVOKE.CDeviceSensorVersion_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceSensorVersion Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceSensorVersion_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return (DeviceSensorVersion)ret;
        }
    }
}
