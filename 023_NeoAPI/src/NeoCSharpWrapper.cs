/*
 * Wraps eleven camera enumeration features, each as its own class over a native object reached
 * through neoapi_csharpPINVOKE. Every class follows one pattern. A constructor gets a native
 * pointer, either by camera and feature name or by copying another wrapper, keeps it in a
 * HandleRef and passes an upcast pointer to EnumerationFeature. Get and Set cross the boundary as
 * int and cast to or from the class's own enum. After each native call the pending-exception slot
 * is checked and rethrown as a managed exception. Dispose deletes the native object only while the
 * wrapper owns it, then clears the handle and calls the base.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Exposure-mode feature. The int read from or written to the native object maps to ExposureMode by
/// a plain cast, so any int the native side returns becomes an ExposureMode, whether or not it
/// names a member.
/// </summary>
public class CExposureMode : EnumerationFeature {
  /// <summary>
  /// Pointer to the native derived object. HandleRef keeps this wrapper reachable for the length of
  /// each native call, so the finalizer cannot delete the object while a call is still using it. It
  /// becomes a zero handle once disposed.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer converted to its base-class address, while this class keeps the
  /// original. cMemoryOwn decides whether Dispose deletes the native object: the public
  /// constructors pass true, and Set passes false for the pointer it gets back.
  /// </summary>
  internal CExposureMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CExposureMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Used when handing a wrapper to native code. A null wrapper maps to a zero handle instead of
  /// throwing here.
  /// </summary>
  internal static HandleRef getCPtr(CExposureMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Reached only when Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~CExposureMode() {
    Dispose();
  }

  public override void Dispose() {
    // The lock serializes an explicit Dispose with the finalizer or another thread, so the
    // check-then-delete below runs at most once per handle.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The ownership flag is cleared before the delete, so a later pass, such as the
          // finalizer after Dispose, can never delete the same object a second time.
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CExposureMode(swigCPtr);
        }
        // Zeroing the handle makes repeated Dispose calls skip this block. A non-owned handle is
        // dropped here without any delete.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // Runs after this level has let go of its pointer. By then the shared ownership flag is
      // already false.
      base.Dispose();
    }
  }

  /// <summary>
  /// Property form of Get and Set. The setter throws away the wrapper that Set returns.
  /// </summary>
  public ExposureMode Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  /// <summary>
  /// Binds to the feature called name on cam. The resulting native object is owned by this wrapper,
  /// so disposing it deletes it.
  /// </summary>
  public CExposureMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CExposureMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Makes a new, owned native object from another wrapper's object. A null feature sends a zero
  /// handle to the native copy call.
  /// </summary>
  public CExposureMode(CExposureMode feature) : this(neoapi_csharpPINVOKE.new_CExposureMode__SWIG_1(CExposureMode.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Writes the value as its int and wraps the returned pointer as non-owning, so disposing the
  /// result never deletes that native object.
  /// </summary>
  public CExposureMode Set(ExposureMode value) {
    // The wrapper is built before the pending check. If the native call failed, it is abandoned
    // unowned, and its finalizer deletes nothing.
    CExposureMode ret = new CExposureMode(neoapi_csharpPINVOKE.CExposureMode_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Reads the raw int. The enum cast does no range check, so a number outside ExposureMode's
  /// members comes back unchanged.
  /// </summary>
  public ExposureMode Get() {
    int ret = neoapi_csharpPINVOKE.CExposureMode_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (ExposureMode)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Same shape as CExposureMode, typed to FocalLengthStatus. Every read and write is an int cast
/// across the native boundary.
/// </summary>
public class CFocalLengthStatus : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// Owned or not is fixed here and read back in Dispose. A false value means this wrapper only
  /// borrows the pointer.
  /// </summary>
  internal CFocalLengthStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CFocalLengthStatus_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CFocalLengthStatus obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CFocalLengthStatus() {
    Dispose();
  }

  /// <summary>
  /// Delete happens only when the handle is non-zero and owned. Either way the handle is then
  /// zeroed and the base is disposed under the same lock.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CFocalLengthStatus(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public FocalLengthStatus Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  /// <summary>
  /// Looks up name on cam through the native layer. Any native error is rethrown right after the
  /// wrapper exists.
  /// </summary>
  public CFocalLengthStatus(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CFocalLengthStatus__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CFocalLengthStatus(CFocalLengthStatus feature) : this(neoapi_csharpPINVOKE.new_CFocalLengthStatus__SWIG_1(CFocalLengthStatus.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The value goes in as (int)value. The returned wrapper does not own its pointer, so it must not
  /// be relied on to free anything.
  /// </summary>
  public CFocalLengthStatus Set(FocalLengthStatus value) {
    CFocalLengthStatus ret = new CFocalLengthStatus(neoapi_csharpPINVOKE.CFocalLengthStatus_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The pending check comes before the cast, so a failed read throws instead of returning the raw
  /// number.
  /// </summary>
  public FocalLengthStatus Get() {
    int ret = neoapi_csharpPINVOKE.CFocalLengthStatus_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (FocalLengthStatus)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Focus-status feature with the same life cycle as the other wrappers in this namespace: an owned
/// object from the public constructors and a borrowed one from Set.
/// </summary>
public class CFocusStatus : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CFocusStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CFocusStatus_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns the stored HandleRef itself, not a copy of the pointer, so the wrapper stays alive
  /// during the call that receives it.
  /// </summary>
  internal static HandleRef getCPtr(CFocusStatus obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CFocusStatus() {
    Dispose();
  }

  /// <summary>
  /// Safe to call more than once. After the first call the handle is zero and the ownership flag is
  /// false, so later calls only repeat SuppressFinalize and base.Dispose.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CFocusStatus(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public FocusStatus Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  public CFocusStatus(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CFocusStatus__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copy constructor. The copy is owned and is freed independently of feature.
  /// </summary>
  public CFocusStatus(CFocusStatus feature) : this(neoapi_csharpPINVOKE.new_CFocusStatus__SWIG_1(CFocusStatus.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CFocusStatus Set(FocusStatus value) {
    // Set returns a new CFocusStatus each time. Two calls give two distinct wrappers even if the
    // native side returns the same pointer.
    CFocusStatus ret = new CFocusStatus(neoapi_csharpPINVOKE.CFocusStatus_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public FocusStatus Get() {
    int ret = neoapi_csharpPINVOKE.CFocusStatus_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (FocusStatus)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Gain-auto feature over GainAuto values. It is used like the others: construct from a camera and
/// name, then read or write Value.
/// </summary>
public class CGainAuto : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CGainAuto(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CGainAuto_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A disposed wrapper also yields a zero handle here, because Dispose replaces swigCPtr with one.
  /// </summary>
  internal static HandleRef getCPtr(CGainAuto obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// The finalizer goes through the same locked Dispose, so a forgotten Dispose still deletes an
  /// owned native object.
  /// </summary>
  ~CGainAuto() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CGainAuto(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public GainAuto Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  /// <summary>
  /// The camera pointer comes from CamBase.getCPtr. A null cam becomes a zero handle before the
  /// native constructor sees it.
  /// </summary>
  public CGainAuto(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CGainAuto__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CGainAuto(CGainAuto feature) : this(neoapi_csharpPINVOKE.new_CGainAuto__SWIG_1(CGainAuto.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CGainAuto Set(GainAuto value) {
    CGainAuto ret = new CGainAuto(neoapi_csharpPINVOKE.CGainAuto_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Reads the current native value as an int and casts it to GainAuto.
  /// </summary>
  public GainAuto Get() {
    int ret = neoapi_csharpPINVOKE.CGainAuto_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (GainAuto)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Gain-selector feature, typed to GainSelector. The enum value passes to native code as its
/// underlying int.
/// </summary>
public class CGainSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// The upcast pointer serves the base, while swigCPtr keeps the derived address that this class's
  /// native calls expect.
  /// </summary>
  internal CGainSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CGainSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CGainSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CGainSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        // Deleting only when owned keeps wrappers returned by Set from freeing an object that
        // another wrapper still owns.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CGainSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public GainSelector Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  public CGainSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CGainSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CGainSelector(CGainSelector feature) : this(neoapi_csharpPINVOKE.new_CGainSelector__SWIG_1(CGainSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Disposing the returned wrapper only zeroes its handle, because it was built with ownership
  /// false.
  /// </summary>
  public CGainSelector Set(GainSelector value) {
    CGainSelector ret = new CGainSelector(neoapi_csharpPINVOKE.CGainSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Pending native errors win over the value: the int is discarded and the exception is thrown.
  /// </summary>
  public GainSelector Get() {
    int ret = neoapi_csharpPINVOKE.CGainSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (GainSelector)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps the GevCCP enumeration feature the same way. All value traffic is an int cast in each
/// direction.
/// </summary>
public class CGevCCP : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CGevCCP(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CGevCCP_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CGevCCP obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CGevCCP() {
    Dispose();
  }

  /// <summary>
  /// The ownership flag lives in the base and is shared by both levels. Clearing it here keeps
  /// either level from deleting the object again.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CGevCCP(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public GevCCP Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  /// <summary>
  /// Owned native instance for the named feature on cam. Errors raised during native construction
  /// surface as the managed exception on the next line.
  /// </summary>
  public CGevCCP(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CGevCCP__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CGevCCP(CGevCCP feature) : this(neoapi_csharpPINVOKE.new_CGevCCP__SWIG_1(CGevCCP.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Example: Set(v) sends (int)v, then wraps whatever pointer comes back without owning it.
  /// </summary>
  public CGevCCP Set(GevCCP value) {
    CGevCCP ret = new CGevCCP(neoapi_csharpPINVOKE.CGevCCP_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public GevCCP Get() {
    int ret = neoapi_csharpPINVOKE.CGevCCP_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (GevCCP)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Feature wrapper for GevGVCPExtendedStatusCodesSelector values, with the same construction,
/// access and disposal rules as the rest of this namespace.
/// </summary>
public class CGevGVCPExtendedStatusCodesSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CGevGVCPExtendedStatusCodesSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CGevGVCPExtendedStatusCodesSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Native calls need the derived pointer, and this returns it, or a zero handle for null.
  /// </summary>
  internal static HandleRef getCPtr(CGevGVCPExtendedStatusCodesSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CGevGVCPExtendedStatusCodesSelector() {
    Dispose();
  }

  /// <summary>
  /// The order is: delete if owned, zero the handle, suppress finalization, then dispose the base.
  /// Reordering the base call first would let the base act while this level still held a live
  /// pointer.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CGevGVCPExtendedStatusCodesSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public GevGVCPExtendedStatusCodesSelector Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  public CGevGVCPExtendedStatusCodesSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CGevGVCPExtendedStatusCodesSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CGevGVCPExtendedStatusCodesSelector(CGevGVCPExtendedStatusCodesSelector feature) : this(neoapi_csharpPINVOKE.new_CGevGVCPExtendedStatusCodesSelector__SWIG_1(CGevGVCPExtendedStatusCodesSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native setter's result is wrapped, never owned. Keeping a reference to it does not keep
  /// the native object alive.
  /// </summary>
  public CGevGVCPExtendedStatusCodesSelector Set(GevGVCPExtendedStatusCodesSelector value) {
    CGevGVCPExtendedStatusCodesSelector ret = new CGevGVCPExtendedStatusCodesSelector(neoapi_csharpPINVOKE.CGevGVCPExtendedStatusCodesSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// An out-of-range int from native code still casts into this enum type without error.
  /// </summary>
  public GevGVCPExtendedStatusCodesSelector Get() {
    int ret = neoapi_csharpPINVOKE.CGevGVCPExtendedStatusCodesSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (GevGVCPExtendedStatusCodesSelector)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps the GevIPConfigurationStatus feature. Get reports the native value through the enum cast.
/// </summary>
public class CGevIPConfigurationStatus : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CGevIPConfigurationStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CGevIPConfigurationStatus_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CGevIPConfigurationStatus obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CGevIPConfigurationStatus() {
    Dispose();
  }

  /// <summary>
  /// The lock is held over the base call too, so base disposal is serialized with this level's
  /// teardown.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CGevIPConfigurationStatus(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public GevIPConfigurationStatus Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  public CGevIPConfigurationStatus(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CGevIPConfigurationStatus__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Makes an owned copy of feature's native object. The new wrapper and feature each free their
  /// own object.
  /// </summary>
  public CGevIPConfigurationStatus(CGevIPConfigurationStatus feature) : this(neoapi_csharpPINVOKE.new_CGevIPConfigurationStatus__SWIG_1(CGevIPConfigurationStatus.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CGevIPConfigurationStatus Set(GevIPConfigurationStatus value) {
    CGevIPConfigurationStatus ret = new CGevIPConfigurationStatus(neoapi_csharpPINVOKE.CGevIPConfigurationStatus_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The int-to-enum cast keeps unknown codes rather than rejecting them.
  /// </summary>
  public GevIPConfigurationStatus Get() {
    int ret = neoapi_csharpPINVOKE.CGevIPConfigurationStatus_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (GevIPConfigurationStatus)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Same pattern over GevSupportedOptionSelector.
/// </summary>
public class CGevSupportedOptionSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// ownMemory has the same role as cMemoryOwn in the other classes: it is forwarded to the base
  /// and decides deletion in Dispose.
  /// </summary>
  internal CGevSupportedOptionSelector(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.CGevSupportedOptionSelector_SWIGUpcast(cPtr), ownMemory) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CGevSupportedOptionSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CGevSupportedOptionSelector() {
    Dispose();
  }

  /// <summary>
  /// A wrapper built with ownMemory false reaches only the handle reset and the base call.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CGevSupportedOptionSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public GevSupportedOptionSelector Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  public CGevSupportedOptionSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CGevSupportedOptionSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CGevSupportedOptionSelector(CGevSupportedOptionSelector feature) : this(neoapi_csharpPINVOKE.new_CGevSupportedOptionSelector__SWIG_1(CGevSupportedOptionSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The result does not own its pointer. Its finalizer clears the handle and never deletes.
  /// </summary>
  public CGevSupportedOptionSelector Set(GevSupportedOptionSelector value) {
    CGevSupportedOptionSelector ret = new CGevSupportedOptionSelector(neoapi_csharpPINVOKE.CGevSupportedOptionSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public GevSupportedOptionSelector Get() {
    int ret = neoapi_csharpPINVOKE.CGevSupportedOptionSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (GevSupportedOptionSelector)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps the HDRGainRatioSelector feature in the same owned-or-borrowed scheme.
/// </summary>
public class CHDRGainRatioSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// ownMemory decides deletion in Dispose. The public constructors pass true, and Set passes
  /// false.
  /// </summary>
  internal CHDRGainRatioSelector(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.CHDRGainRatioSelector_SWIGUpcast(cPtr), ownMemory) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CHDRGainRatioSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CHDRGainRatioSelector() {
    Dispose();
  }

  /// <summary>
  /// A second Dispose finds a zero handle and skips the native delete, so disposing twice does no
  /// harm.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CHDRGainRatioSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public HDRGainRatioSelector Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  public CHDRGainRatioSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CHDRGainRatioSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// An independent owned copy. Disposing the source leaves this one valid, and disposing this one
  /// leaves the source valid.
  /// </summary>
  public CHDRGainRatioSelector(CHDRGainRatioSelector feature) : this(neoapi_csharpPINVOKE.new_CHDRGainRatioSelector__SWIG_1(CHDRGainRatioSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CHDRGainRatioSelector Set(HDRGainRatioSelector value) {
    CHDRGainRatioSelector ret = new CHDRGainRatioSelector(neoapi_csharpPINVOKE.CHDRGainRatioSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The native int is returned as HDRGainRatioSelector after the error check.
  /// </summary>
  public HDRGainRatioSelector Get() {
    int ret = neoapi_csharpPINVOKE.CHDRGainRatioSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (HDRGainRatioSelector)ret;
  }

}

}
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps HDRTonemappingCurvePresetSelector, the last of the eleven features. It follows the same
/// Get, Set and Dispose pattern as the others.
/// </summary>
public class CHDRTonemappingCurvePresetSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CHDRTonemappingCurvePresetSelector(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.CHDRTonemappingCurvePresetSelector_SWIGUpcast(cPtr), ownMemory) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CHDRTonemappingCurvePresetSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CHDRTonemappingCurvePresetSelector() {
    Dispose();
  }

  /// <summary>
  /// The ownership flag is cleared before the native delete and the handle zeroed after it, so
  /// neither a repeat call nor the finalizer frees the object twice.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CHDRTonemappingCurvePresetSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public HDRTonemappingCurvePresetSelector Value {
    set {
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  /// <summary>
  /// Owned wrapper for the named feature on cam. The pending-exception check turns native failures
  /// into managed exceptions.
  /// </summary>
  public CHDRTonemappingCurvePresetSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CHDRTonemappingCurvePresetSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CHDRTonemappingCurvePresetSelector(CHDRTonemappingCurvePresetSelector feature) : this(neoapi_csharpPINVOKE.new_CHDRTonemappingCurvePresetSelector__SWIG_1(CHDRTonemappingCurvePresetSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Sends (int)value and wraps the returned pointer as non-owning. If the call fails, that wrapper
  /// is left behind and the exception is thrown.
  /// </summary>
  public CHDRTonemappingCurvePresetSelector Set(HDRTonemappingCurvePresetSelector value) {
    CHDRTonemappingCurvePresetSelector ret = new CHDRTonemappingCurvePresetSelector(neoapi_csharpPINVOKE.CHDRTonemappingCurvePresetSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Reads as int and casts to HDRTonemappingCurvePresetSelector, with no check that the value
  /// names a member.
  /// </summary>
  public HDRTonemappingCurvePresetSelector Get() {
    int ret = neoapi_csharpPINVOKE.CHDRTonemappingCurvePresetSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (HDRTonemappingCurvePresetSelector)ret;
  }

}

}
