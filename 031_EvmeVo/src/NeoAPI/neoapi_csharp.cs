/*
 * Managed wrappers over the NeoAPI native entry points, plus the exception types they raise. Each
 * static method in neoapi_csharp forwards its arguments to the same-named neoapi_csharpPINVOKE
 * call, then checks SWIGPendingException.Pending and throws whatever Retrieve returns. A failure
 * recorded during the native call therefore surfaces as a managed exception before any result is
 * returned. Objects cross the boundary only as raw IntPtr handles: string lists are created,
 * measured, read and removed through one group of calls, and feature lists are walked with begin,
 * end, iterator comparison, increment and dereference calls.
 */
namespace NeoAPI {
using System;

/// <summary>
/// Like the other four specific exceptions here, it only passes its message to NeoException, so
/// catching NeoException covers all of them.
/// </summary>
public class NotConnectedException : NeoException {
  public NotConnectedException(string message) : base(message) {
  }
}

public class NoAccessException : NeoException {
  public NoAccessException(string message) : base(message) {
  }
}

public class FeatureAccessException : NeoException {
  public FeatureAccessException(string message) : base(message) {
  }
}

public class NoImageBufferException : NeoException {
  public NoImageBufferException(string message) : base(message) {
  }
}

public class FileAccessException : NeoException {
  public FileAccessException(string message) : base(message) {
  }
}

/// <summary>
/// Base type for the API's exceptions; it adds nothing to System.Exception except a common type to
/// catch.
/// </summary>
public class NeoException : global::System.Exception {
  public NeoException(string message) : base(message) {
  }
}

public class neoapi_csharp {
  static public string CSharp_NeoAPI_GetLibraryVersion() {
    string ret = neoapi_csharpPINVOKE.CSharp_NeoAPI_GetLibraryVersion();
    // The pending check runs after the call, so when an exception is pending, the value already in
    // ret is discarded.
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  static public global::System.IntPtr create_NeoStringList() {
    // Returns a raw handle that nothing in this class frees, so the caller holds it until passing
    // it to remove_NeoStringList.
    global::System.IntPtr ret = neoapi_csharpPINVOKE.create_NeoStringList();
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  static public void remove_NeoStringList(global::System.IntPtr arg1) {
    neoapi_csharpPINVOKE.remove_NeoStringList(arg1);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The count returned here bounds the uint index NeoStringList_Get takes; this class checks no
  /// bounds itself.
  /// </summary>
  static public uint NeoStringList_len(global::System.IntPtr arg1) {
    uint ret = neoapi_csharpPINVOKE.NeoStringList_len(arg1);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  static public string NeoStringList_Get(global::System.IntPtr arg1, uint arg2) {
    string ret = neoapi_csharpPINVOKE.NeoStringList_Get(arg1, arg2);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// These list calls return nothing, so any output can only come back through the handles passed
  /// in.
  /// </summary>
  static public void CamBase_GetAvailableChunks_List(global::System.IntPtr arg1, global::System.IntPtr arg2) {
    neoapi_csharpPINVOKE.CamBase_GetAvailableChunks_List(arg1, arg2);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  static public void CamBase_GetAvailableEvents_List(global::System.IntPtr arg1, global::System.IntPtr arg2) {
    neoapi_csharpPINVOKE.CamBase_GetAvailableEvents_List(arg1, arg2);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  static public void CamBase_GetEnabledEvents_List(global::System.IntPtr arg1, global::System.IntPtr arg2) {
    neoapi_csharpPINVOKE.CamBase_GetEnabledEvents_List(arg1, arg2);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  static public void Image_GetAvailablePixelFormats_List(global::System.IntPtr arg1, global::System.IntPtr arg2) {
    neoapi_csharpPINVOKE.Image_GetAvailablePixelFormats_List(arg1, arg2);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  static public global::System.IntPtr FeatureList_begin(global::System.IntPtr feature_list) {
    global::System.IntPtr ret = neoapi_csharpPINVOKE.FeatureList_begin(feature_list);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  static public global::System.IntPtr FeatureList_end(global::System.IntPtr feature_list) {
    global::System.IntPtr ret = neoapi_csharpPINVOKE.FeatureList_end(feature_list);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The iterator handle returned here is not freed by this class; delete_FeatureListIterator is
  /// the call here that takes such a handle for removal.
  /// </summary>
  static public global::System.IntPtr new_FeatureListIterator__SWIG_0() {
    global::System.IntPtr ret = neoapi_csharpPINVOKE.new_FeatureListIterator__SWIG_0();
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  static public void delete_FeatureListIterator(global::System.IntPtr feature_list_iter) {
    neoapi_csharpPINVOKE.delete_FeatureListIterator(feature_list_iter);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Together with FeatureList_begin and FeatureList_end, this supports a loop that advances while
  /// the current iterator and the end iterator differ.
  /// </summary>
  static public bool FeatureListIterator_operator_not_equal(global::System.IntPtr feature_list_iter1, global::System.IntPtr feature_list_iter2) {
    bool ret = neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(feature_list_iter1, feature_list_iter2);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  static public global::System.IntPtr FeatureListIterator_operator_plus_plus_postfix(global::System.IntPtr feature_list_iter) {
    global::System.IntPtr ret = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(feature_list_iter);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Unlike the postfix form, this takes an extra int argument alongside the handle; both forms
  /// return an IntPtr.
  /// </summary>
  static public global::System.IntPtr FeatureListIterator_operator_plus_plus_prefix(global::System.IntPtr jarg1, int jarg2) {
    global::System.IntPtr ret = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_prefix(jarg1, jarg2);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns what the iterator refers to as a raw handle, while FeatureListIterator_GetName returns
  /// a managed string.
  /// </summary>
  static public global::System.IntPtr FeatureListIterator___ref__(global::System.IntPtr feature_list_iter) {
    global::System.IntPtr ret = neoapi_csharpPINVOKE.FeatureListIterator___ref__(feature_list_iter);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  static public string FeatureListIterator_GetName(global::System.IntPtr feature_list_iter) {
    string ret = neoapi_csharpPINVOKE.FeatureListIterator_GetName(feature_list_iter);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
}

}
