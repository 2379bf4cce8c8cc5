/*
 * Exposes a native enumeration object as DeviceLinkHeartbeatMode values. Get and Set convert to
 * and from int for each native call, and each call checks for a pending native exception and
 * rethrows it. Wrappers created by the public constructors own their native object, while those
 * returned by Set do not.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceLinkHeartbeatMode : EnumerationFeature {
        private HandleRef swigCPtr;

        /// <summary>
        /// The base receives the pointer converted by the upcast call, and this class keeps the raw
        /// one for its own native calls.
        /// </summary>
        internal CDeviceLinkHeartbeatMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceLinkHeartbeatMode_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CDeviceLinkHeartbeatMode obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CDeviceLinkHeartbeatMode() {
            // Runs Dispose so that an owned native object is freed even if Dispose was never
            // called explicitly.
            Dispose();
        }

        public override void Dispose() {
            // Locking on the instance keeps two concurrent Dispose calls from both passing the
            // handle check.
            lock(this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceLinkHeartbeatMode(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        public DeviceLinkHeartbeatMode Value {
            get {
                return Get();
            }
            set {
                // The wrapper that Set returns is discarded here; only the change to the native
                // object matters.
                Set(value);
            }
        }

        public CDeviceLinkHeartbeatMode(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceLinkHeartbeatMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceLinkHeartbeatMode(CDeviceLinkHeartbeatMode feature) : this(neoapi_csharpPINVOKE.new_CDeviceLinkHeartbeatMode__SWIG_1(CDeviceLinkHeartbeatMode.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceLinkHeartbeatMode Set(DeviceLinkHeartbeatMode value) {
          CDeviceLinkHeartbeatMode ret = new CDeviceLinkHeartbeatMode(neoapi_csharpPINVOKE.CDeviceLinkHeartbeatMode_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceLinkHeartbeatMode Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceLinkHeartbeatMode_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return (DeviceLinkHeartbeatMode)ret;
        }
    }
}
