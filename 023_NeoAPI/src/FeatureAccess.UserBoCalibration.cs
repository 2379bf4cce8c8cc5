/*
 * Exposes a group of camera features of FeatureAccess as C# properties, each a thin pass-through
 * to a native getter or setter in neoapi_csharpPINVOKE, called with swigCPtr. Each getter fetches
 * a native pointer and rethrows any exception the native side left pending. It then wraps a
 * non-zero pointer in a new managed object that does not own the native memory, and turns a zero
 * pointer into null. Wrappers of the Feature types (Bool, Integer, Double, String, Command,
 * Register) are also passed this FeatureAccess through addReference, while the C-prefixed selector
 * wrappers are returned without that step. Setters hand the native handle of the given wrapper to
 * the native setter, then make the same pending-exception check.
 */
namespace NeoAPI {
using System;

public partial class FeatureAccess : IDisposable {
  /// <summary>
  /// There is no managed backing field: both accessors go straight to the native object behind
  /// swigCPtr, so what a read returns depends on native state at the time of the call, not on the
  /// last value assigned through this property.
  /// </summary>
  public BoolFeature USB2SupportEnable
  {
    set
    {
      // BoolFeature.getCPtr turns the managed wrapper into the handle the native setter expects,
      // so the native side receives the underlying feature object rather than the C# instance.
      neoapi_csharpPINVOKE.FeatureAccess_USB2SupportEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      // SWIG records errors raised during the native call as a pending exception instead of
      // unwinding through the interop boundary; checking right after the call makes the failure
      // throw from this assignment rather than leaving it pending for a later check.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    // Every read calls the native getter again and constructs a fresh wrapper, so two reads return
    // two distinct BoolFeature objects and reference equality between them does not hold.
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_USB2SupportEnable_get(swigCPtr);
    // The pending check comes before the pointer is inspected, so a failed native lookup throws
    // here instead of falling through to the null or wrapper branch.
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // The false argument creates a non-owning wrapper, so disposing or finalizing it does not
    // release the native feature; an IntPtr.Zero result becomes null instead of a wrapper around a
    // zero handle.
    BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      // addReference runs only on a non-null wrapper and passes it this FeatureAccess; callers
      // still need their own null check, because a zero native pointer reaches them as null.
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// C-prefixed wrappers such as CUserOutputSelector are built the same way but skip addReference,
  /// so the returned object is not registered with this FeatureAccess.
  /// </summary>
  public CUserOutputSelector UserOutputSelector
  {
    set
    {
      // CUserOutputSelector.getCPtr forwards the handle of the passed selector wrapper; this code
      // adds no checks of its own on the value before the native setter runs.
      neoapi_csharpPINVOKE.FeatureAccess_UserOutputSelector_set(swigCPtr, CUserOutputSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserOutputSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CUserOutputSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CUserOutputSelector(cPtr, false);
      // Returned straight after the null mapping; the missing addReference step is what sets this
      // getter apart from the Feature-typed getters.
      return ret;
    }
  }

  /// <summary>
  /// Reads and writes of this value use their own native entry points, and nothing here orders them
  /// relative to UserOutputSelector, so if the native side ties this value to the selector, setting
  /// the selector first is up to the caller.
  /// </summary>
  public BoolFeature UserOutputValue
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_UserOutputValue_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserOutputValue_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// The setter takes an IntegerFeature wrapper rather than a number and forwards only its native
  /// handle; a plain integer cannot be assigned through this property.
  /// </summary>
  public IntegerFeature UserOutputValueAll
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_UserOutputValueAll_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserOutputValueAll_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// Read-only: there is no set accessor, so code assigning UserSetData will not compile; only the
  /// getter with its addReference step is offered.
  /// </summary>
  public RegisterFeature UserSetData
  {
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetData_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // The RegisterFeature wrapper is non-owning like the others, so its lifetime does not decide
    // when the native feature is released.
    RegisterFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new RegisterFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public BoolFeature UserSetDataEnable
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_UserSetDataEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetDataEnable_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // A null result means the native getter returned IntPtr.Zero; it says nothing about whether
    // the feature's value is false.
    BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// CUserSetDefault gets both accessors but, like the other C-prefixed types, is returned without
  /// addReference.
  /// </summary>
  public CUserSetDefault UserSetDefault
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_UserSetDefault_set(swigCPtr, CUserSetDefault.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetDefault_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CUserSetDefault ret = (cPtr == global::System.IntPtr.Zero) ? null : new CUserSetDefault(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Paired by name with UserSetFeatureSelector below, but the two are independent native calls
  /// here; this code sets no order between choosing a selector and reading or writing this flag.
  /// </summary>
  public BoolFeature UserSetFeatureEnable
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_UserSetFeatureEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetFeatureEnable_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public CUserSetFeatureSelector UserSetFeatureSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_UserSetFeatureSelector_set(swigCPtr, CUserSetFeatureSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetFeatureSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CUserSetFeatureSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CUserSetFeatureSelector(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Read-only CommandFeature; the getter itself makes no call beyond the native lookup, so any
  /// work on the command goes through the returned wrapper.
  /// </summary>
  public CommandFeature UserSetLoad
  {
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetLoad_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// UserSetSave differs from UserSetLoad only in the native entry point it calls; neither property
  /// has a setter.
  /// </summary>
  public CommandFeature UserSetSave
  {
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetSave_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// The setter forwards the selector wrapper's handle; the getter builds a new non-owning
  /// CUserSetSelector on each read, not registered with this object.
  /// </summary>
  public CUserSetSelector UserSetSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_UserSetSelector_set(swigCPtr, CUserSetSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    // Reading gives null when the native side returns a zero pointer, so using the result without
    // a null check fails with NullReferenceException.
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CUserSetSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CUserSetSelector(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Although named as a selector, this is an IntegerFeature, so it gets both accessors and the
  /// addReference step, matching the other IntegerFeature properties rather than the C-prefixed
  /// selectors.
  /// </summary>
  public IntegerFeature UserSetStartAddressSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_UserSetStartAddressSelector_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_UserSetStartAddressSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// Read-only CommandFeature; the getter's only steps are the native lookup, the pending-exception
  /// check, the non-owning wrap and addReference.
  /// </summary>
  public CommandFeature WhiteBalance
  {
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_WhiteBalance_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// Width and WidthMax share the IntegerFeature pattern; both expose a setter, and each setter
  /// passes a feature wrapper's handle rather than a number.
  /// </summary>
  public IntegerFeature Width
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Width_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Width_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public IntegerFeature WidthMax
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_WidthMax_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_WidthMax_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// The properties from here through aResendMACCtrlFramesReceived repeat the same IntegerFeature
  /// code, differing only in name and native entry point, so a change to the wrapping steps has to
  /// be made in each one separately.
  /// </summary>
  public IntegerFeature aActionCommandMACCtrlFramesError
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_aActionCommandMACCtrlFramesError_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    // The property name matches the native entry point's suffix exactly, as in
    // FeatureAccess_aActionCommandMACCtrlFramesError_get; renaming the property does not rename
    // the native call.
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_aActionCommandMACCtrlFramesError_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public IntegerFeature aActionCommandMACCtrlFramesReceived
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_aActionCommandMACCtrlFramesReceived_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_aActionCommandMACCtrlFramesReceived_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public IntegerFeature aPAUSEMACCtrlFramesReceived
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_aPAUSEMACCtrlFramesReceived_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_aPAUSEMACCtrlFramesReceived_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// Same IntegerFeature shape; if the native side leaves an exception pending, the setter throws,
  /// and since nothing is cached on the managed side no partial state is left behind here.
  /// </summary>
  public IntegerFeature aPacketMACCtrlFramesError
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_aPacketMACCtrlFramesError_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_aPacketMACCtrlFramesError_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public IntegerFeature aPacketMACCtrlFramesLost
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_aPacketMACCtrlFramesLost_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_aPacketMACCtrlFramesLost_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public IntegerFeature aPacketMACCtrlFramesReceived
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_aPacketMACCtrlFramesReceived_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_aPacketMACCtrlFramesReceived_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// Like the getters next to it, this one returns null when the native getter returns IntPtr.Zero,
  /// and a wrapper otherwise.
  /// </summary>
  public IntegerFeature aResendMACCtrlFramesError
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_aResendMACCtrlFramesError_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_aResendMACCtrlFramesError_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public IntegerFeature aResendMACCtrlFramesReceived
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_aResendMACCtrlFramesReceived_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_aResendMACCtrlFramesReceived_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// The bo-prefixed group starts here; its DoubleFeature getters follow the same sequence as the
  /// IntegerFeature ones: a non-owning wrap, then addReference.
  /// </summary>
  public DoubleFeature boCalibrationAngularAperture
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationAngularAperture_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationAngularAperture_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // The DoubleFeature is constructed non-owning, so letting it be collected does not free the
    // native feature it points to.
    DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// Returned without addReference, like every other C-prefixed wrapper in this class.
  /// </summary>
  public CboCalibrationDataConfigurationMode boCalibrationDataConfigurationMode
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationDataConfigurationMode_set(swigCPtr, CboCalibrationDataConfigurationMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationDataConfigurationMode_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CboCalibrationDataConfigurationMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CboCalibrationDataConfigurationMode(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Read-only CommandFeature with the same shape as UserSetLoad and UserSetSave: a getter only,
  /// with addReference applied.
  /// </summary>
  public CommandFeature boCalibrationDataSave
  {
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationDataSave_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// StringFeature with both accessors; the setter forwards a wrapper handle, so a plain string
  /// cannot be assigned through this property.
  /// </summary>
  public StringFeature boCalibrationDataVersion
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationDataVersion_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationDataVersion_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public DoubleFeature boCalibrationFocalLength
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationFocalLength_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationFocalLength_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// boCalibrationMatrixSelector, boCalibrationMatrixValueSelector and boCalibrationMatrixValue are
  /// separate native calls that this code does not sequence, so if the native side reads the value
  /// under the chosen selectors, the caller sets the selectors before touching the value.
  /// </summary>
  public CboCalibrationMatrixSelector boCalibrationMatrixSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationMatrixSelector_set(swigCPtr, CboCalibrationMatrixSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationMatrixSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CboCalibrationMatrixSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CboCalibrationMatrixSelector(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Each read builds a new DoubleFeature from the pointer returned at that moment; a wrapper kept
  /// across selector changes still holds the pointer it was built from, not a re-fetched one.
  /// </summary>
  public DoubleFeature boCalibrationMatrixValue
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationMatrixValue_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationMatrixValue_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public CboCalibrationMatrixValueSelector boCalibrationMatrixValueSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationMatrixValueSelector_set(swigCPtr, CboCalibrationMatrixValueSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationMatrixValueSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CboCalibrationMatrixValueSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CboCalibrationMatrixValueSelector(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// The vector selectors are built like the matrix ones above, and are paired by name with
  /// boCalibrationVectorValue, a DoubleFeature with both accessors.
  /// </summary>
  public CboCalibrationVectorSelector boCalibrationVectorSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationVectorSelector_set(swigCPtr, CboCalibrationVectorSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationVectorSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CboCalibrationVectorSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CboCalibrationVectorSelector(cPtr, false);
      return ret;
    }
  }

  public DoubleFeature boCalibrationVectorValue
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationVectorValue_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationVectorValue_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public CboCalibrationVectorValueSelector boCalibrationVectorValueSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boCalibrationVectorValueSelector_set(swigCPtr, CboCalibrationVectorValueSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boCalibrationVectorValueSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CboCalibrationVectorValueSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CboCalibrationVectorValueSelector(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// The distortion value and its selector below follow the same split into independent native
  /// getter and setter calls, with no ordering enforced here.
  /// </summary>
  public DoubleFeature boGeometryDistortionValue
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boGeometryDistortionValue_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boGeometryDistortionValue_get(swigCPtr);
    // As in every getter here, the exception check comes before the wrap, so an error never yields
    // a DoubleFeature.
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

  public CboGeometryDistortionValueSelector boGeometryDistortionValueSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boGeometryDistortionValueSelector_set(swigCPtr, CboGeometryDistortionValueSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boGeometryDistortionValueSelector_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    CboGeometryDistortionValueSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CboGeometryDistortionValueSelector(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// A StringFeature with both accessors, wrapped non-owning and passed to addReference like
  /// boCalibrationDataVersion.
  /// </summary>
  public StringFeature boSerialASCIIReadBuffer
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialASCIIReadBuffer_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
    global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialASCIIReadBuffer_get(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      // Without this null guard, a zero pointer would lead to addReference being called on null,
      // throwing NullReferenceException instead of returning null.
      if (ret != null)
        ret.addReference(this);
      return ret;
    }
  }

}

}
