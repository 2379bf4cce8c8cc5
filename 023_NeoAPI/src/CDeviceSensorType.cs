/*
 * Lets C# code read and change a native enumeration object as DeviceSensorType values, converting
 * through int on each call. The public constructors create an owned native object from a CamBase
 * handle and name, or from another wrapper, while Set hands back a non-owning wrapper. Each native
 * call is checked for a pending exception, which is then rethrown.
 */
namespace NeoAPI {
    using System;
    using System.Runtime.InteropServices;

    public class CDeviceSensorType : EnumerationFeature {
        private HandleRef swigCPtr;

        internal CDeviceSensorType(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceSensorType_SWIGUpcast(cPtr), cMemoryOwn) {
            swigCPtr = new HandleRef(this, cPtr);
        }

        /// <summary>
        /// Null input yields a zero handle rather than a NullReferenceException.
        /// </summary>
        internal static HandleRef getCPtr(CDeviceSensorType obj) {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        /// <summary>
        /// Runs only if Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~CDeviceSensorType() {
            Dispose();
        }

        public override void Dispose() {
            lock(this) {
                if (swigCPtr.Handle != IntPtr.Zero) {
                    // Ownership is given up before the delete call, so the native object is
                    // deleted at most once.
                    if (swigCMemOwn) {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CDeviceSensorType(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }

        /// <summary>
        /// Each read and write goes to the native object, and nothing is cached in this wrapper.
        /// </summary>
        public DeviceSensorType Value {
            get {
                return Get();
            }
            set {
                Set(value);
            }
        }

        public CDeviceSensorType(CamBase cam, System.String name) : this(neoapi_csharpPINVOKE.new_CDeviceSensorType__SWIG_0(CamBase.getCPtr(cam), name), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSensorType(CDeviceSensorType feature) : this(neoapi_csharpPINVOKE.new_CDeviceSensorType__SWIG_1(CDeviceSensorType.getCPtr(feature)), true) {
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CDeviceSensorType Set(DeviceSensorType value) {
          CDeviceSensorType ret = new CDeviceSensorType(neoapi_csharpPINVOKE.CDeviceSensorType_Set(swigCPtr, (int)value), false);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          return ret;
        }

        public DeviceSensorType Get() {
          int ret = neoapi_csharpPINVOKE.CDeviceSensorType_Get(swigCPtr);
          if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
          // A value of 2 from native code comes back as (DeviceSensorType)2, whether or not a
          // member has that number.
          return (DeviceSensorType)ret;
        }
    }
}
