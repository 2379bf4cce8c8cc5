/*
 * Exposes members of a native FeatureAccess object as C# properties, each forwarding to its own
 * neoapi_csharpPINVOKE entry point with swigCPtr as the native handle. Getters take back an
 * IntPtr, turn IntPtr.Zero into null, and otherwise wrap the pointer in a new managed object built
 * with false as its second constructor argument. Setters pass on only the native pointer of the
 * supplied object, obtained through that type's getCPtr. After every native call the
 * pending-exception slot is checked, and a recorded native error is rethrown as a C# exception.
 * Getters returning the generic feature types (DoubleFeature, IntegerFeature, BoolFeature,
 * StringFeature, CommandFeature) also call addReference(this) on the result, while the C-prefixed
 * types skip that step.
 */
using System;

namespace NeoAPI {

public partial class FeatureAccess : IDisposable {

  /// <summary>
  /// The setter takes a DoubleFeature object, not a double, and hands its native pointer to the
  /// _set entry point. Reading and writing go through two separate native calls, so nothing in this
  /// class caches the value between them.
  /// </summary>
  public DoubleFeature BrightnessAutoNominalValue {
    set {
      // Only the native pointer from getCPtr crosses the call. This property does not keep the
      // managed value object.
      neoapi_csharpPINVOKE.FeatureAccess_BrightnessAutoNominalValue_set(swigCPtr, DoubleFeature.getCPtr(value));
      // The check comes right after the native call, so a failure recorded on the native side is
      // raised before the setter returns rather than surfacing at some unrelated later call.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BrightnessAutoNominalValue_get(swigCPtr);
      // The check comes before any wrapper is built. A failed native read therefore throws without
      // constructing a DoubleFeature.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A Zero pointer means the native side returned no object, and the property yields null.
      // Otherwise a new wrapper is created on every read with false as its ownership flag. Two
      // reads of the property therefore give two distinct C# objects even when the pointer is the
      // same, so reference equality between them does not hold.
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      // This step is skipped when the result is null. A non-null result is given a reference to
      // this FeatureAccess, which ties the wrapper to the object that handed out its pointer.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This C-prefixed property follows a different getter pattern from the generic feature
  /// accessors. The getter builds the wrapper before checking for a pending native error, and it
  /// never calls addReference.
  /// </summary>
  public CBrightnessAutoPriority BrightnessAutoPriority {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BrightnessAutoPriority_set(swigCPtr, CBrightnessAutoPriority.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BrightnessAutoPriority_get(swigCPtr);
      // The wrapper is constructed here even if the native call just failed. When that happens,
      // the next line throws and the new object is never returned. A Zero pointer still becomes
      // null.
      CBrightnessAutoPriority ret = (cPtr == global::System.IntPtr.Zero) ? null : new CBrightnessAutoPriority(cPtr, false);
      // Because this check follows construction, a pending error still prevents any result from
      // reaching the caller.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // The returned wrapper carries no link to this FeatureAccess, unlike the DoubleFeature
      // returned by BrightnessAutoNominalValue.
      return ret;
    } 
  }

  /// <summary>
  /// This follows the same C-prefixed pattern as BrightnessAutoPriority. The setter accepts a
  /// CBrightnessCorrection and passes only its native pointer on.
  /// </summary>
  public CBrightnessCorrection BrightnessCorrection {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BrightnessCorrection_set(swigCPtr, CBrightnessCorrection.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BrightnessCorrection_get(swigCPtr);
      // If cPtr is Zero the result is null, so callers must test for null before using it.
      CBrightnessCorrection ret = (cPtr == global::System.IntPtr.Zero) ? null : new CBrightnessCorrection(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This is a generic DoubleFeature accessor. It and BrightnessCorrection use separate native
  /// calls, and nothing in this code orders or couples them.
  /// </summary>
  public DoubleFeature BrightnessCorrectionFactor {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BrightnessCorrectionFactor_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BrightnessCorrectionFactor_get(swigCPtr);
      // On error the exception is thrown here, and cPtr is discarded without being wrapped.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      // The call to addReference happens only after the null test, so a missing native object
      // never gets a reference attached.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This property returns an IntegerFeature wrapper around the native pointer, or null when the
  /// native getter returns Zero.
  /// </summary>
  public IntegerFeature CLFVALLowTime {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CLFVALLowTime_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CLFVALLowTime_get(swigCPtr);
      // A pending error leaves cPtr unused, and no IntegerFeature is constructed.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This property has its own _get and _set entry points, separate from CLFVALLowTime's. Assigning
  /// one therefore calls nothing for the other.
  /// </summary>
  public IntegerFeature CLLVALLowTime {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CLLVALLowTime_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CLLVALLowTime_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // Each read makes a new IntegerFeature instance, as described for the other generic getters.
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature pattern. The setter passes the pointer from IntegerFeature.getCPtr(value)
  /// straight to the native _set call.
  /// </summary>
  public IntegerFeature CLMCRC {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CLMCRC_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CLMCRC_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // The returned wrapper is tied to this FeatureAccess through addReference.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature pattern as CLMCRC, with its own native entry points.
  /// </summary>
  public IntegerFeature CLMCTT {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CLMCTT_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CLMCTT_get(swigCPtr);
      // An exception is raised before construction, so no wrapper is built for a failed read.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This is a generic DoubleFeature accessor. A Zero pointer gives null, and a non-null result is
  /// linked back through addReference.
  /// </summary>
  public DoubleFeature CalibrationAngleOfPolarizationOffset {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CalibrationAngleOfPolarizationOffset_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CalibrationAngleOfPolarizationOffset_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // The wrapper is created with false as its ownership flag, like every other getter in this
      // class.
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// The getter returns a BoolFeature wrapper, not a bool. A Zero pointer from the native getter
  /// comes back as null, so test the result before use.
  /// </summary>
  public BoolFeature CalibrationEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CalibrationEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CalibrationEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A new BoolFeature is made on every read, so a cached instance and a fresh read are
      // different C# objects.
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This is a DoubleFeature accessor. It and CalibrationMatrixValueSelector are independent native
  /// calls, and nothing here ties one to the other.
  /// </summary>
  public DoubleFeature CalibrationMatrixValue {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CalibrationMatrixValue_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CalibrationMatrixValue_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // The null case and the wrapping work as in the other DoubleFeature getters.
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This C-prefixed property builds the wrapper first and checks for a native error second, with
  /// no addReference.
  /// </summary>
  public CCalibrationMatrixValueSelector CalibrationMatrixValueSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CalibrationMatrixValueSelector_set(swigCPtr, CCalibrationMatrixValueSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CalibrationMatrixValueSelector_get(swigCPtr);
      // The wrapper is constructed even when the native call failed; the following check then
      // throws before it is returned.
      CCalibrationMatrixValueSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CCalibrationMatrixValueSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This is an IntegerFeature accessor. Its getter checks for errors, wraps the pointer, and links
  /// the result to this FeatureAccess.
  /// </summary>
  public IntegerFeature ChunkActionRequestID {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ChunkActionRequestID_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ChunkActionRequestID_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // Only non-null results receive the reference to this FeatureAccess.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature pattern, with its own pair of native entry points.
  /// </summary>
  public IntegerFeature ChunkActionSourceIP {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ChunkActionSourceIP_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ChunkActionSourceIP_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A Zero pointer yields null, and any other value yields a new non-owning IntegerFeature.
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This IntegerFeature accessor is separate from ChunkBinningSensor below. Each reads and writes
  /// only its own native member.
  /// </summary>
  public IntegerFeature ChunkBinningRegion0 {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ChunkBinningRegion0_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ChunkBinningRegion0_get(swigCPtr);
      // The error check runs before construction, so a failure produces no wrapper.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature pattern as ChunkBinningRegion0.
  /// </summary>
  public IntegerFeature ChunkBinningSensor {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ChunkBinningSensor_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ChunkBinningSensor_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // Every non-null result is given a reference to this FeatureAccess.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This property returns a BoolFeature object rather than a bool value. The setter replaces what
  /// is passed to native code with the pointer from BoolFeature.getCPtr(value).
  /// </summary>
  public BoolFeature ChunkEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ChunkEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ChunkEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A new wrapper is made per read, and its ownership flag is false.
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This is a BoolFeature accessor with its own _get and _set entry points, distinct from
  /// ChunkEnable's.
  /// </summary>
  public BoolFeature ChunkModeActive {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ChunkModeActive_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ChunkModeActive_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A Zero pointer becomes null, so an absent native member reads as null here.
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This C-prefixed property builds the wrapper before the error check and does not call
  /// addReference.
  /// </summary>
  public CChunkSelector ChunkSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ChunkSelector_set(swigCPtr, CChunkSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ChunkSelector_get(swigCPtr);
      // The wrapper is constructed even on a failed call and is dropped when the next line throws.
      CChunkSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CChunkSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This is an IntegerFeature accessor that follows the check-wrap-link sequence used by the
  /// generic getters.
  /// </summary>
  public IntegerFeature ChunkTriggerCounter {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ChunkTriggerCounter_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ChunkTriggerCounter_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // The result is linked to this FeatureAccess only when it is non-null.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This property uses the C-prefixed pattern. Its setter passes CClConfiguration.getCPtr(value)
  /// to native code.
  /// </summary>
  public CClConfiguration ClConfiguration {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ClConfiguration_set(swigCPtr, CClConfiguration.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ClConfiguration_get(swigCPtr);
      // The wrapper is built before the pending check, so a failed call still constructs it
      // briefly.
      CClConfiguration ret = (cPtr == global::System.IntPtr.Zero) ? null : new CClConfiguration(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same C-prefixed pattern as ClConfiguration, with its own native entry points.
  /// </summary>
  public CClTimeSlotsCount ClTimeSlotsCount {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ClTimeSlotsCount_set(swigCPtr, CClTimeSlotsCount.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ClTimeSlotsCount_get(swigCPtr);
      CClTimeSlotsCount ret = (cPtr == global::System.IntPtr.Zero) ? null : new CClTimeSlotsCount(cPtr, false);
      // If a native error is pending, this throws and the freshly built wrapper is not returned.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This is a C-prefixed accessor. The getter returns an unlinked CColorTransformationAuto, or
  /// null for a Zero pointer.
  /// </summary>
  public CColorTransformationAuto ColorTransformationAuto {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationAuto_set(swigCPtr, CColorTransformationAuto.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationAuto_get(swigCPtr);
      CColorTransformationAuto ret = (cPtr == global::System.IntPtr.Zero) ? null : new CColorTransformationAuto(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This BoolFeature accessor is independent of ColorTransformationAuto. The two are read and
  /// written through separate native calls.
  /// </summary>
  public BoolFeature ColorTransformationEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      // Each read produces a new BoolFeature, non-owning and linked back through addReference.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This is a C-prefixed accessor that constructs the wrapper first, checks the pending error
  /// second, and never calls addReference.
  /// </summary>
  public CColorTransformationFactoryListSelector ColorTransformationFactoryListSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationFactoryListSelector_set(swigCPtr, CColorTransformationFactoryListSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationFactoryListSelector_get(swigCPtr);
      CColorTransformationFactoryListSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CColorTransformationFactoryListSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This is the only StringFeature accessor in this class. It uses the same check-wrap-link
  /// sequence as the other generic feature getters.
  /// </summary>
  public StringFeature ColorTransformationOutputColorSpace {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationOutputColorSpace_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationOutputColorSpace_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A Zero pointer gives null. Otherwise a new StringFeature is created with false as its
      // ownership flag.
      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      // The StringFeature is linked to this FeatureAccess the same way the numeric and bool
      // features are.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This property has a getter only, so assigning to it does not compile. Its CommandFeature
  /// result is handled like the other generic features, including addReference.
  /// </summary>
  public CommandFeature ColorTransformationResetToFactoryList {
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationResetToFactoryList_get(swigCPtr);
      // The error check precedes construction, so a failed read yields an exception and no
      // CommandFeature.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      // A CommandFeature is linked to this FeatureAccess just like the value-carrying features
      // are.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This C-prefixed accessor has a setter and a getter. The getter builds the wrapper before
  /// checking for a pending native error.
  /// </summary>
  public CColorTransformationSelector ColorTransformationSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationSelector_set(swigCPtr, CColorTransformationSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationSelector_get(swigCPtr);
      // A Zero pointer becomes null. A failed call still constructs this wrapper before the next
      // line throws.
      CColorTransformationSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CColorTransformationSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This is a DoubleFeature accessor. It and ColorTransformationValueSelector are separate native
  /// calls with no coupling in this code.
  /// </summary>
  public DoubleFeature ColorTransformationValue {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationValue_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationValue_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      // A non-null result gets a reference to this FeatureAccess.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same C-prefixed pattern as ColorTransformationSelector, with its own entry points.
  /// </summary>
  public CColorTransformationValueSelector ColorTransformationValueSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationValueSelector_set(swigCPtr, CColorTransformationValueSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ColorTransformationValueSelector_get(swigCPtr);
      // The wrapper is built before the error check and carries no link to this FeatureAccess.
      CColorTransformationValueSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CColorTransformationValueSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This BoolFeature accessor uses the generic getter sequence: check for errors, wrap unless
  /// Zero, then link to this FeatureAccess.
  /// </summary>
  public BoolFeature ComponentEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ComponentEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ComponentEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A new non-owning BoolFeature is made on every read.
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This C-prefixed accessor does not call addReference on its result.
  /// </summary>
  public CComponentSelector ComponentSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ComponentSelector_set(swigCPtr, CComponentSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ComponentSelector_get(swigCPtr);
      // The wrapper is constructed before the pending check that follows, so a failure discards
      // it.
      CComponentSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CComponentSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This property is typed as IntegerFeature, not BoolFeature, despite its name. Code written for
  /// the BoolFeature-typed Enable properties cannot assign or read this one the same way.
  /// </summary>
  public IntegerFeature ConcatenationEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ConcatenationEnable_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ConcatenationEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // The result is linked back to this FeatureAccess when non-null.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This is an IntegerFeature accessor. The setter passes IntegerFeature.getCPtr(value) and then
  /// rethrows any pending native error.
  /// </summary>
  public IntegerFeature CounterDuration {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CounterDuration_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterDuration_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // Only non-null results receive addReference, so a Zero pointer simply yields null.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This C-prefixed accessor builds the wrapper before the error check and does not call
  /// addReference.
  /// </summary>
  public CCounterEventActivation CounterEventActivation {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CounterEventActivation_set(swigCPtr, CCounterEventActivation.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterEventActivation_get(swigCPtr);
      // The wrapper is created even if the native getter failed, and is then dropped by the throw
      // on the next line.
      CCounterEventActivation ret = (cPtr == global::System.IntPtr.Zero) ? null : new CCounterEventActivation(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same C-prefixed pattern as CounterEventActivation, with its own native entry points.
  /// </summary>
  public CCounterEventSource CounterEventSource {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CounterEventSource_set(swigCPtr, CCounterEventSource.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterEventSource_get(swigCPtr);
      // A Zero pointer yields null. Any other pointer yields a new, unlinked CCounterEventSource.
      CCounterEventSource ret = (cPtr == global::System.IntPtr.Zero) ? null : new CCounterEventSource(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// This property has a getter only, like ColorTransformationResetToFactoryList. Assignment does
  /// not compile, and the CommandFeature result is linked through addReference.
  /// </summary>
  public CommandFeature CounterReset {
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterReset_get(swigCPtr);
      // The check runs before construction, so no CommandFeature exists when a native error is
      // raised.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      // Each read returns a fresh CommandFeature tied to this FeatureAccess.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This C-prefixed accessor is independent of the CounterReset command. Its getter wraps first,
  /// then checks for a pending error.
  /// </summary>
  public CCounterResetActivation CounterResetActivation {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_CounterResetActivation_set(swigCPtr, CCounterResetActivation.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    } get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterResetActivation_get(swigCPtr);
      // The wrapper is constructed before the check, so a failed call builds it and then throws
      // without returning it.
      CCounterResetActivation ret = (cPtr == global::System.IntPtr.Zero) ? null : new CCounterResetActivation(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // The caller gets either null or a wrapper with no reference back to this FeatureAccess.
      return ret;
    } 
  }

}

}
