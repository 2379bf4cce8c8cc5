/*
 * Wraps a native string feature, giving read and write access to its text and to the maximum
 * length reported natively. Like the other feature wrappers, it keeps a HandleRef to the native
 * object and deletes that object on Dispose only when it owns it. It rethrows pending native
 * exceptions after each call.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class StringFeature : BaseFeature {
  private HandleRef swigCPtr;

  internal StringFeature(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.StringFeature_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(StringFeature obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~StringFeature() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_StringFeature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public StringFeature(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_StringFeature__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copy constructor that builds a new owned native object from the given feature's pointer. A
  /// null argument passes a zero pointer, because getCPtr maps null to IntPtr.Zero.
  /// </summary>
  public StringFeature(StringFeature feature) : this(neoapi_csharpPINVOKE.new_StringFeature__SWIG_1(StringFeature.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public long MaxStringLength {
    get {
      long ret = neoapi_csharpPINVOKE.StringFeature_MaxStringLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The setter sends the string unchanged and does not compare it with MaxStringLength here. Any
  /// error the native side records is rethrown by the pending-exception check.
  /// </summary>
  public string ValueString {
    set {
      neoapi_csharpPINVOKE.StringFeature_ValueString_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = neoapi_csharpPINVOKE.StringFeature_ValueString_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
