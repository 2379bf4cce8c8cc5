/*
 * Exposes a block of camera-feature properties on FeatureAccess, each a thin bridge between a
 * managed wrapper object and a native feature reached through swigCPtr. A getter asks the native
 * side for a pointer through neoapi_csharpPINVOKE, turns IntPtr.Zero into null, wraps any other
 * pointer in a new managed object, and then rethrows any exception the native call left pending in
 * SWIGPendingException. A setter passes the native handle of the given wrapper down and runs the
 * same pending-exception check. Integer, Bool and Double feature results are also linked back to
 * this FeatureAccess through addReference, while the C-prefixed selector and mode types are
 * returned without that step. No property caches anything, so two reads of one property give two
 * distinct wrapper objects.
 */
using System;

namespace NeoAPI {
public partial class FeatureAccess : IDisposable {

  /// <summary>
  /// Reads and writes go straight to native code with no managed caching. The getter's order
  /// matters: it fetches the pointer, wraps it, checks for a pending native exception, and only
  /// then registers this owner. A failed native call therefore throws before addReference runs.
  /// </summary>
  public IntegerFeature BinningRegion0 {
    set {
      // Only the native pointer of value crosses to the native setter, and the managed wrapper
      // passed in stays with the caller. The check on the next line turns an error recorded during
      // the call into a managed exception at this setter.
      neoapi_csharpPINVOKE.FeatureAccess_BinningRegion0_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BinningRegion0_get(swigCPtr);
      // A zero pointer means the native side returned no feature, and it becomes null. A non-zero
      // pointer gets a new wrapper built with false as its second argument, which in the SWIG
      // wrapper convention marks the native object as not owned by this wrapper.
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      // The check runs after wrapping but before registration. If the native get recorded an
      // error, the exception is thrown here and the wrapper just built is discarded without being
      // registered.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // Calling addReference on a null ret would throw NullReferenceException, so this guard is
      // needed. Example: the native getter returns IntPtr.Zero, ret is null, the pending check
      // passes, this test is false, and the caller receives null.
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Typed CBinningSelector rather than a numeric feature, and its getter has no addReference step.
  /// Unlike the IntegerFeature properties around it, the returned wrapper is therefore not linked
  /// back to this FeatureAccess.
  /// </summary>
  public CBinningSelector BinningSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BinningSelector_set(swigCPtr, CBinningSelector.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BinningSelector_get(swigCPtr);
      // Uses the same null mapping as the numeric features: IntPtr.Zero yields null, and any other
      // pointer yields a new non-owning CBinningSelector.
      CBinningSelector ret = (cPtr == IntPtr.Zero) ? null : new CBinningSelector(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // With no registration step, the pending-exception check above is the last thing that can
      // fail before the wrapper is returned.
      return ret;
    } 
  }

  /// <summary>
  /// Follows the IntegerFeature pattern of BinningRegion0: a native set and get with a
  /// pending-exception check, plus addReference on a non-null result.
  /// </summary>
  public IntegerFeature BinningSensor {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BinningSensor_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BinningSensor_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // Registration happens only for a real native pointer; a null result skips it.
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// This is an IntegerFeature, so its getter registers this FeatureAccess on the wrapper it
  /// returns, unlike the mode property that follows.
  /// </summary>
  public IntegerFeature BinningVertical {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BinningVertical_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BinningVertical_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// CBinningVerticalMode is returned unregistered, like the other C-prefixed types in this block.
  /// Callers should not expect it to be tied to this FeatureAccess the way the IntegerFeature above
  /// is.
  /// </summary>
  public CBinningVerticalMode BinningVerticalMode {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BinningVerticalMode_set(swigCPtr, CBinningVerticalMode.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BinningVerticalMode_get(swigCPtr);
      // A new CBinningVerticalMode is built on every read, so comparing two reads by reference
      // will not show them as the same object even when the native pointer matches.
      CBinningVerticalMode ret = (cPtr == IntPtr.Zero) ? null : new CBinningVerticalMode(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Boolean feature wrapper. It follows the same get, wrap, check, register sequence as the
  /// integer features, only with BoolFeature as the managed type.
  /// </summary>
  public BoolFeature BitShift {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BitShift_set(swigCPtr, BoolFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BitShift_get(swigCPtr);
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // BoolFeature results are registered with this owner just like IntegerFeature results; only
      // the C-prefixed types skip this step.
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer-typed black level feature. A null setter argument or a native failure shows up only
  /// through whatever the native side records, because no managed validation happens before the
  /// call.
  /// </summary>
  public IntegerFeature BlackLevel {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BlackLevel_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BlackLevel_get(swigCPtr);
      // If the native pointer is zero, ret is null and the next two lines still run. The pending
      // check can throw, while the registration guard simply skips.
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Boolean enable flag. Reads return a registered BoolFeature, or null when the native side has
  /// none.
  /// </summary>
  public BoolFeature BlackLevelCorrectionEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BlackLevelCorrectionEnable_set(swigCPtr, BoolFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BlackLevelCorrectionEnable_get(swigCPtr);
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer threshold feature. No range is enforced here; any limits live behind the native setter
  /// and surface through SWIGPendingException.
  /// </summary>
  public IntegerFeature BlackLevelCorrectionThreshold {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BlackLevelCorrectionThreshold_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BlackLevelCorrectionThreshold_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature alongside BlackLevel. Each is reached through its own native entry point, so
  /// reading one does not touch the other on the managed side.
  /// </summary>
  public IntegerFeature BlackLevelRaw {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BlackLevelRaw_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BlackLevelRaw_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// CBlackLevelSelector is a selector-typed property whose getter does not call addReference,
  /// matching CBinningSelector earlier in this block.
  /// </summary>
  public CBlackLevelSelector BlackLevelSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BlackLevelSelector_set(swigCPtr, CBlackLevelSelector.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BlackLevelSelector_get(swigCPtr);
      // The wrapper is created with false for ownership, so letting it go out of scope on the
      // managed side is not expected to free the native selector.
      CBlackLevelSelector ret = (cPtr == IntPtr.Zero) ? null : new CBlackLevelSelector(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Boolean enable flag that follows the registered BoolFeature pattern.
  /// </summary>
  public BoolFeature BlackReferenceCorrectionEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BlackReferenceCorrectionEnable_set(swigCPtr, BoolFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BlackReferenceCorrectionEnable_get(swigCPtr);
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed type, so its getter returns the wrapper without registering this FeatureAccess.
  /// </summary>
  public CBlackSunSuppression BlackSunSuppression {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BlackSunSuppression_set(swigCPtr, CBlackSunSuppression.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BlackSunSuppression_get(swigCPtr);
      // A zero pointer becomes null before the pending-exception check, so a failed read can
      // either throw or return null depending on what the native side recorded.
      CBlackSunSuppression ret = (cPtr == IntPtr.Zero) ? null : new CBlackSunSuppression(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// First of the BoSequencer properties. As a BoolFeature, its getter registers this owner on a
  /// non-null result.
  /// </summary>
  public BoolFeature BoSequencerAbort {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerAbort_set(swigCPtr, BoolFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerAbort_get(swigCPtr);
      // The read hands back a wrapper around the native feature, not a snapshot bool. The current
      // value has to be read through the returned BoolFeature.
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature. Its native entry point is distinct from BinningVertical and the other binning
  /// properties above, so it is read and written independently of them.
  /// </summary>
  public IntegerFeature BoSequencerBinningHorizontal {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerBinningHorizontal_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerBinningHorizontal_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature that pairs with BoSequencerBinningHorizontal. Both use the registered
  /// IntegerFeature path.
  /// </summary>
  public IntegerFeature BoSequencerBinningVertical {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerBinningVertical_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerBinningVertical_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// CBoSequencerEnable is typed as a C-prefixed class even though the name suggests a flag. Its
  /// getter therefore skips addReference, unlike the BoolFeature properties around it.
  /// </summary>
  public CBoSequencerEnable BoSequencerEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerEnable_set(swigCPtr, CBoSequencerEnable.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerEnable_get(swigCPtr);
      CBoSequencerEnable ret = (cPtr == IntPtr.Zero) ? null : new CBoSequencerEnable(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// First DoubleFeature in this block. It uses the same get, wrap, check, register order as the
  /// integer and bool features, with DoubleFeature as the wrapper type.
  /// </summary>
  public DoubleFeature BoSequencerExposure {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerExposure_set(swigCPtr, DoubleFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerExposure_get(swigCPtr);
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // DoubleFeature results are registered too, so all three numeric or boolean wrapper types
      // share the addReference step.
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature for the frames-per-trigger setting. Like the other IntegerFeature properties,
  /// it returns null instead of throwing when the native pointer is zero and nothing is pending.
  /// </summary>
  public IntegerFeature BoSequencerFramesPerTrigger {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerFramesPerTrigger_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerFramesPerTrigger_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Second DoubleFeature, following the same pattern as BoSequencerExposure.
  /// </summary>
  public DoubleFeature BoSequencerGain {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerGain_set(swigCPtr, DoubleFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerGain_get(swigCPtr);
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature. It has no managed coupling to BoSequencerWidth or the offsets, so any
  /// cross-checks between them happen only on the native side.
  /// </summary>
  public IntegerFeature BoSequencerHeight {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerHeight_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerHeight_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed selector type, returned unregistered like the other selector properties.
  /// </summary>
  public CBoSequencerIOSelector BoSequencerIOSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerIOSelector_set(swigCPtr, CBoSequencerIOSelector.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerIOSelector_get(swigCPtr);
      CBoSequencerIOSelector ret = (cPtr == IntPtr.Zero) ? null : new CBoSequencerIOSelector(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// BoolFeature with both a setter and a getter, like every property here. Whether a native write
  /// is accepted is decided by the native setter, and a rejection arrives as the rethrown pending
  /// exception.
  /// </summary>
  public BoolFeature BoSequencerIOStatus {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerIOStatus_set(swigCPtr, BoolFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerIOStatus_get(swigCPtr);
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Also has a setter that forwards to native code. Any refusal to write surfaces only through
  /// SWIGPendingException, not through a managed check.
  /// </summary>
  public BoolFeature BoSequencerIsRunning {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerIsRunning_set(swigCPtr, BoolFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerIsRunning_get(swigCPtr);
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer loop-count feature on the registered IntegerFeature path.
  /// </summary>
  public IntegerFeature BoSequencerLoops {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerLoops_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerLoops_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// CBoSequencerMode is returned without addReference, consistent with the other C-prefixed types
  /// in this block.
  /// </summary>
  public CBoSequencerMode BoSequencerMode {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerMode_set(swigCPtr, CBoSequencerMode.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerMode_get(swigCPtr);
      CBoSequencerMode ret = (cPtr == IntPtr.Zero) ? null : new CBoSequencerMode(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature whose native entry point is separate from BoSequencerSetNumberOfSets further
  /// down, despite the similar names.
  /// </summary>
  public IntegerFeature BoSequencerNumberOfSets {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerNumberOfSets_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerNumberOfSets_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer offset feature. It pairs with BoSequencerOffsetY, and each is fetched through its own
  /// native call.
  /// </summary>
  public IntegerFeature BoSequencerOffsetX {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerOffsetX_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerOffsetX_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer offset feature using the same registered wrapper path as BoSequencerOffsetX.
  /// </summary>
  public IntegerFeature BoSequencerOffsetY {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerOffsetY_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerOffsetY_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed type with the unregistered getter path. The setter still passes only the native
  /// pointer of value.
  /// </summary>
  public CBoSequencerSensorDigitizationTaps BoSequencerSensorDigitizationTaps {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSensorDigitizationTaps_set(swigCPtr, CBoSequencerSensorDigitizationTaps.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSensorDigitizationTaps_get(swigCPtr);
      // Any non-zero pointer produces a new non-owning CBoSequencerSensorDigitizationTaps, and
      // zero produces null.
      CBoSequencerSensorDigitizationTaps ret = (cPtr == IntPtr.Zero) ? null : new CBoSequencerSensorDigitizationTaps(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature on the registered path. Each read returns a new IntegerFeature bound to the
  /// current native pointer.
  /// </summary>
  public IntegerFeature BoSequencerSetActive {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetActive_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetActive_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature with its own native entry point, distinct from BoSequencerNumberOfSets.
  /// </summary>
  public IntegerFeature BoSequencerSetNumberOfSets {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetNumberOfSets_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetNumberOfSets_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer feature. No unit conversion happens here, so any value moves through the
  /// IntegerFeature wrapper unchanged on the managed side.
  /// </summary>
  public IntegerFeature BoSequencerSetReadOutTime {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetReadOutTime_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetReadOutTime_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer repeat-count feature, following the registered IntegerFeature pattern.
  /// </summary>
  public IntegerFeature BoSequencerSetRepeats {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetRepeats_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetRepeats_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Integer-typed even though named a selector, so unlike the C-prefixed selectors its getter
  /// calls addReference.
  /// </summary>
  public IntegerFeature BoSequencerSetSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetSelector_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerSetSelector_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed type returned without registration. It is the last such property in this block.
  /// </summary>
  public CBoSequencerStart BoSequencerStart {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerStart_set(swigCPtr, CBoSequencerStart.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerStart_get(swigCPtr);
      // The usual null mapping applies: IntPtr.Zero yields null, and any other pointer yields a
      // new non-owning CBoSequencerStart.
      CBoSequencerStart ret = (cPtr == IntPtr.Zero) ? null : new CBoSequencerStart(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Last property in this block. It follows the registered IntegerFeature pattern, with the same
  /// get, wrap, check, register order.
  /// </summary>
  public IntegerFeature BoSequencerWidth {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BoSequencerWidth_set(swigCPtr, IntegerFeature.getCPtr(value));       
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BoSequencerWidth_get(swigCPtr);
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);      
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // As in every numeric or boolean getter here, registration is skipped for a zero pointer, so
      // a missing width feature comes back as null.
      if(cPtr != System.IntPtr.Zero) ret.addReference(this);
      return ret;
    } 
  }

}

}
