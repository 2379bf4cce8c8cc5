/*
 * Describes one camera as reported by the native layer: identifiers, vendor and model, transport
 * type, the USB and GigE addressing fields, and whether it can be connected. A wrapper made
 * through a public constructor owns its native object, while one made through the internal
 * constructor with false only views it. Every property is read-only and goes back to the native
 * object on each access, then rethrows any exception the native call left pending.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class CamInfo : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper must delete the native object; being protected, subclasses can
  /// read or clear it.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// cMemoryOwn false produces a view whose Dispose never frees the native object.
  /// </summary>
  internal CamInfo(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null argument maps to a zero handle, so the copy constructor passes a null pointer to the
  /// native side.
  /// </summary>
  internal static HandleRef getCPtr(CamInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~CamInfo() {
    Dispose();
  }

  /// <summary>
  /// Virtual so subclasses can release their own state. The lock plus the flag cleared before
  /// delete_CamInfo mean repeated or concurrent calls free the native object at most once.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CamInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public CamInfo() : this(neoapi_csharpPINVOKE.new_CamInfo__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Copies through the native copy constructor rather than sharing the pointer; the new wrapper
  /// owns its copy.
  /// </summary>
  public CamInfo(CamInfo arg0) : this(neoapi_csharpPINVOKE.new_CamInfo__SWIG_1(CamInfo.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Nothing is cached: reading Id twice makes two native calls, and after Dispose the zeroed
  /// handle is what gets passed.
  /// </summary>
  public string Id {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_Id_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string ModelName {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_ModelName_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string SerialNumber {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_SerialNumber_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string TLType {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_TLType_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string VendorName {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_VendorName_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The USB and GigE fields come back as plain strings with no parsing here; for example, an
  /// address stays text rather than becoming an IPAddress.
  /// </summary>
  public string USB3VisionGUID {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_USB3VisionGUID_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string USBPortID {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_USBPortID_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string GevIpAddress {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_GevIpAddress_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string GevSubnetMask {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_GevSubnetMask_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string GevGateway {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_GevGateway_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string GevMACAddress {
    get {
      string ret = neoapi_csharpPINVOKE.CamInfo_GevMACAddress_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The only non-string field; since nothing is cached, it reflects the native object at the time
  /// of each read.
  /// </summary>
  public bool IsConnectable {
    get {
      bool ret = neoapi_csharpPINVOKE.CamInfo_IsConnectable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
