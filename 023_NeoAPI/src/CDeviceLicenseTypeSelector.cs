/*
 * Wraps a native enumeration object so C# code can read and write it as DeviceLicenseTypeSelector
 * values, which are passed across as int. Instances built from a CamBase handle and name, or
 * copied from another wrapper, own their native object, and Dispose frees that object only while
 * the ownership holds.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceLicenseTypeSelector : EnumerationFeature {
        /// <summary>
        /// Native pointer for this type, kept apart from the base's upcast pointer and zeroed once
        /// disposed.
        /// </summary>
        private HandleRef swigCPtr;

        internal CDeviceLicenseTypeSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceLicenseTypeSelector_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CDeviceLicenseTypeSelector obj) {
            // A null wrapper maps to a zero handle instead of throwing.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceLicenseTypeSelector() {
            Dispose();
        }

        public override void Dispose() {
            lock(this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    // The flag is cleared and the handle zeroed, so a repeat call skips straight
                    // to SuppressFinalize and base.Dispose.
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceLicenseTypeSelector(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceLicenseTypeSelector Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        public CDeviceLicenseTypeSelector(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceLicenseTypeSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceLicenseTypeSelector(CDeviceLicenseTypeSelector feature) : this(neoapi_csharpPINVOKE.new_CDeviceLicenseTypeSelector__SWIG_1(CDeviceLicenseTypeSelector.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceLicenseTypeSelector Set(DeviceLicenseTypeSelector value) {
          // The returned wrapper is built with ownership false, so its Dispose skips the native
          // delete here.
          CDeviceLicenseTypeSelector ret = new CDeviceLicenseTypeSelector(neoapi_csharpPINVOKE.CDeviceLicenseTypeSelector_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceLicenseTypeSelector Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceLicenseTypeSelector_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          // The cast does no range check, so a number matching no named member still comes back as
          // this enum type.
          return (DeviceLicenseTypeSelector)ret;
        }
    }
}
