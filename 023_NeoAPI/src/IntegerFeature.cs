/*
 * Wraps a native integer feature, exposing its value along with the bounds, increment, unit and
 * representation the native object reports. It also mirrors the native selected-feature list into
 * a dictionary keyed by feature name, using the same iterator walk as EnumerationFeature. Each
 * accessor makes one native call and then rethrows any exception left pending by it, so nothing is
 * cached on the managed side except that dictionary.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class IntegerFeature : BaseFeature {
  private HandleRef swigCPtr;
  /// <summary>
  /// Holds the dictionary from the latest GetSelectedFeatureList call. It is null before the first
  /// call and is replaced, not cleared, on each later one.
  /// </summary>
  protected System.Collections.Generic.Dictionary<string, NeoAPI.Feature> selected_feature_list_;

  /// <summary>
  /// The base class receives the pointer upcast for it, while swigCPtr keeps the IntegerFeature
  /// pointer that every call in this class uses.
  /// </summary>
  internal IntegerFeature(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.IntegerFeature_SWIGUpcast(cPtr), ownMemory) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IntegerFeature obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IntegerFeature() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_IntegerFeature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public IntegerFeature(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_IntegerFeature__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public IntegerFeature(IntegerFeature feature) : this(neoapi_csharpPINVOKE.new_IntegerFeature__SWIG_1(IntegerFeature.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// An empty native list gives an empty dictionary, since begin equals end. A duplicate name makes
  /// Dictionary.Add throw ArgumentException. Each entry wraps its element pointer with false as the
  /// ownership argument.
  /// </summary>
  public virtual System.Collections.Generic.Dictionary<string, NeoAPI.Feature> GetSelectedFeatureList() {
    selected_feature_list_ = new System.Collections.Generic.Dictionary<string, NeoAPI.Feature>();
    IntPtr cPtr = neoapi_csharpPINVOKE.IntegerFeature_GetSelectedFeatureList(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntPtr itr = neoapi_csharpPINVOKE.FeatureList_begin(cPtr);
    IntPtr itrend = neoapi_csharpPINVOKE.FeatureList_end(cPtr);
    while(neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(itr, itrend) != false) {
      selected_feature_list_.Add(neoapi_csharpPINVOKE.FeatureListIterator_GetName(itr), new NeoAPI.Feature(neoapi_csharpPINVOKE.FeatureListIterator___ref__(itr), false));
      itr = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(itr);
    }
 
    // Deletes the two native iterators only after the loop has finished using them.
    neoapi_csharpPINVOKE.delete_FeatureListIterator(itrend);
    neoapi_csharpPINVOKE.delete_FeatureListIterator(itr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return selected_feature_list_;
  }

  /// <summary>
  /// Min, Max and Inc are each read from the native object on every access.
  /// </summary>
  public long Min {
    get {
      long ret = neoapi_csharpPINVOKE.IntegerFeature_Min_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public long Max {
    get {
      long ret = neoapi_csharpPINVOKE.IntegerFeature_Max_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public long Inc {
    get {
      long ret = neoapi_csharpPINVOKE.IntegerFeature_Inc_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Passes the value to the native call as given. Bounds from Min, Max and Inc are left to the
  /// native side, and any error it records is thrown by the check that follows.
  /// </summary>
  public long Value {
    set {
      neoapi_csharpPINVOKE.IntegerFeature_Value_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      long ret = neoapi_csharpPINVOKE.IntegerFeature_Value_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string Unit {
    get {
      string ret = neoapi_csharpPINVOKE.IntegerFeature_Unit_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string Representation {
    get {
      string ret = neoapi_csharpPINVOKE.IntegerFeature_Representation_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool IsSelector {
    get {
      bool ret = neoapi_csharpPINVOKE.IntegerFeature_IsSelector_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Read-only here, unlike Value; its text comes from the native object.
  /// </summary>
  public string ValueString {
    get {
      string ret = neoapi_csharpPINVOKE.IntegerFeature_ValueString_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
