/*
 * Wraps native camera features that hold an enumerated value, one class per feature, each derived
 * from EnumerationFeature. A wrapper is created from a camera and a feature name, or as a copy of
 * another wrapper, and in both cases it owns the native object it creates. Reads and writes go
 * through Get and Set. These call into neoapi_csharpPINVOKE with the class's own native pointer
 * and then rethrow any exception the native side left pending. Disposal, whether explicit or from
 * the finalizer, deletes the native object only when this wrapper owns it, then calls the base
 * Dispose.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds two views of one native object. The base is given the upcast pointer, and swigCPtr keeps
/// the derived pointer that this class's own native calls take.
/// </summary>
public class CCounterResetSource : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// cMemoryOwn decides whether Dispose deletes the native object: the public constructors pass
  /// true, while Set passes false for the wrapper it returns. The HandleRef names this wrapper as
  /// its owner, so the wrapper is kept alive while a native call that received the handle is
  /// running.
  /// </summary>
  internal CCounterResetSource(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CCounterResetSource_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so native calls get a null pointer rather than
  /// obj.swigCPtr throwing a NullReferenceException here.
  /// </summary>
  internal static HandleRef getCPtr(CCounterResetSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Lets the finalizer thread run Dispose; an owning wrapper that was never disposed deletes its
  /// native object at that point.
  /// </summary>
  ~CCounterResetSource() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      // A zero handle marks a wrapper that is already disposed, so a second Dispose skips the
      // native delete, such as the finalizer running after an explicit call.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before delete_CCounterResetSource, so the native object is deleted
          // at most once even if Dispose is re-entered on the same thread, which the lock allows.
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CCounterResetSource(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Once disposed explicitly, the finalizer is suppressed so it will not call Dispose again.
      // base.Dispose runs last, after this class has dropped its own handle.
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Assigning Value calls Set and discards the wrapper Set returns. Each read makes a new native
  /// call, so nothing is cached on the managed side.
  /// </summary>
  public CounterResetSource Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  /// <summary>
  /// cam and name go to the native constructor, and a null cam reaches it as a zero handle through
  /// CamBase.getCPtr. Native errors are held in SWIGPendingException and turn into a managed throw
  /// here.
  /// </summary>
  public  CCounterResetSource(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CCounterResetSource__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CCounterResetSource(CCounterResetSource feature) : this(neoapi_csharpPINVOKE.new_CCounterResetSource__SWIG_1(CCounterResetSource.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CCounterResetSource Set(CounterResetSource value) {
    // The returned wrapper is built with cMemoryOwn false, so disposing or finalizing it never
    // deletes the native object behind the returned pointer. For example, Set(x) sends (int)x, the
    // enum's underlying number, across the boundary.
    CCounterResetSource ret = new CCounterResetSource(neoapi_csharpPINVOKE.CCounterResetSource_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public CounterResetSource Get() {
    // The native int is cast back to the enum. C# accepts any int in that cast, so a number the
    // enum does not name comes back unchanged instead of failing.
    CounterResetSource ret = (CounterResetSource)neoapi_csharpPINVOKE.CCounterResetSource_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Uses the same ownership and two-pointer scheme as CCounterResetSource, for a feature whose value
/// is a CounterSelector.
/// </summary>
public class CCounterSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CCounterSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CCounterSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CCounterSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CCounterSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CCounterSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public CounterSelector Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  /// <summary>
  /// The pending-exception check runs only after the chained constructor has wrapped the native
  /// result. So a native error is thrown after the owning wrapper has already been built.
  /// </summary>
  public  CCounterSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CCounterSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CCounterSelector(CCounterSelector feature) : this(neoapi_csharpPINVOKE.new_CCounterSelector__SWIG_1(CCounterSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CCounterSelector Set(CounterSelector value) {
    // Set returns a new non-owning wrapper, not this. A chain such as f.Set(a).Set(b) therefore
    // applies the second call to whatever native object the first call returned, and dropping that
    // wrapper has no effect on the native side.
    CCounterSelector ret = new CCounterSelector(neoapi_csharpPINVOKE.CCounterSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public CounterSelector Get() {
    // If the native side returns 3, the result is (CounterSelector)3, whether or not the enum
    // names 3.
    CounterSelector ret = (CounterSelector)neoapi_csharpPINVOKE.CCounterSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumeration feature whose value is a CustomDataConfigurationMode; construction, disposal and
/// value access work as in the classes above.
/// </summary>
public class CCustomDataConfigurationMode : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// Base constructor arguments are evaluated before the body runs, so the upcast happens first and
  /// swigCPtr is assigned afterwards; both pointers come from the same cPtr.
  /// </summary>
  internal CCustomDataConfigurationMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CCustomDataConfigurationMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CCustomDataConfigurationMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CCustomDataConfigurationMode() {
    Dispose();
  }

  public override void Dispose() {
    // Locking on the instance serializes an explicit Dispose with a call from the finalizer
    // thread, so the check and the clearing of the handle happen together.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CCustomDataConfigurationMode(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public CustomDataConfigurationMode Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  public  CCustomDataConfigurationMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CCustomDataConfigurationMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The copy constructor reads the source's derived pointer through getCPtr and always owns the
  /// new native object, whatever the source's ownership. A null feature is passed on as a zero
  /// handle.
  /// </summary>
  public CCustomDataConfigurationMode(CCustomDataConfigurationMode feature) : this(neoapi_csharpPINVOKE.new_CCustomDataConfigurationMode__SWIG_1(CCustomDataConfigurationMode.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CCustomDataConfigurationMode Set(CustomDataConfigurationMode value) {
    CCustomDataConfigurationMode ret = new CCustomDataConfigurationMode(neoapi_csharpPINVOKE.CCustomDataConfigurationMode_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public CustomDataConfigurationMode Get() {
    CustomDataConfigurationMode ret = (CustomDataConfigurationMode)neoapi_csharpPINVOKE.CCustomDataConfigurationMode_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumeration feature whose value is a DecimationHorizontalMode, with its own derived native
/// pointer next to the base's upcast one.
/// </summary>
public class CDecimationHorizontalMode : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDecimationHorizontalMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDecimationHorizontalMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDecimationHorizontalMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDecimationHorizontalMode() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDecimationHorizontalMode(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// h.Value = m does the same as h.Set(m) with the result ignored, and reading h.Value is h.Get().
  /// </summary>
  public DecimationHorizontalMode Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  public  CDecimationHorizontalMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDecimationHorizontalMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDecimationHorizontalMode(CDecimationHorizontalMode feature) : this(neoapi_csharpPINVOKE.new_CDecimationHorizontalMode__SWIG_1(CDecimationHorizontalMode.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDecimationHorizontalMode Set(DecimationHorizontalMode value) {
    // The value goes out as its int form and the result is wrapped with ownership off. The
    // exception check comes after the wrapper exists, so a native failure still throws, and the
    // non-owning wrapper never deletes anything.
    CDecimationHorizontalMode ret = new CDecimationHorizontalMode(neoapi_csharpPINVOKE.CDecimationHorizontalMode_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public DecimationHorizontalMode Get() {
    DecimationHorizontalMode ret = (DecimationHorizontalMode)neoapi_csharpPINVOKE.CDecimationHorizontalMode_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumeration feature whose value is a DecimationVerticalMode; it follows the same lifecycle as
/// the other wrappers here.
/// </summary>
public class CDecimationVerticalMode : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDecimationVerticalMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDecimationVerticalMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDecimationVerticalMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDecimationVerticalMode() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDecimationVerticalMode(swigCPtr);
        }
        // The handle is zeroed whether or not the wrapper owned the object, so a non-owning
        // wrapper returned by Set also becomes inert after Dispose, without any native delete.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DecimationVerticalMode Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  public  CDecimationVerticalMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDecimationVerticalMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDecimationVerticalMode(CDecimationVerticalMode feature) : this(neoapi_csharpPINVOKE.new_CDecimationVerticalMode__SWIG_1(CDecimationVerticalMode.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDecimationVerticalMode Set(DecimationVerticalMode value) {
    // Because the returned wrapper does not own its pointer, the caller does not have to dispose
    // it to avoid freeing the feature twice.
    CDecimationVerticalMode ret = new CDecimationVerticalMode(neoapi_csharpPINVOKE.CDecimationVerticalMode_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public DecimationVerticalMode Get() {
    DecimationVerticalMode ret = (DecimationVerticalMode)neoapi_csharpPINVOKE.CDecimationVerticalMode_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumeration feature whose value is a DefectPixelListSelector, built on the same ownership rules
/// as the classes above.
/// </summary>
public class CDefectPixelListSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDefectPixelListSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDefectPixelListSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// This is how the copy constructor and other native calls turn a managed reference into a
  /// pointer, with null giving a zero handle.
  /// </summary>
  internal static HandleRef getCPtr(CDefectPixelListSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDefectPixelListSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDefectPixelListSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DefectPixelListSelector Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  public  CDefectPixelListSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDefectPixelListSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDefectPixelListSelector(CDefectPixelListSelector feature) : this(neoapi_csharpPINVOKE.new_CDefectPixelListSelector__SWIG_1(CDefectPixelListSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDefectPixelListSelector Set(DefectPixelListSelector value) {
    // Example: Set(v) where (int)v is 1 sends 1 to CDefectPixelListSelector_Set, then wraps the
    // returned pointer with cMemoryOwn false.
    CDefectPixelListSelector ret = new CDefectPixelListSelector(neoapi_csharpPINVOKE.CDefectPixelListSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public DefectPixelListSelector Get() {
    DefectPixelListSelector ret = (DefectPixelListSelector)neoapi_csharpPINVOKE.CDefectPixelListSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumeration feature whose value is a DeviceCharacterSet, following the same lifecycle as the
/// other wrappers in this file.
/// </summary>
public class CDeviceCharacterSet : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDeviceCharacterSet(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceCharacterSet_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceCharacterSet obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDeviceCharacterSet() {
    Dispose();
  }

  public override void Dispose() {
    // The lock protects the check-then-clear sequence on swigCPtr and the ownership flag from a
    // finalizer running on another thread.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceCharacterSet(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceCharacterSet Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  public  CDeviceCharacterSet(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceCharacterSet__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceCharacterSet(CDeviceCharacterSet feature) : this(neoapi_csharpPINVOKE.new_CDeviceCharacterSet__SWIG_1(CDeviceCharacterSet.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceCharacterSet Set(DeviceCharacterSet value) {
    CDeviceCharacterSet ret = new CDeviceCharacterSet(neoapi_csharpPINVOKE.CDeviceCharacterSet_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public DeviceCharacterSet Get() {
    // Every call reads the current native value; no managed copy is kept, so two reads in a row
    // can differ if the native value changed in between.
    DeviceCharacterSet ret = (DeviceCharacterSet)neoapi_csharpPINVOKE.CDeviceCharacterSet_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumeration feature whose value is a DeviceClockSelector, with the same two-pointer and
/// ownership handling as above.
/// </summary>
public class CDeviceClockSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDeviceClockSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceClockSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceClockSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDeviceClockSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceClockSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceClockSelector Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  /// <summary>
  /// An owning wrapper is created before the pending-exception check, so it is fully initialized
  /// even when the native side has recorded an error.
  /// </summary>
  public  CDeviceClockSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceClockSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceClockSelector(CDeviceClockSelector feature) : this(neoapi_csharpPINVOKE.new_CDeviceClockSelector__SWIG_1(CDeviceClockSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceClockSelector Set(DeviceClockSelector value) {
    CDeviceClockSelector ret = new CDeviceClockSelector(neoapi_csharpPINVOKE.CDeviceClockSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public DeviceClockSelector Get() {
    // The cast keeps whatever int the native call returns; a value outside the named
    // DeviceClockSelector members passes through unchanged.
    DeviceClockSelector ret = (DeviceClockSelector)neoapi_csharpPINVOKE.CDeviceClockSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumeration feature whose value is a DeviceFrontUARTSource; construction and disposal follow the
/// pattern of the other classes here.
/// </summary>
public class CDeviceFrontUARTSource : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDeviceFrontUARTSource(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceFrontUARTSource_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceFrontUARTSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Any cleanup left undone reaches Dispose from here; the zero-handle check there prevents a
  /// second delete after an explicit Dispose.
  /// </summary>
  ~CDeviceFrontUARTSource() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceFrontUARTSource(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceFrontUARTSource Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  public  CDeviceFrontUARTSource(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceFrontUARTSource__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceFrontUARTSource(CDeviceFrontUARTSource feature) : this(neoapi_csharpPINVOKE.new_CDeviceFrontUARTSource__SWIG_1(CDeviceFrontUARTSource.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceFrontUARTSource Set(DeviceFrontUARTSource value) {
    // The enum is narrowed to int for the native call, and the result is a non-owning wrapper
    // whose disposal leaves the native object in place.
    CDeviceFrontUARTSource ret = new CDeviceFrontUARTSource(neoapi_csharpPINVOKE.CDeviceFrontUARTSource_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public DeviceFrontUARTSource Get() {
    DeviceFrontUARTSource ret = (DeviceFrontUARTSource)neoapi_csharpPINVOKE.CDeviceFrontUARTSource_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumeration feature whose value is a DeviceLicense, the last of the wrappers sharing this
/// ownership and exception scheme.
/// </summary>
public class CDeviceLicense : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CDeviceLicense(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CDeviceLicense_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CDeviceLicense obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CDeviceLicense() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CDeviceLicense(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public DeviceLicense Value { set {
    Set(value);
    }
    get {
      return Get();
    }
  }

  /// <summary>
  /// Ownership is true here, so this wrapper's Dispose, or its finalizer, deletes the native object
  /// created for cam and name.
  /// </summary>
  public  CDeviceLicense(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CDeviceLicense__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceLicense(CDeviceLicense feature) : this(neoapi_csharpPINVOKE.new_CDeviceLicense__SWIG_1(CDeviceLicense.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CDeviceLicense Set(DeviceLicense value) {
    CDeviceLicense ret = new CDeviceLicense(neoapi_csharpPINVOKE.CDeviceLicense_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// If the native side returns 0, the result is (DeviceLicense)0, which is also the default value
  /// of any C# enum, whether or not 0 is a named member.
  /// </summary>
  public DeviceLicense Get() {
    DeviceLicense ret = (DeviceLicense)neoapi_csharpPINVOKE.CDeviceLicense_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
