/*
 * Wraps native ColorMatrix, ConverterSettings, NeoEvent and NeoEventCallback objects behind
 * disposable C# classes, each holding a native pointer plus a flag saying whether the wrapper owns
 * it. Every call goes through neoapi_csharpPINVOKE, and right after it the code checks
 * SWIGPendingException.Pending and throws what Retrieve returns, so native errors surface as C#
 * exceptions. ConverterSettings exposes its fields as properties that read and write the native
 * object, including a ColorMatrix. NeoEventCallback also registers a delegate with the native
 * object so that native code can call back into an overridden EventCallback.
 */
using System;
using System.Runtime.InteropServices;

namespace NeoAPI {

/// <summary>
/// Wraps a native matrix of nine gain values, each chosen by a Gain value passed to the native side
/// as an int.
/// </summary>
public class ColorMatrix : IDisposable {
  /// <summary>
  /// Pairs the native pointer with this wrapper; HandleRef keeps the wrapper from being collected
  /// while a platform invoke call that received it is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only when this wrapper created the native object; Dispose deletes the native object only
  /// in that case.
  /// </summary>
  protected bool swigCMemOwn;

  internal ColorMatrix(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ColorMatrix obj) {
    // A null wrapper becomes a zero handle, so native code receives a null pointer instead of the
    // call failing in C#.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Lets an owned native object be deleted even when the caller never disposes the wrapper.
  /// </summary>
  ~ColorMatrix() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock stops two threads (or a thread and the finalizer) from deleting the same native
    // object.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete, so a repeated Dispose can never delete twice.
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_ColorMatrix(swigCPtr);
        }
        // Zeroing the handle makes later Dispose calls skip all native work.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates a new native matrix that this wrapper owns and deletes on Dispose.
  /// </summary>
  public ColorMatrix() : this(neoapi_csharpPINVOKE.new_ColorMatrix__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copies arg0 on the native side; the copy is owned by the new wrapper, and a null arg0 passes a
  /// zero pointer.
  /// </summary>
  public ColorMatrix(ColorMatrix arg0) : this(neoapi_csharpPINVOKE.new_ColorMatrix__SWIG_1(ColorMatrix.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual double GetValue(ColorMatrix.Gain gain_selector) {
    // The enum is passed by its number, e.g. Gain21 sends 7; the value names map to row*3+column,
    // so Gain12 is 1*3+2 = 5.
    double ret = neoapi_csharpPINVOKE.ColorMatrix_GetValue(swigCPtr, (int)gain_selector);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual ColorMatrix SetValue(ColorMatrix.Gain gain_selector, double value) {
    // The returned wrapper is non-owning, so disposing it never deletes the native object behind
    // the returned pointer.
    ColorMatrix ret = new ColorMatrix(neoapi_csharpPINVOKE.ColorMatrix_SetValue(swigCPtr, (int)gain_selector, value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public enum Gain {
    Gain00 = 0,
    Gain01 = 1,
    Gain02 = 2,
    Gain10 = 3,
    Gain11 = 4,
    Gain12 = 5,
    Gain20 = 6,
    Gain21 = 7,
    Gain22 = 8
  }

}

/// <summary>
/// Each property forwards straight to a native getter or setter, so values live only in the native
/// object, not in C# fields.
/// </summary>
public class ConverterSettings : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ConverterSettings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ConverterSettings obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ConverterSettings() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_ConverterSettings(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ConverterSettings() : this(neoapi_csharpPINVOKE.new_ConverterSettings__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public ConverterSettings(ConverterSettings arg0) : this(neoapi_csharpPINVOKE.new_ConverterSettings__SWIG_1(ConverterSettings.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The string is marshalled to and from the native side on every access; nothing is cached in the
  /// wrapper.
  /// </summary>
  public string DebayerFormat {
    set {
      neoapi_csharpPINVOKE.ConverterSettings_DebayerFormat_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = neoapi_csharpPINVOKE.ConverterSettings_DebayerFormat_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ConverterSettings.Sharpening SharpeningMode {
    set {
      // The enum is sent as its int value, e.g. Adaptive sends 2.
      neoapi_csharpPINVOKE.ConverterSettings_SharpeningMode_set(swigCPtr, (int)value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The native int is cast back without range checks, so an unknown number yields an
      // undeclared Sharpening value.
      ConverterSettings.Sharpening ret = (ConverterSettings.Sharpening)neoapi_csharpPINVOKE.ConverterSettings_SharpeningMode_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ConverterSettings.Demosaicing DemosaicingMethod {
    set {
      neoapi_csharpPINVOKE.ConverterSettings_DemosaicingMethod_set(swigCPtr, (int)value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // As with SharpeningMode, an unlisted native number casts to an undeclared Demosaicing
      // value.
      ConverterSettings.Demosaicing ret = (ConverterSettings.Demosaicing)neoapi_csharpPINVOKE.ConverterSettings_DemosaicingMethod_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public uint SharpeningFactor {
    set {
      neoapi_csharpPINVOKE.ConverterSettings_SharpeningFactor_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      uint ret = neoapi_csharpPINVOKE.ConverterSettings_SharpeningFactor_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public uint SharpeningSensitivityThreshold {
    set {
      neoapi_csharpPINVOKE.ConverterSettings_SharpeningSensitivityThreshold_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      uint ret = neoapi_csharpPINVOKE.ConverterSettings_SharpeningSensitivityThreshold_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ColorMatrix ColorTransformationMatrix {
    set {
      // A null matrix is sent as a zero pointer.
      neoapi_csharpPINVOKE.ConverterSettings_ColorTransformationMatrix_set(swigCPtr, ColorMatrix.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.ConverterSettings_ColorTransformationMatrix_get(swigCPtr);
      // The returned matrix is wrapped with ownership false, so disposing it leaves the native
      // object behind the returned pointer to the settings that own it.
      ColorMatrix ret = (cPtr == IntPtr.Zero) ? null : new ColorMatrix(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Values 0 to 2 are what DemosaicingMethod sends to the native setter.
  /// </summary>
  public enum Demosaicing {
    Bilinear3x3 = 0,
    Baumer5x5 = 1,
    NearestNeighbor = 2
  }

  /// <summary>
  /// Values 0 to 3 are what SharpeningMode sends to the native setter.
  /// </summary>
  public enum Sharpening {
    Off = 0,
    Global = 1,
    Adaptive = 2,
    ActiveNoiseReduction = 3
  }

}

/// <summary>
/// Read-only view of a native event; every property queries the native object on each access.
/// </summary>
public class NeoEvent : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal NeoEvent(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(NeoEvent obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~NeoEvent() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_NeoEvent(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates an owned native event; events handed to callbacks are instead wrapped without
  /// ownership.
  /// </summary>
  public NeoEvent() : this(neoapi_csharpPINVOKE.new_NeoEvent__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public NeoEvent(NeoEvent arg0) : this(neoapi_csharpPINVOKE.new_NeoEvent__SWIG_1(NeoEvent.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Lets a caller check whether the event carries data before reading CameraId, Name, Timestamp or
  /// Id.
  /// </summary>
  public bool IsEmpty {
    get {
      bool ret = neoapi_csharpPINVOKE.NeoEvent_IsEmpty_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string CameraId {
    get {
      string ret = neoapi_csharpPINVOKE.NeoEvent_CameraId_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string Name {
    get {
      string ret = neoapi_csharpPINVOKE.NeoEvent_Name_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ulong Timestamp {
    get {
      ulong ret = neoapi_csharpPINVOKE.NeoEvent_Timestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ulong Id {
    get {
      ulong ret = neoapi_csharpPINVOKE.NeoEvent_Id_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

/// <summary>
/// Base class for receiving native events: a subclass overrides EventCallback, and the constructor
/// registers that override with the native object.
/// </summary>
public class NeoEventCallback : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal NeoEventCallback(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(NeoEventCallback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~NeoEventCallback() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_NeoEventCallback(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Signature native code uses to call back, passing the raw event pointer.
  /// </summary>
  public delegate void SwigDelegateNeoEventCallback_0(IntPtr arg0);
  /// <summary>
  /// Holds the delegate for as long as this wrapper lives; without the field the delegate could be
  /// collected while native code still holds its function pointer.
  /// </summary>
  private SwigDelegateNeoEventCallback_0 swigDelegate0;

  public NeoEventCallback() : this(neoapi_csharpPINVOKE.new_NeoEventCallback(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // Registration must follow the native construction above because it needs swigCPtr to be set.
    SwigDirectorConnect();
  }

  public virtual void EventCallback(NeoEvent arg0) {
    // Picks one of two native entry points according to whether the runtime type overrides
    // EventCallback.
    if (SwigDerivedClassHasMethod("EventCallback", swigMethodTypes0)) neoapi_csharpPINVOKE.NeoEventCallback_EventCallbackSwigExplicitNeoEventCallback(swigCPtr, NeoEvent.getCPtr(arg0)); else neoapi_csharpPINVOKE.NeoEventCallback_EventCallback(swigCPtr, NeoEvent.getCPtr(arg0));
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    // With no override, swigDelegate0 stays null and a null delegate is registered.
    if (SwigDerivedClassHasMethod("EventCallback", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateNeoEventCallback_0(SwigDirectorEventCallback);
    neoapi_csharpPINVOKE.NeoEventCallback_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // Looks up EventCallback(NeoEvent) on the runtime type, public or not; for a plain
    // NeoEventCallback the declaring type is NeoEventCallback itself, which is not its own
    // subclass, so the result is false.
    return GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null).DeclaringType.IsSubclassOf(typeof(NeoEventCallback));
  }

  /// <summary>
  /// Native code enters here; the event is wrapped without ownership, so disposing it from the
  /// override leaves the native event in place.
  /// </summary>
  private void SwigDirectorEventCallback(IntPtr arg0) {
    try {
      EventCallback(new NeoEvent(arg0, false));
    }
    catch (Exception ex)
    {
      // Exceptions from the override are passed to NeoTrace.Error with the message, assembly name,
      // this method's name and this object instead of propagating back into native code.
      NeoTrace trace = new NeoTrace();
      trace.Error("Catched unhandled exception! Message: " + ex.Message, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, this);
    }  }

  /// <summary>
  /// Parameter list that selects the single-NeoEvent overload of EventCallback in the reflection
  /// lookup.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(NeoEvent) };
}

}
