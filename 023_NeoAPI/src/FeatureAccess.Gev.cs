/*
 * Exposes network-related camera features of FeatureAccess as properties, each a thin pass-through
 * to a native getter or setter in neoapi_csharpPINVOKE acting on the object behind swigCPtr. A
 * setter hands the native pointer of the supplied wrapper to native code, then rethrows any
 * exception the call left pending. A getter fetches a raw pointer, rethrows a pending exception,
 * wraps a non-zero pointer in a BoolFeature, IntegerFeature or StringFeature created with false,
 * and links it to this object through addReference; a zero pointer yields null. The two C-prefixed
 * properties build their wrapper before the exception check and skip addReference.
 */
using System;
using System.Security.Cryptography;

namespace NeoAPI
{
	public partial class FeatureAccess : global::System.IDisposable {
		/// <summary>
		/// Boolean feature property. Each read builds a new BoolFeature, so two reads give two
		/// distinct C# objects even when the native getter returns the same pointer; compare their
		/// underlying features, not the wrapper references.
		/// </summary>
		public NeoAPI.BoolFeature GevCurrentIPConfigurationLLA {
			// Only the native pointer of value travels to native code; this object keeps no C#
			// field for the wrapper, so a later get builds a fresh wrapper instead of returning
			// value itself.
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevCurrentIPConfigurationLLA_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				// A failure inside the native setter is recorded as pending rather than thrown
				// across the native boundary; this check raises it here, so the caller sees the
				// error at the assignment instead of at some later, unrelated SWIG call.
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				// Raw pointer from native code; it may be IntPtr.Zero, which the wrapping step
				// below turns into null.
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevCurrentIPConfigurationLLA_get(swigCPtr);
				// Checked before cPtr is used, so when the native getter fails no wrapper is
				// created and nothing is linked to this object.
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				// The false argument follows the SWIG convention of marking the C# wrapper as not
				// owning the native memory, so disposing or finalizing ret does not free the
				// feature it points to.
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				// Links the new wrapper to this FeatureAccess through addReference; the null guard
				// is needed because a zero pointer produced no wrapper to call it on.
				if (ret != null) ret.addReference(this);
				// Example: native getter returns IntPtr.Zero with nothing pending, ret stays null,
				// addReference is skipped, and the caller receives null.
				return ret;
			} 
		}

