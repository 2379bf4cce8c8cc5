/*
 * Exposes a group of device features as properties of FeatureAccess, each forwarding to a native
 * function in neoapi_csharpPINVOKE together with this object's native handle swigCPtr. Setters
 * pass the native handle of the supplied wrapper, and getters turn the returned native pointer
 * into a new managed wrapper, or null when the pointer is zero. After each native call the SWIG
 * pending-exception slot is checked and any recorded error is rethrown in managed code. Integer,
 * String, Double, Bool and Command wrappers are handed this object through addReference. The
 * C-prefixed wrappers skip that call and are built before the exception check. Command properties
 * have only a getter.
 */
namespace NeoAPI {
using System;

public partial class FeatureAccess : IDisposable {

  /// <summary>
  /// Every property below repeats the same call-then-check pattern shown here. Only the native
  /// entry point, the wrapper type and, for the C-prefixed types, the ordering differ.
  /// </summary>
  public IntegerFeature MemoryPartActiveBlock {
    set {
      // The setter passes two handles to the native setter: this object's own swigCPtr and the
      // handle that IntegerFeature.getCPtr takes from the supplied wrapper. No managed state
      // changes here.
      neoapi_csharpPINVOKE.FeatureAccess_MemoryPartActiveBlock_set(swigCPtr, IntegerFeature.getCPtr(value));
      // Native code cannot throw across the interop boundary, so SWIG records any error in a
      // pending slot. Checking right after the call turns that record into a managed exception
      // before control returns to the caller.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The native getter yields only a raw pointer, and no managed object exists for it yet.
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartActiveBlock_get(swigCPtr);
      // The check comes before wrapping, so a failed native call throws without allocating a
      // managed wrapper.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A zero pointer maps to null, so callers must null-check. A non-zero pointer gets a new
      // wrapper on every read, so two reads never return the same managed object. By SWIG
      // convention the false argument means the wrapper does not own the native object.
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // addReference receives this FeatureAccess, linking the returned wrapper to the object it
      // came from. The C-prefixed properties further down do not make this call.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature wrapping as MemoryPartActiveBlock. A null result means the native getter
  /// returned a zero pointer.
  /// </summary>
  public IntegerFeature MemoryPartBlocks {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_MemoryPartBlocks_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartBlocks_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Each access crosses the interop boundary and allocates a fresh wrapper, so a caller that reads
  /// this repeatedly pays both costs every time.
  /// </summary>
  public IntegerFeature MemoryPartFilledBlocks {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_MemoryPartFilledBlocks_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartFilledBlocks_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature pattern: the exception check comes first, then null-or-wrap, then addReference.
  /// </summary>
  public IntegerFeature MemoryPartFreeBlocks {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_MemoryPartFreeBlocks_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartFreeBlocks_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Command properties expose only a getter, so this one cannot be assigned. The returned
  /// CommandFeature is wrapped and linked through addReference exactly like the integer features.
  /// </summary>
  public CommandFeature MemoryPartIncrementSoftware {
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartIncrementSoftware_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// For this C-prefixed type the getter differs from the feature getters. The wrapper is
  /// constructed before the pending-exception check, and addReference is never called on it.
  /// </summary>
  public CMemoryPartIncrementSource MemoryPartIncrementSource {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_MemoryPartIncrementSource_set(swigCPtr, CMemoryPartIncrementSource.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartIncrementSource_get(swigCPtr);
      // If a native exception is pending, the wrapper built here is dropped when the next line
      // throws. Because it was created with the false flag, discarding it releases no native
      // object under SWIG's ownership convention.
      CMemoryPartIncrementSource ret = (cPtr == global::System.IntPtr.Zero) ? null : new CMemoryPartIncrementSource(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Uses the same construct-then-check order as MemoryPartIncrementSource. The setter forwards the
  /// handle from CMemoryPartMode.getCPtr.
  /// </summary>
  public CMemoryPartMode MemoryPartMode {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_MemoryPartMode_set(swigCPtr, CMemoryPartMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartMode_get(swigCPtr);
      CMemoryPartMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CMemoryPartMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature property. Both the setter and the getter throw a managed exception if the
  /// native call left one pending.
  /// </summary>
  public IntegerFeature MemoryPartPreviewRatio {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_MemoryPartPreviewRatio_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartPreviewRatio_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Returns a CMemoryPartSelector, or null for a zero pointer, with no addReference link.
  /// </summary>
  public CMemoryPartSelector MemoryPartSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_MemoryPartSelector_set(swigCPtr, CMemoryPartSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryPartSelector_get(swigCPtr);
      CMemoryPartSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CMemoryPartSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// OffsetX and OffsetY below each have their own native getter and setter. Reading or writing one
  /// does not touch the other.
  /// </summary>
  public IntegerFeature OffsetX {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OffsetX_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OffsetX_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same IntegerFeature wrapping as OffsetX, routed through the OffsetY native entry points.
  /// </summary>
  public IntegerFeature OffsetY {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OffsetY_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OffsetY_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-only CommandFeature. The getter checks for a pending exception before wrapping, so a
  /// failed lookup throws instead of returning a wrapper.
  /// </summary>
  public CommandFeature OpticControllerDisconnect {
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerDisconnect_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// On write, StringFeature properties like this one pass the handle from StringFeature.getCPtr.
  /// On read, they build a StringFeature and apply the addReference link.
  /// </summary>
  public StringFeature OpticControllerFamilyName {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerFamilyName_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerFamilyName_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Same StringFeature pattern. The setter assigns a feature object, not a string value.
  /// </summary>
  public StringFeature OpticControllerFirmwareVersion {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerFirmwareVersion_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerFirmwareVersion_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Another getter-only CommandFeature. A zero native pointer yields null rather than an
  /// exception.
  /// </summary>
  public CommandFeature OpticControllerInitialize {
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerInitialize_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// StringFeature property wired to the OpticControllerModelName native getter and setter.
  /// </summary>
  public StringFeature OpticControllerModelName {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerModelName_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerModelName_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// COpticControllerSelector is wrapped before the exception check and gets no addReference call,
  /// matching the other C-prefixed properties.
  /// </summary>
  public COpticControllerSelector OpticControllerSelector {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerSelector_set(swigCPtr, COpticControllerSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerSelector_get(swigCPtr);
      COpticControllerSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new COpticControllerSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// StringFeature wrapper routed through the OpticControllerSerialNumber entry points. Returns
  /// null when the native pointer is zero.
  /// </summary>
  public StringFeature OpticControllerSerialNumber {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerSerialNumber_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerSerialNumber_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// COpticControllerStatus has both a setter and a getter here. The getter constructs its wrapper
  /// ahead of the pending-exception check.
  /// </summary>
  public COpticControllerStatus OpticControllerStatus {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerStatus_set(swigCPtr, COpticControllerStatus.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerStatus_get(swigCPtr);
      COpticControllerStatus ret = (cPtr == global::System.IntPtr.Zero) ? null : new COpticControllerStatus(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// DoubleFeature wrapping follows the integer order: check for a pending exception, wrap a
  /// non-zero pointer, then link it with addReference.
  /// </summary>
  public DoubleFeature OpticControllerTemperature {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerTemperature_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerTemperature_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// BoolFeature property. Assignment passes BoolFeature.getCPtr(value) to the native setter and
  /// rethrows any recorded exception.
  /// </summary>
  public BoolFeature OpticControllerThermalCompensation {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerThermalCompensation_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerThermalCompensation_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// StringFeature property over the OpticControllerVendorName native accessors, with null on a
  /// zero pointer.
  /// </summary>
  public StringFeature OpticControllerVendorName {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerVendorName_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerVendorName_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Follows the StringFeature pattern, through native entry points separate from those of
  /// OpticControllerFirmwareVersion.
  /// </summary>
  public StringFeature OpticControllerVersion {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_OpticControllerVersion_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_OpticControllerVersion_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature property like the others. This accessor does not inspect the value; it only
  /// forwards handles.
  /// </summary>
  public IntegerFeature PIN {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PIN_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PIN_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Follows the C-prefixed ordering: wrap first, then check for a pending exception, and no
  /// addReference.
  /// </summary>
  public CPartialScanEnabled PartialScanEnabled {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PartialScanEnabled_set(swigCPtr, CPartialScanEnabled.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PartialScanEnabled_get(swigCPtr);
      CPartialScanEnabled ret = (cPtr == global::System.IntPtr.Zero) ? null : new CPartialScanEnabled(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature pattern. As with every getter in this file, each read allocates a new wrapper.
  /// </summary>
  public IntegerFeature PayloadSize {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PayloadSize_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PayloadSize_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// PhysicalPixelSizeX and PhysicalPixelSizeY below are DoubleFeature properties with independent
  /// native accessors.
  /// </summary>
  public DoubleFeature PhysicalPixelSizeX {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PhysicalPixelSizeX_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PhysicalPixelSizeX_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Counterpart of PhysicalPixelSizeX, using the PhysicalPixelSizeY native getter and setter.
  /// </summary>
  public DoubleFeature PhysicalPixelSizeY {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PhysicalPixelSizeY_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PhysicalPixelSizeY_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// BoolFeature property. A null return means the native getter returned a zero pointer.
  /// </summary>
  public BoolFeature PixelCorrectionEnable {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PixelCorrectionEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PixelCorrectionEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature pattern, both settable and readable, with the exception check after each native
  /// call.
  /// </summary>
  public IntegerFeature PixelCorrectionThreshold {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PixelCorrectionThreshold_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PixelCorrectionThreshold_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// CPixelFormat is wrapped before the pending-exception check, so a pending error discards the
  /// new wrapper and throws.
  /// </summary>
  public CPixelFormat PixelFormat {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PixelFormat_set(swigCPtr, CPixelFormat.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PixelFormat_get(swigCPtr);
      CPixelFormat ret = (cPtr == global::System.IntPtr.Zero) ? null : new CPixelFormat(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// C-prefixed ordering, with no addReference on the returned CPtpClockAccuracy.
  /// </summary>
  public CPtpClockAccuracy PtpClockAccuracy {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpClockAccuracy_set(swigCPtr, CPtpClockAccuracy.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpClockAccuracy_get(swigCPtr);
      CPtpClockAccuracy ret = (cPtr == global::System.IntPtr.Zero) ? null : new CPtpClockAccuracy(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// PtpClockID, PtpClockOffset and PtpDriftOffset are IntegerFeature properties built the same
  /// way, each with its own native entry points.
  /// </summary>
  public IntegerFeature PtpClockID {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpClockID_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpClockID_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature getter and setter for PtpClockOffset. A null return signals a zero native
  /// pointer.
  /// </summary>
  public IntegerFeature PtpClockOffset {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpClockOffset_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpClockOffset_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// CPtpClockOffsetMode property with a setter and a getter. The getter wraps before checking for
  /// a pending exception.
  /// </summary>
  public CPtpClockOffsetMode PtpClockOffsetMode {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpClockOffsetMode_set(swigCPtr, CPtpClockOffsetMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpClockOffsetMode_get(swigCPtr);
      CPtpClockOffsetMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CPtpClockOffsetMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Getter-only CommandFeature. Like the other command properties, it has no setter to replace it.
  /// </summary>
  public CommandFeature PtpClockOffsetSet {
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpClockOffsetSet_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Read-only CommandFeature obtained from the PtpDataSetLatch native getter. Returns null on a
  /// zero pointer.
  /// </summary>
  public CommandFeature PtpDataSetLatch {
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpDataSetLatch_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// IntegerFeature property. The exception check precedes wrapping, so a failed read never
  /// allocates a wrapper.
  /// </summary>
  public IntegerFeature PtpDriftOffset {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpDriftOffset_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpDriftOffset_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  /// <summary>
  /// Last property in this part: a CPtpDriftOffsetMode wrapper, built like the other C-prefixed
  /// ones.
  /// </summary>
  public CPtpDriftOffsetMode PtpDriftOffsetMode {
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpDriftOffsetMode_set(swigCPtr, CPtpDriftOffsetMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpDriftOffsetMode_get(swigCPtr);
      // The wrapper already exists when the next line checks for a pending native exception. If
      // one is pending, the throw happens after construction and the return is never reached.
      CPtpDriftOffsetMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CPtpDriftOffsetMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
