/*
 * Wraps four native camera enumeration features so they can be read and written through C# enum
 * types: read-out buffering, readout mode, region acquisition mode and region configuration mode.
 * Each class keeps its own HandleRef to the native object and passes an upcast pointer to its
 * EnumerationFeature base. An inherited ownership flag decides whether Dispose deletes the native
 * object. Every native call is followed by a check of SWIG's pending-exception slot, so a native
 * error surfaces as a managed exception. Set returns a non-owning wrapper around the pointer the
 * native side gives back.
 */
using System;
using System.Runtime.InteropServices;
using NeoAPI;

namespace NeoAPI
{
    /// <summary>
    /// Maps the native read-out buffering enumeration onto the ReadOutBuffering enum; the values
    /// cross the interop boundary as plain ints.
    /// </summary>
    public class CReadOutBuffering : EnumerationFeature
    {
        /// <summary>
        /// Holds the pointer to the native object for this class's own native calls; the base class
        /// receives a separately upcast pointer.
        /// </summary>
        private HandleRef swigCPtr;

        /// <summary>
        /// The base is built from the pointer after CReadOutBuffering_SWIGUpcast converts it, while
        /// this class keeps the raw cPtr. The HandleRef ties the pointer to this wrapper so the
        /// wrapper stays alive for the length of each native call.
        /// </summary>
        internal CReadOutBuffering(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CReadOutBuffering_SWIGUpcast(cPtr), cMemoryOwn)
        {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CReadOutBuffering obj)
        {
            // A null wrapper becomes a zero handle instead of throwing, so callers can pass null
            // straight through to native code.
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CReadOutBuffering()
        {
            // The finalizer runs the same Dispose path, which releases native memory the wrapper
            // owns if Dispose was never called.
            Dispose();
        }

        public override void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero)
                {
                    // Only an owning wrapper deletes the native object. Wrappers returned by Set
                    // are built with cMemoryOwn false and skip this branch.
                    if (swigCMemOwn)
                    {
                        // The flag is cleared before the delete call, so a second Dispose on the
                        // same object never deletes twice.
                        swigCMemOwn = false;
                        neoapi_csharpPINVOKE.delete_CReadOutBuffering(swigCPtr);
                    }
                    // Zeroing the handle makes any later Dispose skip the whole block.
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                // Once native memory is handled, the finalizer has nothing left to do, so it is
                // suppressed before the base class cleans up its own state.
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        /// <summary>
        /// The setter throws away the wrapper that Set returns, and each read makes a fresh native
        /// call, so values are never cached.
        /// </summary>
        public ReadOutBuffering Value { set { Set(value); } get { return Get(); } }

        /// <summary>
        /// Binds to the feature named by name on cam. The resulting wrapper owns the native object
        /// and deletes it on Dispose.
        /// </summary>
        public CReadOutBuffering(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CReadOutBuffering__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            // An error raised in native code is stored, not thrown across the boundary. This check
            // rethrows it here, so a failed lookup never hands back a usable object.
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        /// <summary>
        /// Builds a new, owning native copy from another wrapper's pointer. A null feature is
        /// passed on as a zero pointer through getCPtr.
        /// </summary>
        public CReadOutBuffering(CReadOutBuffering feature) : this(neoapi_csharpPINVOKE.new_CReadOutBuffering__SWIG_1(CReadOutBuffering.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CReadOutBuffering Set(ReadOutBuffering value)
        {
            // The enum is cast to its underlying int, so a member whose underlying value is 2
            // reaches native code as 2. The returned wrapper does not own its pointer, so
            // disposing it leaves the native feature alone.
            CReadOutBuffering ret = new CReadOutBuffering(neoapi_csharpPINVOKE.CReadOutBuffering_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public ReadOutBuffering Get()
        {
            int ret = neoapi_csharpPINVOKE.CReadOutBuffering_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // The C# cast does not check the range, so an int returned by native code that matches
            // no enum member still comes back as a ReadOutBuffering value.
            return (ReadOutBuffering)ret;
        }
    }

    /// <summary>
    /// Works like CReadOutBuffering, but for the ReadoutMode enum and the CReadoutMode_ native
    /// entry points.
    /// </summary>
    public class CReadoutMode : EnumerationFeature
    {
        private HandleRef swigCPtr;

        /// <summary>
        /// Same split as the other classes: the base gets the upcast pointer and this class keeps
        /// the raw one.
        /// </summary>
        internal CReadoutMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CReadoutMode_SWIGUpcast(cPtr), cMemoryOwn)
        {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CReadoutMode obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CReadoutMode()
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
                        // Runs at most once for each owning instance, because the ownership flag
                        // was cleared just before.
                        neoapi_csharpPINVOKE.delete_CReadoutMode(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        /// <summary>
        /// Each read and each write is a separate native round trip.
        /// </summary>
        public ReadoutMode Value { set { Set(value); } get { return Get(); } }

        public CReadoutMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CReadoutMode__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CReadoutMode(CReadoutMode feature) : this(neoapi_csharpPINVOKE.new_CReadoutMode__SWIG_1(CReadoutMode.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CReadoutMode Set(ReadoutMode value)
        {
            // Builds a non-owning wrapper, so the caller may dispose it without deleting the
            // feature it came from.
            CReadoutMode ret = new CReadoutMode(neoapi_csharpPINVOKE.CReadoutMode_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public ReadoutMode Get()
        {
            int ret = neoapi_csharpPINVOKE.CReadoutMode_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // The int is converted without any range check.
            return (ReadoutMode)ret;
        }
    }

    /// <summary>
    /// Exposes the region acquisition mode as a RegionAcquisitionMode enum, with the same lifetime
    /// and error rules as the classes above.
    /// </summary>
    public class CRegionAcquisitionMode : EnumerationFeature
    {
        private HandleRef swigCPtr;

        internal CRegionAcquisitionMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CRegionAcquisitionMode_SWIGUpcast(cPtr), cMemoryOwn)
        {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CRegionAcquisitionMode obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CRegionAcquisitionMode()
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
                        // Deletes the native object only when this wrapper owns it, which is the
                        // case only for the public constructors.
                        neoapi_csharpPINVOKE.delete_CRegionAcquisitionMode(swigCPtr);
                    }
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        /// <summary>
        /// Assigning through Value gives no handle to the wrapper Set returns.
        /// </summary>
        public RegionAcquisitionMode Value { set { Set(value); } get { return Get(); } }

        public CRegionAcquisitionMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CRegionAcquisitionMode__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CRegionAcquisitionMode(CRegionAcquisitionMode feature) : this(neoapi_csharpPINVOKE.new_CRegionAcquisitionMode__SWIG_1(CRegionAcquisitionMode.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CRegionAcquisitionMode Set(RegionAcquisitionMode value)
        {
            // The enum goes to native code as an int, and any stored native error is rethrown
            // before the wrapper is returned.
            CRegionAcquisitionMode ret = new CRegionAcquisitionMode(neoapi_csharpPINVOKE.CRegionAcquisitionMode_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public RegionAcquisitionMode Get()
        {
            int ret = neoapi_csharpPINVOKE.CRegionAcquisitionMode_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return (RegionAcquisitionMode)ret;
        }
    }

    /// <summary>
    /// Exposes the region configuration mode as a RegionConfigurationMode enum; the lifetime and
    /// exception handling are the same as in the other three classes.
    /// </summary>
    public class CRegionConfigurationMode : EnumerationFeature
    {
        private HandleRef swigCPtr;

        internal CRegionConfigurationMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CRegionConfigurationMode_SWIGUpcast(cPtr), cMemoryOwn)
        {
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(CRegionConfigurationMode obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~CRegionConfigurationMode()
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
                        neoapi_csharpPINVOKE.delete_CRegionConfigurationMode(swigCPtr);
                    }
                    // The handle is cleared whether or not this wrapper owned the native object.
                    swigCPtr = new HandleRef(null, IntPtr.Zero);
                }
                GC.SuppressFinalize(this);
                base.Dispose();
            }
        }
        /// <summary>
        /// The getter and setter call through to Get and Set.
        /// </summary>
        public RegionConfigurationMode Value { set { Set(value); } get { return Get(); } }

        public CRegionConfigurationMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CRegionConfigurationMode__SWIG_0(CamBase.getCPtr(cam), name), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CRegionConfigurationMode(CRegionConfigurationMode feature) : this(neoapi_csharpPINVOKE.new_CRegionConfigurationMode__SWIG_1(CRegionConfigurationMode.getCPtr(feature)), true)
        {
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        }

        public CRegionConfigurationMode Set(RegionConfigurationMode value)
        {
            // As in the other classes, this is a non-owning wrapper, and pending native errors are
            // checked before it is returned.
            CRegionConfigurationMode ret = new CRegionConfigurationMode(neoapi_csharpPINVOKE.CRegionConfigurationMode_Set(swigCPtr, (int)value), false);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            return ret;
        }

        public RegionConfigurationMode Get()
        {
            int ret = neoapi_csharpPINVOKE.CRegionConfigurationMode_Get(swigCPtr);
            if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            // An int with no matching enum member is still returned without an error.
            return (RegionConfigurationMode)ret;
        }
    }
}
