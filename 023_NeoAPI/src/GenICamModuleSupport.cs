/*
 * Wraps five native enumeration features, each class pairing a managed enum with one native
 * feature object reached through neoapi_csharpPINVOKE. The public constructors create or copy a
 * native object and own it. Set returns a wrapper that does not own its pointer, and Value is a
 * shorthand for Set and Get. Dispose releases an owned native object once, under a lock, and then
 * hands over to EnumerationFeature.Dispose. Every native call is followed by a check that rethrows
 * an exception recorded by the interop layer.
 */
using System;
using System.Runtime.InteropServices;
using NeoAPI;

namespace NeoAPI
{
    public class CPtpMode : EnumerationFeature
    {
        /// <summary>
        /// Pointer to the native CPtpMode object, kept apart from the upcast pointer held by the
        /// base class.
        /// </summary>
        private HandleRef swigCPtr;

        /// <summary>
        /// The internal constructor lets callers choose ownership: true for objects this wrapper
        /// creates, false for pointers it only borrows, as in Set.
        /// </summary>
        internal CPtpMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPtpMode_SWIGUpcast(cPtr), cMemoryOwn)
        {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CPtpMode obj)
        {
            // getCPtr is static so it can take null. The copy constructor relies on this when
            // handed a null feature.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPtpMode()
        {
            // The finalizer takes the same path as an explicit Dispose. SuppressFinalize there
            // stops it running again after an explicit call.
            Dispose();
        }

        public override void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    // If the wrapper does not own the object, only the handle is cleared, and the
                    // native object stays alive for its owner.
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CPtpMode(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        /// <summary>
        /// Example: writing Value = x turns x into its int, calls CPtpMode_Set, and drops the
        /// returned non-owning wrapper; reading Value calls CPtpMode_Get and casts the int back.
        /// </summary>
        public PtpMode Value { set { Set(value); } get { return Get(); } }

        public CPtpMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CPtpMode__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            // The native constructor is looked up by camera and feature name. A failure recorded
            // there is thrown here, after the managed wrapper already exists.
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpMode(CPtpMode feature) : this(neoapi_csharpPINVOKE.new_CPtpMode__SWIG_1(CPtpMode.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpMode Set(PtpMode value)
        {
            // Because this wrapper is built with ownership false, the caller may chain calls on it
            // without taking charge of the native object.
            CPtpMode ret = new CPtpMode(neoapi_csharpPINVOKE.CPtpMode_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public PtpMode Get()
        {
            int ret = neoapi_csharpPINVOKE.CPtpMode_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // The int is cast straight to PtpMode with no check that it names a defined member.
            return (PtpMode)ret;
        }
    }

    public class CPtpServoStatus : EnumerationFeature
    {
        private HandleRef swigCPtr;

        internal CPtpServoStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPtpServoStatus_SWIGUpcast(cPtr), cMemoryOwn)
        {
            // The handle records this wrapper as its owner, so the wrapper cannot be collected
            // while the pointer is in a native call.
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CPtpServoStatus obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPtpServoStatus()
        {
            Dispose();
        }

        public override void Dispose()
        {
            lock (this)
            {
                // This block runs only while the handle is non-zero, which keeps a second Dispose
                // from reaching the native delete.
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        // The ownership flag was cleared just above, so even if this delete
                        // throws, no later Dispose tries to delete again.
                        neoapi_csharpPINVOKE.delete_CPtpServoStatus(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        /// <summary>
        /// Each read of Value is a native call plus an exception check. Store the result rather
        /// than reading repeatedly in a loop.
        /// </summary>
        public PtpServoStatus Value { set { Set(value); } get { return Get(); } }

        public CPtpServoStatus(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CPtpServoStatus__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            // The new native object is owned by this wrapper and is freed by Dispose or by the
            // finalizer.
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpServoStatus(CPtpServoStatus feature) : this(neoapi_csharpPINVOKE.new_CPtpServoStatus__SWIG_1(CPtpServoStatus.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpServoStatus Set(PtpServoStatus value)
        {
            // Example: on a wrapper f that owns its object, calling f.Set(v) returns r with
            // ownership false. Disposing r zeros r's handle, but f's native object is still live.
            CPtpServoStatus ret = new CPtpServoStatus(neoapi_csharpPINVOKE.CPtpServoStatus_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public PtpServoStatus Get()
        {
            int ret = neoapi_csharpPINVOKE.CPtpServoStatus_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // Values with no named member in PtpServoStatus still cast without error and reach the
            // caller unchanged.
            return (PtpServoStatus)ret;
        }
    }

    public class CPtpStatus : EnumerationFeature
    {
        private HandleRef swigCPtr;

        /// <summary>
        /// The upcast call turns the pointer into the form the base class expects before the base
        /// constructor runs.
        /// </summary>
        internal CPtpStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPtpStatus_SWIGUpcast(cPtr), cMemoryOwn)
        {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CPtpStatus obj)
        {
            // A zero handle with a null wrapper object is what native calls get for a null
            // feature.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPtpStatus()
        {
            Dispose();
        }

        public override void Dispose()
        {
            lock (this)
            {
                // On a second call the handle is already zero, so only SuppressFinalize and
                // base.Dispose run again.
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CPtpStatus(swigCPtr);
                    }
                    // Clearing the handle whether or not this wrapper owned the object leaves it
                    // unusable for further native calls after Dispose.
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        public PtpStatus Value { set { Set(value); } get { return Get(); } }

        public CPtpStatus(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CPtpStatus__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            // An error from the native constructor leaves a wrapper that owns whatever pointer
            // came back, and its finalizer will still run Dispose.
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpStatus(CPtpStatus feature) : this(neoapi_csharpPINVOKE.new_CPtpStatus__SWIG_1(CPtpStatus.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpStatus Set(PtpStatus value)
        {
            // The setter's result is wrapped without ownership, so its lifetime does not depend on
            // this wrapper.
            CPtpStatus ret = new CPtpStatus(neoapi_csharpPINVOKE.CPtpStatus_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public PtpStatus Get()
        {
            int ret = neoapi_csharpPINVOKE.CPtpStatus_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // The pending exception is checked before the cast, so a failed native read throws
            // instead of returning a default value.
            return (PtpStatus)ret;
        }
    }

    public class CPtpSyncMessageIntervalStatus : EnumerationFeature
    {
        private HandleRef swigCPtr;

        internal CPtpSyncMessageIntervalStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPtpSyncMessageIntervalStatus_SWIGUpcast(cPtr), cMemoryOwn)
        {
            // This pointer, not the upcast one given to the base class, is what this class's own
            // native calls receive.
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CPtpSyncMessageIntervalStatus obj)
        {
            // getCPtr reads the private field of any instance, so the copy constructor can pass
            // the source's pointer directly.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPtpSyncMessageIntervalStatus()
        {
            Dispose();
        }

        public override void Dispose()
        {
            lock (this)
            {
                // An owned object is deleted here only once: the flag and the handle are both
                // reset, and later calls find neither set.
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CPtpSyncMessageIntervalStatus(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        /// <summary>
        /// The property works the same as the Set and Get pair, but the setter cannot return the
        /// result wrapper.
        /// </summary>
        public PtpSyncMessageIntervalStatus Value { set { Set(value); } get { return Get(); } }

        public CPtpSyncMessageIntervalStatus(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CPtpSyncMessageIntervalStatus__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpSyncMessageIntervalStatus(CPtpSyncMessageIntervalStatus feature) : this(neoapi_csharpPINVOKE.new_CPtpSyncMessageIntervalStatus__SWIG_1(CPtpSyncMessageIntervalStatus.getCPtr(feature)), true)
        {
            // The copy constructor owns its new native object, separately from the source
            // wrapper's ownership.
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpSyncMessageIntervalStatus Set(PtpSyncMessageIntervalStatus value)
        {
            // The enum value is passed as an int. Any check that it is valid happens on the native
            // side, and a failure is thrown just below.
            CPtpSyncMessageIntervalStatus ret = new CPtpSyncMessageIntervalStatus(neoapi_csharpPINVOKE.CPtpSyncMessageIntervalStatus_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public PtpSyncMessageIntervalStatus Get()
        {
            int ret = neoapi_csharpPINVOKE.CPtpSyncMessageIntervalStatus_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // The native int comes back cast to PtpSyncMessageIntervalStatus, with no check that
            // it is a defined member.
            return (PtpSyncMessageIntervalStatus)ret;
        }
    }

    public class CPtpTimestampOffsetMode : EnumerationFeature
    {
        private HandleRef swigCPtr;

        internal CPtpTimestampOffsetMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPtpTimestampOffsetMode_SWIGUpcast(cPtr), cMemoryOwn)
        {
            // The stored HandleRef points back at this wrapper, so GC keeps the wrapper alive
            // across each native call that uses it.
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CPtpTimestampOffsetMode obj)
        {
            // Null handling here means a null source passed to the copy constructor becomes a
            // native null pointer rather than a managed exception.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CPtpTimestampOffsetMode()
        {
            Dispose();
        }

        public override void Dispose()
        {
            lock (this)
            {
                // Example: a wrapper returned by Set has ownership false; its Dispose enters here,
                // skips the delete, and zeros its own handle.
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    if (swigCMemOwn)
                    {
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CPtpTimestampOffsetMode(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        public PtpTimestampOffsetMode Value { set { Set(value); } get { return Get(); } }

        public CPtpTimestampOffsetMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CPtpTimestampOffsetMode__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            // Every public path that creates a native object checks for a pending exception right
            // after the native call returns.
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpTimestampOffsetMode(CPtpTimestampOffsetMode feature) : this(neoapi_csharpPINVOKE.new_CPtpTimestampOffsetMode__SWIG_1(CPtpTimestampOffsetMode.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CPtpTimestampOffsetMode Set(PtpTimestampOffsetMode value)
        {
            // The result owns nothing, so it stays valid only while the native object it points to
            // is kept alive by its owner.
            CPtpTimestampOffsetMode ret = new CPtpTimestampOffsetMode(neoapi_csharpPINVOKE.CPtpTimestampOffsetMode_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public PtpTimestampOffsetMode Get()
        {
            int ret = neoapi_csharpPINVOKE.CPtpTimestampOffsetMode_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // Casting gives a PtpTimestampOffsetMode even for numbers the enum does not name.
            return (PtpTimestampOffsetMode)ret;
        }
    }
}
