/*
 * Extends the partial FeatureAccess class with properties that each forward a get or set to a
 * matching native function in neoapi_csharpPINVOKE, passing the native handle held in swigCPtr. A
 * getter receives a raw IntPtr, turns IntPtr.Zero into null, and otherwise wraps the pointer in a
 * new managed object built with false as its second constructor argument. A setter hands the
 * native function whatever pointer the value's static getCPtr returns. After every native call the
 * code checks SWIGPendingException.Pending and throws the retrieved exception, so a failure
 * recorded on the native side reaches the caller as a managed exception. Getters returning
 * IntegerFeature, DoubleFeature, BoolFeature, CommandFeature or RegisterFeature also call
 * addReference(this) on a non-null result; getters returning C-prefixed types skip that call and
 * check for a pending exception only after wrapping.
 */
using System;

namespace NeoAPI {
public partial class FeatureAccess : System.IDisposable {

  /// <summary>
  /// Each read allocates a fresh IntegerFeature, so two reads give objects that are not
  /// reference-equal even if they wrap the same native pointer; compare through the wrappers, not
  /// with reference equality.
  /// </summary>
  public IntegerFeature TestPendingAck {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TestPendingAck_get(swigCPtr);
      // This check runs before any wrapper is built, so when the native getter has recorded an
      // error no IntegerFeature is created and addReference is never reached.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // IntPtr.Zero maps to null, so callers must null-check the result; any other pointer is
      // wrapped with false as the second constructor argument.
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // addReference(this) runs only on the non-null path; a null result returns without touching
      // any wrapper.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // Only the pointer from IntegerFeature.getCPtr crosses to the native side; this class keeps
      // no field holding the assigned object.
      neoapi_csharpPINVOKE.FeatureAccess_TestPendingAck_set(swigCPtr, IntegerFeature.getCPtr(value));
      // Checked after the native set, so an assignment the native layer rejects throws here
      // instead of passing unnoticed.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same read path as TestPendingAck, but the pointer from FeatureAccess_TimerDelay_get is wrapped
  /// as a DoubleFeature.
  /// </summary>
  public DoubleFeature TimerDelay {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimerDelay_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // DoubleFeature.getCPtr supplies the pointer; a value read from another property of a
      // different type would not compile here.
      neoapi_csharpPINVOKE.FeatureAccess_TimerDelay_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Read-write DoubleFeature; reading it and assigning the same object back passes that object's
  /// own pointer to FeatureAccess_TimerDuration_set.
  /// </summary>
  public DoubleFeature TimerDuration {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimerDuration_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TimerDuration_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// C-prefixed types take a different path from the Feature types: the wrapper is built before the
  /// pending-exception check, and no addReference call links it back to this FeatureAccess.
  /// </summary>
  public CTimerSelector TimerSelector {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimerSelector_get(swigCPtr);
      // When an error is pending, this CTimerSelector is still constructed and then discarded,
      // because the throw on the next line comes after wrapping.
      CTimerSelector ret = (cPtr == IntPtr.Zero) ? null : new CTimerSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // The setter is symmetric with the getter: one native call with swigCPtr and the value's
      // pointer, then the pending check.
      neoapi_csharpPINVOKE.FeatureAccess_TimerSelector_set(swigCPtr, CTimerSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Like TimerSelector, the result is a plain wrapper with no addReference call, and a new one is
  /// made on every read.
  /// </summary>
  public CTimerTriggerActivation TimerTriggerActivation {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimerTriggerActivation_get(swigCPtr);
      // A null ret means FeatureAccess_TimerTriggerActivation_get returned IntPtr.Zero; the
      // following check can still throw even when ret was created.
      CTimerTriggerActivation ret = (cPtr == IntPtr.Zero) ? null : new CTimerTriggerActivation(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TimerTriggerActivation_set(swigCPtr, CTimerTriggerActivation.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Read-write CTimerTriggerSource; each get wraps whatever pointer the native layer returns at
  /// that moment, with no caching in this class.
  /// </summary>
  public CTimerTriggerSource TimerTriggerSource {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimerTriggerSource_get(swigCPtr);
      CTimerTriggerSource ret = (cPtr == IntPtr.Zero) ? null : new CTimerTriggerSource(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TimerTriggerSource_set(swigCPtr, CTimerTriggerSource.getCPtr(value));
      // Any error recorded by FeatureAccess_TimerTriggerSource_set surfaces here as the retrieved
      // exception.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only: there is no set accessor, so assigning TimestampLatch does not compile and callers
  /// work through the returned CommandFeature.
  /// </summary>
  public CommandFeature TimestampLatch {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimestampLatch_get(swigCPtr);
      // The pending check precedes the wrap, matching the other Feature-typed getters rather than
      // the C-prefixed ones.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-write IntegerFeature; two reads mean two calls to FeatureAccess_TimestampLatchValue_get
  /// and two separate wrappers.
  /// </summary>
  public IntegerFeature TimestampLatchValue {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValue_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValue_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Each TimestampLatchValuePtp property has its own native get and set pair, and none of them
  /// derives its value from another in this class.
  /// </summary>
  public IntegerFeature TimestampLatchValuePtpDays {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpDays_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // Guarded by the null test, so when the native getter returns IntPtr.Zero the property
      // yields null and addReference is skipped.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpDays_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same shape as TimestampLatchValuePtpDays, differing only in the native entry points it calls.
  /// </summary>
  public IntegerFeature TimestampLatchValuePtpHours {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpHours_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpHours_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Returns null rather than an empty wrapper when the native getter yields IntPtr.Zero.
  /// </summary>
  public IntegerFeature TimestampLatchValuePtpMinutes {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpMinutes_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // The pointer is forwarded as is; the IntegerFeature passed in is not copied or held by this
      // class.
      neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpMinutes_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Errors from either native call, the get or the set, are raised through the same
  /// SWIGPendingException check.
  /// </summary>
  public IntegerFeature TimestampLatchValuePtpNanoseconds {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpNanoseconds_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpNanoseconds_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Read path: native get, pending check, null-or-wrap, then addReference on a non-null wrapper,
  /// in that order.
  /// </summary>
  public IntegerFeature TimestampLatchValuePtpSeconds {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpSeconds_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TimestampLatchValuePtpSeconds_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only CommandFeature like TimestampLatch; a non-null result still receives
  /// addReference(this).
  /// </summary>
  public CommandFeature TimestampReset {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TimestampReset_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed pattern: wrap first, check for a pending exception second, and return without
  /// addReference.
  /// </summary>
  public CTransferControlMode TransferControlMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TransferControlMode_get(swigCPtr);
      CTransferControlMode ret = (cPtr == IntPtr.Zero) ? null : new CTransferControlMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // Whatever CTransferControlMode.getCPtr returns for value is passed on; this setter adds no
      // null guard of its own.
      neoapi_csharpPINVOKE.FeatureAccess_TransferControlMode_set(swigCPtr, CTransferControlMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Read-write CTransferOperationMode; every get builds a new wrapper, so holding one across
  /// native changes keeps only the pointer it was given.
  /// </summary>
  public CTransferOperationMode TransferOperationMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TransferOperationMode_get(swigCPtr);
      CTransferOperationMode ret = (cPtr == IntPtr.Zero) ? null : new CTransferOperationMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // The pending check after the native set is the only error handling in this setter.
      neoapi_csharpPINVOKE.FeatureAccess_TransferOperationMode_set(swigCPtr, CTransferOperationMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same path as TransferOperationMode, with FeatureAccess_TransferSelector_get and _set as its
  /// native entry points.
  /// </summary>
  public CTransferSelector TransferSelector {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TransferSelector_get(swigCPtr);
      CTransferSelector ret = (cPtr == IntPtr.Zero) ? null : new CTransferSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TransferSelector_set(swigCPtr, CTransferSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// No set accessor exists, so TransferStart can be read but never replaced.
  /// </summary>
  public CommandFeature TransferStart {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TransferStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // Wrapping happens only after the pending check has passed, so a native error leaves no
      // CommandFeature behind.
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// The only BoolFeature property here; it follows the Feature-typed path, including addReference
  /// on non-null results.
  /// </summary>
  public BoolFeature TransferStatus {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TransferStatus_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // BoolFeature.getCPtr supplies the pointer passed with swigCPtr to the native setter.
      neoapi_csharpPINVOKE.FeatureAccess_TransferStatus_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Returns a CTransferStatusSelector with no addReference call; the pending check runs only after
  /// the wrapper exists.
  /// </summary>
  public CTransferStatusSelector TransferStatusSelector {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TransferStatusSelector_get(swigCPtr);
      CTransferStatusSelector ret = (cPtr == IntPtr.Zero) ? null : new CTransferStatusSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // The native set runs first, so the check on the next line reports an error from that call,
      // not from the getter.
      neoapi_csharpPINVOKE.FeatureAccess_TransferStatusSelector_set(swigCPtr, CTransferStatusSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only CommandFeature; the value is read, never assigned, through this property.
  /// </summary>
  public CommandFeature TransferStop {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TransferStop_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed getter: the wrapper is created, then any pending exception is thrown, then ret is
  /// returned.
  /// </summary>
  public CTriggerActivation TriggerActivation {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerActivation_get(swigCPtr);
      CTriggerActivation ret = (cPtr == IntPtr.Zero) ? null : new CTriggerActivation(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // CTriggerActivation.getCPtr provides the pointer; nothing else about value is read here.
      neoapi_csharpPINVOKE.FeatureAccess_TriggerActivation_set(swigCPtr, CTriggerActivation.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only CommandFeature, so no native set function is called for TriggerCounterLatch.
  /// </summary>
  public CommandFeature TriggerCounterLatch {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerCounterLatch_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-write IntegerFeature with its own native pair; reading it does not call the
  /// TriggerCounterLatch getter.
  /// </summary>
  public IntegerFeature TriggerCounterLatchValue {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerCounterLatchValue_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // The assignment is forwarded to FeatureAccess_TriggerCounterLatchValue_set and any pending
      // error is thrown right after.
      neoapi_csharpPINVOKE.FeatureAccess_TriggerCounterLatchValue_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only CommandFeature; a non-null result gets addReference(this) like every other
  /// Feature-typed getter.
  /// </summary>
  public CommandFeature TriggerCounterReset {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerCounterReset_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-write DoubleFeature; each read wraps the current native pointer anew.
  /// </summary>
  public DoubleFeature TriggerDelay {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerDelay_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TriggerDelay_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only: the CommandFeature is returned, or null when the native getter yields IntPtr.Zero.
  /// </summary>
  public CommandFeature TriggerEventTest {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerEventTest_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed getter without addReference; callers must still null-check, since IntPtr.Zero maps
  /// to null.
  /// </summary>
  public CTriggerMode TriggerMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerMode_get(swigCPtr);
      CTriggerMode ret = (cPtr == IntPtr.Zero) ? null : new CTriggerMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TriggerMode_set(swigCPtr, CTriggerMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Read-write CTriggerOverlap; errors from the native getter surface only after the wrapper has
  /// been created.
  /// </summary>
  public CTriggerOverlap TriggerOverlap {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerOverlap_get(swigCPtr);
      CTriggerOverlap ret = (cPtr == IntPtr.Zero) ? null : new CTriggerOverlap(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TriggerOverlap_set(swigCPtr, CTriggerOverlap.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same C-prefixed path as TriggerMode, calling FeatureAccess_TriggerSelector_get and _set.
  /// </summary>
  public CTriggerSelector TriggerSelector {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerSelector_get(swigCPtr);
      CTriggerSelector ret = (cPtr == IntPtr.Zero) ? null : new CTriggerSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TriggerSelector_set(swigCPtr, CTriggerSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only CommandFeature; the pending check comes before wrapping, so a native error leaves no
  /// wrapper behind.
  /// </summary>
  public CommandFeature TriggerSoftware {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerSoftware_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-write CTriggerSource; the setter sends the pointer from CTriggerSource.getCPtr to the
  /// native side.
  /// </summary>
  public CTriggerSource TriggerSource {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TriggerSource_get(swigCPtr);
      CTriggerSource ret = (cPtr == IntPtr.Zero) ? null : new CTriggerSource(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TriggerSource_set(swigCPtr, CTriggerSource.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// TxByteDelay and TxByteDelayNormalized reach separate native functions, and nothing in this
  /// class converts one value into the other.
  /// </summary>
  public IntegerFeature TxByteDelay {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxByteDelay_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TxByteDelay_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// DoubleFeature counterpart of TxByteDelay, read and written through its own native pair.
  /// </summary>
  public DoubleFeature TxByteDelayNormalized {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxByteDelayNormalized_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TxByteDelayNormalized_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Read-write IntegerFeature; the name is used as the native entry points spell it,
  /// FeatureAccess_TxCommandoLength_get and _set.
  /// </summary>
  public IntegerFeature TxCommandoLength {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxCommandoLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TxCommandoLength_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Has a setter like the other IntegerFeature properties, so both reading and assigning go
  /// through the native layer.
  /// </summary>
  public IntegerFeature TxDiscardedMessages {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxDiscardedMessages_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TxDiscardedMessages_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// The only RegisterFeature property here, and get-only, so TxFiFo cannot be assigned through
  /// this class.
  /// </summary>
  public RegisterFeature TxFiFo {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxFiFo_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // IntPtr.Zero becomes null; any other pointer is wrapped as a RegisterFeature and then given
      // addReference(this).
      RegisterFeature ret = (cPtr == IntPtr.Zero) ? null : new RegisterFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-write IntegerFeature; the result is rebuilt from FeatureAccess_TxFiFoFreeBufferCount_get
  /// on every read.
  /// </summary>
  public IntegerFeature TxFiFoFreeBufferCount {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxFiFoFreeBufferCount_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TxFiFoFreeBufferCount_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// TxMessageDelay and TxMessageDelayNormalized follow the same split as the TxByteDelay pair: an
  /// IntegerFeature and a DoubleFeature with separate native calls.
  /// </summary>
  public IntegerFeature TxMessageDelay {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxMessageDelay_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TxMessageDelay_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// DoubleFeature read path: pending check, null-or-wrap, then addReference on a non-null wrapper.
  /// </summary>
  public DoubleFeature TxMessageDelayNormalized {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxMessageDelayNormalized_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TxMessageDelayNormalized_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Read-write IntegerFeature; assignment forwards IntegerFeature.getCPtr(value) and any native
  /// error is thrown at the check that follows.
  /// </summary>
  public IntegerFeature TxRetryCount {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_TxRetryCount_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_TxRetryCount_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

}

}
