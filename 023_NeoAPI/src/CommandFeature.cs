/*
 * Wraps a native command feature. Execute asks the native object to run the command, IsDone reads
 * its completion state from the native object, and ValueString gives its text form. As in the
 * other feature wrappers, ownership of the native object decides whether Dispose deletes it.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class CommandFeature : BaseFeature {
  private HandleRef swigCPtr;

  internal CommandFeature(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.CommandFeature_SWIGUpcast(cPtr), ownMemory) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CommandFeature obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CommandFeature() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CommandFeature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Creates and owns a new native feature for the named camera feature. A failure recorded
  /// natively during construction is thrown here, after the base constructors have already run.
  /// </summary>
  public CommandFeature(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CommandFeature__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public CommandFeature(CommandFeature feature) : this(neoapi_csharpPINVOKE.new_CommandFeature__SWIG_1(CommandFeature.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The returned wrapper is built with ownership false, so callers can chain or drop it without
  /// freeing the native command. IsDone can then be read separately.
  /// </summary>
  public virtual CommandFeature Execute() {
    CommandFeature ret = new CommandFeature(neoapi_csharpPINVOKE.CommandFeature_Execute(swigCPtr), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public bool IsDone {
    get {
      bool ret = neoapi_csharpPINVOKE.CommandFeature_IsDone_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string ValueString {
    get {
      string ret = neoapi_csharpPINVOKE.CommandFeature_ValueString_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
