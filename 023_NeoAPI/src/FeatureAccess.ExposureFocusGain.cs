/*
 * Exposes camera-related settings on FeatureAccess as properties that each forward to a matching
 * native getter or setter through neoapi_csharpPINVOKE, passing the instance's swigCPtr handle. A
 * setter unwraps the given feature object with its type's getCPtr and hands that handle to native
 * code. A getter wraps the returned pointer in a fresh managed object, or yields null when the
 * pointer is IntPtr.Zero. Both directions then check SWIGPendingException and rethrow any
 * exception the native side recorded during the call. Getters for the IntegerFeature,
 * DoubleFeature, BoolFeature and CommandFeature types also pass this FeatureAccess to the
 * wrapper's addReference, while getters for the C-prefixed types return the wrapper without that
 * call.
 */
using NeoAPI;
using System;

namespace NeoAPI
{
    public partial class FeatureAccess : global::System.IDisposable
    {
        /// <summary>
        /// The getter and setter in this property set the pattern that every property below
        /// repeats; only the native entry points and the wrapper type change from one property to
        /// the next.
        /// </summary>
        public IntegerFeature EventSensor2TriggerReadyTimestamp
        {
            set
            {
                // getCPtr turns the managed wrapper into the handle the native setter expects, so
                // the native side receives the object that value wraps rather than a plain number.
                neoapi_csharpPINVOKE.FeatureAccess_EventSensor2TriggerReadyTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
                // The native call cannot throw across the interop boundary, so a failure is only
                // recorded; this check after the call is what turns it into a managed exception,
                // and without it a failed assignment would pass silently.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                // Each read asks the native side again for the feature's pointer, so nothing is
                // cached in managed code between reads.
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2TriggerReadyTimestamp_get(swigCPtr);
                // A zero pointer becomes null instead of a wrapper around an invalid handle; the
                // false argument, under the SWIG wrapper convention, tells the new wrapper that it
                // does not own the native object.
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                // The pending-exception check comes after the wrapper is built but before
                // addReference, so when the native getter fails the partly built wrapper is
                // dropped and is never linked back to this object.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                // The null guard matters: when the native getter returns IntPtr.Zero, ret is null
                // and calling addReference would throw NullReferenceException.
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Same read and write path as EventSensor2TriggerReadyTimestamp, calling the
        /// FeatureAccess_EventSensor2TriggerSkipped_get and _set entry points.
        /// </summary>
        public IntegerFeature EventSensor2TriggerSkipped
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_EventSensor2TriggerSkipped_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                // For example, if the native getter returns a non-zero pointer and records no
                // exception, the caller receives a new IntegerFeature that has already been given
                // this FeatureAccess through addReference.
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2TriggerSkipped_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Like its two neighbours, this property uses IntegerFeature in both directions, so the
        /// setter only accepts an IntegerFeature and not a raw integer.
        /// </summary>
        public IntegerFeature EventSensor2TriggerSkippedTimestamp
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_EventSensor2TriggerSkippedTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2TriggerSkippedTimestamp_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                // When an exception is pending, Retrieve both returns it and is the point at which
                // it is handed back to managed code; the lines after the throw do not run.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Follows the same wrapper pattern; the getter can return null, so callers should test the
        /// result before using it.
        /// </summary>
        public IntegerFeature EventSensorInitializationFailed
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_EventSensorInitializationFailed_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventSensorInitializationFailed_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Paired by name with EventSensorInitializationFailed, but the two properties are read
        /// independently: each get makes its own native call with no shared state in this class.
        /// </summary>
        public IntegerFeature EventSensorInitializationFailedTimestamp
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_EventSensorInitializationFailedTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventSensorInitializationFailedTimestamp_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Identical mechanics to the event properties above, routed through the
        /// FeatureAccess_EventboSerialUART0ReadReady entry points; the name is used exactly as the
        /// native export spells it.
        /// </summary>
        public IntegerFeature EventboSerialUART0ReadReady
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_EventboSerialUART0ReadReady_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventboSerialUART0ReadReady_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Reading this and EventboSerialUART0ReadReady one after the other means two separate
        /// native calls, and nothing in this code makes the pair atomic.
        /// </summary>
        public IntegerFeature EventboSerialUART0ReadReadyTimestamp
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_EventboSerialUART0ReadReadyTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventboSerialUART0ReadReadyTimestamp_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Same pattern as the UART0 property, bound to the UART1 native entry points.
        /// </summary>
        public IntegerFeature EventboSerialUART1ReadReady
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_EventboSerialUART1ReadReady_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventboSerialUART1ReadReady_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Last of the event IntegerFeature properties; its getter follows the same order of null
        /// mapping, exception check and addReference as every feature getter here.
        /// </summary>
        public IntegerFeature EventboSerialUART1ReadReadyTimestamp
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_EventboSerialUART1ReadReadyTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_EventboSerialUART1ReadReadyTimestamp_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Wraps a CExposureAuto object; unlike the feature-typed properties, its getter returns
        /// without calling addReference.
        /// </summary>
        public CExposureAuto ExposureAuto
        {
            set
            {
                // CExposureAuto.getCPtr unwraps the value just as the feature types' getCPtr does,
                // so the setter path is the same as for features.
                neoapi_csharpPINVOKE.FeatureAccess_ExposureAuto_set(swigCPtr, CExposureAuto.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureAuto_get(swigCPtr);
                // The wrapper is built with the same false second argument as the feature getters;
                // only the later addReference step is absent.
                CExposureAuto ret = (result == global::System.IntPtr.Zero) ? null : new CExposureAuto(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                // Here the wrapper returned is not passed this FeatureAccess, so any link between
                // the CExposureAuto object and this instance depends on code outside this class.
                return ret;
            }
        }

        /// <summary>
        /// The upper bound of the pair with ExposureAutoMinValue; the code itself checks nothing
        /// about how the two values relate.
        /// </summary>
        public DoubleFeature ExposureAutoMaxValue
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_ExposureAutoMaxValue_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureAutoMaxValue_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Lower bound of the pair; a maintainer who adds validation, such as min not exceeding
        /// max, has to read both properties, which costs two native calls.
        /// </summary>
        public DoubleFeature ExposureAutoMinValue
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_ExposureAutoMinValue_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureAutoMinValue_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// IntegerFeature property with the full pattern, including addReference on a non-null
        /// result.
        /// </summary>
        public IntegerFeature ExposureLinesOffsetEven
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_ExposureLinesOffsetEven_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureLinesOffsetEven_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Counterpart of ExposureLinesOffsetEven; the code treats the two as entirely separate
        /// native members.
        /// </summary>
        public IntegerFeature ExposureLinesOffsetOdd
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_ExposureLinesOffsetOdd_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureLinesOffsetOdd_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Uses a CExposureMode wrapper and, like ExposureAuto, omits addReference in the getter.
        /// </summary>
        public CExposureMode ExposureMode
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_ExposureMode_set(swigCPtr, CExposureMode.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureMode_get(swigCPtr);
                CExposureMode ret = (result == global::System.IntPtr.Zero) ? null : new CExposureMode(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                // The result can still be null when the native pointer is zero, even though this
                // getter skips the addReference step.
                return ret;
            }
        }

        /// <summary>
        /// DoubleFeature-typed; the getter shares the same three steps, so a null result means the
        /// native getter returned IntPtr.Zero and no exception was pending.
        /// </summary>
        public DoubleFeature ExposureTime
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_ExposureTime_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureTime_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Maximum of the pair with ExposureTimeGapMin; the value's meaning and units are defined
        /// by the DoubleFeature it returns, not here.
        /// </summary>
        public DoubleFeature ExposureTimeGapMax
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_ExposureTimeGapMax_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureTimeGapMax_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Minimum of the gap pair, with the same wrapper handling as ExposureTimeGapMax.
        /// </summary>
        public DoubleFeature ExposureTimeGapMin
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_ExposureTimeGapMin_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_ExposureTimeGapMin_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// BoolFeature property; BoolFeature.getCPtr and the BoolFeature constructor take the place
        /// of the integer and double wrappers, while the control flow stays the same.
        /// </summary>
        public BoolFeature FixedPatternNoiseCorrection
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_FixedPatternNoiseCorrection_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FixedPatternNoiseCorrection_get(swigCPtr);
                BoolFeature ret = (result == global::System.IntPtr.Zero) ? null : new BoolFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// DoubleFeature-typed, read and written through the FeatureAccess_FocalLength native entry
        /// points.
        /// </summary>
        public DoubleFeature FocalLength
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_FocalLength_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FocalLength_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Get-only: there is no setter, so assigning to FocalLengthInitialize does not compile and
        /// the CommandFeature can only be obtained, not replaced.
        /// </summary>
        public CommandFeature FocalLengthInitialize
        {
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FocalLengthInitialize_get(swigCPtr);
                // A CommandFeature is wrapped like the other feature types and, unlike the
                // C-prefixed types, still receives addReference below.
                CommandFeature ret = (result == global::System.IntPtr.Zero) ? null : new CommandFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Status wrapper of type CFocalLengthStatus; it has a setter, yet its getter leaves out
        /// addReference like the other C-prefixed types.
        /// </summary>
        public CFocalLengthStatus FocalLengthStatus
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_FocalLengthStatus_set(swigCPtr, CFocalLengthStatus.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FocalLengthStatus_get(swigCPtr);
                CFocalLengthStatus ret = (result == global::System.IntPtr.Zero) ? null : new CFocalLengthStatus(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
        }

        /// <summary>
        /// DoubleFeature with the standard read and write path.
        /// </summary>
        public DoubleFeature FocalPower
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_FocalPower_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FocalPower_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Get-only CommandFeature, handled exactly like FocalLengthInitialize.
        /// </summary>
        public CommandFeature FocusInitialize
        {
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FocusInitialize_get(swigCPtr);
                CommandFeature ret = (result == global::System.IntPtr.Zero) ? null : new CommandFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// CFocusStatus wrapper; the getter returns a fresh object on every read without calling
        /// addReference.
        /// </summary>
        public CFocusStatus FocusStatus
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_FocusStatus_set(swigCPtr, CFocusStatus.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FocusStatus_get(swigCPtr);
                CFocusStatus ret = (result == global::System.IntPtr.Zero) ? null : new CFocusStatus(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
        }

        /// <summary>
        /// IntegerFeature property; its setter raises any exception the native setter recorded
        /// before returning.
        /// </summary>
        public IntegerFeature FocusStepper
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_FocusStepper_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FocusStepper_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Each get returns a new IntegerFeature wrapper, so holding the returned object is the way
        /// to avoid repeated native lookups when reading it many times.
        /// </summary>
        public IntegerFeature FrameCounter
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_FrameCounter_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_FrameCounter_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// BoolFeature whose name is used as it stands; the wrapping logic is identical to
        /// FixedPatternNoiseCorrection.
        /// </summary>
        public BoolFeature GVSPConfigurationBlockID64Bit
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GVSPConfigurationBlockID64Bit_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GVSPConfigurationBlockID64Bit_get(swigCPtr);
                BoolFeature ret = (result == global::System.IntPtr.Zero) ? null : new BoolFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// DoubleFeature; read and write are each a single native call followed by the
        /// pending-exception check.
        /// </summary>
        public DoubleFeature Gain
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_Gain_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_Gain_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// CGainAuto wrapper, one of the C-prefixed types whose getter skips addReference.
        /// </summary>
        public CGainAuto GainAuto
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GainAuto_set(swigCPtr, CGainAuto.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GainAuto_get(swigCPtr);
                CGainAuto ret = (result == global::System.IntPtr.Zero) ? null : new CGainAuto(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
        }

        /// <summary>
        /// Upper bound paired with GainAutoMinValue, with no cross-check between the two in this
        /// class.
        /// </summary>
        public DoubleFeature GainAutoMaxValue
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GainAutoMaxValue_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GainAutoMaxValue_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Lower bound of the gain pair, with the same handling as ExposureAutoMinValue.
        /// </summary>
        public DoubleFeature GainAutoMinValue
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GainAutoMinValue_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GainAutoMinValue_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// CGainSelector wrapper; the setter passes its handle to native code and the getter
        /// returns a new CGainSelector or null.
        /// </summary>
        public CGainSelector GainSelector
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GainSelector_set(swigCPtr, CGainSelector.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GainSelector_get(swigCPtr);
                CGainSelector ret = (result == global::System.IntPtr.Zero) ? null : new CGainSelector(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
        }

        /// <summary>
        /// DoubleFeature with the full pattern, including addReference.
        /// </summary>
        public DoubleFeature Gamma
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_Gamma_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_Gamma_get(swigCPtr);
                DoubleFeature ret = (result == global::System.IntPtr.Zero) ? null : new DoubleFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// CGevCCP wrapper, the last C-prefixed property here; like the others, its getter does not
        /// call addReference.
        /// </summary>
        public CGevCCP GevCCP
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GevCCP_set(swigCPtr, CGevCCP.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GevCCP_get(swigCPtr);
                CGevCCP ret = (result == global::System.IntPtr.Zero) ? null : new CGevCCP(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
        }

        /// <summary>
        /// IntegerFeature; the setter takes a wrapper, not an address value, so changing the stored
        /// number goes through the IntegerFeature itself.
        /// </summary>
        public IntegerFeature GevCurrentDefaultGateway
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GevCurrentDefaultGateway_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GevCurrentDefaultGateway_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// Same IntegerFeature pattern as GevCurrentDefaultGateway, bound to its own native entry
        /// points.
        /// </summary>
        public IntegerFeature GevCurrentIPAddress
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GevCurrentIPAddress_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GevCurrentIPAddress_get(swigCPtr);
                IntegerFeature ret = (result == global::System.IntPtr.Zero) ? null : new IntegerFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                return ret;
            }
        }

        /// <summary>
        /// BoolFeature property; this is the final property in the class part, and its getter
        /// repeats the null mapping, exception check and addReference sequence.
        /// </summary>
        public BoolFeature GevCurrentIPConfigurationDHCP
        {
            set
            {
                neoapi_csharpPINVOKE.FeatureAccess_GevCurrentIPConfigurationDHCP_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
            get
            {
                var result = neoapi_csharpPINVOKE.FeatureAccess_GevCurrentIPConfigurationDHCP_get(swigCPtr);
                BoolFeature ret = (result == global::System.IntPtr.Zero) ? null : new BoolFeature(result, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                if (ret != null) ret.addReference(this);
                // Callers get null here only when the native getter returned IntPtr.Zero; a native
                // failure surfaces as the exception thrown two lines earlier.
                return ret;
            }
        }
    }
}