		/// <summary>
		/// Second boolean flag with the same get and set sequence as the property above; only the
		/// native entry points differ.
		/// </summary>
		public NeoAPI.BoolFeature GevCurrentIPConfigurationPersistentIP {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevCurrentIPConfigurationPersistentIP_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			// Returns null on a zero native pointer; otherwise a fresh BoolFeature linked to this
			// object.
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevCurrentIPConfigurationPersistentIP_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// First IntegerFeature-typed property in this group; every read yields a new
		/// IntegerFeature wrapper, never a cached one.
		/// </summary>
		public NeoAPI.IntegerFeature GevCurrentSubnetMask {
			set {
				// Setting passes value's native pointer; no check on the C# side looks at the
				// integer the feature holds.
				neoapi_csharpPINVOKE.FeatureAccess_GevCurrentSubnetMask_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevCurrentSubnetMask_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; native failures in either accessor surface as the exception
		/// SWIGPendingException retrieves.
		/// </summary>
		public NeoAPI.IntegerFeature GevDiscoveryAckDelay {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevDiscoveryAckDelay_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevDiscoveryAckDelay_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				// Same non-owning wrap as elsewhere: the feature's native memory outlives this
				// wrapper being collected.
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// StringFeature-typed property; apart from the wrapper type it follows the same
		/// pending-check, null-on-zero and addReference steps.
		/// </summary>
		public NeoAPI.StringFeature GevFirstURL {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevFirstURL_set(swigCPtr, NeoAPI.StringFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevFirstURL_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				// A zero pointer gives null here, so callers must test the result before reading
				// the string from it.
				NeoAPI.StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.StringFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Boolean feature; pairs by name with the selector property below, but no code here ties
		/// one to the other.
		/// </summary>
		public NeoAPI.BoolFeature GevGVCPExtendedStatusCodes {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevGVCPExtendedStatusCodes_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevGVCPExtendedStatusCodes_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				// Fresh BoolFeature per read, linked to this object through addReference.
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Unlike the feature-typed properties, this getter wraps cPtr before checking for a
		/// pending native exception and does not call addReference, so the returned
		/// CGevGVCPExtendedStatusCodesSelector is not linked to this FeatureAccess.
		/// </summary>
		public CGevGVCPExtendedStatusCodesSelector GevGVCPExtendedStatusCodesSelector {
			set {
				// CGevGVCPExtendedStatusCodesSelector.getCPtr supplies the native pointer, so the
				// setter accepts only that wrapper type, not a plain feature.
				neoapi_csharpPINVOKE.FeatureAccess_GevGVCPExtendedStatusCodesSelector_set(swigCPtr, CGevGVCPExtendedStatusCodesSelector.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevGVCPExtendedStatusCodesSelector_get(swigCPtr);
				// The wrapper is created first; if the native call failed, the throw on the next
				// line discards it, because ret is never returned.
				CGevGVCPExtendedStatusCodesSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CGevGVCPExtendedStatusCodesSelector(cPtr, false);
				// Example: native getter fails and returns a non-zero pointer, a wrapper is built,
				// then the pending exception is thrown and the caller gets no value.
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// Boolean feature following the standard sequence: native get, pending check, non-owning
		/// wrap, addReference.
		/// </summary>
		public NeoAPI.BoolFeature GevGVCPPendingAck {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevGVCPPendingAck_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevGVCPPendingAck_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Like the selector property above, the getter wraps before the exception check and skips
		/// addReference for the CGevIPConfigurationStatus it returns.
		/// </summary>
		public CGevIPConfigurationStatus GevIPConfigurationStatus {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevIPConfigurationStatus_set(swigCPtr, CGevIPConfigurationStatus.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevIPConfigurationStatus_get(swigCPtr);
				// No addReference call follows, so nothing on the C# side links this wrapper to
				// the FeatureAccess it was read from.
				CGevIPConfigurationStatus ret = (cPtr == global::System.IntPtr.Zero) ? null : new CGevIPConfigurationStatus(cPtr, false);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; each read allocates a new wrapper, so caching the result avoids
		/// repeated native calls and allocations.
		/// </summary>
		public NeoAPI.IntegerFeature GevInterfaceSelector {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevInterfaceSelector_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevInterfaceSelector_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; the value itself is read and written through the returned
		/// IntegerFeature, not through this property.
		/// </summary>
		public NeoAPI.IntegerFeature GevMACAddress {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevMACAddress_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevMACAddress_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property with the standard accessor sequence; a null result means the
		/// native getter produced no feature.
		/// </summary>
		public NeoAPI.IntegerFeature GevMCDA {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevMCDA_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevMCDA_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; assigning hands over a native pointer only, so the caller's
		/// wrapper object is not stored here.
		/// </summary>
		public NeoAPI.IntegerFeature GevMCPHostPort {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevMCPHostPort_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevMCPHostPort_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; the pending-exception check in the getter runs before any
		/// wrapper exists.
		/// </summary>
		public NeoAPI.IntegerFeature GevMCRC {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevMCRC_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevMCRC_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; every non-null result is linked to this object through
		/// addReference.
		/// </summary>
		public NeoAPI.IntegerFeature GevMCSP {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevMCSP_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevMCSP_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; null when the native getter yields IntPtr.Zero, otherwise a
		/// non-owning wrapper.
		/// </summary>
		public NeoAPI.IntegerFeature GevMCTT {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevMCTT_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevMCTT_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Boolean feature; read and write go straight to native code with no C# caching between
		/// them.
		/// </summary>
		public NeoAPI.BoolFeature GevPAUSEFrameReception {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevPAUSEFrameReception_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevPAUSEFrameReception_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Boolean feature sharing the sequence of the property above; the two are independent
		/// native entry points.
		/// </summary>
		public NeoAPI.BoolFeature GevPAUSEFrameTransmission {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevPAUSEFrameTransmission_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevPAUSEFrameTransmission_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; errors from the native setter surface right after the
		/// assignment through the pending-exception check.
		/// </summary>
		public NeoAPI.IntegerFeature GevPersistentDefaultGateway {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevPersistentDefaultGateway_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevPersistentDefaultGateway_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; the feature wrapper, not this property, carries the integer
		/// content.
		/// </summary>
		public NeoAPI.IntegerFeature GevPersistentIPAddress {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevPersistentIPAddress_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevPersistentIPAddress_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; a fresh non-owning wrapper per read, linked back through
		/// addReference.
		/// </summary>
		public NeoAPI.IntegerFeature GevPersistentSubnetMask {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevPersistentSubnetMask_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevPersistentSubnetMask_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property with the standard get and set sequence.
		/// </summary>
		public NeoAPI.IntegerFeature GevPrimaryApplicationIPAddress {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevPrimaryApplicationIPAddress_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevPrimaryApplicationIPAddress_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; a zero native pointer makes the getter return null rather than
		/// throw.
		/// </summary>
		public NeoAPI.IntegerFeature GevPrimaryApplicationSocket {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevPrimaryApplicationSocket_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevPrimaryApplicationSocket_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; each assignment crosses to native code once, then checks for a
		/// pending exception.
		/// </summary>
		public NeoAPI.IntegerFeature GevPrimaryApplicationSwitchoverKey {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevPrimaryApplicationSwitchoverKey_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevPrimaryApplicationSwitchoverKey_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Boolean feature; results from separate reads are distinct wrappers over native memory
		/// that they do not own.
		/// </summary>
		public NeoAPI.BoolFeature GevSCCFGUnconditionalStreaming {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCCFGUnconditionalStreaming_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCCFGUnconditionalStreaming_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; like the others, it works only through swigCPtr, the handle
		/// shared by the whole partial class.
		/// </summary>
		public NeoAPI.IntegerFeature GevSCDA {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCDA_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCDA_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; the getter checks for a pending native exception before
		/// wrapping.
		/// </summary>
		public NeoAPI.IntegerFeature GevSCFTD {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCFTD_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCFTD_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; a returned wrapper does not free the native feature when it is
		/// collected.
		/// </summary>
		public NeoAPI.IntegerFeature GevSCPD {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCPD_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCPD_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property following the same null-on-zero rule as its neighbours.
		/// </summary>
		public NeoAPI.IntegerFeature GevSCPHostPort {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCPHostPort_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCPHostPort_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; setter and getter each make exactly one native call.
		/// </summary>
		public NeoAPI.IntegerFeature GevSCPInterfaceIndex {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCPInterfaceIndex_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCPInterfaceIndex_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Boolean feature; a non-null result is always passed to addReference before it is
		/// returned.
		/// </summary>
		public NeoAPI.BoolFeature GevSCPSDoNotFragment {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCPSDoNotFragment_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCPSDoNotFragment_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// Boolean feature; assigning forwards a pointer, and reading back creates a new wrapper
		/// object.
		/// </summary>
		public NeoAPI.BoolFeature GevSCPSFireTestPacket {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCPSFireTestPacket_set(swigCPtr, NeoAPI.BoolFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCPSFireTestPacket_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.BoolFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property with the standard sequence; null result when no native feature
		/// pointer comes back.
		/// </summary>
		public NeoAPI.IntegerFeature GevSCPSPacketSize {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCPSPacketSize_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCPSPacketSize_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property; native failures become C# exceptions raised inside the
		/// accessor.
		/// </summary>
		public NeoAPI.IntegerFeature GevSCSP {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSCSP_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSCSP_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// StringFeature property, the second string-typed one here; same handling as the first.
		/// </summary>
		public NeoAPI.StringFeature GevSecondURL {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevSecondURL_set(swigCPtr, NeoAPI.StringFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevSecondURL_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				// Non-owning StringFeature wrapper; the native string feature stays owned on the
				// native side.
				NeoAPI.StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.StringFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}

		/// <summary>
		/// IntegerFeature property closing the group; its getter links each non-null wrapper
		/// through addReference like the others.
		/// </summary>
		public NeoAPI.IntegerFeature GevStreamChannelSelector {
			set {
				neoapi_csharpPINVOKE.FeatureAccess_GevStreamChannelSelector_set(swigCPtr, NeoAPI.IntegerFeature.getCPtr(value));
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			} 
			get {
				global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_GevStreamChannelSelector_get(swigCPtr);
				if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
				NeoAPI.IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new NeoAPI.IntegerFeature(cPtr, false);
				if (ret != null) ret.addReference(this);
				return ret;
			} 
		}
	}
}
