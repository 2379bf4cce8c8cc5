/*
 * Exposes a group of camera features of FeatureAccess as properties that each forward to one
 * native getter or setter through neoapi_csharpPINVOKE, passing this object's swigCPtr. Getters
 * turn the returned native pointer into a new managed wrapper, or null when the pointer is
 * IntPtr.Zero. IntegerFeature and BoolFeature wrappers are then tied to this object with
 * addReference; the selector-style C* wrappers are not. Setters pass the native pointer of the
 * given value, obtained with getCPtr. Every native call is followed by a check of
 * SWIGPendingException, and any exception raised on the native side is rethrown on the managed
 * side.
 */
using System;

namespace NeoAPI
{
	public partial class FeatureAccess : IDisposable
	{
		/// <summary>
		/// Selector property returning a CShadingSelector wrapper. Unlike the IntegerFeature and
		/// BoolFeature properties below, its getter does not call addReference on the result.
		/// </summary>
		public CShadingSelector ShadingSelector
		{
			get
			{
				// The native getter works on this object's swigCPtr, so this call depends on the
				// native FeatureAccess behind it still being valid.
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ShadingSelector_get(this.swigCPtr);
				// The wrapper is built before the pending-exception check. If the native call has
				// recorded an exception, this wrapper is dropped and the exception is thrown
				// instead. Following SWIG's convention, the false argument means the wrapper does
				// not own the native object.
				CShadingSelector result = (intPtr == IntPtr.Zero) ? null : new CShadingSelector(intPtr, false);
				// SWIG records native exceptions instead of letting them cross the interop
				// boundary. Without this check, a failed native call would go unnoticed and the
				// caller would get a wrapper or null as if nothing had gone wrong.
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				return result;
			}
			set
			{
				// getCPtr converts the managed wrapper to the pointer the native setter expects.
				// This setter returns nothing, so the pending check that follows is the only way a
				// native failure reaches the caller.
				neoapi_csharpPINVOKE.FeatureAccess_ShadingSelector_set(this.swigCPtr, CShadingSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. Every get goes to the native side and builds a new
		/// IntegerFeature wrapper, so two reads of this property never return the same managed
		/// instance.
		/// </summary>
		public IntegerFeature ShadingXBorder
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ShadingXBorder_get(this.swigCPtr);
				// Here the pending check comes before any wrapper is created. When the native call
				// has failed, no IntegerFeature object is allocated at all.
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				// Starts as null so that a zero pointer from the native side reaches the caller as
				// null instead of a wrapper around address zero.
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					// Links the new wrapper back to this FeatureAccess through addReference. The
					// C* selector getters in this class skip this step, so keep the two patterns
					// apart when editing.
					result.addReference(this);
				}
				return result;
			}
			set
			{
				// The value is turned into its native pointer and handed to the native setter.
				// Nothing is wrapped or referenced on this path.
				neoapi_csharpPINVOKE.FeatureAccess_ShadingXBorder_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property with the same layout as ShadingXBorder, but calling its own
		/// native entry points. A null return means the native getter gave back IntegerFeature
		/// zero.
		/// </summary>
		public IntegerFeature ShadingYBorder
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ShadingYBorder_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_ShadingYBorder_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Boolean feature property. It follows the integer pattern: check for a pending exception
		/// first, wrap only a non-zero pointer, then call addReference on the BoolFeature.
		/// </summary>
		public BoolFeature SharpeningEnable
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SharpeningEnable_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				BoolFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					// The false argument matches every other wrapper made in this class, so the
					// returned BoolFeature does not take ownership of the native object.
					result = new BoolFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				// BoolFeature.getCPtr is used here instead of IntegerFeature.getCPtr. The getCPtr
				// call must match the property's type, because each native setter is called with
				// the pointer of its own feature type.
				neoapi_csharpPINVOKE.FeatureAccess_SharpeningEnable_set(this.swigCPtr, BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. A caller should check the result for null before using it,
		/// because the getter returns null whenever the native pointer is zero.
		/// </summary>
		public IntegerFeature SharpeningFactor
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SharpeningFactor_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SharpeningFactor_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Selector-style property for CSharpeningMode. Its getter builds the wrapper before the
		/// exception check and does not call addReference, like the other C* properties here.
		/// </summary>
		public CSharpeningMode SharpeningMode
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SharpeningMode_get(this.swigCPtr);
				// If intPtr is zero, no CSharpeningMode is created and null falls through to the
				// pending check. A native exception still takes priority over the null.
				CSharpeningMode result = (intPtr == IntPtr.Zero) ? null : new CSharpeningMode(intPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				return result;
			}
			set
			{
				// Assigning a CSharpeningMode passes only its native pointer, so the managed
				// wrapper object itself is not stored anywhere on this side.
				neoapi_csharpPINVOKE.FeatureAccess_SharpeningMode_set(this.swigCPtr, CSharpeningMode.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property whose getter and setter call
		/// FeatureAccess_SharpeningSensitivityThreshold_get and _set.
		/// </summary>
		public IntegerFeature SharpeningSensitivityThreshold
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SharpeningSensitivityThreshold_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SharpeningSensitivityThreshold_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property backed by its own native pair,
		/// FeatureAccess_SharpeningSensitvityThreshold_get and _set. These are different entry
		/// points from the ones used by SharpeningSensitivityThreshold above.
		/// </summary>
		public IntegerFeature SharpeningSensitvityThreshold
		{
			get
			{
				// Uses the SharpeningSensitvityThreshold entry point exactly as spelled, so
				// renaming this call would require a matching native export.
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SharpeningSensitvityThreshold_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SharpeningSensitvityThreshold_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Boolean feature property. The wrapper and reference handling are the same as for
		/// SharpeningEnable.
		/// </summary>
		public BoolFeature ShortExposureTimeEnable
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ShortExposureTimeEnable_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				BoolFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new BoolFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_ShortExposureTimeEnable_set(this.swigCPtr, BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Boolean feature property. Each read performs one native call and one pending check, and
		/// on success makes at most one BoolFeature allocation.
		/// </summary>
		public BoolFeature ShutterLineCorrectionEnable
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ShutterLineCorrectionEnable_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				BoolFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new BoolFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_ShutterLineCorrectionEnable_set(this.swigCPtr, BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property paired with ShutterLineOffsetOdd. The two properties use
		/// separate native getters and setters and share no state in this class.
		/// </summary>
		public IntegerFeature ShutterLineOffsetEven
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ShutterLineOffsetEven_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_ShutterLineOffsetEven_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. It follows the same order as its Even counterpart: native
		/// call, exception check, null test, wrap, addReference.
		/// </summary>
		public IntegerFeature ShutterLineOffsetOdd
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_ShutterLineOffsetOdd_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_ShutterLineOffsetOdd_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. Its value is read through the returned IntegerFeature, not
		/// through this property, which only hands out the wrapper.
		/// </summary>
		public IntegerFeature SourceCount
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SourceCount_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SourceCount_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Selector-style property returning CSourceID, built without addReference.
		/// </summary>
		public CSourceID SourceID
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SourceID_get(this.swigCPtr);
				// The conditional expression yields null for IntPtr.Zero and a new CSourceID
				// otherwise. The pending check afterwards can still replace either outcome with an
				// exception.
				CSourceID result = (intPtr == IntPtr.Zero) ? null : new CSourceID(intPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SourceID_set(this.swigCPtr, CSourceID.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property, separate from the CSourceID selector above. Its getter runs
		/// the reference-linking path that SourceID's getter does not.
		/// </summary>
		public IntegerFeature SourceIDValue
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SourceIDValue_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SourceIDValue_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Selector-style property returning CSourceSelector. The getter creates the wrapper, then
		/// checks for a native exception, then returns.
		/// </summary>
		public CSourceSelector SourceSelector
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SourceSelector_get(this.swigCPtr);
				CSourceSelector result = (intPtr == IntPtr.Zero) ? null : new CSourceSelector(intPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				return result;
			}
			set
			{
				// The setter forwards CSourceSelector.getCPtr(value) together with this object's
				// swigCPtr. Both pointers go to a single native call.
				neoapi_csharpPINVOKE.FeatureAccess_SourceSelector_set(this.swigCPtr, CSourceSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Boolean feature property, wrapped and linked with addReference like the other
		/// BoolFeature getters.
		/// </summary>
		public BoolFeature SwitchMACAddressTableEntryIsValid
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchMACAddressTableEntryIsValid_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				BoolFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new BoolFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchMACAddressTableEntryIsValid_set(this.swigCPtr, BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Exposed as an IntegerFeature, so its value is read and written through the integer
		/// wrapper.
		/// </summary>
		public IntegerFeature SwitchMACAddressTableEntryMACAddress
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchMACAddressTableEntryMACAddress_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchMACAddressTableEntryMACAddress_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property using the same null handling as the other IntegerFeature
		/// getters.
		/// </summary>
		public IntegerFeature SwitchMACAddressTableEntryPortNumber
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchMACAddressTableEntryPortNumber_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchMACAddressTableEntryPortNumber_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. Its getter and setter are independent native calls, so reading
		/// it and then assigning the result back makes two separate round trips.
		/// </summary>
		public IntegerFeature SwitchMACAddressTableEntrySelector
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchMACAddressTableEntrySelector_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchMACAddressTableEntrySelector_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. A fresh wrapper is created on every read, so keep the returned
		/// object rather than reading the property repeatedly in a loop.
		/// </summary>
		public IntegerFeature SwitchNumberOfMACAddresses
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchNumberOfMACAddresses_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchNumberOfMACAddresses_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property that wraps and links the result only when the native pointer is
		/// non-zero.
		/// </summary>
		public IntegerFeature SwitchNumberOfPorts
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchNumberOfPorts_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchNumberOfPorts_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. Every access in either direction ends with the
		/// pending-exception check before control returns to the caller.
		/// </summary>
		public IntegerFeature SwitchPortBroadcastValidCounter
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortBroadcastValidCounter_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortBroadcastValidCounter_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property built on the same get-check-wrap-link sequence as the rest of
		/// the integer properties.
		/// </summary>
		public IntegerFeature SwitchPortBufferFullCounter
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortBufferFullCounter_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortBufferFullCounter_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. An exception from FeatureAccess_SwitchPortBufferSize_get is
		/// thrown before any IntegerFeature is allocated.
		/// </summary>
		public IntegerFeature SwitchPortBufferSize
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortBufferSize_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortBufferSize_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. Its setter takes an IntegerFeature wrapper, not a plain
		/// number, and passes that wrapper's native pointer.
		/// </summary>
		public IntegerFeature SwitchPortCRCErrorCounter
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortCRCErrorCounter_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortCRCErrorCounter_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property that follows the shared integer pattern without variation.
		/// </summary>
		public IntegerFeature SwitchPortMulticastValidCounter
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortMulticastValidCounter_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortMulticastValidCounter_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. The result is tied to this FeatureAccess through addReference
		/// before it is returned.
		/// </summary>
		public IntegerFeature SwitchPortNumberOfBuffers
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortNumberOfBuffers_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortNumberOfBuffers_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property backed by
		/// FeatureAccess_SwitchPortPAUSEFrameReceptionCounter_get and _set.
		/// </summary>
		public IntegerFeature SwitchPortPAUSEFrameReceptionCounter
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortPAUSEFrameReceptionCounter_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortPAUSEFrameReceptionCounter_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. A zero native pointer yields null, and a pending native
		/// exception is thrown instead of returning.
		/// </summary>
		public IntegerFeature SwitchPortPacketSizeErrorCounter
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortPacketSizeErrorCounter_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortPacketSizeErrorCounter_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Selector-style property returning CSwitchPortSelector, built before the exception check
		/// and without addReference.
		/// </summary>
		public CSwitchPortSelector SwitchPortSelector
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortSelector_get(this.swigCPtr);
				// The wrapper is created with the same false argument as the other getters. If the
				// next check throws, this instance is simply discarded.
				CSwitchPortSelector result = (intPtr == IntPtr.Zero) ? null : new CSwitchPortSelector(intPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortSelector_set(this.swigCPtr, CSwitchPortSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property using the same construction and reference linking as the other
		/// IntegerFeature getters.
		/// </summary>
		public IntegerFeature SwitchPortUnicastValidCounter
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchPortUnicastValidCounter_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchPortUnicastValidCounter_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Integer feature property. Its getter returns an IntegerFeature wrapper, not a raw value.
		/// </summary>
		public IntegerFeature SwitchVersion
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_SwitchVersion_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_SwitchVersion_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Exposed as an IntegerFeature, not a BoolFeature, so it is read and written through the
		/// integer wrapper type.
		/// </summary>
		public IntegerFeature TLParamsLocked
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_TLParamsLocked_get(this.swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				IntegerFeature result = null;
				if (intPtr != IntPtr.Zero)
				{
					result = new IntegerFeature(intPtr, false);
					result.addReference(this);
				}
				return result;
			}
			set
			{
				// Passes the IntegerFeature pointer to the native setter. A null or foreign
				// wrapper is not checked here, so whatever getCPtr returns is what the native side
				// receives.
				neoapi_csharpPINVOKE.FeatureAccess_TLParamsLocked_set(this.swigCPtr, IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Selector-style property returning CTestPattern, wrapped without addReference like the
		/// other C* types in this class.
		/// </summary>
		public CTestPattern TestPattern
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_TestPattern_get(this.swigCPtr);
				// Builds CTestPattern only for a non-zero pointer. The pending check that follows
				// decides whether this value is returned at all.
				CTestPattern result = (intPtr == IntPtr.Zero) ? null : new CTestPattern(intPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				return result;
			}
			set
			{
				neoapi_csharpPINVOKE.FeatureAccess_TestPattern_set(this.swigCPtr, CTestPattern.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}

		/// <summary>
		/// Selector-style property for CTestPatternGeneratorSelector. It has the same
		/// wrap-then-check order and no reference linking, like every C* property in this class.
		/// </summary>
		public CTestPatternGeneratorSelector TestPatternGeneratorSelector
		{
			get
			{
				IntPtr intPtr = neoapi_csharpPINVOKE.FeatureAccess_TestPatternGeneratorSelector_get(this.swigCPtr);
				CTestPatternGeneratorSelector result = (intPtr == IntPtr.Zero) ? null : new CTestPatternGeneratorSelector(intPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
				return result;
			}
			set
			{
				// The last setter follows the same sequence as the others: pass both native
				// pointers, then rethrow any exception the native call recorded.
				neoapi_csharpPINVOKE.FeatureAccess_TestPatternGeneratorSelector_set(this.swigCPtr, CTestPatternGeneratorSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending)
				{
					throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				}
			}
		}
	}
}
