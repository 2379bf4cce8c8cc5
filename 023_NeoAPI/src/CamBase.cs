/*
 * Wraps a native camera object in a managed class. Each member passes the wrapper's native handle
 * to a neoapi_csharpPINVOKE entry point, then rethrows any exception the native side left pending
 * through SWIGPendingException. Calls that act on the camera return a new non-owning CamBase
 * around the pointer the native call hands back, linked to this instance through addReference, so
 * calls can be chained; only wrappers built with ownership delete the native object. Images,
 * events and camera info come back as owning wrappers instead. Handler objects for images, named
 * device events and plug-and-play events are kept in fields and handed to native code by the
 * parameterless Enable helpers, while list-valued members copy native string lists or feature
 * iterators into managed collections.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;


namespace NeoAPI {

public class CamBase : IDisposable {
  /// <summary>
  /// Native pointer for this wrapper. Dispose resets it to a zero handle, and every later call then
  /// passes a zero pointer to native code.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True for the public constructors and for internal callers that pass true. Dispose clears it
  /// before deleting, so the native object is deleted at most once.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Set by addReference to the object that produced this wrapper. Holding it keeps that parent
  /// from being collected, and so from being finalized, while this non-owning view of its native
  /// data is still reachable.
  /// </summary>
  private Object parentReference;

  /// <summary>
  /// A new dictionary is assigned on every GetFeatureList call, so a dictionary returned by an
  /// earlier call is never updated.
  /// </summary>
  protected Dictionary<string,Feature> feature_list_;

  /// <summary>
  /// Replaced on every GetRuntimeInfoList call in the same way as feature_list_.
  /// </summary>
  protected Dictionary<string,Feature> runtime_info_list_;

  /// <summary>
  /// Handler that EnableImageCallback() registers. Keeping it in a field keeps it referenced by the
  /// camera wrapper for as long as the wrapper lives.
  /// </summary>
  protected NeoImageCallbackHandler image_callback_ = new NeoImageCallbackHandler();
  /// <summary>
  /// Holds one handler per event name. The empty string is the key for the default handler that
  /// DeviceEventCallback and EnableEventCallback() use.
  /// </summary>
  protected Dictionary<string,NeoEventCallbackHandler> device_event_callbacks_ = new Dictionary<string,NeoEventCallbackHandler>();
  /// <summary>
  /// Handler that EnablePnPEventCallback() registers.
  /// </summary>
  protected NeoEventCallbackHandler pnp_event_callback_ = new NeoEventCallbackHandler();

  /// <summary>
  /// Every wrapper built from a native pointer goes through here; cMemoryOwn true makes this
  /// wrapper delete cPtr in Dispose. HandleRef ties the pointer to this object so the object stays
  /// alive during a native call that uses it.
  /// </summary>
  internal CamBase(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Runs only when Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~CamBase() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking the instance serializes concurrent Dispose calls. After the first call the handle is
    // IntPtr.Zero, so a repeated call only suppresses finalization again.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The flag is cleared before the delete, so no later call can delete the same native
          // object a second time.
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_CamBase(swigCPtr);
        }
        // Non-owning wrappers also drop their pointer here, but without deleting it.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public NeoImageCallbackHandler ImageCallback { get {
    return image_callback_;
  } }

  /// <summary>
  /// Registers the stored image_callback_ through the overload that takes a NeoImageCallback. The
  /// handler configured through ImageCallback is therefore the one native code receives.
  /// </summary>
  public void EnableImageCallback()
  {
     EnableImageCallback(this.ImageCallback);
  }

  /// <summary>
  /// Creates the default entry on first access, so reading this property never throws
  /// KeyNotFoundException, and later reads return the same handler.
  /// </summary>
  public NeoEventCallbackHandler DeviceEventCallback { get {
    if (!device_event_callbacks_.ContainsKey(""))
    {
      device_event_callbacks_[""] = new NeoEventCallbackHandler();
    }
    return device_event_callbacks_[""];
  } }

  /// <summary>
  /// Exposes the live dictionary itself. A handler stored here under an event name is the one
  /// EnableEventCallback(name) registers.
  /// </summary>
  public Dictionary<string,NeoEventCallbackHandler> DeviceEventCallbacks { get {
    return device_event_callbacks_;
  } }

  /// <summary>
  /// Makes sure a handler exists for name, then registers it through the two-argument overload.
  /// With the default empty name it uses the same handler as DeviceEventCallback and still passes
  /// "" to native code. A null name makes ContainsKey throw ArgumentNullException.
  /// </summary>
  public void EnableEventCallback(string name = "")
  {
     if (!device_event_callbacks_.ContainsKey(name))
     {
       device_event_callbacks_[name] = new NeoEventCallbackHandler();
     }
     EnableEventCallback(this.DeviceEventCallbacks[name], name);
  }

  public NeoEventCallbackHandler PnPEventCallback { get {
    return pnp_event_callback_;
  } }

  public void EnablePnPEventCallback()
  {
     EnablePnPEventCallback(this.PnPEventCallback);
  }

    /// <summary>
    /// Called on each non-owning wrapper right after it is created; a second call replaces the
    /// stored reference.
    /// </summary>
    internal void addReference(Object parent) {
        parentReference = parent;
    }

  /// <summary>
  /// The native call fills a native string list. Its length bounds the loop, each entry is copied
  /// into the managed list, and the buffer is freed before any pending native exception is thrown,
  /// so it is released on failure too. With no chunks n is 0 and an empty list is returned.
  /// </summary>
  public List<string> AvailableChunks { get {
    List<string> result = new List<string>();
    IntPtr buffer = neoapi_csharpPINVOKE.create_NeoStringList();
    neoapi_csharpPINVOKE.CamBase_GetAvailableChunks_List(swigCPtr.Handle, buffer);
    uint n = neoapi_csharpPINVOKE.NeoStringList_len(buffer);
    for (uint i = 0; i < n; i++)
    {
      result.Add(neoapi_csharpPINVOKE.NeoStringList_Get(buffer, i));
    }
    neoapi_csharpPINVOKE.remove_NeoStringList(buffer);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return result;
  } }

  /// <summary>
  /// Uses the same fill, copy and free sequence as AvailableChunks, here over the events the camera
  /// offers.
  /// </summary>
  public List<string> AvailableEvents { get {
    List<string> result = new List<string>();
    IntPtr buffer = neoapi_csharpPINVOKE.create_NeoStringList();
    neoapi_csharpPINVOKE.CamBase_GetAvailableEvents_List(swigCPtr.Handle, buffer);
    uint n = neoapi_csharpPINVOKE.NeoStringList_len(buffer);
    for (uint i = 0; i < n; i++)
    {
      result.Add(neoapi_csharpPINVOKE.NeoStringList_Get(buffer, i));
    }
    neoapi_csharpPINVOKE.remove_NeoStringList(buffer);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return result;
  } }

  /// <summary>
  /// Uses the same fill, copy and free sequence, listing the events that are currently enabled.
  /// </summary>
  public List<string> EnabledEvents { get {
    List<string> result = new List<string>();
    IntPtr buffer = neoapi_csharpPINVOKE.create_NeoStringList();
    neoapi_csharpPINVOKE.CamBase_GetEnabledEvents_List(swigCPtr.Handle, buffer);
    uint n = neoapi_csharpPINVOKE.NeoStringList_len(buffer);
    for (uint i = 0; i < n; i++)
    {
      result.Add(neoapi_csharpPINVOKE.NeoStringList_Get(buffer, i));
    }
    neoapi_csharpPINVOKE.remove_NeoStringList(buffer);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return result;
  } }

  /// <summary>
  /// This is static, so it queries the native library without needing a camera instance.
  /// </summary>
  public static string LibraryVersion { get {
    return neoapi_csharpPINVOKE.CSharp_NeoAPI_GetLibraryVersion();
  } }

  /// <summary>
  /// Creates a new native camera object that this wrapper owns and deletes in Dispose.
  /// </summary>
  public CamBase() : this(neoapi_csharpPINVOKE.new_CamBase__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Builds a new owned native object from arg0's native object. A null arg0 reaches native code as
  /// a zero pointer through getCPtr.
  /// </summary>
  public CamBase(CamBase arg0) : this(neoapi_csharpPINVOKE.new_CamBase__SWIG_1(CamBase.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Returns a non-owning wrapper around the pointer from the native call, with this camera as its
  /// parent, so calls chain as in cam.Connect(id).StartStreaming(). Disposing the returned wrapper
  /// deletes nothing.
  /// </summary>
  public virtual CamBase Connect(string identifier) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_Connect__SWIG_0(swigCPtr, identifier);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Same return pattern as Connect(identifier), but no identifier is passed to native code.
  /// </summary>
  public virtual CamBase Connect() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_Connect__SWIG_1(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Same non-owning chained return as Connect.
  /// </summary>
  public virtual CamBase Disconnect() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_Disconnect(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Same non-owning chained return; IsStreaming reads the resulting state from native code.
  /// </summary>
  public virtual CamBase StartStreaming() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_StartStreaming(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase StopStreaming() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_StopStreaming(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// The returned Feature does not own its native data, and addReference keeps this camera
  /// reachable while the Feature is in use.
  /// </summary>
  public virtual Feature GetFeature(string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_GetFeature(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    Feature ret = new Feature(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Returns the native answer directly and creates no wrapper, as do IsReadable and IsWritable.
  /// </summary>
  public virtual bool HasFeature(string name) {
    bool ret = neoapi_csharpPINVOKE.CamBase_HasFeature(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsReadable(string name) {
    bool ret = neoapi_csharpPINVOKE.CamBase_IsReadable(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual bool IsWritable(string name) {
    bool ret = neoapi_csharpPINVOKE.CamBase_IsWritable(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The overload is chosen by the static type of value: SetFeature(name, 5) binds to the int
  /// version and SetFeature(name, 5L) to this long version, and each reaches a different native
  /// entry point.
  /// </summary>
  public virtual CamBase SetFeature(string name, long value) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_SetFeature__SWIG_0(swigCPtr, name, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase SetFeature(string name, int value) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_SetFeature__SWIG_1(swigCPtr, name, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase SetFeature(string name, double value) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_SetFeature__SWIG_2(swigCPtr, name, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// String overload; whether the native side accepts the text for the named feature is only
  /// reported through the pending exception.
  /// </summary>
  public virtual CamBase SetFeature(string name, string value) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_SetFeature__SWIG_3(swigCPtr, name, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase SetFeature(string name, bool value) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_SetFeature__SWIG_4(swigCPtr, name, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase Execute(string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_Execute(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Assigns a new dictionary, fetches the native list, and stops there if that fetch left a
  /// pending exception. It then walks from the begin iterator until it compares equal to end,
  /// adding each entry under its name as a non-owning Feature. Two entries with the same name would
  /// make Dictionary.Add throw ArgumentException.
  /// </summary>
  public virtual Dictionary<string,Feature> GetFeatureList() {
    feature_list_ = new Dictionary<string,Feature>();
    IntPtr cFL = neoapi_csharpPINVOKE.CamBase_GetFeatureList(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntPtr begin = neoapi_csharpPINVOKE.FeatureList_begin(cFL);
    IntPtr end = neoapi_csharpPINVOKE.FeatureList_end(cFL);
    while (neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(begin, end))
    {
      feature_list_.Add(neoapi_csharpPINVOKE.FeatureListIterator_GetName(begin), new Feature(neoapi_csharpPINVOKE.FeatureListIterator___ref__(begin), false));
      begin = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(begin);
    }
    // Both iterator objects are deleted after the loop; the native list pointer itself is not
    // deleted here.
    neoapi_csharpPINVOKE.delete_FeatureListIterator(end);
    neoapi_csharpPINVOKE.delete_FeatureListIterator(begin);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return feature_list_;
  }

  /// <summary>
  /// Performs the same walk as GetFeatureList, but fills runtime_info_list_ instead.
  /// </summary>
  public virtual Dictionary<string,Feature> GetRuntimeInfoList() {
    runtime_info_list_ = new Dictionary<string,Feature>();
    IntPtr cFL = neoapi_csharpPINVOKE.CamBase_GetRuntimeInfoList(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntPtr begin = neoapi_csharpPINVOKE.FeatureList_begin(cFL);
    IntPtr end = neoapi_csharpPINVOKE.FeatureList_end(cFL);
    while (neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(begin, end))
    {
      runtime_info_list_.Add(neoapi_csharpPINVOKE.FeatureListIterator_GetName(begin), new Feature(neoapi_csharpPINVOKE.FeatureListIterator___ref__(begin), false));
      begin = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(begin);
    }
    neoapi_csharpPINVOKE.delete_FeatureListIterator(end);
    neoapi_csharpPINVOKE.delete_FeatureListIterator(begin);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return runtime_info_list_;
  }

  /// <summary>
  /// Passes featurestack by its native pointer and returns the usual non-owning chained wrapper.
  /// </summary>
  public virtual CamBase WriteFeatureStack(FeatureStack featurestack) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_WriteFeatureStack(swigCPtr, FeatureStack.getCPtr(featurestack));
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Unlike the chaining methods, this creates the Image as the owner of its native data, so
  /// disposing the image frees that data. addReference still keeps this camera reachable while the
  /// image lives.
  /// </summary>
  public virtual Image GetImage(uint timeout) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_GetImage__SWIG_0(swigCPtr, timeout);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    Image ret = new Image(cPtr, true);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Overload without a timeout argument; the native call decides how long to wait.
  /// </summary>
  public virtual Image GetImage() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_GetImage__SWIG_1(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    Image ret = new Image(cPtr, true);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Chained non-owning return like the other camera actions.
  /// </summary>
  public virtual CamBase ClearImages() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_ClearImages(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Registers callback by its native pointer. The parameterless EnableImageCallback routes
  /// image_callback_ through here.
  /// </summary>
  public virtual CamBase EnableImageCallback(NeoImageCallback callback) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_EnableImageCallback(swigCPtr, NeoImageCallback.getCPtr(callback));
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase DisableImageCallback() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_DisableImageCallback(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Without a name, EnableChunk() calls a separate native entry point instead of this one.
  /// </summary>
  public virtual CamBase EnableChunk(string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_EnableChunk__SWIG_0(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase EnableChunk() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_EnableChunk__SWIG_1(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase DisableChunk(string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_DisableChunk__SWIG_0(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase DisableChunk() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_DisableChunk__SWIG_1(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// max_queuesize is forwarded unchanged, while EnableEvent(name) leaves the queue size to the
  /// native side.
  /// </summary>
  public virtual CamBase EnableEvent(string name, uint max_queuesize) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_EnableEvent__SWIG_0(swigCPtr, name, max_queuesize);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase EnableEvent(string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_EnableEvent__SWIG_1(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase DisableEvent(string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_DisableEvent(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// The returned NeoEvent owns its native data and, unlike Image, is not linked back to this
  /// camera through addReference.
  /// </summary>
  public virtual NeoEvent GetEvent(string name, uint timeout) {
    NeoEvent ret = new NeoEvent(neoapi_csharpPINVOKE.CamBase_GetEvent__SWIG_0(swigCPtr, name, timeout), true);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual NeoEvent GetEvent(string name) {
    NeoEvent ret = new NeoEvent(neoapi_csharpPINVOKE.CamBase_GetEvent__SWIG_1(swigCPtr, name), true);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Overload with neither an event name nor a timeout; ownership is the same as in the other
  /// GetEvent overloads.
  /// </summary>
  public virtual NeoEvent GetEvent() {
    NeoEvent ret = new NeoEvent(neoapi_csharpPINVOKE.CamBase_GetEvent__SWIG_2(swigCPtr), true);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CamBase ClearEvents(string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_ClearEvents__SWIG_0(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase ClearEvents() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_ClearEvents__SWIG_1(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Registers callback for one event name. EnableEventCallback(string) reaches this overload with
  /// the handler stored for that name.
  /// </summary>
  public virtual CamBase EnableEventCallback(NeoEventCallback callback, string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_EnableEventCallback__SWIG_0(swigCPtr, NeoEventCallback.getCPtr(callback), name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase EnableEventCallback(NeoEventCallback callback) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_EnableEventCallback__SWIG_1(swigCPtr, NeoEventCallback.getCPtr(callback));
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Per-name removal; DisableEventCallback() uses a separate native entry point.
  /// </summary>
  public virtual CamBase DisableEventCallback(string name) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_DisableEventCallback__SWIG_0(swigCPtr, name);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase DisableEventCallback() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_DisableEventCallback__SWIG_1(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Same ownership as GetEvent: the returned NeoEvent owns its data and has no parent reference.
  /// </summary>
  public virtual NeoEvent GetPnPEvent(uint timeout) {
    NeoEvent ret = new NeoEvent(neoapi_csharpPINVOKE.CamBase_GetPnPEvent__SWIG_0(swigCPtr, timeout), true);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual NeoEvent GetPnPEvent() {
    NeoEvent ret = new NeoEvent(neoapi_csharpPINVOKE.CamBase_GetPnPEvent__SWIG_1(swigCPtr), true);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual CamBase ClearPnPEvents() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_ClearPnPEvents(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// EnablePnPEventCallback() passes pnp_event_callback_ here.
  /// </summary>
  public virtual CamBase EnablePnPEventCallback(NeoEventCallback callback) {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_EnablePnPEventCallback(swigCPtr, NeoEventCallback.getCPtr(callback));
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  public virtual CamBase DisablePnPEventCallback() {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_DisablePnPEventCallback(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CamBase ret = new CamBase(cPtr, false);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Queries native code on every read; nothing is cached in the wrapper.
  /// </summary>
  public bool IsConnected { get {
    bool ret = neoapi_csharpPINVOKE.CamBase_IsConnected_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }

  public bool IsStreaming { get {
    bool ret = neoapi_csharpPINVOKE.CamBase_IsStreaming_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }

  /// <summary>
  /// Each set and get goes straight to native code, and any native error surfaces as the pending
  /// exception thrown right after the call.
  /// </summary>
  public uint ImageBufferCount { set {
    neoapi_csharpPINVOKE.CamBase_ImageBufferCount_set(swigCPtr, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  } get {
    uint ret = neoapi_csharpPINVOKE.CamBase_ImageBufferCount_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }

  public uint ImageBufferCycleCount { set {
    neoapi_csharpPINVOKE.CamBase_ImageBufferCycleCount_set(swigCPtr, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  } get {
    uint ret = neoapi_csharpPINVOKE.CamBase_ImageBufferCycleCount_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }

  /// <summary>
  /// This flag is stored natively and read back from native code on every get.
  /// </summary>
  public bool SynchronFeatureMode { set {
    neoapi_csharpPINVOKE.CamBase_SynchronFeatureMode_set(swigCPtr, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  } get {
    bool ret = neoapi_csharpPINVOKE.CamBase_SynchronFeatureMode_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }

  public bool AdjustFeatureValueMode { set {
    neoapi_csharpPINVOKE.CamBase_AdjustFeatureValueMode_set(swigCPtr, value);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  } get {
    bool ret = neoapi_csharpPINVOKE.CamBase_AdjustFeatureValueMode_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }

  public bool IsOnline { get {
    bool ret = neoapi_csharpPINVOKE.CamBase_IsOnline_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }

  /// <summary>
  /// Read fresh from native code on each access, as an unsigned 64-bit count.
  /// </summary>
  public ulong OfflineCount { get {
    ulong ret = neoapi_csharpPINVOKE.CamBase_OfflineCount_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }

  /// <summary>
  /// Returns null when the native pointer is zero. Otherwise each read returns a separate owning
  /// CamInfo that the caller should dispose.
  /// </summary>
  public CamInfo Info { get {
    IntPtr cPtr = neoapi_csharpPINVOKE.CamBase_Info_get(swigCPtr);
    CamInfo ret = (cPtr == IntPtr.Zero) ? null : new CamInfo(cPtr, true);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  } }


  /// <summary>
  /// Gives native calls obj's handle, or a zero handle when obj is null, without changing who owns
  /// the native object.
  /// </summary>
  internal static HandleRef getCPtr(CamBase obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
