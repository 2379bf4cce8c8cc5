/*
 * Exposes a block of FeatureAccess properties as typed wrappers around native objects, reached
 * through neoapi_csharpPINVOKE using the native handle held in swigCPtr. Each getter asks the
 * native side for a pointer and checks SWIGPendingException, so a native error becomes a thrown
 * managed exception. It then wraps a non-zero pointer in a managed class, or returns null for a
 * zero pointer. There are two getter shapes: the *Feature wrappers call addReference(this) after
 * they are built, while the C-prefixed wrappers skip that call and check for a pending exception
 * only after building the wrapper. Setters pass the value's native pointer from getCPtr and then
 * run the same exception check, and three properties have getters only.
 */
using System;

namespace NeoAPI {
public partial class FeatureAccess : IDisposable {

  /// <summary>
  /// Read-only: there is no setter, so managed code can fetch this CommandFeature wrapper but
  /// cannot assign a replacement through this class.
  /// </summary>
  public CommandFeature PtpDriftOffsetSet {
    get {
      // Fetches the native pointer through the instance handle swigCPtr; nothing is wrapped until
      // the pending-exception check below has passed.
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpDriftOffsetSet_get(swigCPtr);
		// Checking straight after the native call turns an error raised on the native side into a
		// thrown managed exception, before any wrapper is created or referenced.
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A zero pointer yields null: with cPtr == IntPtr.Zero the getter returns null and skips
      // addReference. Otherwise the wrapper is built with false as its second argument, as in
      // every getter in this file.
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      // The null test ensures addReference(this) is called only on a real wrapper, passing this
      // FeatureAccess to the returned feature.
      if(ret != null) ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// Read-write BoolFeature property; the getter checks first and then wraps, so callers must test
  /// for null when the native pointer is zero.
  /// </summary>
  public BoolFeature PtpEnable {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpEnable_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      // As in the other *Feature getters, the returned wrapper receives this object through
      // addReference; the C-prefixed getters further down do not do this.
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // Hands the native setter the pointer from BoolFeature.getCPtr(value); this class keeps no
      // managed copy of the assigned wrapper.
      neoapi_csharpPINVOKE.FeatureAccess_PtpEnable_set(swigCPtr, BoolFeature.getCPtr(value));
		// The check runs after the native set, so a failure during assignment is rethrown to the
		// caller instead of being left pending.
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature version of the same pattern; reading and assigning use separate native entry
  /// points named after the property.
  /// </summary>
  public IntegerFeature PtpGrandmasterClockID {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpGrandmasterClockID_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // Assignment forwards only the native pointer of the given IntegerFeature; the managed
      // wrapper object is not stored.
      neoapi_csharpPINVOKE.FeatureAccess_PtpGrandmasterClockID_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// DoubleFeature property whose getter and setter mirror PtpKp below, differing only in the
  /// native functions they call.
  /// </summary>
  public DoubleFeature PtpKi {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpKi_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpKi_set(swigCPtr, DoubleFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// Same shape as PtpKi, with its own native getter and setter.
  /// </summary>
  public DoubleFeature PtpKp {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpKp_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpKp_set(swigCPtr, DoubleFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// Wrapper-type property: unlike the *Feature getters, this getter never calls addReference on
  /// its result.
  /// </summary>
  public CPtpMode PtpMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpMode_get(swigCPtr);
		// The wrapper is built before the pending-exception check, so if the native call left an
		// exception pending, the new CPtpMode is created and then dropped when the exception is
		// thrown.
		CPtpMode ret = (cPtr == IntPtr.Zero) ? null : new CPtpMode(cPtr, false);
		// Same error check as in the feature getters, but placed after wrapping; the caller still
		// receives the exception and never the wrapper.
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      // Passes CPtpMode.getCPtr(value) to the native setter, then checks for a pending exception.
      neoapi_csharpPINVOKE.FeatureAccess_PtpMode_set(swigCPtr, CPtpMode.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property with both getter and setter; it returns null whenever the native
  /// getter yields a zero pointer.
  /// </summary>
  public IntegerFeature PtpOffsetFromMaster {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpOffsetFromMaster_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpOffsetFromMaster_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property that follows the check-then-wrap getter and the set-then-check setter.
  /// </summary>
  public IntegerFeature PtpParentClockID {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpParentClockID_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpParentClockID_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// Wrapper-type property with the wrap-then-check getter and no addReference call, like PtpMode
  /// and PtpStatus.
  /// </summary>
  public CPtpServoStatus PtpServoStatus {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpServoStatus_get(swigCPtr);
		CPtpServoStatus ret = (cPtr == IntPtr.Zero) ? null : new CPtpServoStatus(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpServoStatus_set(swigCPtr, CPtpServoStatus.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property; values are read and written through the returned wrapper, not through
  /// this class.
  /// </summary>
  public IntegerFeature PtpServoStatusThreshold {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpServoStatusThreshold_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpServoStatusThreshold_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// Same wrap-then-check shape as PtpServoStatus, using the CPtpStatus type.
  /// </summary>
  public CPtpStatus PtpStatus {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpStatus_get(swigCPtr);
		CPtpStatus ret = (cPtr == IntPtr.Zero) ? null : new CPtpStatus(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpStatus_set(swigCPtr, CPtpStatus.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// DoubleFeature property with the check-then-wrap getter; the setter forwards
  /// DoubleFeature.getCPtr(value).
  /// </summary>
  public DoubleFeature PtpSyncMessageInterval {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpSyncMessageInterval_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      // Passes the native pointer of the supplied DoubleFeature and checks for a pending exception
      // afterwards.
      neoapi_csharpPINVOKE.FeatureAccess_PtpSyncMessageInterval_set(swigCPtr, DoubleFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// CPtpSyncMessageIntervalStatus property; its getter builds the wrapper before the pending check
  /// and skips addReference.
  /// </summary>
  public CPtpSyncMessageIntervalStatus PtpSyncMessageIntervalStatus {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpSyncMessageIntervalStatus_get(swigCPtr);
		CPtpSyncMessageIntervalStatus ret = (cPtr == IntPtr.Zero) ? null : new CPtpSyncMessageIntervalStatus(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpSyncMessageIntervalStatus_set(swigCPtr, CPtpSyncMessageIntervalStatus.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property with getter and setter; it returns null for a zero native pointer.
  /// </summary>
  public IntegerFeature PtpTimestampOffset {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpTimestampOffset_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpTimestampOffset_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// CPtpTimestampOffsetMode property with the wrap-then-check getter and a setter that forwards
  /// the value's native pointer.
  /// </summary>
  public CPtpTimestampOffsetMode PtpTimestampOffsetMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpTimestampOffsetMode_get(swigCPtr);
		CPtpTimestampOffsetMode ret = (cPtr == IntPtr.Zero) ? null : new CPtpTimestampOffsetMode(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpTimestampOffsetMode_set(swigCPtr, CPtpTimestampOffsetMode.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// Read-only CommandFeature like PtpDriftOffsetSet; it has no setter and calls addReference(this)
  /// on a non-null result.
  /// </summary>
  public CommandFeature PtpTimestampOffsetSet {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpTimestampOffsetSet_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// BoolFeature property with the same getter and setter shape as PtpEnable.
  /// </summary>
  public BoolFeature PtpUseControllerTestSettings {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_PtpUseControllerTestSettings_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_PtpUseControllerTestSettings_set(swigCPtr, BoolFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// CReadOutBuffering property; it makes no addReference call, and the pending check comes after
  /// the wrapper is built.
  /// </summary>
  public CReadOutBuffering ReadOutBuffering {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ReadOutBuffering_get(swigCPtr);
		CReadOutBuffering ret = (cPtr == IntPtr.Zero) ? null : new CReadOutBuffering(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ReadOutBuffering_set(swigCPtr, CReadOutBuffering.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property; because the getter checks for a pending exception early, a native
  /// error produces no wrapper at all.
  /// </summary>
  public IntegerFeature ReadOutTime {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ReadOutTime_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ReadOutTime_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// CReadoutMode property; its spelling differs in case from ReadOutBuffering and ReadOutTime, and
  /// each of the three maps to its own native function.
  /// </summary>
  public CReadoutMode ReadoutMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ReadoutMode_get(swigCPtr);
		CReadoutMode ret = (cPtr == IntPtr.Zero) ? null : new CReadoutMode(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ReadoutMode_set(swigCPtr, CReadoutMode.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// First of five C-prefixed Region properties (AcquisitionMode, ConfigurationMode, Mode,
  /// Selector, TransferMode), all sharing the wrap-then-check getter without addReference.
  /// </summary>
  public CRegionAcquisitionMode RegionAcquisitionMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RegionAcquisitionMode_get(swigCPtr);
		CRegionAcquisitionMode ret = (cPtr == IntPtr.Zero) ? null : new CRegionAcquisitionMode(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RegionAcquisitionMode_set(swigCPtr, CRegionAcquisitionMode.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// Same shape as RegionAcquisitionMode, using CRegionConfigurationMode.
  /// </summary>
  public CRegionConfigurationMode RegionConfigurationMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RegionConfigurationMode_get(swigCPtr);
		CRegionConfigurationMode ret = (cPtr == IntPtr.Zero) ? null : new CRegionConfigurationMode(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RegionConfigurationMode_set(swigCPtr, CRegionConfigurationMode.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// CRegionMode property, assigned through CRegionMode.getCPtr(value).
  /// </summary>
  public CRegionMode RegionMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RegionMode_get(swigCPtr);
		CRegionMode ret = (cPtr == IntPtr.Zero) ? null : new CRegionMode(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RegionMode_set(swigCPtr, CRegionMode.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// CRegionSelector property; assignment passes the selector's native pointer and then checks for
  /// a pending exception.
  /// </summary>
  public CRegionSelector RegionSelector {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RegionSelector_get(swigCPtr);
		CRegionSelector ret = (cPtr == IntPtr.Zero) ? null : new CRegionSelector(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RegionSelector_set(swigCPtr, CRegionSelector.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// CRegionTransferMode property, the last of the five Region wrapper types.
  /// </summary>
  public CRegionTransferMode RegionTransferMode {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RegionTransferMode_get(swigCPtr);
		CRegionTransferMode ret = (cPtr == IntPtr.Zero) ? null : new CRegionTransferMode(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RegionTransferMode_set(swigCPtr, CRegionTransferMode.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// The only StringFeature property here; it follows the *Feature getter shape, including
  /// addReference.
  /// </summary>
  public StringFeature RegionVersion {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RegionVersion_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      StringFeature ret = (cPtr == IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RegionVersion_set(swigCPtr, StringFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// BoolFeature property; ReverseY below is identical apart from the native functions it calls.
  /// </summary>
  public BoolFeature ReverseX {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ReverseX_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ReverseX_set(swigCPtr, BoolFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// BoolFeature property matching ReverseX.
  /// </summary>
  public BoolFeature ReverseY {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ReverseY_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_ReverseY_set(swigCPtr, BoolFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property whose getter checks then wraps and whose setter sets then checks.
  /// </summary>
  public IntegerFeature RxAcknowledgeLength {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RxAcknowledgeLength_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RxAcknowledgeLength_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property; it is writable as well as readable, since a setter is present.
  /// </summary>
  public IntegerFeature RxDiscardedMessages {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RxDiscardedMessages_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RxDiscardedMessages_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// Read-only, and the only RegisterFeature property here; there is no setter.
  /// </summary>
  public RegisterFeature RxFiFo {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RxFiFo_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A zero pointer gives null; otherwise a RegisterFeature wrapper is returned and receives
      // this object through addReference.
      RegisterFeature ret = (cPtr == IntPtr.Zero) ? null : new RegisterFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    }
  }

  /// <summary>
  /// IntegerFeature property with the standard getter and setter.
  /// </summary>
  public IntegerFeature RxFiFoMessageLength {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RxFiFoMessageLength_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RxFiFoMessageLength_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property; it returns null on a zero native pointer.
  /// </summary>
  public IntegerFeature RxRetryCount {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RxRetryCount_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RxRetryCount_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property; RxSynchronizationDelayNormalized below uses DoubleFeature instead.
  /// </summary>
  public IntegerFeature RxSynchronizationDelay {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RxSynchronizationDelay_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RxSynchronizationDelay_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// DoubleFeature property with getter and setter, each followed by the pending-exception check.
  /// </summary>
  public DoubleFeature RxSynchronizationDelayNormalized {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_RxSynchronizationDelayNormalized_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_RxSynchronizationDelayNormalized_set(swigCPtr, DoubleFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// CSIControl property; like the other C-prefixed types, its getter omits addReference and checks
  /// for errors after wrapping.
  /// </summary>
  public CSIControl SIControl {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SIControl_get(swigCPtr);
		CSIControl ret = (cPtr == IntPtr.Zero) ? null : new CSIControl(cPtr, false);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
		return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_SIControl_set(swigCPtr, CSIControl.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property; SIPayloadFinalTransfer2Size below has the same shape.
  /// </summary>
  public IntegerFeature SIPayloadFinalTransfer1Size {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SIPayloadFinalTransfer1Size_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_SIPayloadFinalTransfer1Size_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }

  /// <summary>
  /// IntegerFeature property, the last in this block, with the same getter and setter shape as the
  /// other IntegerFeature members.
  /// </summary>
  public IntegerFeature SIPayloadFinalTransfer2Size {
    get {
      IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SIPayloadFinalTransfer2Size_get(swigCPtr);
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if(ret != null) ret.addReference(this);
      return ret;
    } 
    set {
      neoapi_csharpPINVOKE.FeatureAccess_SIPayloadFinalTransfer2Size_set(swigCPtr, IntegerFeature.getCPtr(value));
		if(neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    }
  }
}

}
