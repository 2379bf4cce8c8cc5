/*
 * Exposes a group of device features as properties of FeatureAccess, each backed by a native
 * feature reached through this object's swigCPtr. Every getter makes one native call that returns
 * a pointer, checks for a pending native exception, and returns null for a zero pointer or
 * otherwise a new managed wrapper built with the SWIG ownership flag false. Getters of the plain
 * feature types (StringFeature, IntegerFeature, RegisterFeature, CommandFeature, BoolFeature)
 * check the exception before wrapping and then call addReference(this) on the wrapper. Getters of
 * the C-prefixed types wrap first, check second and skip addReference. Setters hand the native
 * pointer of the given wrapper, from getCPtr, to the native setter and then run the same exception
 * check.
 */
using System;

namespace NeoAPI {
public partial class FeatureAccess : IDisposable {

  /// <summary>
  /// Readable and writable; the getter yields a fresh StringFeature wrapper on each call, or null
  /// when the native getter returns a zero pointer.
  /// </summary>
  public StringFeature boSerialASCIIWriteBuffer {
    set {
      // Only the wrapper's underlying native pointer crosses the boundary, taken through
      // StringFeature.getCPtr; the managed object itself is not stored on this instance.
      neoapi_csharpPINVOKE.FeatureAccess_boSerialASCIIWriteBuffer_set(swigCPtr, StringFeature.getCPtr(value));
      // SWIG records a native-side error as a pending exception instead of throwing through the
      // native call, so this check is what turns a failed set into a managed exception; without it
      // the failure would go unnoticed here.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialASCIIWriteBuffer_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // The false flag tells the wrapper it does not own the native object, so releasing the
      // wrapper leaves the feature, which stays tied to this FeatureAccess, intact.
      StringFeature ret = (cPtr == IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      // The null guard matters because a zero pointer yields null, and calling addReference on it
      // would throw.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-only: there is no setter, so callers can fetch this RegisterFeature wrapper but cannot
  /// replace it through this property.
  /// </summary>
  public RegisterFeature boSerialBinaryReadBuffer {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialBinaryReadBuffer_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // As in the other getters, the exception check ran before this line, so no wrapper is built
      // when the native call failed.
      RegisterFeature ret = (cPtr == IntPtr.Zero) ? null : new RegisterFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same read-only pattern as boSerialBinaryReadBuffer, but it goes through its own native getter.
  /// </summary>
  public RegisterFeature boSerialBinaryWriteBuffer {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialBinaryWriteBuffer_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      RegisterFeature ret = (cPtr == IntPtr.Zero) ? null : new RegisterFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature property with both accessors; the getter builds a new non-owning wrapper on
  /// every read, so two reads give two distinct objects over the same native feature.
  /// </summary>
  public IntegerFeature boSerialBytesAvailableForRead {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesAvailableForRead_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesAvailableForRead_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same set and get pattern as the other IntegerFeature properties, reaching its own native
  /// feature.
  /// </summary>
  public IntegerFeature boSerialBytesRead {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesRead_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesRead_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature pattern; the setter passes only IntegerFeature.getCPtr(value) to the
  /// native setter.
  /// </summary>
  public IntegerFeature boSerialBytesToRead {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesToRead_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesToRead_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature pattern with its own native getter and setter pair.
  /// </summary>
  public IntegerFeature boSerialBytesToWrite {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesToWrite_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesToWrite_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature pattern; any native failure surfaces as the pending exception rethrown by
  /// Retrieve.
  /// </summary>
  public IntegerFeature boSerialBytesWritten {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesWritten_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialBytesWritten_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Unlike the plain feature types, this getter wraps the pointer before checking for a pending
  /// exception and never calls addReference on the result.
  /// </summary>
  public CboSerialConfigBaudRate boSerialConfigBaudRate {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialConfigBaudRate_set(swigCPtr, CboSerialConfigBaudRate.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialConfigBaudRate_get(swigCPtr);
      // When a native exception is pending, the wrapper created here is discarded because the next
      // line throws before return.
      CboSerialConfigBaudRate ret = (cPtr == IntPtr.Zero) ? null : new CboSerialConfigBaudRate(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same order as boSerialConfigBaudRate: wrap, then check, with no addReference.
  /// </summary>
  public CboSerialConfigDataBits boSerialConfigDataBits {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialConfigDataBits_set(swigCPtr, CboSerialConfigDataBits.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialConfigDataBits_get(swigCPtr);
      CboSerialConfigDataBits ret = (cPtr == IntPtr.Zero) ? null : new CboSerialConfigDataBits(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same C-prefixed pattern; the setter takes the native pointer from
  /// CboSerialConfigParity.getCPtr.
  /// </summary>
  public CboSerialConfigParity boSerialConfigParity {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialConfigParity_set(swigCPtr, CboSerialConfigParity.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialConfigParity_get(swigCPtr);
      CboSerialConfigParity ret = (cPtr == IntPtr.Zero) ? null : new CboSerialConfigParity(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same C-prefixed pattern as the other config properties, with its own native getter and setter.
  /// </summary>
  public CboSerialConfigStopBits boSerialConfigStopBits {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialConfigStopBits_set(swigCPtr, CboSerialConfigStopBits.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialConfigStopBits_get(swigCPtr);
      CboSerialConfigStopBits ret = (cPtr == IntPtr.Zero) ? null : new CboSerialConfigStopBits(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Same wrap-then-check getter and getCPtr-based setter as the other C-prefixed properties.
  /// </summary>
  public CboSerialMode boSerialMode {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialMode_set(swigCPtr, CboSerialMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialMode_get(swigCPtr);
      CboSerialMode ret = (cPtr == IntPtr.Zero) ? null : new CboSerialMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Read-only CommandFeature; the check comes before wrapping and addReference(this) is applied,
  /// matching the plain feature getters.
  /// </summary>
  public CommandFeature boSerialRead {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialRead_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed property: the getter wraps before checking the pending exception and skips
  /// addReference.
  /// </summary>
  public CboSerialSelector boSerialSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialSelector_set(swigCPtr, CboSerialSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialSelector_get(swigCPtr);
      CboSerialSelector ret = (cPtr == IntPtr.Zero) ? null : new CboSerialSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature property with both accessors, following the check-then-wrap order and the
  /// addReference call.
  /// </summary>
  public IntegerFeature boSerialStatus {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_boSerialStatus_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialStatus_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-only CommandFeature built the same way as boSerialRead, but through its own native
  /// getter.
  /// </summary>
  public CommandFeature boSerialWrite {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_boSerialWrite_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// BoolFeature with both accessors; the getter returns null on a zero pointer, so callers must
  /// test for null before use.
  /// </summary>
  public BoolFeature eVAAppletEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_eVAAppletEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_eVAAppletEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature with both accessors, in the same pattern as the other plain feature properties:
  /// check, then wrap without ownership, then addReference(this).
  /// </summary>
  public IntegerFeature eVAAppletOverlappedImages {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_eVAAppletOverlappedImages_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_eVAAppletOverlappedImages_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }
}
}
