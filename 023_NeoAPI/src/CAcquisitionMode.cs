/*
 * Exposes one camera enumeration feature as the managed AcquisitionMode enum, built on
 * EnumerationFeature. Value forwards to Set and Get, which cast between the enum and the int the
 * native calls use and rethrow any pending native exception.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class CAcquisitionMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CAcquisitionMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CAcquisitionMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CAcquisitionMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CAcquisitionMode() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CAcquisitionMode(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public NeoAPI.AcquisitionMode Value {
    set {
      // The wrapper returned by Set is dropped here. It was created without ownership, so dropping
      // it frees nothing native.
      Set(value);
    } 
    get {
      return Get();
    } 
  }

  public CAcquisitionMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CAcquisitionMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CAcquisitionMode(CAcquisitionMode feature) : this(neoapi_csharpPINVOKE.new_CAcquisitionMode__SWIG_1(CAcquisitionMode.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns a wrapper built with ownership false, so disposing it leaves the native feature alive.
  /// This lets calls be chained without deleting the native object twice.
  /// </summary>
  public CAcquisitionMode Set(NeoAPI.AcquisitionMode value) {
    CAcquisitionMode ret = new CAcquisitionMode(neoapi_csharpPINVOKE.CAcquisitionMode_Set(swigCPtr, (int)value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public NeoAPI.AcquisitionMode Get() {
    // The cast does not check membership: a native value with no matching enum member still comes
    // back as that number.
    NeoAPI.AcquisitionMode ret = (NeoAPI.AcquisitionMode)neoapi_csharpPINVOKE.CAcquisitionMode_Get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
