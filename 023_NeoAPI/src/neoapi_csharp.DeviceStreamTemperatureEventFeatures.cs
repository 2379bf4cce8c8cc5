/*
 * Wraps eleven native enumeration features in managed classes derived from EnumerationFeature,
 * each keeping a HandleRef to its native object. A feature is built from a CamBase and a feature
 * name, or by copying another wrapper of the same type. Both of those paths give a wrapper that
 * owns its native object, while the wrappers returned by Set do not. Reads and writes pass the
 * enum as an int through neoapi_csharpPINVOKE, and after each public constructor, Set or Get call
 * an error recorded in SWIGPendingException is rethrown in managed code. Disposal, explicit or
 * from the finalizer, deletes the native object only while ownership is held, then zeroes the
 * handle and calls the base class.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Managed wrapper over one native enumeration feature. Every class below repeats this exact shape,
/// so a change to ownership or error handling here has to be mirrored in each of them.
/// </summary>
public class CDeviceStreamChannelEndianness : EnumerationFeature {
  /// <summary>
  /// Pointer to the native object as this derived type. The base class receives a separately upcast
  /// pointer, and this one is what the type-specific native calls below are given.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object: it is true from the public
  /// constructors and false for wrappers made by Set. The base gets the upcast view of cPtr so its
  /// own native calls see the type it expects.
  /// </summary>
  internal CDeviceStreamChannelEndianness(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceStreamChannelEndianness_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets other wrappers hand this feature to native code. A null wrapper becomes a zero handle
  /// instead of a NullReferenceException, so a null argument reaches the native side as a zero
  /// pointer.
  /// </summary>
  internal static HandleRef getCPtr(CDeviceStreamChannelEndianness obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization; it releases
  /// the native object through that same Dispose path.
  /// </summary>
  ~CDeviceStreamChannelEndianness() {
    Dispose();
  }

  /// <summary>
  /// Repeated calls do nothing extra: the ownership flag is cleared before the native delete and
  /// the handle is zeroed after it, so a second call skips the delete. The lock on this keeps two
  /// concurrent Dispose calls from both reaching the delete.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        // Non-owning wrappers, such as those returned by Set, only drop their handle here and
        // leave the native object alone.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceStreamChannelEndianness(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // base.Dispose runs with the lock still held and after this type's handle is already zero.
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Every access goes to native code: reading calls Get, and assigning calls Set and throws away
  /// the wrapper Set returns, so no value is cached on the managed side.
  /// </summary>
  public DeviceStreamChannelEndianness Value {
    get { return Get(); }
    set { Set(value); }
  }

  /// <summary>
  /// Creates an owning wrapper from cam and name; a null cam becomes a zero handle through
  /// CamBase.getCPtr. A native error is thrown here, after the this(...) chain has already stored
  /// the pointer.
  /// </summary>
  public CDeviceStreamChannelEndianness(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceStreamChannelEndianness__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copy constructor: the native copy call gets feature's pointer, and this wrapper takes
  /// ownership of whatever pointer that call returns.
  /// </summary>
  public CDeviceStreamChannelEndianness(CDeviceStreamChannelEndianness feature) : this(neoapi_csharpPINVOKE.new_CDeviceStreamChannelEndianness__SWIG_1(CDeviceStreamChannelEndianness.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The enum crosses as its underlying int, so a member whose value is 3 is sent as 3. The wrapper
  /// around the native result is non-owning and is built before the error check, so a pending error
  /// still throws instead of returning it.
  /// </summary>
  public CDeviceStreamChannelEndianness Set(DeviceStreamChannelEndianness value) {
    CDeviceStreamChannelEndianness ret = new CDeviceStreamChannelEndianness(neoapi_csharpPINVOKE.CDeviceStreamChannelEndianness_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The native int is cast straight to the enum. C# does not check such casts, so a number with no
  /// matching member comes back as an unnamed enum value, not as an exception.
  /// </summary>
  public DeviceStreamChannelEndianness Get() {
    DeviceStreamChannelEndianness ret = (DeviceStreamChannelEndianness)neoapi_csharpPINVOKE.CDeviceStreamChannelEndianness_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Same wrapper pattern as the class above, exposing a DeviceStreamChannelType value.
/// </summary>
public class CDeviceStreamChannelType : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// Like every internal constructor in this file, it makes no pending-exception check; only the
  /// public constructors, Set and Get look at SWIGPendingException.
  /// </summary>
  internal CDeviceStreamChannelType(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceStreamChannelType_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// The HandleRef keeps obj reachable while a native call that receives it is running, so the
  /// garbage collector cannot finalize obj partway through that call.
  /// </summary>
  internal static HandleRef getCPtr(CDeviceStreamChannelType obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDeviceStreamChannelType() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      // Zeroing the handle below is what makes a later Get or Set on this wrapper pass a zero
      // pointer rather than the deleted one.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceStreamChannelType(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Assigning Value throws the same exceptions as Set, because the setter only forwards to it.
  /// </summary>
  public DeviceStreamChannelType Value {
    get { return Get(); }
    set { Set(value); }
  }

  public CDeviceStreamChannelType(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceStreamChannelType__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// A null feature passes through getCPtr as a zero pointer; any error the native copy reports for
  /// it surfaces through the check below.
  /// </summary>
  public CDeviceStreamChannelType(CDeviceStreamChannelType feature) : this(neoapi_csharpPINVOKE.new_CDeviceStreamChannelType__SWIG_1(CDeviceStreamChannelType.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns a wrapper rather than void, and that wrapper has the same Set and Get, so calls can be
  /// chained on it; dropping it frees nothing because it never owns its pointer.
  /// </summary>
  public CDeviceStreamChannelType Set(DeviceStreamChannelType value) {
    CDeviceStreamChannelType ret = new CDeviceStreamChannelType(neoapi_csharpPINVOKE.CDeviceStreamChannelType_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Each call reads the native value again; nothing in this class remembers the last value that
  /// was set.
  /// </summary>
  public DeviceStreamChannelType Get() {
    DeviceStreamChannelType ret = (DeviceStreamChannelType)neoapi_csharpPINVOKE.CDeviceStreamChannelType_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Wrapper for a DeviceTLType value, built the same way as the classes above.
/// </summary>
public class CDeviceTLType : EnumerationFeature {
  /// <summary>
  /// Zero once Dispose has run; the methods below pass it to native code without checking it first.
  /// </summary>
  private HandleRef swigCPtr;

  internal CDeviceTLType(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceTLType_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceTLType obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer calls the public Dispose, which itself calls base.Dispose, so the base class is
  /// cleaned up on both the explicit and the finalizer path.
  /// </summary>
  ~CDeviceTLType() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        // Because swigCMemOwn is cleared before the delete, a delete that throws is not attempted
        // again by a later Dispose.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceTLType(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceTLType Value {
    get { return Get(); }
    set { Set(value); }
  }

  /// <summary>
  /// cam and name are both passed to the native constructor, and this wrapper owns whatever it
  /// returns.
  /// </summary>
  public CDeviceTLType(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceTLType__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceTLType(CDeviceTLType feature) : this(neoapi_csharpPINVOKE.new_CDeviceTLType__SWIG_1(CDeviceTLType.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// No check of value happens here; a native error comes back through SWIGPendingException and is
  /// thrown after the returned wrapper has been built.
  /// </summary>
  public CDeviceTLType Set(DeviceTLType value) {
    CDeviceTLType ret = new CDeviceTLType(neoapi_csharpPINVOKE.CDeviceTLType_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// If the native Get recorded an error, this throws instead of returning, so a caller never
  /// receives the number from a failed read.
  /// </summary>
  public DeviceTLType Get() {
    DeviceTLType ret = (DeviceTLType)neoapi_csharpPINVOKE.CDeviceTLType_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Holds a DeviceTapGeometry value through the same native pattern.
/// </summary>
public class CDeviceTapGeometry : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDeviceTapGeometry(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceTapGeometry_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Static so it can take null; an instance method could not handle the null case.
  /// </summary>
  internal static HandleRef getCPtr(CDeviceTapGeometry obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Not reached after an explicit Dispose, because that call suppressed finalization for this
  /// object.
  /// </summary>
  ~CDeviceTapGeometry() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      // A zero handle means the wrapper was already disposed or was built from a zero pointer, and
      // the whole release block is skipped.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceTapGeometry(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Reading Value twice makes two native calls and can give two different results if the native
  /// value changes in between.
  /// </summary>
  public DeviceTapGeometry Value {
    get { return Get(); }
    set { Set(value); }
  }

  public CDeviceTapGeometry(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceTapGeometry__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The copy has its own ownership flag set to true, so disposing the source feature deletes only
  /// the source's pointer, not this one's.
  /// </summary>
  public CDeviceTapGeometry(CDeviceTapGeometry feature) : this(neoapi_csharpPINVOKE.new_CDeviceTapGeometry__SWIG_1(CDeviceTapGeometry.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Wrappers returned here only zero their handle when disposed, since they never own the pointer
  /// they hold.
  /// </summary>
  public CDeviceTapGeometry Set(DeviceTapGeometry value) {
    CDeviceTapGeometry ret = new CDeviceTapGeometry(neoapi_csharpPINVOKE.CDeviceTapGeometry_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The cast is the only conversion between the native int and the enum, so both sides have to use
  /// the same numbers for each member.
  /// </summary>
  public DeviceTapGeometry Get() {
    DeviceTapGeometry ret = (DeviceTapGeometry)neoapi_csharpPINVOKE.CDeviceTapGeometry_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Wrapper for a DeviceTemperatureSelector value, following the same ownership and error rules as
/// the other classes.
/// </summary>
public class CDeviceTemperatureSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// The upcast call turns cPtr into the pointer EnumerationFeature works with, while the
  /// unconverted cPtr is kept here for the type-specific calls.
  /// </summary>
  internal CDeviceTemperatureSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceTemperatureSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceTemperatureSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDeviceTemperatureSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceTemperatureSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Runs even when the handle was already zero, so a repeated Dispose still reaches
      // base.Dispose every time.
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceTemperatureSelector Value {
    get { return Get(); }
    set { Set(value); }
  }

  /// <summary>
  /// Like the other public constructors, it looks for a pending native error only after the
  /// wrapper's fields are set.
  /// </summary>
  public CDeviceTemperatureSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceTemperatureSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceTemperatureSelector(CDeviceTemperatureSelector feature) : this(neoapi_csharpPINVOKE.new_CDeviceTemperatureSelector__SWIG_1(CDeviceTemperatureSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceTemperatureSelector Set(DeviceTemperatureSelector value) {
    CDeviceTemperatureSelector ret = new CDeviceTemperatureSelector(neoapi_csharpPINVOKE.CDeviceTemperatureSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Example: if the native call returns 1, the result is the enum member whose underlying value is
  /// 1, or an unnamed value if there is none.
  /// </summary>
  public DeviceTemperatureSelector Get() {
    DeviceTemperatureSelector ret = (DeviceTemperatureSelector)neoapi_csharpPINVOKE.CDeviceTemperatureSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Wrapper for a DeviceTemperatureStatus value; Value has a setter here even though the native side
/// decides what a write does.
/// </summary>
public class CDeviceTemperatureStatus : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDeviceTemperatureStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceTemperatureStatus_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceTemperatureStatus obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Same finalizer path as the other classes: it only does work when Dispose was never called
  /// explicitly.
  /// </summary>
  ~CDeviceTemperatureStatus() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceTemperatureStatus(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceTemperatureStatus Value {
    get { return Get(); }
    set { Set(value); }
  }

  /// <summary>
  /// Passing an empty name is not checked in managed code; the string goes to the native
  /// constructor as given.
  /// </summary>
  public CDeviceTemperatureStatus(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceTemperatureStatus__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceTemperatureStatus(CDeviceTemperatureStatus feature) : this(neoapi_csharpPINVOKE.new_CDeviceTemperatureStatus__SWIG_1(CDeviceTemperatureStatus.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Value's setter ignores the wrapper returned here; only direct callers of Set receive it.
  /// </summary>
  public CDeviceTemperatureStatus Set(DeviceTemperatureStatus value) {
    CDeviceTemperatureStatus ret = new CDeviceTemperatureStatus(neoapi_csharpPINVOKE.CDeviceTemperatureStatus_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public DeviceTemperatureStatus Get() {
    DeviceTemperatureStatus ret = (DeviceTemperatureStatus)neoapi_csharpPINVOKE.CDeviceTemperatureStatus_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Wrapper for a DeviceTemperatureStatusTransitionSelector value; it adds no members beyond the set
/// shared by every class in this file.
/// </summary>
public class CDeviceTemperatureStatusTransitionSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDeviceTemperatureStatusTransitionSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceTemperatureStatusTransitionSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceTemperatureStatusTransitionSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDeviceTemperatureStatusTransitionSelector() {
    Dispose();
  }

  /// <summary>
  /// Disposing a wrapper obtained from Set leaves the feature it came from untouched, because that
  /// wrapper's ownership flag is false.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceTemperatureStatusTransitionSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceTemperatureStatusTransitionSelector Value {
    get { return Get(); }
    set { Set(value); }
  }

  public CDeviceTemperatureStatusTransitionSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceTemperatureStatusTransitionSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The new wrapper is owning, so it must be disposed, or left to its finalizer, on its own, apart
  /// from the feature it was copied from.
  /// </summary>
  public CDeviceTemperatureStatusTransitionSelector(CDeviceTemperatureStatusTransitionSelector feature) : this(neoapi_csharpPINVOKE.new_CDeviceTemperatureStatusTransitionSelector__SWIG_1(CDeviceTemperatureStatusTransitionSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceTemperatureStatusTransitionSelector Set(DeviceTemperatureStatusTransitionSelector value) {
    CDeviceTemperatureStatusTransitionSelector ret = new CDeviceTemperatureStatusTransitionSelector(neoapi_csharpPINVOKE.CDeviceTemperatureStatusTransitionSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The pending-exception check has to follow the native call directly; skipping it would let the
  /// error stay recorded and be thrown by some later call instead.
  /// </summary>
  public DeviceTemperatureStatusTransitionSelector Get() {
    DeviceTemperatureStatusTransitionSelector ret = (DeviceTemperatureStatusTransitionSelector)neoapi_csharpPINVOKE.CDeviceTemperatureStatusTransitionSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Wrapper for a DeviceType value, in the same form as the classes above.
/// </summary>
public class CDeviceType : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDeviceType(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceType_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceType obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDeviceType() {
    Dispose();
  }

  /// <summary>
  /// Order matters: delete while the handle is still valid, then zero it, then suppress
  /// finalization, then base cleanup.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceType(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceType Value {
    get { return Get(); }
    set { Set(value); }
  }

  /// <summary>
  /// If the native constructor fails, the exception is thrown from this constructor after the
  /// owning pointer has already been stored.
  /// </summary>
  public CDeviceType(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceType__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceType(CDeviceType feature) : this(neoapi_csharpPINVOKE.new_CDeviceType__SWIG_1(CDeviceType.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceType Set(DeviceType value) {
    CDeviceType ret = new CDeviceType(neoapi_csharpPINVOKE.CDeviceType_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Goes through swigCPtr, so after Dispose this call passes a zero pointer to native code.
  /// </summary>
  public DeviceType Get() {
    DeviceType ret = (DeviceType)neoapi_csharpPINVOKE.CDeviceType_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Wrapper for an EventNotification value, with the same owning and non-owning rules as the other
/// classes.
/// </summary>
public class CEventNotification : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CEventNotification(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CEventNotification_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CEventNotification obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CEventNotification() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CEventNotification(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// The getter has no cache, so each read crosses into native code and may throw a pending
  /// exception.
  /// </summary>
  public EventNotification Value {
    get { return Get(); }
    set { Set(value); }
  }

  public CEventNotification(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CEventNotification__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CEventNotification(CEventNotification feature) : this(neoapi_csharpPINVOKE.new_CEventNotification__SWIG_1(CEventNotification.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The int cast means any EventNotification value, even one with no named member, is passed to
  /// native code unchanged.
  /// </summary>
  public CEventNotification Set(EventNotification value) {
    CEventNotification ret = new CEventNotification(neoapi_csharpPINVOKE.CEventNotification_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public EventNotification Get() {
    EventNotification ret = (EventNotification)neoapi_csharpPINVOKE.CEventNotification_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Wrapper for an EventSelector value, following the shared pattern.
/// </summary>
public class CEventSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CEventSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CEventSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CEventSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CEventSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CEventSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public EventSelector Value {
    get { return Get(); }
    set { Set(value); }
  }

  /// <summary>
  /// Each call with the same cam and name makes a separate owning wrapper; each of them deletes its
  /// own native pointer when disposed.
  /// </summary>
  public CEventSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CEventSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CEventSelector(CEventSelector feature) : this(neoapi_csharpPINVOKE.new_CEventSelector__SWIG_1(CEventSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The result wraps the pointer the native Set returns without owning it; do not rely on it
  /// outliving the wrapper Set was called on.
  /// </summary>
  public CEventSelector Set(EventSelector value) {
    CEventSelector ret = new CEventSelector(neoapi_csharpPINVOKE.CEventSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public EventSelector Get() {
    EventSelector ret = (EventSelector)neoapi_csharpPINVOKE.CEventSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

/// <summary>
/// Wrapper for an ExposureAuto value, the last of the classes built on this pattern.
/// </summary>
public class CExposureAuto : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CExposureAuto(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CExposureAuto_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CExposureAuto obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CExposureAuto() {
    Dispose();
  }

  /// <summary>
  /// Same release sequence as every other class here; changing it in one class and not the rest
  /// would make their lifetimes differ.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CExposureAuto(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ExposureAuto Value {
    get { return Get(); }
    set { Set(value); }
  }

  /// <summary>
  /// Ownership is true here, so this wrapper is responsible for deleting the native object it
  /// creates.
  /// </summary>
  public CExposureAuto(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CExposureAuto__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CExposureAuto(CExposureAuto feature) : this(neoapi_csharpPINVOKE.new_CExposureAuto__SWIG_1(CExposureAuto.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Value is cast to int and sent to native code; the error check runs before the non-owning
  /// wrapper is returned.
  /// </summary>
  public CExposureAuto Set(ExposureAuto value) {
    CExposureAuto ret = new CExposureAuto(neoapi_csharpPINVOKE.CExposureAuto_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The cast does not validate the returned number, so callers comparing against named
  /// ExposureAuto members should expect unnamed values to be possible.
  /// </summary>
  public ExposureAuto Get() {
    ExposureAuto ret = (ExposureAuto)neoapi_csharpPINVOKE.CExposureAuto_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
