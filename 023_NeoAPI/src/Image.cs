/*
 * Wraps one native image: its pixel buffer address, size, dimensions, padding, pixel format,
 * compression, id and timestamp, plus chunk data and conversion helpers. Copy and Convert return
 * new owning Images that keep a reference to their source through addReference, so the source
 * stays reachable while a derived image is. GetAvailablePixelFormats and GetChunkList walk native
 * lists, copy their contents into managed collections, and release the string list or iterators
 * they create. Property getters and the conversion methods rethrow any exception the native call
 * left pending.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class Image : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  /// <summary>
  /// Strong reference to the Image a copy or conversion came from, set by addReference; it only
  /// keeps that object reachable and is never read here.
  /// </summary>
  private object parentReference;

  internal Image(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  internal static HandleRef getCPtr(Image obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Image() {
    Dispose();
  }

  /// <summary>
  /// Frees the native image only while owned. Clearing the flag first and zeroing the handle make
  /// later calls, including the finalizer's, do nothing.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_Image(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  internal void addReference(object parent) {
    parentReference = parent;
  }

  /// <summary>
  /// Fills a temporary native string list and copies entries 0 to size-1 into managed strings; for
  /// size 3 it reads indices 0, 1 and 2. The list is freed before the pending-exception check, so
  /// it is released even when the native call raised one. An empty list gives an empty List.
  /// </summary>
  public List< string > GetAvailablePixelFormats() {
    List< string > toReturn = new List<string>();
    IntPtr outputlist = neoapi_csharpPINVOKE.create_NeoStringList();
    neoapi_csharpPINVOKE.Image_GetAvailablePixelFormats_List(swigCPtr.Handle, outputlist);
    uint size = neoapi_csharpPINVOKE.NeoStringList_len(outputlist);
    for (uint i = 0;  i < size; i++)
    {
      toReturn.Add(neoapi_csharpPINVOKE.NeoStringList_Get(outputlist, i ));
    }
    neoapi_csharpPINVOKE.remove_NeoStringList(outputlist);     
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return toReturn;
  }

  public Image() : this(neoapi_csharpPINVOKE.new_Image__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public Image(Image arg0) : this(neoapi_csharpPINVOKE.new_Image__SWIG_1(Image.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native exception check comes before wrapping, so on failure no owning wrapper is made. The
  /// result owns its native copy and is tied to this Image through addReference.
  /// </summary>
  public virtual Image Copy() {
    IntPtr cPtr = neoapi_csharpPINVOKE.Image_Copy(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    Image ret = new Image(cPtr, true);
    ret.addReference(this);
    return ret;
  }

  public virtual void Save(string filename) {
    neoapi_csharpPINVOKE.Image_Save(swigCPtr, filename);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Same ownership and parent link as Copy, with the target format given by name.
  /// </summary>
  public virtual Image Convert(string pixelformat) {
    IntPtr cPtr = neoapi_csharpPINVOKE.Image_Convert__SWIG_0(swigCPtr, pixelformat);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    Image ret = new Image(cPtr, true);
    ret.addReference(this);
    return ret;
  }

  /// <summary>
  /// Variant taking a ConverterSettings object; ownership and the parent link match the string
  /// overload.
  /// </summary>
  public virtual Image Convert(ConverterSettings settings) {
    IntPtr cPtr = neoapi_csharpPINVOKE.Image_Convert__SWIG_1(swigCPtr, ConverterSettings.getCPtr(settings));
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    Image ret = new Image(cPtr, true);
    ret.addReference(this);
    return ret;
  }

  public virtual bool IsPixelFormatAvailable(string pixelformat) {
    bool ret = neoapi_csharpPINVOKE.Image_IsPixelFormatAvailable(swigCPtr, pixelformat);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Replaced by every GetChunkList call, so a dictionary returned earlier is no longer the one
  /// stored here.
  /// </summary>
  protected Dictionary<string, Feature> chunk_list_;

  /// <summary>
  /// Walks the native chunk list from begin to end, keying each Feature by its name; Dictionary.Add
  /// throws ArgumentException if two chunks share a name. Each Feature is non-owning, so it depends
  /// on the native image staying alive. Both iterators are deleted after the loop, and the pending
  /// check runs both before and after the walk.
  /// </summary>
  public virtual Dictionary<string, Feature> GetChunkList() {
	chunk_list_ = new Dictionary<string, Feature>();
    IntPtr cPtr = neoapi_csharpPINVOKE.Image_GetChunkList(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
	IntPtr begin = neoapi_csharpPINVOKE.FeatureList_begin(cPtr);
	IntPtr end = neoapi_csharpPINVOKE.FeatureList_end(cPtr);
	while (neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(begin, end)) {
		chunk_list_.Add(neoapi_csharpPINVOKE.FeatureListIterator_GetName(begin), new Feature(neoapi_csharpPINVOKE.FeatureListIterator___ref__(begin), false));
		begin = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(begin);
	}
	neoapi_csharpPINVOKE.delete_FeatureListIterator(end);
	neoapi_csharpPINVOKE.delete_FeatureListIterator(begin);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return chunk_list_;
  }

  public bool IsEmpty {
    get {
      bool ret = neoapi_csharpPINVOKE.Image_IsEmpty_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ulong ImageID {
    get {
      ulong ret = neoapi_csharpPINVOKE.Image_ImageID_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ulong Timestamp {
    get {
      ulong ret = neoapi_csharpPINVOKE.Image_Timestamp_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The native address is handed out as is and no pixels are copied here, so reading them needs
  /// Marshal or unsafe code.
  /// </summary>
  public IntPtr ImageData {
    get {
      IntPtr ret = neoapi_csharpPINVOKE.Image_ImageData_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public uint Size {
    get {
      uint ret = neoapi_csharpPINVOKE.Image_Size_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ulong Height {
    get {
      ulong ret = neoapi_csharpPINVOKE.Image_Height_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ulong Width {
    get {
      ulong ret = neoapi_csharpPINVOKE.Image_Width_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string PixelFormat {
    get {
      string ret = neoapi_csharpPINVOKE.Image_PixelFormat_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// XPadding and YPadding are returned exactly as the native side reports them, without being
  /// folded into Width or Height.
  /// </summary>
  public ulong XPadding {
    get {
      ulong ret = neoapi_csharpPINVOKE.Image_XPadding_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public ulong YPadding {
    get {
      ulong ret = neoapi_csharpPINVOKE.Image_YPadding_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The native integer is cast straight to the enum. C# performs no range check, so an unknown
  /// value comes back as an undefined NeoImageCompression.
  /// </summary>
  public NeoImageCompression Compression {
    get {
      NeoImageCompression ret = (NeoImageCompression)neoapi_csharpPINVOKE.Image_Compression_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
