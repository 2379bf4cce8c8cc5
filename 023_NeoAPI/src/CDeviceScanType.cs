/*
 * Maps a native enumeration object onto the DeviceScanType enum. Get reads the value as an int and
 * casts it, while Set writes the int and returns a non-owning wrapper. Construction from a CamBase
 * handle and name, or by copy, creates and owns a native object, which Dispose releases at most
 * once.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceScanType : EnumerationFeature {
        /// <summary>
        /// A zeroed handle marks this wrapper as disposed for any later Dispose call.
        /// </summary>
        private HandleRef swigCPtr;

        internal CDeviceScanType(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceScanType_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        /// <summary>
        /// The copy constructor uses this to reach another wrapper's pointer; null gives
        /// IntPtr.Zero.
        /// </summary>
        internal static HandleRef getCPtr(CDeviceScanType obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceScanType() {
            Dispose();
        }

        public override void Dispose() {
            lock(this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    // Wrappers returned by Set have this flag false and leave the native object
                    // alone.
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceScanType(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceScanType Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        /// <summary>
        /// The name is passed with the camera handle to the native constructor, and any native
        /// error is rethrown right after.
        /// </summary>
        public CDeviceScanType(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceScanType__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceScanType(CDeviceScanType feature) : this(neoapi_csharpPINVOKE.new_CDeviceScanType__SWIG_1(CDeviceScanType.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceScanType Set(DeviceScanType value) {
          CDeviceScanType ret = new CDeviceScanType(neoapi_csharpPINVOKE.CDeviceScanType_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceScanType Get() {
          // A pending native exception is thrown before the int is cast, so no value is returned
          // on error.
          int ret = neoapi_csharpPINVOKE.CDeviceScanType_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return (DeviceScanType)ret;
        }
    }
}
