/*
 * Wraps a native enumeration object and exposes it as a DeviceSensorSelector through Get, Set and
 * the Value property, with the enum passed as int. Native failures surface as a pending exception
 * that each wrapper method retrieves and throws. Disposal, whether explicit or through the
 * finalizer, deletes the native object only when this wrapper owns it.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceSensorSelector : EnumerationFeature {
        private HandleRef swigCPtr;

        /// <summary>
        /// The upcast pointer goes to EnumerationFeature, and the unconverted pointer stays here
        /// for this class's own native calls.
        /// </summary>
        internal CDeviceSensorSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceSensorSelector_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CDeviceSensorSelector obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceSensorSelector() {
            Dispose();
        }

        public override void Dispose() {
            lock(this) {
                // A zero handle means Dispose already ran, so the delete block is skipped.
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceSensorSelector(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceSensorSelector Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        public CDeviceSensorSelector(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceSensorSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// The native call returns an object built from the given wrapper's pointer, and this
        /// wrapper owns that object.
        /// </summary>
        public CDeviceSensorSelector(CDeviceSensorSelector feature) : this(neoapi_csharpPINVOKE.new_CDeviceSensorSelector__SWIG_1(CDeviceSensorSelector.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSensorSelector Set(DeviceSensorSelector value) {
          // The result of Set does not own its object, so its Dispose skips the native delete.
          CDeviceSensorSelector ret = new CDeviceSensorSelector(neoapi_csharpPINVOKE.CDeviceSensorSelector_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceSensorSelector Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceSensorSelector_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return (DeviceSensorSelector)ret;
        }
    }
}
