/*
 * Connects a managed FeatureAccess object to native feature accessors. Every property here
 * forwards its get or set to a neoapi_csharpPINVOKE function and passes this object's swigCPtr as
 * the native instance handle. Setters hand over the native pointer of the supplied wrapper.
 * Getters receive a raw IntPtr, turn IntPtr.Zero into null, and otherwise wrap the pointer in a
 * new managed object. After each native call the pending-exception flag is checked, and any stored
 * exception is thrown. Getters typed as IntegerFeature, BoolFeature, DoubleFeature or
 * StringFeature also call addReference(this) on their result, but the C-prefixed types do not.
 */
using System;

namespace NeoAPI {
    public partial class FeatureAccess : IDisposable {

		/// <summary>
		/// This is a C-prefixed wrapper type, so the getter returns the wrapped pointer and does no
		/// addReference. That sets it apart from the feature-typed properties further down, which
		/// keep the same shape but add that one step.
		/// </summary>
		public CCounterResetSource CounterResetSource {
			set {
				// The native side does not throw across the call boundary. It leaves a pending
				// exception instead, and the check on the next line turns that into a managed
				// throw. Without the check, a failed set would look successful, and the error
				// would only surface at whatever later call next checks the flag.
				neoapi_csharpPINVOKE.FeatureAccess_CounterResetSource_set(swigCPtr, CCounterResetSource.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				// The native getter returns a bare pointer, with no managed object attached yet.
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterResetSource_get(swigCPtr);
				// A zero pointer becomes null, so callers must null-check the result. Any other
				// pointer gets a new wrapper on every read. Two reads of the same property
				// therefore give distinct objects, and reference equality between them is false.
				// The false argument follows the SWIG convention this PINVOKE class uses and marks
				// the native object as not owned by the new wrapper.
				CCounterResetSource ret = (cPtr == IntPtr.Zero) ? null : new CCounterResetSource(cPtr, false);
				// The check runs after the wrapper is built. If a native error is pending, the
				// wrapper is dropped and the exception propagates, so the caller never gets a
				// value from a failed call. A null result still goes through this check before it
				// is returned.
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This has the same structure as CounterResetSource: the setter sends value's native
		/// pointer, and the getter wraps without addReference. Any link between this selector and
		/// the counter values below is kept only on the native side, not in this class.
		/// </summary>
		public CCounterSelector CounterSelector {
			set {
				// Nothing here caches the selected value. Every later read goes back to native
				// code, so the state lives entirely behind swigCPtr.
				neoapi_csharpPINVOKE.FeatureAccess_CounterSelector_set(swigCPtr, CCounterSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterSelector_get(swigCPtr);
				CCounterSelector ret = (cPtr == IntPtr.Zero) ? null : new CCounterSelector(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is the first IntegerFeature-typed property. Its getter differs from the C-prefixed
		/// ones only by the addReference call after the exception check.
		/// </summary>
		public IntegerFeature CounterValue {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_CounterValue_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterValue_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				// addReference(this) runs only for a non-null result, and only after the
				// pending-exception check has passed. So a failed native get never registers this
				// FeatureAccess with a wrapper. For example, a zero pointer gives ret == null, the
				// call is skipped, and null is returned.
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This repeats the CounterValue pattern with its own native entry points. Changes to the
		/// null, exception or addReference order should stay the same across all feature-typed
		/// getters.
		/// </summary>
		public IntegerFeature CounterValueAtReset {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_CounterValueAtReset_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CounterValueAtReset_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				// Moving this call above the exception check would register a reference on a
				// wrapper that is about to be discarded by a throw.
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is an IntegerFeature property. Reads yield a new IntegerFeature tied to this object
		/// through addReference, and writes send the given feature's native pointer.
		/// </summary>
		public IntegerFeature CustomData {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_CustomData_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CustomData_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is a C-prefixed type, so no addReference is made on read. Only the null mapping and
		/// the exception check apply to the returned wrapper.
		/// </summary>
		public CCustomDataConfigurationMode CustomDataConfigurationMode {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_CustomDataConfigurationMode_set(swigCPtr, CCustomDataConfigurationMode.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CustomDataConfigurationMode_get(swigCPtr);
				CCustomDataConfigurationMode ret = (cPtr == IntPtr.Zero) ? null : new CCustomDataConfigurationMode(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// The name ends in Selector, but the type is IntegerFeature. So unlike CounterSelector or
		/// DefectPixelListSelector, this getter does call addReference. The treatment follows the
		/// declared type, not the name.
		/// </summary>
		public IntegerFeature CustomDataSelector {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_CustomDataSelector_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_CustomDataSelector_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// The horizontal and vertical properties form pairs. Each has an IntegerFeature for the
		/// value and a C-prefixed mode type. Only the IntegerFeature half registers a reference on
		/// read.
		/// </summary>
		public IntegerFeature DecimationHorizontal {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DecimationHorizontal_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DecimationHorizontal_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This mode wrapper is returned without addReference. Setting it sends the wrapper's
		/// native pointer, and the exception check follows.
		/// </summary>
		public CDecimationHorizontalMode DecimationHorizontalMode {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DecimationHorizontalMode_set(swigCPtr, CDecimationHorizontalMode.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DecimationHorizontalMode_get(swigCPtr);
				CDecimationHorizontalMode ret = (cPtr == IntPtr.Zero) ? null : new CDecimationHorizontalMode(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This mirrors DecimationHorizontal exactly apart from its native entry points.
		/// </summary>
		public IntegerFeature DecimationVertical {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DecimationVertical_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DecimationVertical_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This mirrors DecimationHorizontalMode. It returns null for a zero pointer and does not
		/// call addReference.
		/// </summary>
		public CDecimationVerticalMode DecimationVerticalMode {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DecimationVerticalMode_set(swigCPtr, CDecimationVerticalMode.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DecimationVerticalMode_get(swigCPtr);
				CDecimationVerticalMode ret = (cPtr == IntPtr.Zero) ? null : new CDecimationVerticalMode(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is the first BoolFeature property. The getter handles it the same way as
		/// IntegerFeature: wrap, check for a pending exception, then addReference if non-null.
		/// </summary>
		public BoolFeature DefectPixelCorrection {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DefectPixelCorrection_set(swigCPtr, BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DefectPixelCorrection_get(swigCPtr);
				BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This property belongs to a group of defect-pixel list accessors. Each one is a separate
		/// native call on swigCPtr, and this class enforces no order between them. Any required
		/// sequence, such as setting an index before reading an entry, would have to come from the
		/// caller.
		/// </summary>
		public BoolFeature DefectPixelListEntryActive {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListEntryActive_set(swigCPtr, BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListEntryActive_get(swigCPtr);
				BoolFeature ret = (cPtr == IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is an IntegerFeature with the standard wrap, check and addReference sequence.
		/// </summary>
		public IntegerFeature DefectPixelListEntryPosX {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListEntryPosX_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListEntryPosX_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is identical in structure to DefectPixelListEntryPosX, with its own native get and
		/// set functions.
		/// </summary>
		public IntegerFeature DefectPixelListEntryPosY {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListEntryPosY_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListEntryPosY_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is an IntegerFeature, so the value returned on read is registered with this object
		/// through addReference.
		/// </summary>
		public IntegerFeature DefectPixelListIndex {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListIndex_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListIndex_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Within the defect-pixel group, this C-prefixed selector is the one getter with no
		/// addReference. The IntegerFeature and BoolFeature properties around it do have that step.
		/// </summary>
		public CDefectPixelListSelector DefectPixelListSelector {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListSelector_set(swigCPtr, CDefectPixelListSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DefectPixelListSelector_get(swigCPtr);
				CDefectPixelListSelector ret = (cPtr == IntPtr.Zero) ? null : new CDefectPixelListSelector(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is a C-prefixed wrapper type. The getter gives null for a zero native pointer and
		/// otherwise a new non-owning wrapper.
		/// </summary>
		public CDeviceCharacterSet DeviceCharacterSet {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceCharacterSet_set(swigCPtr, CDeviceCharacterSet.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceCharacterSet_get(swigCPtr);
				CDeviceCharacterSet ret = (cPtr == IntPtr.Zero) ? null : new CDeviceCharacterSet(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is the first DoubleFeature property. It follows the feature-typed path, with
		/// addReference(this) on a non-null result.
		/// </summary>
		public DoubleFeature DeviceClockFrequency {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceClockFrequency_set(swigCPtr, DoubleFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceClockFrequency_get(swigCPtr);
				DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This selector-style type gets no addReference. It is handled like the other C-prefixed
		/// properties.
		/// </summary>
		public CDeviceClockSelector DeviceClockSelector {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceClockSelector_set(swigCPtr, CDeviceClockSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceClockSelector_get(swigCPtr);
				CDeviceClockSelector ret = (cPtr == IntPtr.Zero) ? null : new CDeviceClockSelector(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is an IntegerFeature with the standard wrap, check and addReference sequence. It
		/// has a setter, but whether the native side accepts writes is decided there and not here.
		/// </summary>
		public IntegerFeature DeviceEventChannelCount {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceEventChannelCount_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceEventChannelCount_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is the first StringFeature property. It is handled like the other feature types, so
		/// a non-null result gets addReference(this).
		/// </summary>
		public StringFeature DeviceFamilyName {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceFamilyName_set(swigCPtr, StringFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceFamilyName_get(swigCPtr);
				StringFeature ret = (cPtr == IntPtr.Zero) ? null : new StringFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is a StringFeature with the same wrap, check and addReference order as
		/// DeviceFamilyName.
		/// </summary>
		public StringFeature DeviceFirmwareVersion {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceFirmwareVersion_set(swigCPtr, StringFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceFirmwareVersion_get(swigCPtr);
				StringFeature ret = (cPtr == IntPtr.Zero) ? null : new StringFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is a C-prefixed type with no addReference on read. The setter reports native
		/// failures only through the pending-exception check.
		/// </summary>
		public CDeviceFrontUARTSource DeviceFrontUARTSource {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceFrontUARTSource_set(swigCPtr, CDeviceFrontUARTSource.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceFrontUARTSource_get(swigCPtr);
				CDeviceFrontUARTSource ret = (cPtr == IntPtr.Zero) ? null : new CDeviceFrontUARTSource(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// The major and minor parts are two separate IntegerFeature properties. Reading both takes
		/// two native calls, and nothing here makes the pair read atomically.
		/// </summary>
		public IntegerFeature DeviceGenCPVersionMajor {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceGenCPVersionMajor_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceGenCPVersionMajor_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This matches DeviceGenCPVersionMajor except for its native entry points.
		/// </summary>
		public IntegerFeature DeviceGenCPVersionMinor {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceGenCPVersionMinor_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceGenCPVersionMinor_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is a C-prefixed wrapper type, with a null-on-zero getter and no addReference.
		/// </summary>
		public CDeviceLicense DeviceLicense {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceLicense_set(swigCPtr, CDeviceLicense.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceLicense_get(swigCPtr);
				CDeviceLicense ret = (cPtr == IntPtr.Zero) ? null : new CDeviceLicense(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is another C-prefixed selector type, handled exactly like DeviceLicense.
		/// </summary>
		public CDeviceLicenseTypeSelector DeviceLicenseTypeSelector {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceLicenseTypeSelector_set(swigCPtr, CDeviceLicenseTypeSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceLicenseTypeSelector_get(swigCPtr);
				CDeviceLicenseTypeSelector ret = (cPtr == IntPtr.Zero) ? null : new CDeviceLicenseTypeSelector(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is a DoubleFeature, so a non-null read is registered with this object through
		/// addReference.
		/// </summary>
		public DoubleFeature DeviceLinkCommandTimeout {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkCommandTimeout_set(swigCPtr, DoubleFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkCommandTimeout_get(swigCPtr);
				DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is a C-prefixed mode type with no addReference. It sits between two DoubleFeature
		/// properties that do make that call.
		/// </summary>
		public CDeviceLinkHeartbeatMode DeviceLinkHeartbeatMode {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkHeartbeatMode_set(swigCPtr, CDeviceLinkHeartbeatMode.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkHeartbeatMode_get(swigCPtr);
				CDeviceLinkHeartbeatMode ret = (cPtr == IntPtr.Zero) ? null : new CDeviceLinkHeartbeatMode(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is a DoubleFeature with the same structure as DeviceLinkCommandTimeout.
		/// </summary>
		public DoubleFeature DeviceLinkHeartbeatTimeout {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkHeartbeatTimeout_set(swigCPtr, DoubleFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkHeartbeatTimeout_get(swigCPtr);
				DoubleFeature ret = (cPtr == IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This C-prefixed selector skips addReference. Its value is only forwarded to native code
		/// and never stored in this class.
		/// </summary>
		public CDeviceLinkSelector DeviceLinkSelector {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkSelector_set(swigCPtr, CDeviceLinkSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkSelector_get(swigCPtr);
				CDeviceLinkSelector ret = (cPtr == IntPtr.Zero) ? null : new CDeviceLinkSelector(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// This is an IntegerFeature with the standard wrap, check and addReference sequence.
		/// </summary>
		public IntegerFeature DeviceLinkSpeed {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkSpeed_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkSpeed_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This matches DeviceLinkSpeed in structure. Each access is an independent native call,
		/// with no caching between reads.
		/// </summary>
		public IntegerFeature DeviceLinkThroughputLimit {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkThroughputLimit_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceLinkThroughputLimit_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This StringFeature is handled like the other string properties, so it gets
		/// addReference(this) when non-null.
		/// </summary>
		public StringFeature DeviceManufacturerInfo {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceManufacturerInfo_set(swigCPtr, StringFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceManufacturerInfo_get(swigCPtr);
				StringFeature ret = (cPtr == IntPtr.Zero) ? null : new StringFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// The type is IntegerFeature, not StringFeature, so it follows the integer wrapper path,
		/// still with addReference.
		/// </summary>
		public IntegerFeature DeviceManufacturerVersion {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceManufacturerVersion_set(swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceManufacturerVersion_get(swigCPtr);
				IntegerFeature ret = (cPtr == IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// This is the last property in this part of the class. It is a StringFeature that follows
		/// the feature-typed getter pattern, with the null check, exception check and addReference,
		/// in that order.
		/// </summary>
		public StringFeature DeviceModelName {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_DeviceModelName_set(swigCPtr, StringFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceModelName_get(swigCPtr);
				StringFeature ret = (cPtr == IntPtr.Zero) ? null : new StringFeature(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				if(ret != null) ret.addReference(this);
				return ret;
			} 
		}

	} /* class FeatureAccess */
} /* namespace NeoAPI */
