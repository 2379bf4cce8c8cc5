/*
 * Wraps native enumeration features in .NET classes that all follow one pattern: each holds a
 * HandleRef to its own native object and passes an upcast pointer to the EnumerationFeature base.
 * A feature is built either from a CamBase plus a name or by copying another wrapper of the same
 * type, and both paths make the wrapper own the pointer they receive. Reads and writes go through
 * Get and Set, which exchange the enum with neoapi_csharpPINVOKE as a plain int and then rethrow
 * any exception the native call left pending. Set hands back a non-owning wrapper. Dispose, called
 * directly or from the finalizer, deletes the native object only while this wrapper still owns it,
 * and then disposes the base.
 */
using System;
using System.Runtime.InteropServices;

namespace NeoAPI {

  public class CImageCompressionJPEGFormatOption : EnumerationFeature {
    /// <summary>
    /// Pointer to the native object at this class's own level, kept apart from the upcast pointer
    /// the base receives. Set, Get and the delete call all use it, and Dispose replaces it with a
    /// zero handle so later calls skip the delete.
    /// </summary>
    private HandleRef swigCPtr;

    /// <summary>
    /// ownMemory decides whether Dispose may delete the native object. The public constructors pass
    /// true; Set passes false because the pointer it wraps is not handed over to the new wrapper.
    /// The upcast pointer is computed from cPtr before swigCPtr is stored.
    /// </summary>
    internal CImageCompressionJPEGFormatOption(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.CImageCompressionJPEGFormatOption_SWIGUpcast(cPtr), ownMemory) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CImageCompressionJPEGFormatOption obj) {
      // A null wrapper maps to a HandleRef holding IntPtr.Zero, so callers such as the copy
      // constructor can pass null straight through to the native call instead of dereferencing it
      // here.
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CImageCompressionJPEGFormatOption() {
      // Runs Dispose when the wrapper is collected without an explicit Dispose, so an owned native
      // object is still deleted.
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            // The ownership flag is cleared before the delete call, so a later Dispose, from
            // another thread or from the finalizer, cannot delete the same native object twice.
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CImageCompressionJPEGFormatOption(swigCPtr);
          }
          // Zeroed whether or not this wrapper owned the object, so a non-owning wrapper also
          // stops pointing at native memory after Dispose.
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        // The base's Dispose runs last, still inside the lock, after this level's pointer has
        // already been cleared.
        base.Dispose();
      }
    }

    public ImageCompressionJPEGFormatOption Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CImageCompressionJPEGFormatOption(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CImageCompressionJPEGFormatOption__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CImageCompressionJPEGFormatOption(CImageCompressionJPEGFormatOption feature) : this(neoapi_csharpPINVOKE.new_CImageCompressionJPEGFormatOption__SWIG_1(CImageCompressionJPEGFormatOption.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CImageCompressionJPEGFormatOption Set(ImageCompressionJPEGFormatOption value) {
      CImageCompressionJPEGFormatOption ret = new CImageCompressionJPEGFormatOption(neoapi_csharpPINVOKE.CImageCompressionJPEGFormatOption_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public ImageCompressionJPEGFormatOption Get() {
      int ret = neoapi_csharpPINVOKE.CImageCompressionJPEGFormatOption_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (ImageCompressionJPEGFormatOption)ret;
    }

  }

  public class CImageCompressionMode : EnumerationFeature {
    private HandleRef swigCPtr;

    internal CImageCompressionMode(IntPtr cPtr, bool ownMemory) : base(neoapi_csharpPINVOKE.CImageCompressionMode_SWIGUpcast(cPtr), ownMemory) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CImageCompressionMode obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CImageCompressionMode() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CImageCompressionMode(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    /// <summary>
    /// Each read or write makes a native call through Get or Set, and nothing is cached in the
    /// wrapper. The setter drops the wrapper that Set returns. When that wrapper is finalized, its
    /// Dispose skips the delete because it does not own its native object.
    /// </summary>
    public ImageCompressionMode Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CImageCompressionMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CImageCompressionMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
      // Native errors are recorded as pending rather than thrown across the call, and are rethrown
      // here once the call returns. By then this(...) has already built an owning instance, so if
      // this throws, that unreachable instance is left to its finalizer, which deletes any
      // non-zero pointer it was given.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CImageCompressionMode(CImageCompressionMode feature) : this(neoapi_csharpPINVOKE.new_CImageCompressionMode__SWIG_1(CImageCompressionMode.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CImageCompressionMode Set(ImageCompressionMode value) {
      // Passes the enum as its underlying int. The returned pointer is wrapped with ownership
      // false, so disposing or collecting the result never deletes that native object. The result
      // is built before the pending-exception check, and on a throw it is simply dropped.
      CImageCompressionMode ret = new CImageCompressionMode(neoapi_csharpPINVOKE.CImageCompressionMode_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public ImageCompressionMode Get() {
      int ret = neoapi_csharpPINVOKE.CImageCompressionMode_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // The int is cast only after the pending-exception check, and the cast does not validate. If
      // the native side returns 7 and ImageCompressionMode has no member with that value, the
      // caller still gets (ImageCompressionMode)7, for which Enum.IsDefined reports false.
      return (ImageCompressionMode)ret;
    }

  }

  public class CImageCompressionRateOption : EnumerationFeature {
    private HandleRef swigCPtr;

    /// <summary>
    /// Same ownership contract as the wrappers above, under the parameter name cMemoryOwn: true
    /// when a public constructor created the native object, false when Set wraps a returned
    /// pointer.
    /// </summary>
    internal CImageCompressionRateOption(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CImageCompressionRateOption_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CImageCompressionRateOption obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CImageCompressionRateOption() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        // A zero handle means Dispose already ran, so the whole delete step is skipped.
        // GC.SuppressFinalize and base.Dispose below still run on every call.
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CImageCompressionRateOption(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public ImageCompressionRateOption Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CImageCompressionRateOption(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CImageCompressionRateOption__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    /// <summary>
    /// Marks this wrapper as owning whatever pointer new_CImageCompressionRateOption__SWIG_1
    /// returns for the source's pointer. The source keeps its own ownership flag, so each wrapper
    /// is disposed on its own. A null source reaches the native call as a zero pointer through
    /// getCPtr.
    /// </summary>
    public CImageCompressionRateOption(CImageCompressionRateOption feature) : this(neoapi_csharpPINVOKE.new_CImageCompressionRateOption__SWIG_1(CImageCompressionRateOption.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CImageCompressionRateOption Set(ImageCompressionRateOption value) {
      CImageCompressionRateOption ret = new CImageCompressionRateOption(neoapi_csharpPINVOKE.CImageCompressionRateOption_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public ImageCompressionRateOption Get() {
      int ret = neoapi_csharpPINVOKE.CImageCompressionRateOption_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (ImageCompressionRateOption)ret;
    }

  }

  public class CInterfaceSpeedMode : EnumerationFeature {
    private HandleRef swigCPtr;

    internal CInterfaceSpeedMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CInterfaceSpeedMode_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CInterfaceSpeedMode obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CInterfaceSpeedMode() {
      Dispose();
    }

    public override void Dispose() {
      // lock(this) makes concurrent Dispose calls on one wrapper run one after another, so the
      // handle check and the ownership flag are read and changed as one step.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CInterfaceSpeedMode(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public InterfaceSpeedMode Value {
      set { Set(value); }
      get { return Get(); }
    }

    /// <summary>
    /// cam is reduced to its native handle with CamBase.getCPtr and sent together with name. The
    /// wrapper takes ownership of the returned pointer, and a pending native error is rethrown
    /// before the constructor returns.
    /// </summary>
    public CInterfaceSpeedMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CInterfaceSpeedMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CInterfaceSpeedMode(CInterfaceSpeedMode feature) : this(neoapi_csharpPINVOKE.new_CInterfaceSpeedMode__SWIG_1(CInterfaceSpeedMode.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CInterfaceSpeedMode Set(InterfaceSpeedMode value) {
      // Every call allocates a new managed wrapper, even when the same value is written again.
      // Each one is non-owning, so none of them ever deletes a native object.
      CInterfaceSpeedMode ret = new CInterfaceSpeedMode(neoapi_csharpPINVOKE.CInterfaceSpeedMode_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public InterfaceSpeedMode Get() {
      int ret = neoapi_csharpPINVOKE.CInterfaceSpeedMode_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (InterfaceSpeedMode)ret;
    }

  }

  public class CLUTContent : EnumerationFeature {
    private HandleRef swigCPtr;

    internal CLUTContent(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CLUTContent_SWIGUpcast(cPtr), cMemoryOwn) {
      // HandleRef ties the pointer to this wrapper, which keeps the wrapper reachable until a
      // native call made with it has finished.
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CLUTContent obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CLUTContent() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CLUTContent(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    /// <summary>
    /// Value = x is Set(x) with the result discarded, and reading Value is Get(). Call Set directly
    /// when the returned wrapper is wanted.
    /// </summary>
    public LUTContent Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CLUTContent(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CLUTContent__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLUTContent(CLUTContent feature) : this(neoapi_csharpPINVOKE.new_CLUTContent__SWIG_1(CLUTContent.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLUTContent Set(LUTContent value) {
      CLUTContent ret = new CLUTContent(neoapi_csharpPINVOKE.CLUTContent_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public LUTContent Get() {
      // The native getter reports the enum as a plain int, and any pending native error is raised
      // before that int is used.
      int ret = neoapi_csharpPINVOKE.CLUTContent_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (LUTContent)ret;
    }

  }

  public class CLUTSelector : EnumerationFeature {
    private HandleRef swigCPtr;

    internal CLUTSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CLUTSelector_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CLUTSelector obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CLUTSelector() {
      // On the finalizer thread, Dispose takes the same lock as an explicit call. After an
      // explicit Dispose, SuppressFinalize normally keeps this from running at all.
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CLUTSelector(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public LUTSelector Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CLUTSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CLUTSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLUTSelector(CLUTSelector feature) : this(neoapi_csharpPINVOKE.new_CLUTSelector__SWIG_1(CLUTSelector.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLUTSelector Set(LUTSelector value) {
      // Writes the selector as (int)value. A member defined as 2 reaches the native setter as 2,
      // and any other int the enum holds, defined member or not, is passed along unchecked.
      CLUTSelector ret = new CLUTSelector(neoapi_csharpPINVOKE.CLUTSelector_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public LUTSelector Get() {
      int ret = neoapi_csharpPINVOKE.CLUTSelector_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (LUTSelector)ret;
    }

  }

  public class CLineFormat : EnumerationFeature {
    private HandleRef swigCPtr;

    internal CLineFormat(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CLineFormat_SWIGUpcast(cPtr), cMemoryOwn) {
      // Keeping the derived pointer here lets Set, Get and the delete call use it, while the base
      // was given the pointer from CLineFormat_SWIGUpcast.
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CLineFormat obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CLineFormat() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CLineFormat(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        // Called even when the handle was already zero, so a wrapper disposed explicitly is not
        // finalized afterwards.
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public LineFormat Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CLineFormat(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CLineFormat__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLineFormat(CLineFormat feature) : this(neoapi_csharpPINVOKE.new_CLineFormat__SWIG_1(CLineFormat.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLineFormat Set(LineFormat value) {
      // Because Set returns a CLineFormat, calls can be chained as f.Set(a).Set(b). The second
      // call goes through the pointer the native setter returned, not through f's own pointer.
      CLineFormat ret = new CLineFormat(neoapi_csharpPINVOKE.CLineFormat_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public LineFormat Get() {
      int ret = neoapi_csharpPINVOKE.CLineFormat_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (LineFormat)ret;
    }

  }

  public class CLineMode : EnumerationFeature {
    private HandleRef swigCPtr;

    internal CLineMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CLineMode_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Used when a CLineMode must be passed to native code, as in the copy constructor below. A
    /// disposed wrapper yields its zeroed handle.
    /// </summary>
    internal static HandleRef getCPtr(CLineMode obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CLineMode() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CLineMode(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public LineMode Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CLineMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CLineMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLineMode(CLineMode feature) : this(neoapi_csharpPINVOKE.new_CLineMode__SWIG_1(CLineMode.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLineMode Set(LineMode value) {
      CLineMode ret = new CLineMode(neoapi_csharpPINVOKE.CLineMode_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public LineMode Get() {
      // Each call queries the native object again, so successive reads return whatever the native
      // getter reports at that moment.
      int ret = neoapi_csharpPINVOKE.CLineMode_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (LineMode)ret;
    }

  }

  public class CLinePWMConfigurationMode : EnumerationFeature {
    private HandleRef swigCPtr;

    /// <summary>
    /// The upcast call runs while the base constructor's arguments are evaluated, before any field
    /// of this class is assigned. swigCPtr therefore still holds its default while the base
    /// constructor runs.
    /// </summary>
    internal CLinePWMConfigurationMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CLinePWMConfigurationMode_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CLinePWMConfigurationMode obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CLinePWMConfigurationMode() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CLinePWMConfigurationMode(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public LinePWMConfigurationMode Value {
      set { Set(value); }
      get { return Get(); }
    }

    /// <summary>
    /// A failed native construction surfaces as the rethrown pending exception, never as a null
    /// result, since a constructor either yields an instance or throws.
    /// </summary>
    public CLinePWMConfigurationMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CLinePWMConfigurationMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLinePWMConfigurationMode(CLinePWMConfigurationMode feature) : this(neoapi_csharpPINVOKE.new_CLinePWMConfigurationMode__SWIG_1(CLinePWMConfigurationMode.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLinePWMConfigurationMode Set(LinePWMConfigurationMode value) {
      CLinePWMConfigurationMode ret = new CLinePWMConfigurationMode(neoapi_csharpPINVOKE.CLinePWMConfigurationMode_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public LinePWMConfigurationMode Get() {
      int ret = neoapi_csharpPINVOKE.CLinePWMConfigurationMode_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (LinePWMConfigurationMode)ret;
    }

  }

  public class CLinePWMMode : EnumerationFeature {
    private HandleRef swigCPtr;

    internal CLinePWMMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CLinePWMMode_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CLinePWMMode obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CLinePWMMode() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        // The delete is guarded twice. A zero handle skips it entirely, and a non-owning wrapper,
        // such as one returned by Set, only clears its handle.
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CLinePWMMode(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public LinePWMMode Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CLinePWMMode(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CLinePWMMode__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLinePWMMode(CLinePWMMode feature) : this(neoapi_csharpPINVOKE.new_CLinePWMMode__SWIG_1(CLinePWMMode.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLinePWMMode Set(LinePWMMode value) {
      CLinePWMMode ret = new CLinePWMMode(neoapi_csharpPINVOKE.CLinePWMMode_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public LinePWMMode Get() {
      int ret = neoapi_csharpPINVOKE.CLinePWMMode_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return (LinePWMMode)ret;
    }

  }

  public class CLineSelector : EnumerationFeature {
    private HandleRef swigCPtr;

    internal CLineSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CLineSelector_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(CLineSelector obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~CLineSelector() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if(swigCMemOwn) {
            swigCMemOwn = false;
            neoapi_csharpPINVOKE.delete_CLineSelector(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    /// <summary>
    /// Reading and writing Value each cost one native round trip plus the pending-exception check,
    /// so a loop reading it repeatedly calls native code every time.
    /// </summary>
    public LineSelector Value {
      set { Set(value); }
      get { return Get(); }
    }

    public CLineSelector(CamBase cam, string name) : this(neoapi_csharpPINVOKE.new_CLineSelector__SWIG_0(CamBase.getCPtr(cam), name), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLineSelector(CLineSelector feature) : this(neoapi_csharpPINVOKE.new_CLineSelector__SWIG_1(CLineSelector.getCPtr(feature)), true) {
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }

    public CLineSelector Set(LineSelector value) {
      // The wrapper is created before the pending check. If the native setter failed, the
      // exception is thrown and this non-owning wrapper is never returned.
      CLineSelector ret = new CLineSelector(neoapi_csharpPINVOKE.CLineSelector_Set(swigCPtr, (int)value), false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }

    public LineSelector Get() {
      int ret = neoapi_csharpPINVOKE.CLineSelector_Get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // If the native getter returns 0, the result is (LineSelector)0, which is the enum's default
      // value whether or not a member is named for it.
      return (LineSelector)ret;
    }

  }

}
