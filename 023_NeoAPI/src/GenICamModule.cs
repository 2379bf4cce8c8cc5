/*
 * Wraps two native enumeration features for managed code: each class keeps a handle to its native
 * object and sends every read and write through neoapi_csharpPINVOKE. A wrapper is made from a
 * camera plus a feature name, or by copying another wrapper. In both cases it owns the native
 * object and deletes it in Dispose. Set wraps the pointer that the native call returns in a
 * wrapper that does not own it. After each native call, any exception the interop layer has
 * recorded as pending is rethrown in managed code.
 */
using System;
using System.Runtime.InteropServices;
using NeoAPI;

namespace NeoAPI
{
    public class CPtpClockOffsetMode : EnumerationFeature
    {
        /// <summary>
        /// Pointer to this class's native object. HandleRef ties it to this wrapper, so the wrapper
        /// stays alive while a native call is using the pointer.
        /// </summary>
        private HandleRef swigCPtr;

        /// <summary>
        /// The base class gets the upcast pointer, so its calls see the native object as an
        /// enumeration feature. swigCPtr keeps the original pointer for this type's own calls.
        /// </summary>
        internal CPtpClockOffsetMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPtpClockOffsetMode_SWIGUpcast(cPtr), cMemoryOwn)
        {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CPtpClockOffsetMode obj)
        {
            // A null wrapper becomes a zero handle, so the native side receives a null pointer
            // instead of the call failing in managed code.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPtpClockOffsetMode()
        {
            Dispose();
        }

        public override void Dispose()
        {
            // The lock serializes the finalizer and explicit callers, so the ownership flag and
            // handle are never changed by two threads at once.
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    // Only an owning wrapper deletes the native object. The flag is cleared before
                    // the delete, so a repeated Dispose cannot delete it twice.
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CPtpClockOffsetMode(swigCPtr);
                    }
                    // With the handle zeroed, any later Dispose skips this whole block and only
                    // runs SuppressFinalize and base.Dispose.
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        /// <summary>
        /// The setter throws away the wrapper that Set returns. The getter asks the native side on
        /// every read, so no value is cached here.
        /// </summary>
        public PtpClockOffsetMode Value { set { Set(value); } get { return Get(); } }

        public CPtpClockOffsetMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CPtpClockOffsetMode__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            // This check runs only after the wrapper exists, because the native constructor call
            // happens in the constructor chain above.
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpClockOffsetMode(CPtpClockOffsetMode feature) : this(neoapi_csharpPINVOKE.new_CPtpClockOffsetMode__SWIG_1(CPtpClockOffsetMode.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpClockOffsetMode Set(PtpClockOffsetMode value)
        {
            // The result is built with ownership false, so disposing or finalizing it never
            // deletes the native object it points to.
            CPtpClockOffsetMode ret = new CPtpClockOffsetMode(neoapi_csharpPINVOKE.CPtpClockOffsetMode_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public PtpClockOffsetMode Get()
        {
            int ret = neoapi_csharpPINVOKE.CPtpClockOffsetMode_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // The enum cast does not check the range, so an int with no named member still comes
            // back as a PtpClockOffsetMode value.
            return (PtpClockOffsetMode)ret;
        }
    }

    public class CPtpDriftOffsetMode : EnumerationFeature
    {
        private HandleRef swigCPtr;

        internal CPtpDriftOffsetMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPtpDriftOffsetMode_SWIGUpcast(cPtr), cMemoryOwn)
        {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CPtpDriftOffsetMode obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPtpDriftOffsetMode()
        {
            Dispose();
        }

        public override void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        // Example: an owning wrapper is disposed by hand; the flag drops to false,
                        // this delete runs once, and the handle is zeroed. When a second Dispose
                        // arrives, it finds a zero handle and skips this call.
                        neoapi_csharpPINVOKE.delete_CPtpDriftOffsetMode(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        public PtpDriftOffsetMode Value { set { Set(value); } get { return Get(); } }

        public CPtpDriftOffsetMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CPtpDriftOffsetMode__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpDriftOffsetMode(CPtpDriftOffsetMode feature) : this(neoapi_csharpPINVOKE.new_CPtpDriftOffsetMode__SWIG_1(CPtpDriftOffsetMode.getCPtr(feature)), true)
        {
            // The copy comes from getCPtr(feature), so passing null sends a null pointer to the
            // native copy constructor. Any error it reports surfaces here.
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpDriftOffsetMode Set(PtpDriftOffsetMode value)
        {
            // The enum travels as its int value, and the result wraps whatever pointer the native
            // setter returns, without owning it.
            CPtpDriftOffsetMode ret = new CPtpDriftOffsetMode(neoapi_csharpPINVOKE.CPtpDriftOffsetMode_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public PtpDriftOffsetMode Get()
        {
            int ret = neoapi_csharpPINVOKE.CPtpDriftOffsetMode_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // Any pending native exception is thrown before the cast, so a failed read never
            // returns a value.
            return (PtpDriftOffsetMode)ret;
        }
    }
}
