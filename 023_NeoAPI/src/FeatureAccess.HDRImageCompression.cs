/*
 * Exposes a block of native feature objects as C# properties of the feature accessor. Each
 * property is a thin pass-through to a neoapi_csharpPINVOKE entry point keyed by the native handle
 * swigCPtr. A getter asks the native side for a pointer, rethrows any exception the native call
 * left pending in SWIGPendingException, and wraps a non-zero pointer in a managed wrapper created
 * with ownMemory false; a zero pointer gives null. A setter passes the native pointer of the given
 * wrapper to the matching native setter, then runs the same pending-exception check. There are two
 * getter shapes: BoolFeature, IntegerFeature, DoubleFeature and CommandFeature results are checked
 * before wrapping and get addReference(this), while the C-prefixed selector and mode types are
 * wrapped before the check and get no addReference.
 */
namespace NeoAPI {
    using System;

    public partial class FeatureAccess : IDisposable {
        /// <summary>
        /// Read-write Boolean feature. Both the getter and the setter make exactly one native call,
        /// and each is followed by a pending-exception check.
        /// </summary>
        public BoolFeature GevSupportedOption {
            get {
                // Returns the raw address of the native feature object held by the accessor behind
                // swigCPtr. That address may be IntPtr.Zero, so it is not dereferenced or wrapped
                // until the checks below pass.
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSupportedOption_get(swigCPtr);
                // A native failure does not throw across the P/Invoke boundary. It is parked in
                // SWIGPendingException and must be rethrown here before intPtr is used, because
                // the pointer returned by a failed call carries no meaning.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    // Retrieve hands back the stored exception so it can be thrown from this
                    // managed frame. Once it is thrown, nothing is wrapped and the property
                    // returns nothing.
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                // Defaults to null so that a zero pointer from the native side reaches the caller
                // as a null property value, not as a wrapper around address zero. Callers must
                // null-check before reading or writing the feature.
                BoolFeature result = null;
                // Trace for a zero pointer: the native call returns IntPtr.Zero and sets no
                // pending exception, so this branch is skipped and null is returned. For any
                // non-zero address, one wrapper is built below.
                if (intPtr != IntPtr.Zero)
                {
                    // ownMemory is false, so this wrapper is not marked as the owner of the native
                    // object. In SWIG terms, disposing it does not delete the object, which stays
                    // with the accessor behind swigCPtr.
                    result = new BoolFeature(intPtr, ownMemory: false);
                    // Passes this accessor to the new wrapper through addReference. The feature
                    // getters all do this, but the selector getters below skip it, and that is one
                    // of only two ways the shapes differ.
                    result.addReference(this);
                }

                // Each read constructs a fresh managed wrapper. Two reads of the same property
                // therefore return different C# objects even if the native addresses match, so
                // reference equality between results says nothing about the native object.
                return result;
            }
            set {
                // getCPtr(value) pulls the native handle out of the passed wrapper. The native
                // setter receives only that handle, never the managed object itself.
                neoapi_csharpPINVOKE.FeatureAccess_GevSupportedOption_set(swigCPtr, BoolFeature.getCPtr(value));
                // The setter has no return value, so this check is the only way a native rejection
                // of the assignment reaches the caller. Without it the failure would stay pending
                // and surface at some later, unrelated native call.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Selector property typed with a C-prefixed wrapper. Its getter follows a different order
        /// from the BoolFeature, IntegerFeature and DoubleFeature getters in this block.
        /// </summary>
        public CGevSupportedOptionSelector GevSupportedOptionSelector {
            get {
                // Same native read as the feature getters, except that the result is wrapped on
                // the next line before any exception check.
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSupportedOptionSelector_get(swigCPtr);
                // The wrapper is created before the pending-exception check and is not given
                // addReference(this). If the native call failed, this object is built and then
                // discarded when the throw below runs.
                CGevSupportedOptionSelector result = ((intPtr == IntPtr.Zero) ? null : new CGevSupportedOptionSelector(intPtr, ownMemory: false));
                // The check still runs before anything is returned, so a failed read never hands
                // out the wrapper built above.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                // Null here means only that the native side returned IntPtr.Zero and left no
                // exception pending.
                return result;
            }
            set {
                // The setter shape is identical for both kinds of property: unwrap with getCPtr,
                // call the native setter, then check for a pending exception.
                neoapi_csharpPINVOKE.FeatureAccess_GevSupportedOptionSelector_set(swigCPtr, CGevSupportedOptionSelector.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Follows the same feature-getter order as GevSupportedOption: check the exception, wrap
        /// only a non-zero pointer, add the accessor reference, then return.
        /// </summary>
        public BoolFeature HDREnable {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDREnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                BoolFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new BoolFeature(intPtr, ownMemory: false);
                    // Skipping this call would make this getter behave like the selector getters,
                    // where the wrapper receives no reference to the accessor.
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDREnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Boolean feature with a setter; any value passed is applied only through its native
        /// handle.
        /// </summary>
        public BoolFeature HDREnableTriggerAutoMode {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDREnableTriggerAutoMode_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                BoolFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new BoolFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDREnableTriggerAutoMode_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Typed IntegerFeature, while HDRExposureRatioPercent below is a DoubleFeature. Code that
        /// moves values between the two must convert between integer and floating-point values
        /// itself, because nothing here does.
        /// </summary>
        public IntegerFeature HDRExposureRatio {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRExposureRatio_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    // Same ownership pattern: the wrapper is non-owning and holds a reference to
                    // this accessor.
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRExposureRatio_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// DoubleFeature counterpart to the integer-typed HDRExposureRatio above. The two are
        /// separate native members, each read and written through its own entry point.
        /// </summary>
        public DoubleFeature HDRExposureRatioPercent {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRExposureRatioPercent_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                DoubleFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new DoubleFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRExposureRatioPercent_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// DoubleFeature, whereas HDRExposureTimeRatio below is an IntegerFeature. The wrapper type
        /// is fixed per property by the native entry point it calls.
        /// </summary>
        public DoubleFeature HDRExposureTimeBrightArea {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRExposureTimeBrightArea_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                DoubleFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new DoubleFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRExposureTimeBrightArea_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Same DoubleFeature shape as HDRExposureTimeBrightArea; only the native get and set entry
        /// points differ.
        /// </summary>
        public DoubleFeature HDRExposureTimeDarkArea {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRExposureTimeDarkArea_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                DoubleFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new DoubleFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRExposureTimeDarkArea_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// IntegerFeature, although the neighbouring exposure-time properties are DoubleFeature, so
        /// the value type cannot be inferred from the name prefix.
        /// </summary>
        public IntegerFeature HDRExposureTimeRatio {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRExposureTimeRatio_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRExposureTimeRatio_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// IntegerFeature, while HDRGainRatio further down is a DoubleFeature.
        /// </summary>
        public IntegerFeature HDRGainBrightArea {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRGainBrightArea_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRGainBrightArea_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Same integer-typed shape as HDRGainBrightArea, with the same null result when the native
        /// pointer is zero.
        /// </summary>
        public IntegerFeature HDRGainDarkArea {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRGainDarkArea_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRGainDarkArea_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// DoubleFeature. Its value type differs from the integer-typed gain properties just above
        /// it.
        /// </summary>
        public DoubleFeature HDRGainRatio {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRGainRatio_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                DoubleFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new DoubleFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRGainRatio_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Selector getter: wrapped before the exception check and without addReference, like
        /// GevSupportedOptionSelector.
        /// </summary>
        public CHDRGainRatioSelector HDRGainRatioSelector {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRGainRatioSelector_get(swigCPtr);
                // A zero pointer gives null through the conditional expression rather than through
                // a null-initialised local, but the outcome matches the feature getters.
                CHDRGainRatioSelector result = ((intPtr == IntPtr.Zero) ? null : new CHDRGainRatioSelector(intPtr, ownMemory: false));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRGainRatioSelector_set(swigCPtr, CHDRGainRatioSelector.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// IntegerFeature with the standard getter order and a setter that forwards only the native
        /// handle.
        /// </summary>
        public IntegerFeature HDRIndex {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRIndex_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRIndex_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Same IntegerFeature pattern: a non-zero pointer is wrapped without ownership, and a zero
        /// pointer returns null.
        /// </summary>
        public IntegerFeature HDRPotentialAbs {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRPotentialAbs_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRPotentialAbs_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Boolean feature; reading it does not change native state beyond the native get call
        /// itself.
        /// </summary>
        public BoolFeature HDRProcessingEnable {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRProcessingEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                BoolFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new BoolFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRProcessingEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Same BoolFeature pattern as HDRProcessingEnable; the two properties call separate native
        /// entry points.
        /// </summary>
        public BoolFeature HDRProcessingSmoothingEnable {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRProcessingSmoothingEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                BoolFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new BoolFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRProcessingSmoothingEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// The paired Max and Min properties are independent here. No ordering or relation between
        /// the two values is checked on the managed side, so any such rule rests with the native
        /// side.
        /// </summary>
        public IntegerFeature HDRProcessingThresholdMax {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRProcessingThresholdMax_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRProcessingThresholdMax_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Min counterpart to HDRProcessingThresholdMax. Its setter also passes the handle through
        /// unchecked, so a failure can surface only as a pending exception.
        /// </summary>
        public IntegerFeature HDRProcessingThresholdMin {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRProcessingThresholdMin_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRProcessingThresholdMin_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Boolean feature using the standard feature-getter order.
        /// </summary>
        public BoolFeature HDRSplitviewEnable {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRSplitviewEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                BoolFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new BoolFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRSplitviewEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// DoubleFeature, whereas the other HDRTonemappingCurve properties here, apart from the
        /// selector and the command, are IntegerFeature.
        /// </summary>
        public DoubleFeature HDRTonemappingCurveGradient {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveGradient_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                DoubleFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new DoubleFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveGradient_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// IntegerFeature. It is read and written separately from HDRTonemappingCurveGridpointIndex
        /// below, and any coupling between the two is not enforced here.
        /// </summary>
        public IntegerFeature HDRTonemappingCurveGridpoint {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveGridpoint_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveGridpoint_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Exposed as its own IntegerFeature. Setting it does not touch
        /// HDRTonemappingCurveGridpoint on the managed side.
        /// </summary>
        public IntegerFeature HDRTonemappingCurveGridpointIndex {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveGridpointIndex_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveGridpointIndex_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// IntegerFeature with the standard getter and setter shape.
        /// </summary>
        public IntegerFeature HDRTonemappingCurveOffset {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveOffset_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveOffset_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Selector getter: wrapped before the exception check and without addReference.
        /// </summary>
        public CHDRTonemappingCurvePresetSelector HDRTonemappingCurvePresetSelector {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurvePresetSelector_get(swigCPtr);
                CHDRTonemappingCurvePresetSelector result = ((intPtr == IntPtr.Zero) ? null : new CHDRTonemappingCurvePresetSelector(intPtr, ownMemory: false));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurvePresetSelector_set(swigCPtr, CHDRTonemappingCurvePresetSelector.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Getter only, with no setter, so assigning this property does not compile. A caller
        /// obtains the CommandFeature wrapper and acts through it.
        /// </summary>
        public CommandFeature HDRTonemappingCurveResetToPreset {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingCurveResetToPreset_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                CommandFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new CommandFeature(intPtr, ownMemory: false);
                    // The command wrapper gets the same accessor reference as the value features,
                    // unlike the selector wrappers.
                    result.addReference(this);
                }

                return result;
            }
        }

        /// <summary>
        /// Boolean feature; the standard check-then-wrap order applies.
        /// </summary>
        public BoolFeature HDRTonemappingEnable {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                BoolFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new BoolFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// IntegerFeature. Both Max and Mean here are writable through their setters, which forward
        /// only the native handle.
        /// </summary>
        public IntegerFeature HDRTonemappingMax {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingMax_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingMax_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        public IntegerFeature HDRTonemappingMean {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingMean_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HDRTonemappingMean_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Boolean feature with the same null-on-zero-pointer behaviour as every other feature
        /// getter in this block.
        /// </summary>
        public BoolFeature HQModeEnable {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HQModeEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                BoolFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new BoolFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HQModeEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Height and HeightMax each have a getter and a setter. The setter replaces whatever the
        /// native side stores for that member with the handle of the wrapper passed in.
        /// </summary>
        public IntegerFeature Height {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_Height_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_Height_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// HeightMax is exposed with a setter just like Height, and no limit between the two is
        /// checked on the managed side.
        /// </summary>
        public IntegerFeature HeightMax {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HeightMax_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                IntegerFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new IntegerFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HeightMax_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// DoubleFeature, while HighConversionGainEnable below is a separate BoolFeature with its
        /// own native entry points.
        /// </summary>
        public DoubleFeature HighConversionGain {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HighConversionGain_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                DoubleFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new DoubleFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HighConversionGain_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Boolean feature with the standard shape; it is independent of HighConversionGain on the
        /// managed side.
        /// </summary>
        public BoolFeature HighConversionGainEnable {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_HighConversionGainEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                BoolFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new BoolFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_HighConversionGainEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// DoubleFeature read and written through its own native entry points; there is no range
        /// check on the managed side.
        /// </summary>
        public DoubleFeature ImageCompressionBitrate {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionBitrate_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                DoubleFeature result = null;
                if (intPtr != IntPtr.Zero)
                {
                    result = new DoubleFeature(intPtr, ownMemory: false);
                    result.addReference(this);
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionBitrate_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Selector-style getter. The C-prefixed wrapper is created before the exception check and
        /// is not given the accessor reference.
        /// </summary>
        public CImageCompressionJPEGFormatOption ImageCompressionJPEGFormatOption {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionJPEGFormatOption_get(swigCPtr);
                // As with the other selectors, if an exception is pending this wrapper is built
                // and then dropped by the throw below.
                CImageCompressionJPEGFormatOption result = ((intPtr == IntPtr.Zero) ? null : new CImageCompressionJPEGFormatOption(intPtr, ownMemory: false));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                return result;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionJPEGFormatOption_set(swigCPtr, CImageCompressionJPEGFormatOption.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }

        /// <summary>
        /// Last selector-style property. It has the same wrap-then-check order, and a zero pointer
        /// gives null.
        /// </summary>
        public CImageCompressionMode ImageCompressionMode {
            get {
                IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionMode_get(swigCPtr);
                CImageCompressionMode result = ((intPtr == IntPtr.Zero) ? null : new CImageCompressionMode(intPtr, ownMemory: false));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }

                return result;
            }
            set {
                // Passes the mode wrapper's native handle to the native setter. The check that
                // follows turns any pending native failure into a managed exception for the
                // caller.
                neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionMode_set(swigCPtr, CImageCompressionMode.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) {
                    throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                }
            }
        }
    }
}
