/*
 * Exposes a set of device features of a natively backed FeatureAccess object as C# properties,
 * each a thin pass-through to its own native entry point in neoapi_csharpPINVOKE, called with this
 * object's swigCPtr handle. A getter fetches a native pointer, rethrows any error recorded on the
 * native side, and wraps a non-zero pointer in a typed wrapper, returning null for a zero pointer.
 * A setter passes the supplied wrapper's native handle to the native setter and runs the same
 * error check. Most getters then call addReference(this), but EventNotification and EventSelector
 * skip it and build their wrapper before the error check.
 */
namespace NeoAPI {
using System;

public partial class FeatureAccess : IDisposable {

  /// <summary>
  /// String-typed property. Its getter and setter are the model every other property in this file
  /// follows; only the native entry point and the wrapper type change.
  /// </summary>
  public StringFeature DeviceVersion {
    get {
      // The native getter runs against the object behind swigCPtr, so every property in this file
      // acts on that one native FeatureAccess. It never acts on managed state.
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceVersion_get(swigCPtr);
      // A native-side error is recorded as pending rather than thrown by the call itself. This
      // check rethrows it before cPtr is used, so a failed lookup throws instead of returning a
      // wrapper.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A zero pointer maps to null: cPtr == IntPtr.Zero gives ret == null, and that null is
      // returned. By the SWIG wrapper convention, the false argument marks the new wrapper as not
      // owning the native object it points to.
      StringFeature ret = (cPtr == IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      // The null guard keeps addReference from being called when no wrapper was created. For a
      // real wrapper, it hands this FeatureAccess to the feature object before the feature is
      // returned.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    // The setter expects a StringFeature wrapper; getCPtr takes its native handle.
    set {
      // Only the native handle is passed across. The managed wrapper is not stored in any field of
      // this object, so later reads build a new wrapper from whatever pointer the native side
      // returns.
      neoapi_csharpPINVOKE.FeatureAccess_DeviceVersion_set(swigCPtr, StringFeature.getCPtr(value));
      // Same pending-error rethrow as in the getter, so a rejected assignment throws a managed
      // exception once the native setter has returned.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Integer-typed counterpart of DeviceVersion. Most properties below return IntegerFeature and
  /// follow the same order: fetch, check for a pending error, wrap, addReference.
  /// </summary>
  public IntegerFeature DeviceVersionControl {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceVersionControl_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // Each read creates a new IntegerFeature, so two reads of this property give two distinct
      // managed objects even when the native pointer is the same.
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // The value's native handle goes to the native setter for this property alone; no other
      // property is touched.
      neoapi_csharpPINVOKE.FeatureAccess_DeviceVersionControl_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Same integer pattern as DeviceVersionControl, with its own native getter and setter pair.
  /// </summary>
  public IntegerFeature DiscardedEventCounter {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DiscardedEventCounter_get(swigCPtr);
      // The check comes before the wrapper is built, so a pending error means no IntegerFeature is
      // created and addReference never runs.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_DiscardedEventCounter_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// The only BoolFeature-typed property here. Apart from the wrapper type and entry points, it
  /// matches the integer properties step for step.
  /// </summary>
  public BoolFeature EnergyEfficientEthernetEnable {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EnergyEfficientEthernetEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // The zero-pointer rule holds for every wrapper type: IntPtr.Zero gives null, and any other
      // value gives a BoolFeature built with false.
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // BoolFeature.getCPtr unwraps the argument; the setter must match this wrapper type because
      // the signature accepts nothing else.
      neoapi_csharpPINVOKE.FeatureAccess_EnergyEfficientEthernetEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Unlike the feature properties, this one returns a CEventNotification, and its getter never
  /// calls addReference on the result.
  /// </summary>
  public CEventNotification EventNotification {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventNotification_get(swigCPtr);
      // The wrapper is built before the pending-error check. If the native call fails but returns
      // a non-zero pointer, a CEventNotification is created and then dropped when the throw
      // happens.
      CEventNotification ret = (cPtr == IntPtr.Zero) ? null : new CEventNotification(cPtr, false);
      // The rethrow comes after construction here, whereas the IntegerFeature getters check before
      // constructing.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // Assignment uses CEventNotification.getCPtr, so only a CEventNotification wrapper can be
      // stored through this setter.
      neoapi_csharpPINVOKE.FeatureAccess_EventNotification_set(swigCPtr, CEventNotification.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Mirrors EventNotification for the CEventSelector type: the wrapper is built before the error
  /// check, and addReference is not called.
  /// </summary>
  public CEventSelector EventSelector {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSelector_get(swigCPtr);
      // A zero pointer still yields null; IntPtr.Zero gives ret == null, and the error check that
      // follows runs regardless.
      CEventSelector ret = (cPtr == IntPtr.Zero) ? null : new CEventSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
    set {
      // The setter's error handling matches every other setter in this file: one native call, then
      // one pending-error check.
      neoapi_csharpPINVOKE.FeatureAccess_EventSelector_set(swigCPtr, CEventSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// First of the Sensor1 group. The Sensor2 properties further down repeat these names, with 2 in
  /// place of 1, up to TriggerReady, and each has its own native entry points.
  /// </summary>
  public IntegerFeature EventSensor1ConcatenationAvailable {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ConcatenationAvailable_get(swigCPtr);
      // A pending error aborts the getter before the wrapper exists.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ConcatenationAvailable_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor1ConcatenationAvailable. The two are separate native features,
  /// so reading one does not read or refresh the other.
  /// </summary>
  public IntegerFeature EventSensor1ConcatenationAvailableTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ConcatenationAvailableTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // Without the null check, a zero pointer would cause a call on null; with it, the property
      // returns null.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ConcatenationAvailableTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Part of the Sensor1 integer group; its getter and setter have the same shape as its
  /// neighbours'.
  /// </summary>
  public IntegerFeature EventSensor1ConcatenationEmpty {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ConcatenationEmpty_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // The setter replaces the native feature with the handle of the IntegerFeature passed in.
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ConcatenationEmpty_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor1ConcatenationEmpty, with its own native getter and setter.
  /// </summary>
  public IntegerFeature EventSensor1ConcatenationEmptyTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ConcatenationEmptyTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ConcatenationEmptyTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor1 integer property. Its getter checks for a pending error before building the wrapper,
  /// unlike the two event-type properties above.
  /// </summary>
  public IntegerFeature EventSensor1ExposureEnd {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ExposureEnd_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // Passes only the wrapper's native handle; the IntegerFeature object itself is not kept
      // here.
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ExposureEnd_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor1ExposureEnd.
  /// </summary>
  public IntegerFeature EventSensor1ExposureEndTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ExposureEndTimestamp_get(swigCPtr);
      // The rethrow runs right after the native call, so a failure here never reaches the wrapper
      // constructor.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ExposureEndTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor1 integer property, backed by its own native getter and setter.
  /// </summary>
  public IntegerFeature EventSensor1ExposureStart {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ExposureStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ExposureStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor1ExposureStart.
  /// </summary>
  public IntegerFeature EventSensor1ExposureStartTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ExposureStartTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // addReference runs only on a non-null wrapper, as in every IntegerFeature getter here.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ExposureStartTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor1 integer property with the usual fetch, check, wrap and addReference sequence.
  /// </summary>
  public IntegerFeature EventSensor1ReadoutEnd {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ReadoutEnd_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ReadoutEnd_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor1ReadoutEnd.
  /// </summary>
  public IntegerFeature EventSensor1ReadoutEndTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ReadoutEndTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // Same setter shape as the rest: unwrap the handle, call native, rethrow any pending error.
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ReadoutEndTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor1 integer property, independent of the ReadoutEnd pair above.
  /// </summary>
  public IntegerFeature EventSensor1ReadoutStart {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ReadoutStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ReadoutStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor1ReadoutStart.
  /// </summary>
  public IntegerFeature EventSensor1ReadoutStartTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ReadoutStartTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1ReadoutStartTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor1 integer property. The Sensor2 TriggerReady property at the end of this file is its
  /// counterpart.
  /// </summary>
  public IntegerFeature EventSensor1TriggerReady {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1TriggerReady_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1TriggerReady_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor1TriggerReady.
  /// </summary>
  public IntegerFeature EventSensor1TriggerReadyTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1TriggerReadyTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1TriggerReadyTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor1 integer property. Unlike TriggerReady, it has no Sensor2 counterpart in this file.
  /// </summary>
  public IntegerFeature EventSensor1TriggerSkipped {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1TriggerSkipped_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1TriggerSkipped_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor1TriggerSkipped and the last Sensor1 property here.
  /// </summary>
  public IntegerFeature EventSensor1TriggerSkippedTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor1TriggerSkippedTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor1TriggerSkippedTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// First of the Sensor2 group. It calls the Sensor2 native entry points, so reading it never
  /// returns the Sensor1 feature of the same name.
  /// </summary>
  public IntegerFeature EventSensor2ConcatenationAvailable {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ConcatenationAvailable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // Null on a zero pointer, as everywhere: IntPtr.Zero gives ret == null, so the caller must
      // check before use.
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ConcatenationAvailable_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor2ConcatenationAvailable.
  /// </summary>
  public IntegerFeature EventSensor2ConcatenationAvailableTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ConcatenationAvailableTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ConcatenationAvailableTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor2 counterpart of EventSensor1ConcatenationEmpty.
  /// </summary>
  public IntegerFeature EventSensor2ConcatenationEmpty {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ConcatenationEmpty_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ConcatenationEmpty_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor2ConcatenationEmpty.
  /// </summary>
  public IntegerFeature EventSensor2ConcatenationEmptyTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ConcatenationEmptyTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ConcatenationEmptyTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor2 counterpart of EventSensor1ExposureEnd.
  /// </summary>
  public IntegerFeature EventSensor2ExposureEnd {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ExposureEnd_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ExposureEnd_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor2ExposureEnd.
  /// </summary>
  public IntegerFeature EventSensor2ExposureEndTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ExposureEndTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ExposureEndTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor2 counterpart of EventSensor1ExposureStart.
  /// </summary>
  public IntegerFeature EventSensor2ExposureStart {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ExposureStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ExposureStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor2ExposureStart.
  /// </summary>
  public IntegerFeature EventSensor2ExposureStartTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ExposureStartTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ExposureStartTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor2 counterpart of EventSensor1ReadoutEnd.
  /// </summary>
  public IntegerFeature EventSensor2ReadoutEnd {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ReadoutEnd_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ReadoutEnd_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor2ReadoutEnd.
  /// </summary>
  public IntegerFeature EventSensor2ReadoutEndTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ReadoutEndTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ReadoutEndTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor2 counterpart of EventSensor1ReadoutStart.
  /// </summary>
  public IntegerFeature EventSensor2ReadoutStart {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ReadoutStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ReadoutStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Timestamp partner of EventSensor2ReadoutStart.
  /// </summary>
  public IntegerFeature EventSensor2ReadoutStartTimestamp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ReadoutStartTimestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2ReadoutStartTimestamp_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }

  /// <summary>
  /// Sensor2 counterpart of EventSensor1TriggerReady and the last property in this part of the
  /// class.
  /// </summary>
  public IntegerFeature EventSensor2TriggerReady {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_EventSensor2TriggerReady_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // Each read builds a new non-owning IntegerFeature, tied to this object by addReference on
      // the next line.
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // Like every setter here, it forwards the handle and then checks for a pending native error.
      neoapi_csharpPINVOKE.FeatureAccess_EventSensor2TriggerReady_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
  }
}

}
