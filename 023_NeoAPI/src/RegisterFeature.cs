/*
 * Wraps a native register feature that moves raw bytes between a managed byte array and the native
 * register, and reports the register's length and address. The get and set calls hand the array
 * and an explicit length to the native side. They return a non-owning wrapper, so the same feature
 * can be chained without being deleted twice.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class RegisterFeature : BaseFeature {
  private HandleRef swigCPtr;

  internal RegisterFeature(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.RegisterFeature_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(RegisterFeature obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~RegisterFeature() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_RegisterFeature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public RegisterFeature(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_RegisterFeature__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public RegisterFeature(RegisterFeature feature) : this(neoapi_csharpPINVOKE.new_RegisterFeature__SWIG_1(RegisterFeature.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// buffer and length are passed to the native call as given. RegisterLength returns the native
  /// register length as a ulong, the same type as length here.
  /// </summary>
  public virtual RegisterFeature GetRegister(byte[] buffer, ulong length) {
    RegisterFeature ret = new RegisterFeature(neoapi_csharpPINVOKE.RegisterFeature_GetRegister(swigCPtr, buffer, length), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Mirrors GetRegister, with data flowing from buffer to the native register. The result is
  /// wrapped with ownership false.
  /// </summary>
  public virtual RegisterFeature SetRegister(byte[] buffer, ulong length) {
    RegisterFeature ret = new RegisterFeature(neoapi_csharpPINVOKE.RegisterFeature_SetRegister(swigCPtr, buffer, length), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public ulong RegisterLength {
    get {
      ulong ret = neoapi_csharpPINVOKE.RegisterFeature_RegisterLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// RegisterLength and RegisterAddress are both unsigned 64-bit values read from the native object
  /// on each access.
  /// </summary>
  public ulong RegisterAddress {
    get {
      ulong ret = neoapi_csharpPINVOKE.RegisterFeature_RegisterAddress_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
