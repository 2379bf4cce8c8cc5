/*
 * Wraps a native enumeration feature and serves as the base for the typed enum features. Besides
 * integer and string access to the value, it copies two native feature lists into managed
 * dictionaries keyed by name, walking each list with native begin and end iterators. The
 * dictionaries are kept in protected fields and replaced on each call. Their Feature values are
 * created with false as the ownership argument.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class EnumerationFeature : BaseFeature {
  private HandleRef swigCPtr;
  /// <summary>
  /// Holds the last result of GetEnumValueList and is null until that method first runs. Each call
  /// assigns a fresh dictionary rather than clearing the old one, so dictionaries handed out
  /// earlier keep their contents.
  /// </summary>
  protected System.Collections.Generic.Dictionary<string, NeoAPI.Feature> enum_value_list_;
  /// <summary>
  /// Holds the last result of GetSelectedFeatureList and follows the same replace-on-each-call
  /// rule.
  /// </summary>
  protected System.Collections.Generic.Dictionary<string, NeoAPI.Feature> selected_feature_list_;

  internal EnumerationFeature(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.EnumerationFeature_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(EnumerationFeature obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~EnumerationFeature() {
    Dispose();
  }

  /// <summary>
  /// Also runs from the finalizer. Clearing the ownership flag before the delete and then zeroing
  /// the pointer make a repeated call skip the delete at this level. base.Dispose then handles the
  /// upcast pointer.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_EnumerationFeature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public EnumerationFeature(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_EnumerationFeature__SWIG_0(CamBase.getCPtr(cam), name), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public EnumerationFeature(EnumerationFeature feature) : this(neoapi_csharpPINVOKE.new_EnumerationFeature__SWIG_1(EnumerationFeature.getCPtr(feature)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual System.Collections.Generic.Dictionary<string, NeoAPI.Feature> GetEnumValueList() {
    enum_value_list_ = new System.Collections.Generic.Dictionary<string, NeoAPI.Feature>();
    // The pending-exception check runs before cPtr is used, so a failed native call throws instead
    // of starting the walk.
    IntPtr cPtr = neoapi_csharpPINVOKE.EnumerationFeature_GetEnumValueList(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // Iterates from begin until not_equal matches the end iterator. An empty list has begin equal
    // to end, so the loop body never runs and an empty dictionary is returned.
    IntPtr itr = neoapi_csharpPINVOKE.FeatureList_begin(cPtr);
    IntPtr itrend = neoapi_csharpPINVOKE.FeatureList_end(cPtr);
        while(neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(itr, itrend) != false) {
      // Dictionary.Add throws ArgumentException if two entries share a name. Each value wraps the
      // element pointer with false as its ownership argument.
      enum_value_list_.Add(neoapi_csharpPINVOKE.FeatureListIterator_GetName(itr), new NeoAPI.Feature(neoapi_csharpPINVOKE.FeatureListIterator___ref__(itr), false));
      itr = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(itr);
    }
 
    // Both native iterators are deleted once the walk ends; a second pending-exception check
    // covers those calls.
    neoapi_csharpPINVOKE.delete_FeatureListIterator(itrend);
    neoapi_csharpPINVOKE.delete_FeatureListIterator(itr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return enum_value_list_;
  }

  public virtual System.Collections.Generic.Dictionary<string, NeoAPI.Feature> GetSelectedFeatureList() {
    selected_feature_list_ = new System.Collections.Generic.Dictionary<string, NeoAPI.Feature>();
    // Performs the same walk as GetEnumValueList, but over the native selected-feature list.
    IntPtr cPtr = neoapi_csharpPINVOKE.EnumerationFeature_GetSelectedFeatureList(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntPtr itr = neoapi_csharpPINVOKE.FeatureList_begin(cPtr);
    IntPtr itrend = neoapi_csharpPINVOKE.FeatureList_end(cPtr);
        while(neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(itr, itrend) != false) {
      selected_feature_list_.Add(neoapi_csharpPINVOKE.FeatureListIterator_GetName(itr), new NeoAPI.Feature(neoapi_csharpPINVOKE.FeatureListIterator___ref__(itr), false));
      itr = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(itr);
    }
 
    neoapi_csharpPINVOKE.delete_FeatureListIterator(itrend);
    neoapi_csharpPINVOKE.delete_FeatureListIterator(itr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return selected_feature_list_;
  }

  public bool IsSelector {
    get {
      bool ret = neoapi_csharpPINVOKE.EnumerationFeature_IsSelector_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Both setters here pass input straight to the native object. A rejected value surfaces through
  /// the pending-exception check that follows.
  /// </summary>
  public long ValueInt {
    set {
      neoapi_csharpPINVOKE.EnumerationFeature_ValueInt_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      long ret = neoapi_csharpPINVOKE.EnumerationFeature_ValueInt_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string ValueString {
    set {
      neoapi_csharpPINVOKE.EnumerationFeature_ValueString_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = neoapi_csharpPINVOKE.EnumerationFeature_ValueString_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
