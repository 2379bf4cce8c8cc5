/*
 * Holds a native enumeration object and lets C# code get and set it as a DeviceLinkSelector,
 * sending the value across as an int. A new native object comes from a CamBase handle and a
 * string, or from copying another wrapper. Either way the wrapper owns the object, and Dispose
 * deletes it once.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceLinkSelector : EnumerationFeature {
        private HandleRef swigCPtr;

        internal CDeviceLinkSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceLinkSelector_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CDeviceLinkSelector obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceLinkSelector() {
            Dispose();
        }

        public override void Dispose() {
            lock(this) {
                // Example: a first Dispose on an owning wrapper deletes the native object and
                // zeroes the handle, and a second call finds zero here, so it only runs
                // SuppressFinalize and base.Dispose.
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceLinkSelector(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceLinkSelector Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        /// <summary>
        /// A failed native call leaves a pending exception, which is thrown here after the wrapper
        /// already exists.
        /// </summary>
        public CDeviceLinkSelector(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceLinkSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Passing null yields a zero handle from getCPtr, which goes to the native copy call
        /// unchanged.
        /// </summary>
        public CDeviceLinkSelector(CDeviceLinkSelector feature) : this(neoapi_csharpPINVOKE.new_CDeviceLinkSelector__SWIG_1(CDeviceLinkSelector.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceLinkSelector Set(DeviceLinkSelector value) {
          CDeviceLinkSelector ret = new CDeviceLinkSelector(neoapi_csharpPINVOKE.CDeviceLinkSelector_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceLinkSelector Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceLinkSelector_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return (DeviceLinkSelector)ret;
        }
    }
}
