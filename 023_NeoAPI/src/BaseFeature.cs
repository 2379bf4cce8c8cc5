using System;
using System.Runtime.InteropServices;

namespace NeoAPI {
/// <summary>
/// Base Feature Class for all features accessible through NeoApi.
/// </summary>
public class BaseFeature : IDisposable {
  /// <summary>
  /// Pointer for the BaseFeature part; subclasses keep their own pointer to the derived native
  /// type.
  /// </summary>
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// Keeps a parent wrapper reachable so a borrowed native pointer is not freed under this object.
  /// </summary>
  private object parentReference;

  internal void addReference(Object parent)
  {
    parentReference = parent;
  }

  /// <summary>
  /// With cMemoryOwn false, Dispose only clears the handle and never deletes the native object.
  /// </summary>
  internal BaseFeature(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(BaseFeature obj) {
    // Null maps to a zero handle so native calls receive a null pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Finalizer delegates to Dispose so owned native memory is released without an explicit call.
  /// </summary>
  ~BaseFeature() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock and clearing swigCMemOwn before deleting keep deletion to a single time under
    // repeated or concurrent Dispose.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_BaseFeature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

/// <summary>
/// Creates the Feature of the given name on the CamBase.
/// </summary>
/// <param name="cam">The reference value for CamBase.</param>
/// <param name="name">The reference value for name of the Feature.</param>
  public BaseFeature(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_BaseFeature__SWIG_0(CamBase.getCPtr(cam), name), true) {
    // Creation errors for the named feature on cam surface here as .NET exceptions.
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

/// <summary>
/// Creates a copy of the BaseFeature.
/// </summary>
/// <param name="feature">The reference value for BaseFeature.</param>
  public BaseFeature(BaseFeature feature) : this(neoapi_csharpPINVOKE.new_BaseFeature__SWIG_1(BaseFeature.getCPtr(feature)), true) {
    // Copy construction is native and the copy is owned by this wrapper.
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

/// <summary>
/// The Interface type of the Feature IFloat, IInteger, IBoolean etc...
/// </summary>
  public string Interface {
    get {
      string ret = neoapi_csharpPINVOKE.BaseFeature_Interface_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The tooltip of the Feature.
/// </summary>
  public string ToolTip {
    get {
      string ret = neoapi_csharpPINVOKE.BaseFeature_ToolTip_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The description of the Feature.
/// </summary>
  public string Description {
    get {
      string ret = neoapi_csharpPINVOKE.BaseFeature_Description_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Name of the Feature
/// </summary>
  public string Name {
    get {
      string ret = neoapi_csharpPINVOKE.BaseFeature_Name_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Display name of the Feature.
/// </summary>
  public string DisplayName {
    get {
      string ret = neoapi_csharpPINVOKE.BaseFeature_DisplayName_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public string Visibility {
    get {
      string ret = neoapi_csharpPINVOKE.BaseFeature_Visibility_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Determines if the Feature is Readable.
/// </summary>
  public bool IsReadable {
    get {
      bool ret = neoapi_csharpPINVOKE.BaseFeature_IsReadable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Determines if the Feature is Writable.
/// </summary>
  public bool IsWritable {
    get {
      bool ret = neoapi_csharpPINVOKE.BaseFeature_IsWritable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Determines if the Feature is Available.
/// </summary>
  public bool IsAvailable {
    get {
      bool ret = neoapi_csharpPINVOKE.BaseFeature_IsAvailable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }
}
}
