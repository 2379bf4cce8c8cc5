/*
 * Binds one camera enumeration feature to the managed AcquisitionStatusSelector enum, on top of
 * EnumerationFeature. Reads and writes go through Get and Set, which convert between the enum and
 * the int the native calls take; the Value property is only shorthand for them. Every native call
 * is followed by a check that rethrows an exception the native side left pending.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class CAcquisitionStatusSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CAcquisitionStatusSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CAcquisitionStatusSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CAcquisitionStatusSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CAcquisitionStatusSelector() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CAcquisitionStatusSelector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public NeoAPI.AcquisitionStatusSelector Value {
    set {
      // Assigning Value discards the returned wrapper, which owns no native memory.
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  public CAcquisitionStatusSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CAcquisitionStatusSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CAcquisitionStatusSelector(CAcquisitionStatusSelector feature) : this(neoapi_csharpPINVOKE.new_CAcquisitionStatusSelector__SWIG_1(CAcquisitionStatusSelector.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// (int)value passes the enum's underlying number unchanged. The result wraps the native return
  /// with ownership false, so disposing it never deletes the feature.
  /// </summary>
  public CAcquisitionStatusSelector Set(NeoAPI.AcquisitionStatusSelector value) {
    CAcquisitionStatusSelector ret = new CAcquisitionStatusSelector(neoapi_csharpPINVOKE.CAcquisitionStatusSelector_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public NeoAPI.AcquisitionStatusSelector Get() {
    // An int outside the enum's members still casts without error.
    NeoAPI.AcquisitionStatusSelector ret = (NeoAPI.AcquisitionStatusSelector)neoapi_csharpPINVOKE.CAcquisitionStatusSelector_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
