/*
 * Wraps a native camera feature-access object so C# code can read and replace camera features
 * through calls into neoapi_csharpPINVOKE. Each instance holds a native pointer and an ownership
 * flag. Dispose or the finalizer deletes the native object only when this wrapper owns it, then
 * zeroes the pointer. Each property getter asks the native side for a feature pointer, rethrows
 * any exception the call left pending, and wraps a non-zero pointer in a fresh C# object. Most
 * feature types are also passed this instance through addReference. Setters hand the native side
 * the pointer of the supplied object, or a zero pointer for null, and rethrow pending errors the
 * same way.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public partial class FeatureAccess : IDisposable {
  /// <summary>
  /// Native pointer kept in a HandleRef, so this wrapper stays reachable until each P/Invoke call
  /// that receives it returns. It becomes a zero handle once Dispose has run.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when Dispose must delete the native object. Both public constructors pass true, and
  /// Dispose clears it before deleting, so one wrapper deletes its native object at most once.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Stores the object given to addReference only so the garbage collector keeps it reachable while
  /// this wrapper is alive. Nothing in this class reads it back.
  /// </summary>
  private Object parentReference;
  
  /// <summary>
  /// Shared by both public constructors. cMemoryOwn decides whether Dispose will call
  /// delete_FeatureAccess, and cPtr is stored as given, even when it is zero.
  /// </summary>
  internal FeatureAccess(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets native calls take arguments that may be null: a null wrapper yields a zero handle. For
  /// example, a setter given null, or the copy constructor given null, passes IntPtr.Zero to the
  /// native side.
  /// </summary>
  internal static HandleRef getCPtr(FeatureAccess obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer path for wrappers that were never disposed explicitly. It reuses Dispose, which
  /// suppresses further finalization once it has run.
  /// </summary>
  ~FeatureAccess() {
    Dispose();
  }

  /// <summary>
  /// Repeat calls are harmless. The first call deletes an owned native object and zeroes the
  /// handle. Any later call finds a zero handle, skips both steps, and only suppresses finalization
  /// again.
  /// </summary>
  public virtual void Dispose() {
    // Locking on the instance serializes concurrent Dispose calls on the same wrapper, so the
    // check of the handle and the delete happen as one step.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Cleared before calling delete. If the delete call throws and the handle is never
          // zeroed, a later Dispose then skips the delete instead of deleting the same native
          // object twice.
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_FeatureAccess(swigCPtr);
        }
        // Zeroed for owning and non-owning wrappers alike. Afterwards getCPtr returns a zero
        // handle, and every property call on this instance passes that zero pointer to native
        // code.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs even when the handle was already zero, so disposing an already disposed wrapper still
      // leaves no finalizer scheduled.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Each call replaces any earlier parent rather than adding to it. In this class, the getters for
  /// Integer, Double, Bool and Command features call addReference on the wrapper they return.
  /// </summary>
  internal void addReference(Object parent) {
    parentReference = parent;
  }

  /// <summary>
  /// Creates a native feature-access object for the given camera, and this wrapper owns it. A null
  /// cam reaches the native call as a zero pointer via CamBase.getCPtr.
  /// </summary>
  public FeatureAccess(CamBase cam) : this(neoapi_csharpPINVOKE.new_FeatureAccess__SWIG_0(CamBase.getCPtr(cam)), true) {
    // The pending-exception check runs after the chained constructor has stored the returned
    // pointer with ownership true. A thrown exception therefore leaves a partly built instance
    // that the finalizer will still dispose.
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copy constructor. It wraps whatever pointer the native call returns for access and owns it, so
  /// Dispose on this wrapper deletes that pointer. Disposing access does not affect it.
  /// </summary>
  public FeatureAccess(FeatureAccess access) : this(neoapi_csharpPINVOKE.new_FeatureAccess__SWIG_1(FeatureAccess.getCPtr(access)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Command features have only a getter. Every read builds a new wrapper, so two reads return
  /// distinct C# objects even when the native pointer is the same.
  /// </summary>
  public CommandFeature AcquisitionAbort { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionAbort_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // A zero native pointer becomes null rather than an exception. Otherwise the wrapper is
    // created with ownership flag false and given this instance through addReference, so the value
    // it returns comes from this FeatureAccess's native state.
    CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } }

  /// <summary>
  /// Integer features follow the same getter pattern and add a setter. Nothing is cached, so every
  /// read crosses into native code again.
  /// </summary>
  public IntegerFeature AcquisitionFrameCount { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionFrameCount_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      // A null value reaches the native setter as a zero pointer, because IntegerFeature.getCPtr
      // maps null to IntPtr.Zero.
      neoapi_csharpPINVOKE.FeatureAccess_AcquisitionFrameCount_set(swigCPtr, IntegerFeature.getCPtr(value));
      // The native setter has already run by the time a pending exception is thrown here, so the
      // throw reports its outcome rather than preventing the call.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Double features use the same get and set pattern as AcquisitionFrameCount, with
  /// DoubleFeature.getCPtr turning the value into a handle.
  /// </summary>
  public DoubleFeature AcquisitionFrameRate { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionFrameRate_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AcquisitionFrameRate_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Bool features have the same shape. Each get returns a fresh non-owning wrapper, so holding on
  /// to one wrapper avoids a native call per read.
  /// </summary>
  public BoolFeature AcquisitionFrameRateEnable { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionFrameRateEnable_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AcquisitionFrameRateEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public DoubleFeature AcquisitionFrameRateLimit { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionFrameRateLimit_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AcquisitionFrameRateLimit_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Getters for the C-prefixed types follow a different pattern. The wrapper is built before the
  /// pending-exception check, and it is not passed to addReference. Nothing in this getter links
  /// the result to this instance.
  /// </summary>
  public CAcquisitionMode AcquisitionMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionMode_get(swigCPtr);
      CAcquisitionMode ret = (cPtr == IntPtr.Zero) ? null : new CAcquisitionMode(cPtr, false);
      // If an exception is pending, the wrapper built on the line above is discarded and never
      // returned.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // Passing null sends a zero handle from CAcquisitionMode.getCPtr to the native setter.
      neoapi_csharpPINVOKE.FeatureAccess_AcquisitionMode_set(swigCPtr, CAcquisitionMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same get-only pattern as AcquisitionAbort. Each read issues a fresh native get call.
  /// </summary>
  public CommandFeature AcquisitionStart { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionStart_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } }

  public BoolFeature AcquisitionStartAuto { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionStartAuto_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AcquisitionStartAuto_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Unlike the command properties, this Bool feature also has a setter, which replaces the feature
  /// through FeatureAccess_AcquisitionStatus_set.
  /// </summary>
  public BoolFeature AcquisitionStatus { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionStatus_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AcquisitionStatus_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Follows the AcquisitionMode pattern: the wrapper is built before the exception check, and
  /// addReference is not called.
  /// </summary>
  public CAcquisitionStatusSelector AcquisitionStatusSelector {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionStatusSelector_get(swigCPtr);
      CAcquisitionStatusSelector ret = (cPtr == IntPtr.Zero) ? null : new CAcquisitionStatusSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AcquisitionStatusSelector_set(swigCPtr, CAcquisitionStatusSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only, like the other CommandFeature properties. A zero native pointer yields null.
  /// </summary>
  public CommandFeature AcquisitionStop { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AcquisitionStop_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } }

  /// <summary>
  /// Integer feature using the AcquisitionFrameCount pattern. The returned wrapper has ownership
  /// flag false and is given this instance through addReference.
  /// </summary>
  public IntegerFeature ActionDeviceKey { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ActionDeviceKey_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ActionDeviceKey_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public IntegerFeature ActionGroupKey { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ActionGroupKey_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ActionGroupKey_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same Integer pattern. A null assignment reaches FeatureAccess_ActionGroupMask_set as a zero
  /// pointer.
  /// </summary>
  public IntegerFeature ActionGroupMask { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ActionGroupMask_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ActionGroupMask_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public IntegerFeature ActionSelector { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ActionSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ActionSelector_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Double feature using the AcquisitionFrameRate pattern.
  /// </summary>
  public DoubleFeature Aperture { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Aperture_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_Aperture_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Get-only command wrapper, rebuilt on every read.
  /// </summary>
  public CommandFeature ApertureInitialize { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ApertureInitialize_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } }

  /// <summary>
  /// C-prefixed getter: the pending check follows construction, and no addReference is made. The
  /// setter accepts null as a zero handle.
  /// </summary>
  public CApertureStatus ApertureStatus {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ApertureStatus_get(swigCPtr);
      CApertureStatus ret = (cPtr == IntPtr.Zero) ? null : new CApertureStatus(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ApertureStatus_set(swigCPtr, CApertureStatus.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Integer feature. Each get returns a separate wrapper object, so reference equality between two
  /// reads is false.
  /// </summary>
  public IntegerFeature ApertureStepper { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ApertureStepper_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ApertureStepper_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Double feature. Pending native exceptions are rethrown before any wrapper is built.
  /// </summary>
  public DoubleFeature AutoFeatureCycleTime { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureCycleTime_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureCycleTime_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// The AutoFeature Integer properties share one pattern. Each get and set is an independent
  /// native call, so setting several of them is not one atomic step.
  /// </summary>
  public IntegerFeature AutoFeatureHeight { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureHeight_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureHeight_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public IntegerFeature AutoFeatureOffsetX { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureOffsetX_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureOffsetX_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  public IntegerFeature AutoFeatureOffsetY { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureOffsetY_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureOffsetY_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// C-prefixed getter. The wrapper is built before the exception check and not passed to
  /// addReference.
  /// </summary>
  public CAutoFeatureRegionMode AutoFeatureRegionMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureRegionMode_get(swigCPtr);
      CAutoFeatureRegionMode ret = (cPtr == IntPtr.Zero) ? null : new CAutoFeatureRegionMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureRegionMode_set(swigCPtr, CAutoFeatureRegionMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same selector-style pattern as AutoFeatureRegionMode.
  /// </summary>
  public CAutoFeatureRegionReference AutoFeatureRegionReference {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureRegionReference_get(swigCPtr);
      CAutoFeatureRegionReference ret = (cPtr == IntPtr.Zero) ? null : new CAutoFeatureRegionReference(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureRegionReference_set(swigCPtr, CAutoFeatureRegionReference.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same selector-style pattern. A null assignment passes a zero handle from
  /// CAutoFeatureRegionSelector.getCPtr.
  /// </summary>
  public CAutoFeatureRegionSelector AutoFeatureRegionSelector {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureRegionSelector_get(swigCPtr);
      CAutoFeatureRegionSelector ret = (cPtr == IntPtr.Zero) ? null : new CAutoFeatureRegionSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureRegionSelector_set(swigCPtr, CAutoFeatureRegionSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Integer feature using the same pattern as AutoFeatureHeight and the two offsets.
  /// </summary>
  public IntegerFeature AutoFeatureWidth { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureWidth_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AutoFeatureWidth_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Bool feature: a fresh non-owning wrapper on each read, given this instance through
  /// addReference.
  /// </summary>
  public BoolFeature AveragingEnable { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AveragingEnable_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AveragingEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Integer feature. Zero from the native getter gives null, not an exception.
  /// </summary>
  public IntegerFeature AveragingImageCount { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AveragingImageCount_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AveragingImageCount_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Double feature using the AcquisitionFrameRate pattern.
  /// </summary>
  public DoubleFeature AveragingNormalization { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_AveragingNormalization_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_AveragingNormalization_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// C-prefixed getter with the construction-then-check order, and no addReference.
  /// </summary>
  public CBOPFShift BOPFShift {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BOPFShift_get(swigCPtr);
      CBOPFShift ret = (cPtr == IntPtr.Zero) ? null : new CBOPFShift(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BOPFShift_set(swigCPtr, CBOPFShift.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same selector-style pattern. The setter forwards CBalanceWhiteAuto.getCPtr(value), so null
  /// becomes a zero pointer.
  /// </summary>
  public CBalanceWhiteAuto BalanceWhiteAuto {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BalanceWhiteAuto_get(swigCPtr);
      CBalanceWhiteAuto ret = (cPtr == IntPtr.Zero) ? null : new CBalanceWhiteAuto(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BalanceWhiteAuto_set(swigCPtr, CBalanceWhiteAuto.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Selector-style status property with both getter and setter, in the same order as
  /// AcquisitionMode.
  /// </summary>
  public CBalanceWhiteAutoStatus BalanceWhiteAutoStatus {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BalanceWhiteAutoStatus_get(swigCPtr);
      CBalanceWhiteAutoStatus ret = (cPtr == IntPtr.Zero) ? null : new CBalanceWhiteAutoStatus(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BalanceWhiteAutoStatus_set(swigCPtr, CBalanceWhiteAutoStatus.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Selector-style pattern. Each read creates a new CBaudrate wrapper with ownership flag false.
  /// </summary>
  public CBaudrate Baudrate {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Baudrate_get(swigCPtr);
      CBaudrate ret = (cPtr == IntPtr.Zero) ? null : new CBaudrate(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_Baudrate_set(swigCPtr, CBaudrate.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Integer feature. The getter checks the pending exception before wrapping, unlike the
  /// C-prefixed properties.
  /// </summary>
  public IntegerFeature BinningHorizontal { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BinningHorizontal_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);if (ret != null) ret.addReference(this); return ret;
  } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BinningHorizontal_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Selector-style pattern: the wrapper is built, then the pending exception is checked, and it is
  /// returned without addReference.
  /// </summary>
  public CBinningHorizontalMode BinningHorizontalMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_BinningHorizontalMode_get(swigCPtr);
      CBinningHorizontalMode ret = (cPtr == IntPtr.Zero) ? null : new CBinningHorizontalMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_BinningHorizontalMode_set(swigCPtr, CBinningHorizontalMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }
}

}
