/*
 * Wraps a native floating-point camera feature and exposes its value, limits, increment, unit,
 * precision and text forms as properties, each forwarding to a native call through
 * neoapi_csharpPINVOKE. The object holds two native handles to the same object: its own
 * unconverted pointer for feature-specific calls, and an upcast pointer given to BaseFeature for
 * the shared properties. After every native call the pending-exception slot is checked, and any
 * stored error is rethrown in managed code. Dispose deletes the native object once and then lets
 * the base clear its own handle.
 */
using System;
using System.Runtime.InteropServices;

namespace NeoAPI {
/// <summary>
/// Class providing IFloat Double Features
/// </summary>
public class DoubleFeature : BaseFeature {
  /// <summary>
  /// Handle to the native object as this derived type. The base keeps a separate, private upcast
  /// handle, so disposal has to clear both.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The raw pointer is upcast before it reaches the base constructor. Base properties therefore
  /// act on the base view, while this class keeps the unconverted pointer for its own calls.
  /// </summary>
  internal DoubleFeature(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.DoubleFeature_SWIGUpcast(cPtr), ownMemory) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(DoubleFeature obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~DoubleFeature() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      // swigCMemOwn is the shared protected field, so clearing it here before base.Dispose runs
      // leaves the base to only zero its handle, and the native object is deleted exactly once. A
      // second Dispose finds both handles zero and does nothing.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_DoubleFeature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Passes the camera handle (zero if cam is null) and the name to the native constructor. The new
  /// wrapper owns the result, and any native error is rethrown before the constructor returns.
  /// </summary>
  public DoubleFeature(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_DoubleFeature__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public DoubleFeature(DoubleFeature feature) : this(neoapi_csharpPINVOKE.new_DoubleFeature__SWIG_1(DoubleFeature.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

/// <summary>
/// Getter and Setter Double Value of the Feature.
/// </summary>
  public double Value {
    set {
      // No range check against Min, Max or Inc happens on the managed side. Any native error is
      // rethrown on the next line.
      neoapi_csharpPINVOKE.DoubleFeature_Value_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } get {
      double ret = neoapi_csharpPINVOKE.DoubleFeature_Value_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Min Double Value of the Feature.
/// </summary>
  public double Min {
    get {
      double ret = neoapi_csharpPINVOKE.DoubleFeature_Min_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Max Double Value of the Feature.
/// </summary>
  public double Max {
    get {
      double ret = neoapi_csharpPINVOKE.DoubleFeature_Max_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The increment of the Feature.
/// </summary>
  public double Inc {
    get {
      double ret = neoapi_csharpPINVOKE.DoubleFeature_Inc_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Unit of the Feature.
/// </summary>
  public string Unit {
    get {
      string ret = neoapi_csharpPINVOKE.DoubleFeature_Unit_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Precision of the Feature.
/// </summary>
  public long Precision {
    get {
      long ret = neoapi_csharpPINVOKE.DoubleFeature_Precision_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Representation of the Feature.
/// </summary>
  public string Representation {
    get {
      string ret = neoapi_csharpPINVOKE.DoubleFeature_Representation_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The String Value of the Feature.
/// </summary>
  public string ValueString {
    get {
      string ret = neoapi_csharpPINVOKE.DoubleFeature_ValueString_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }
}
}
