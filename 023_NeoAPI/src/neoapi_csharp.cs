/*
 * Wraps a set of native camera enumeration features, one class per feature, converting between a
 * C# enum and the int that the native layer exchanges through neoapi_csharpPINVOKE. Every class
 * follows one pattern. A constructor binds the wrapper to a native object, either by camera and
 * feature name or by copying another wrapper. Get and Set pass straight through to native calls,
 * and Value exposes the pair as a property. After each native call the code checks a
 * pending-exception flag on neoapi_csharpPINVOKE and rethrows, so native errors surface as C#
 * exceptions on the calling thread. Native memory is freed only by Dispose or the finalizer, and
 * only by wrappers that own it.
 */
using System;
using System.Runtime.InteropServices;

namespace NeoAPI {

/// <summary>
/// Holds the ChunkSelector feature. The base EnumerationFeature receives the same native object
/// through an upcast pointer, so inherited members and this class act on one native instance.
/// </summary>
public class CChunkSelector : EnumerationFeature {
  /// <summary>
  /// Native pointer for this exact type. Wrapping it in a HandleRef keeps this wrapper reachable
  /// while a native call that takes it is still running. It is zeroed once the wrapper is disposed.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The base constructor runs first, with the upcast pointer and the ownership flag, and only then
  /// is the derived handle stored. cMemoryOwn true means this wrapper must delete the native
  /// object; false means it must not.
  /// </summary>
  internal CChunkSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CChunkSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets other wrappers pass this object to native calls. A null wrapper becomes a zero handle,
  /// which the native side receives as a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(CChunkSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization. It releases
  /// owned native memory when the wrapper is collected.
  /// </summary>
  ~CChunkSelector() {
    Dispose();
  }

  public override void Dispose() {
    // The lock serializes two Dispose calls, for example an explicit one and one from another
    // thread, so the native delete cannot run twice.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // Non-owning wrappers, such as the one Set returns, skip the delete and only drop their
        // handle.
        if (swigCMemOwn) {
          // Cleared before the delete, so any later Dispose, explicit or from the finalizer, finds
          // nothing left to free.
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CChunkSelector(swigCPtr);
        }
        // A zero handle makes repeat calls skip this whole block. Calls made on a disposed wrapper
        // then pass a null pointer to the native side.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // The base releases its own state last, after the derived native object is gone.
      base.Dispose();
    }
  }

  /// <summary>
  /// Property form of Get and Set. The setter discards the wrapper that Set returns.
  /// </summary>
  public ChunkSelector Value
  {
    get
    {
      return Get();
    }
    set
    {
      Set(value);
    }
  }

