/*
 * Wraps a native boolean camera feature so managed code can read and write it through a HandleRef
 * pointer. Each constructor and accessor makes one call into neoapi_csharpPINVOKE, then rethrows
 * any exception the native side left pending, so native failures surface as managed exceptions at
 * the call site.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class BoolFeature : BaseFeature {
  /// <summary>
  /// Native pointer as this type. The base constructor receives the upcast form. HandleRef keeps
  /// this wrapper from being collected while a platform invoke call is still using the pointer.
  /// </summary>
  private HandleRef swigCPtr;

  internal BoolFeature(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.BoolFeature_SWIGUpcast(cPtr), ownMemory) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(BoolFeature obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~BoolFeature() {
    Dispose();
  }

  /// <summary>
  /// Deletes the native object only when this wrapper owns it. The flag is cleared first, so a
  /// later Dispose or the finalizer skips the delete. The lock serialises that check across
  /// threads.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_BoolFeature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public BoolFeature(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_BoolFeature__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public BoolFeature(BoolFeature feature) : this(neoapi_csharpPINVOKE.new_BoolFeature__SWIG_1(BoolFeature.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Value {
    set {
      neoapi_csharpPINVOKE.BoolFeature_Value_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = neoapi_csharpPINVOKE.BoolFeature_Value_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string ValueString {
    get {
      string ret = neoapi_csharpPINVOKE.BoolFeature_ValueString_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
