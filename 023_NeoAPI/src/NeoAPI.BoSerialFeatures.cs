/*
 * Wraps five serial-port enumeration settings of a camera as managed objects, each holding a
 * pointer to a native feature object reached through neoapi_csharpPINVOKE. A wrapper is built
 * either from a camera and a feature name or by copying another wrapper, and both of these paths
 * own the native object. Set instead returns a wrapper that does not own its native object. Values
 * cross the boundary as ints cast to and from the matching enum type, and after every native call
 * a pending native error is rethrown as a managed exception before any result is used. Dispose,
 * also run by the finalizer, deletes an owned native object at most once.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Data-bits setting; the four classes after it repeat the same handle, ownership and error pattern
/// for their own enum type.
/// </summary>
public class CboSerialConfigDataBits : EnumerationFeature {
  /// <summary>
  /// Pointer to this class's native object; the base class is given a separately upcast pointer, so
  /// the two handles may differ.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object: public constructors pass true,
  /// Set passes false.
  /// </summary>
  internal CboSerialConfigDataBits(global::System.IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboSerialConfigDataBits_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper yields a zero handle instead of throwing, so callers can pass null through to
  /// native code.
  /// </summary>
  internal static HandleRef getCPtr(CboSerialConfigDataBits obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~CboSerialConfigDataBits() {
    Dispose();
  }

  /// <summary>
  /// The lock serialises concurrent Dispose calls, so the native delete can run at most once for
  /// this object.
  /// </summary>
  public override void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete, so a second Dispose on this object cannot reach
          // the delete again.
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CboSerialConfigDataBits(swigCPtr);
        }
        // Zeroing the handle makes later calls skip the whole block, yet base.Dispose still runs
        // on every call.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Each get and set is a native round trip through Get or Set; nothing is cached on the managed
  /// side.
  /// </summary>
  public boSerialConfigDataBits Value {
    set {
      Set(value);
    }
    get {
      return Get();
    }
  }
  /// <summary>
  /// The native constructor receives the camera's handle; a null camera becomes a zero handle via
  /// CamBase.getCPtr.
  /// </summary>
  public CboSerialConfigDataBits(CamBase cam, String name) : this(neoapi_csharpPINVOKE.new_CboSerialConfigDataBits__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copying yields a new owning wrapper, so disposing the copy and the source deletes two separate
  /// native objects.
  /// </summary>
  public CboSerialConfigDataBits(CboSerialConfigDataBits feature) : this(neoapi_csharpPINVOKE.new_CboSerialConfigDataBits__SWIG_1(CboSerialConfigDataBits.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The enum is sent as its underlying int, and the returned wrapper does not own its native
  /// object, so disposing it only zeroes its handle.
  /// </summary>
  public CboSerialConfigDataBits Set(boSerialConfigDataBits value) {
    CboSerialConfigDataBits ret = new CboSerialConfigDataBits(neoapi_csharpPINVOKE.CboSerialConfigDataBits_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The native int is cast back without a range check, so an unknown native value arrives as an
  /// unnamed enum value.
  /// </summary>
  public boSerialConfigDataBits Get() {
    int ret = neoapi_csharpPINVOKE.CboSerialConfigDataBits_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (boSerialConfigDataBits)ret;
  }

}
/// <summary>
/// Parity setting, with the same lifecycle as the data-bits wrapper.
/// </summary>
public class CboSerialConfigParity : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// Upcasting happens before the base constructor runs, because the base needs its own view of the
  /// pointer.
  /// </summary>
  internal CboSerialConfigParity(global::System.IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboSerialConfigParity_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboSerialConfigParity obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CboSerialConfigParity() {
    Dispose();
  }

  public override void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CboSerialConfigParity(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public boSerialConfigParity Value {
    set {
      Set(value);
    }
    get {
      return Get();
    }
  }
  /// <summary>
  /// A pending native error is checked only after construction, so the exception is thrown from
  /// inside this constructor.
  /// </summary>
  public CboSerialConfigParity(CamBase cam, String name) : this(neoapi_csharpPINVOKE.new_CboSerialConfigParity__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CboSerialConfigParity(CboSerialConfigParity feature) : this(neoapi_csharpPINVOKE.new_CboSerialConfigParity__SWIG_1(CboSerialConfigParity.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// If the native call fails, the non-owning result wrapper is built first and then dropped when
  /// the pending exception is thrown.
  /// </summary>
  public CboSerialConfigParity Set(boSerialConfigParity value) {
    CboSerialConfigParity ret = new CboSerialConfigParity(neoapi_csharpPINVOKE.CboSerialConfigParity_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public boSerialConfigParity Get() {
    int ret = neoapi_csharpPINVOKE.CboSerialConfigParity_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (boSerialConfigParity)ret;
  }

}
/// <summary>
/// Stop-bits setting, following the same pattern.
/// </summary>
public class CboSerialConfigStopBits : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboSerialConfigStopBits(global::System.IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboSerialConfigStopBits_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboSerialConfigStopBits obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CboSerialConfigStopBits() {
    Dispose();
  }

  /// <summary>
  /// Dispose on a non-owning wrapper, such as one returned by Set, skips the delete but still
  /// clears the handle and suppresses finalization.
  /// </summary>
  public override void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CboSerialConfigStopBits(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public boSerialConfigStopBits Value {
    set {
      Set(value);
    }
    get {
      return Get();
    }
  }
  public CboSerialConfigStopBits(CamBase cam, String name) : this(neoapi_csharpPINVOKE.new_CboSerialConfigStopBits__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Passing null here sends a zero handle to the native copy constructor, because getCPtr maps
  /// null to zero.
  /// </summary>
  public CboSerialConfigStopBits(CboSerialConfigStopBits feature) : this(neoapi_csharpPINVOKE.new_CboSerialConfigStopBits__SWIG_1(CboSerialConfigStopBits.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CboSerialConfigStopBits Set(boSerialConfigStopBits value) {
    CboSerialConfigStopBits ret = new CboSerialConfigStopBits(neoapi_csharpPINVOKE.CboSerialConfigStopBits_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The pending-exception check runs before the cast, so a failed read never returns the int it
  /// received.
  /// </summary>
  public boSerialConfigStopBits Get() {
    int ret = neoapi_csharpPINVOKE.CboSerialConfigStopBits_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (boSerialConfigStopBits)ret;
  }

}
/// <summary>
/// Serial mode setting, following the same pattern.
/// </summary>
public class CboSerialMode : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboSerialMode(global::System.IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboSerialMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboSerialMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CboSerialMode() {
    Dispose();
  }

  public override void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CboSerialMode(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public boSerialMode Value {
    set {
      Set(value);
    }
    get {
      return Get();
    }
  }
  /// <summary>
  /// The feature name is passed to native code as given; any lookup failure surfaces through the
  /// pending-exception check.
  /// </summary>
  public CboSerialMode(CamBase cam, String name) : this(neoapi_csharpPINVOKE.new_CboSerialMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CboSerialMode(CboSerialMode feature) : this(neoapi_csharpPINVOKE.new_CboSerialMode__SWIG_1(CboSerialMode.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returning a wrapper lets callers chain another Set on the result.
  /// </summary>
  public CboSerialMode Set(boSerialMode value) {
    CboSerialMode ret = new CboSerialMode(neoapi_csharpPINVOKE.CboSerialMode_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public boSerialMode Get() {
    int ret = neoapi_csharpPINVOKE.CboSerialMode_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (boSerialMode)ret;
  }

}
/// <summary>
/// Serial selector setting, the last wrapper with this pattern.
/// </summary>
public class CboSerialSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboSerialSelector(global::System.IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboSerialSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboSerialSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CboSerialSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock (this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CboSerialSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public boSerialSelector Value {
    set {
      Set(value);
    }
    get {
      return Get();
    }
  }
  public CboSerialSelector(CamBase cam, String name) : this(neoapi_csharpPINVOKE.new_CboSerialSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The copy owns a new native object, independent of the source's ownership flag.
  /// </summary>
  public CboSerialSelector(CboSerialSelector feature) : this(neoapi_csharpPINVOKE.new_CboSerialSelector__SWIG_1(CboSerialSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CboSerialSelector Set(boSerialSelector value) {
    CboSerialSelector ret = new CboSerialSelector(neoapi_csharpPINVOKE.CboSerialSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Used by the Value getter, so reading Value can throw if the native read reports an error.
  /// </summary>
  public boSerialSelector Get() {
    int ret = neoapi_csharpPINVOKE.CboSerialSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (boSerialSelector)ret;
  }

}

}