  /// <summary>
  /// Looks up the feature by name on the given camera, and the new wrapper owns the resulting
  /// native object. If the native side reports a failure, the pending exception is thrown right
  /// after construction.
  /// </summary>
  public CChunkSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CChunkSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copies another wrapper's feature into a new native object owned by this wrapper. A null
  /// argument is passed as a null pointer.
  /// </summary>
  public CChunkSelector(CChunkSelector feature) : this(neoapi_csharpPINVOKE.new_CChunkSelector__SWIG_1(CChunkSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Declared with new, so it hides the base Set: a call made through an EnumerationFeature
  /// reference runs the base method, not this one. The enum is sent to native code as its int
  /// value.
  /// </summary>
  public new CChunkSelector Set(ChunkSelector value) {
    // The returned wrapper does not own its pointer. Disposing it, or letting it be collected,
    // leaves the native object alive, so a call like f.Set(a).Get() frees nothing.
    CChunkSelector ret = new CChunkSelector(neoapi_csharpPINVOKE.CChunkSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Also declared with new; reads the current value from native code as an int.
  /// </summary>
  public new ChunkSelector Get() {
    int ret = neoapi_csharpPINVOKE.CChunkSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // The cast does not check the value. A native 7 with no member 7 in ChunkSelector becomes
    // (ChunkSelector)7, which Enum.IsDefined reports as false.
    return (ChunkSelector)ret;
  }

}

/// <summary>
/// Same pattern as CChunkSelector, for the ClConfiguration feature. Only the native entry points
/// and the enum type differ, so any change to lifetime handling must be repeated in every class
/// here.
/// </summary>
public class CClConfiguration : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// The upcast pointer and the derived pointer refer to one native object, and ownership is
  /// recorded once, in the base.
  /// </summary>
  internal CClConfiguration(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CClConfiguration_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CClConfiguration obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CClConfiguration() {
    Dispose();
  }

  /// <summary>
  /// Order matters here: delete the derived native object, zero the handle, stop finalization, then
  /// dispose the base.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CClConfiguration(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ClConfiguration Value
  {
    get
    {
      return Get();
    }
    set
    {
      Set(value);
    }
  }

  /// <summary>
  /// The native side decides what happens for an empty or unknown name, and any error it raises is
  /// thrown here.
  /// </summary>
  public CClConfiguration(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CClConfiguration__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CClConfiguration(CClConfiguration feature) : this(neoapi_csharpPINVOKE.new_CClConfiguration__SWIG_1(CClConfiguration.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CClConfiguration Set(ClConfiguration value) {
    // Wraps the result without ownership, as CChunkSelector.Set does.
    CClConfiguration ret = new CClConfiguration(neoapi_csharpPINVOKE.CClConfiguration_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new ClConfiguration Get() {
    int ret = neoapi_csharpPINVOKE.CClConfiguration_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // Unchecked cast from int to ClConfiguration.
    return (ClConfiguration)ret;
  }

}

/// <summary>
/// Wraps the ClTimeSlotsCount feature as an enum rather than as a number, and Value maps to that
/// enum's int exactly as in the other classes.
/// </summary>
public class CClTimeSlotsCount : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CClTimeSlotsCount(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CClTimeSlotsCount_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Static, so it can accept a null argument, which an instance method could not be called on.
  /// </summary>
  internal static HandleRef getCPtr(CClTimeSlotsCount obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Called on the finalizer thread. The lock and the zero-handle check inside Dispose stop it from
  /// repeating a delete that has already been done.
  /// </summary>
  ~CClTimeSlotsCount() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CClTimeSlotsCount(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Once finalization is suppressed, the finalizer will not run even when the wrapper is
      // collected later.
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ClTimeSlotsCount Value
  {
    get
    {
      return Get();
    }
    set
    {
      // Nothing is cached in the wrapper; each read or write of Value calls native code again.
      Set(value);
    }
  }

  public CClTimeSlotsCount(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CClTimeSlotsCount__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CClTimeSlotsCount(CClTimeSlotsCount feature) : this(neoapi_csharpPINVOKE.new_CClTimeSlotsCount__SWIG_1(CClTimeSlotsCount.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CClTimeSlotsCount Set(ClTimeSlotsCount value) {
    // (int)value passes any int, including values outside the enum's members such as
    // (ClTimeSlotsCount)99, and the native side decides how to treat them.
    CClTimeSlotsCount ret = new CClTimeSlotsCount(neoapi_csharpPINVOKE.CClTimeSlotsCount_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new ClTimeSlotsCount Get() {
    int ret = neoapi_csharpPINVOKE.CClTimeSlotsCount_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (ClTimeSlotsCount)ret;
  }

}

/// <summary>
/// Wraps the ColorTransformationAuto feature, following the same owning and non-owning rules as the
/// classes above.
/// </summary>
public class CColorTransformationAuto : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// Set calls this with false for the pointer it gets back; the public constructors call it with
  /// true.
  /// </summary>
  internal CColorTransformationAuto(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CColorTransformationAuto_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CColorTransformationAuto obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CColorTransformationAuto() {
    Dispose();
  }

  /// <summary>
  /// Overrides the base Dispose, so calling Dispose through an EnumerationFeature reference still
  /// reaches this code and the derived delete.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CColorTransformationAuto(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ColorTransformationAuto Value
  {
    get
    {
      // Each get calls native code, so two reads may differ if the native value changes between
      // them.
      return Get();
    }
    set
    {
      Set(value);
    }
  }

  public CColorTransformationAuto(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CColorTransformationAuto__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CColorTransformationAuto(CColorTransformationAuto feature) : this(neoapi_csharpPINVOKE.new_CColorTransformationAuto__SWIG_1(CColorTransformationAuto.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CColorTransformationAuto Set(ColorTransformationAuto value) {
    // If the native call reports an error, ret is already built around the returned pointer before
    // the throw. It owns nothing, so no native memory depends on it.
    CColorTransformationAuto ret = new CColorTransformationAuto(neoapi_csharpPINVOKE.CColorTransformationAuto_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new ColorTransformationAuto Get() {
    int ret = neoapi_csharpPINVOKE.CColorTransformationAuto_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (ColorTransformationAuto)ret;
  }

}

/// <summary>
/// Wraps the ColorTransformationFactoryListSelector feature, with the same lifecycle as the classes
/// above.
/// </summary>
public class CColorTransformationFactoryListSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CColorTransformationFactoryListSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CColorTransformationFactoryListSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns the stored HandleRef itself, so this wrapper stays reachable during the native call
  /// that receives it.
  /// </summary>
  internal static HandleRef getCPtr(CColorTransformationFactoryListSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CColorTransformationFactoryListSelector() {
    Dispose();
  }

  /// <summary>
  /// Can be called any number of times. Only the first call on an owning wrapper with a nonzero
  /// handle reaches the native delete.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CColorTransformationFactoryListSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ColorTransformationFactoryListSelector Value
  {
    get
    {
      return Get();
    }
    set
    {
      Set(value);
    }
  }

  /// <summary>
  /// The name is passed as a C# string; how it is marshalled is set by the declaration in
  /// neoapi_csharpPINVOKE.
  /// </summary>
  public CColorTransformationFactoryListSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CColorTransformationFactoryListSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CColorTransformationFactoryListSelector(CColorTransformationFactoryListSelector feature) : this(neoapi_csharpPINVOKE.new_CColorTransformationFactoryListSelector__SWIG_1(CColorTransformationFactoryListSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CColorTransformationFactoryListSelector Set(ColorTransformationFactoryListSelector value) {
    CColorTransformationFactoryListSelector ret = new CColorTransformationFactoryListSelector(neoapi_csharpPINVOKE.CColorTransformationFactoryListSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new ColorTransformationFactoryListSelector Get() {
    // Reads the selector value as an int, with no range check before the cast below.
    int ret = neoapi_csharpPINVOKE.CColorTransformationFactoryListSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (ColorTransformationFactoryListSelector)ret;
  }

}

/// <summary>
/// Wraps the ColorTransformationSelector feature with the same constructor, Get, Set and Dispose
/// sequence.
/// </summary>
public class CColorTransformationSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CColorTransformationSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CColorTransformationSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CColorTransformationSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CColorTransformationSelector() {
    Dispose();
  }

  /// <summary>
  /// Holding the lock on the wrapper itself means other code that locks this object will wait while
  /// disposal runs.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CColorTransformationSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ColorTransformationSelector Value
  {
    get
    {
      return Get();
    }
    set
    {
      // The setter ignores the non-owning wrapper that Set returns, and the garbage collector
      // reclaims it without a native delete.
      Set(value);
    }
  }

  public CColorTransformationSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CColorTransformationSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Builds an independent native copy, so disposing the source afterwards does not affect this
  /// wrapper.
  /// </summary>
  public CColorTransformationSelector(CColorTransformationSelector feature) : this(neoapi_csharpPINVOKE.new_CColorTransformationSelector__SWIG_1(CColorTransformationSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CColorTransformationSelector Set(ColorTransformationSelector value) {
    CColorTransformationSelector ret = new CColorTransformationSelector(neoapi_csharpPINVOKE.CColorTransformationSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new ColorTransformationSelector Get() {
    int ret = neoapi_csharpPINVOKE.CColorTransformationSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (ColorTransformationSelector)ret;
  }

}

/// <summary>
/// Wraps the ColorTransformationValueSelector feature, with lifetime rules identical to those
/// above.
/// </summary>
public class CColorTransformationValueSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  /// <summary>
  /// If cMemoryOwn is false, neither this class nor its Dispose will delete cPtr.
  /// </summary>
  internal CColorTransformationValueSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CColorTransformationValueSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CColorTransformationValueSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CColorTransformationValueSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CColorTransformationValueSelector(swigCPtr);
        }
        // Zeroing the handle here does not touch the base's upcast pointer; base.Dispose handles
        // that pointer.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ColorTransformationValueSelector Value
  {
    get
    {
      return Get();
    }
    set
    {
      Set(value);
    }
  }

  /// <summary>
  /// Throws after the wrapper is built if the native lookup failed, so the caller never receives
  /// the half-made object.
  /// </summary>
  public CColorTransformationValueSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CColorTransformationValueSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CColorTransformationValueSelector(CColorTransformationValueSelector feature) : this(neoapi_csharpPINVOKE.new_CColorTransformationValueSelector__SWIG_1(CColorTransformationValueSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CColorTransformationValueSelector Set(ColorTransformationValueSelector value) {
    CColorTransformationValueSelector ret = new CColorTransformationValueSelector(neoapi_csharpPINVOKE.CColorTransformationValueSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new ColorTransformationValueSelector Get() {
    int ret = neoapi_csharpPINVOKE.CColorTransformationValueSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // A value the enum does not define is still returned, not rejected.
    return (ColorTransformationValueSelector)ret;
  }

}

/// <summary>
/// Wraps the ComponentSelector feature. Value reads and writes through native code on every access.
/// </summary>
public class CComponentSelector : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CComponentSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CComponentSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero handle for null, so passing a missing selector into the copy constructor sends
  /// a null pointer to the native side.
  /// </summary>
  internal static HandleRef getCPtr(CComponentSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CComponentSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CComponentSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Finalization is suppressed even when the handle was already zero, so a repeat Dispose just
      // redoes this step and base.Dispose.
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ComponentSelector Value
  {
    get
    {
      return Get();
    }
    set
    {
      Set(value);
    }
  }

  public CComponentSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CComponentSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CComponentSelector(CComponentSelector feature) : this(neoapi_csharpPINVOKE.new_CComponentSelector__SWIG_1(CComponentSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Chaining through the returned wrapper keeps operating on the native object that the native set
  /// call returned.
  /// </summary>
  public new CComponentSelector Set(ComponentSelector value) {
    CComponentSelector ret = new CComponentSelector(neoapi_csharpPINVOKE.CComponentSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new ComponentSelector Get() {
    int ret = neoapi_csharpPINVOKE.CComponentSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (ComponentSelector)ret;
  }

}

/// <summary>
/// Wraps the CounterEventActivation feature, following the same pattern as every class above.
/// </summary>
public class CCounterEventActivation : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CCounterEventActivation(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CCounterEventActivation_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CCounterEventActivation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CCounterEventActivation() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      // The handle check comes before the ownership check, so a disposed non-owning wrapper still
      // skips straight to base.Dispose.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CCounterEventActivation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public CounterEventActivation Value
  {
    get
    {
      return Get();
    }
    set
    {
      Set(value);
    }
  }

  /// <summary>
  /// The camera is passed through CamBase.getCPtr, so a null camera reaches the native side as a
  /// null pointer, and any error raised there is thrown here.
  /// </summary>
  public CCounterEventActivation(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CCounterEventActivation__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CCounterEventActivation(CCounterEventActivation feature) : this(neoapi_csharpPINVOKE.new_CCounterEventActivation__SWIG_1(CCounterEventActivation.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CCounterEventActivation Set(CounterEventActivation value) {
    CCounterEventActivation ret = new CCounterEventActivation(neoapi_csharpPINVOKE.CCounterEventActivation_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new CounterEventActivation Get() {
    int ret = neoapi_csharpPINVOKE.CCounterEventActivation_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // Unchecked cast; compare with Enum.IsDefined before relying on the value being a named
    // member.
    return (CounterEventActivation)ret;
  }

}

/// <summary>
/// Wraps the CounterEventSource feature with the same owning constructors and non-owning Set
/// result.
/// </summary>
public class CCounterEventSource : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CCounterEventSource(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CCounterEventSource_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CCounterEventSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CCounterEventSource() {
    Dispose();
  }

  /// <summary>
  /// Serialized by the lock, so Dispose and the finalizer cannot both delete the native object.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CCounterEventSource(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public CounterEventSource Value
  {
    get
    {
      return Get();
    }
    set
    {
      // Assigning Value calls Set at once; any native error is thrown from the assignment.
      Set(value);
    }
  }

  public CCounterEventSource(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CCounterEventSource__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CCounterEventSource(CCounterEventSource feature) : this(neoapi_csharpPINVOKE.new_CCounterEventSource__SWIG_1(CCounterEventSource.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CCounterEventSource Set(CounterEventSource value) {
    // The enum becomes its int value before the native call, so the native side only ever sees a
    // plain number.
    CCounterEventSource ret = new CCounterEventSource(neoapi_csharpPINVOKE.CCounterEventSource_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new CounterEventSource Get() {
    int ret = neoapi_csharpPINVOKE.CCounterEventSource_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return (CounterEventSource)ret;
  }

}

/// <summary>
/// Wraps the CounterResetActivation feature, the last class here, sharing the pattern of all the
/// classes above.
/// </summary>
public class CCounterResetActivation : EnumerationFeature {
  private HandleRef swigCPtr;

  internal CCounterResetActivation(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CCounterResetActivation_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CCounterResetActivation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CCounterResetActivation() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Uses this class's own delete entry point; the upcast pointer held by the base is not
          // freed here.
          neoapi_csharpPINVOKE.delete_CCounterResetActivation(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public CounterResetActivation Value
  {
    get
    {
      return Get();
    }
    set
    {
      Set(value);
    }
  }

  public CCounterResetActivation(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CCounterResetActivation__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Ownership of the copy is independent of the source: even a non-owning source, such as a Set
  /// result, yields an owning copy.
  /// </summary>
  public CCounterResetActivation(CCounterResetActivation feature) : this(neoapi_csharpPINVOKE.new_CCounterResetActivation__SWIG_1(CCounterResetActivation.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public new CCounterResetActivation Set(CounterResetActivation value) {
    CCounterResetActivation ret = new CCounterResetActivation(neoapi_csharpPINVOKE.CCounterResetActivation_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public new CounterResetActivation Get() {
    int ret = neoapi_csharpPINVOKE.CCounterResetActivation_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // Returns whatever int the native side reported, cast to CounterResetActivation without
    // validation.
    return (CounterResetActivation)ret;
  }

}

}
