/*
 * Exposes a set of camera and transport-layer features as properties of the partial FeatureAccess
 * class, each a thin bridge to a pair of native get and set functions in neoapi_csharpPINVOKE that
 * take this object's swigCPtr handle. Getters ask the native side for a pointer, rethrow any
 * pending native exception, and wrap a non-zero pointer in a new managed object, returning null
 * for a zero pointer. Integer, boolean, string, double and register features are also tied back to
 * this object through addReference. The C-prefixed selector and mode types skip that call and
 * build their wrapper before the exception check. Setters pass the value's native pointer down and
 * then rethrow any pending exception.
 */
namespace NeoAPI {
    /// <summary>
    ///<para>
    /// Provides access to camera and transport layer features.&lt;br&gt;&lt;br&gt;Actual features might differ from the features, shown below, due to camera model and used interface type.&lt;br&gt;Use IsFeatureAvailable(...) to query, if a feature is available.
    ///</para>
    ///<para>
    /// A Feature Access.
    ///</para>
    ///</summary>
    public partial class FeatureAccess : System.IDisposable {
        /// <summary>
        ///	<para>
        ///  Gets the Image compression quality.
        ///	</para>
        /// </summary>
        public IntegerFeature ImageCompressionQuality {
            // Each read asks the native layer again and builds a new IntegerFeature, so two reads
            // return two distinct managed objects; compare what they hold, not the references
            // themselves.
            get {
                // swigCPtr is this object's native handle, passed by every accessor in the class;
                // the native getter answers with a feature pointer, or zero when it yields none.
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionQuality_get(swigCPtr);
                // The pending-exception check runs before any wrapper is built, so when the native
                // call failed no IntegerFeature is created and the stored exception is thrown from
                // this getter instead of a value being returned.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                // ret starts as null and stays null for a zero pointer, so this getter returns
                // null rather than throwing; callers must test for null before using the feature.
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    // The wrapper is constructed with false as its second argument, the same flag
                    // every wrapper in this file receives.
                    ret = new IntegerFeature(cPtr, false);
                    // addReference hands this FeatureAccess to the new wrapper; it runs only on
                    // the non-null path, so a null result carries no reference.
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // IntegerFeature.getCPtr supplies the native pointer of value, and that pointer,
                // not a number, is what the native set function receives.
                neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionQuality_set(swigCPtr, IntegerFeature.getCPtr(value));
                // Checking after the native call turns a failure recorded during the set into a
                // managed exception raised from this setter, so an assignment that fails natively
                // does not pass silently.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Image compression rate option.
        ///	</para>
        /// </summary>
        public CImageCompressionRateOption ImageCompressionRateOption {
            // The C-prefixed types use a second getter shape: wrap first, check for a pending
            // exception second, and never call addReference.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionRateOption_get(swigCPtr);
                // The wrapper is built before the exception check; if a native error is pending,
                // the freshly built object is dropped and the exception is thrown, so the caller
                // never receives it.
                CImageCompressionRateOption ret = (cPtr == global::System.IntPtr.Zero) ? null : new CImageCompressionRateOption(cPtr, false);
                // Traced: a zero pointer with nothing pending yields null; a non-zero pointer with
                // nothing pending yields a new wrapper; any pending exception throws, whatever the
                // pointer was.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                // Unlike the feature getters, the returned object gets no addReference link to
                // this FeatureAccess.
                return ret;
            }
            set {
                // CImageCompressionRateOption.getCPtr turns value into its native pointer; what a
                // null value does is decided inside getCPtr and the native function, not here.
                neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionRateOption_set(swigCPtr, CImageCompressionRateOption.getCPtr(value));
                // A pending exception from the native set call is rethrown here, after the call
                // has already run.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Image compression version.
        ///	</para>
        /// </summary>
        public StringFeature ImageCompressionVersion {
            // Same shape as ImageCompressionQuality but wraps the pointer as a StringFeature; the
            // null result, the addReference link and the early exception check all work the same
            // way.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionVersion_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                StringFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    // Only a non-zero pointer reaches this wrapper, so the StringFeature handed
                    // back always has a pointer behind it.
                    ret = new StringFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // Assigning passes the StringFeature's native pointer, not a .NET string, to the
                // native set function.
                neoapi_csharpPINVOKE.FeatureAccess_ImageCompressionVersion_set(swigCPtr, StringFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Image data.
        ///	</para>
        /// </summary>
        public RegisterFeature ImageData {
            // ImageData is the only property in this file with no setter, so assigning to it is a
            // compile-time error; the getter still returns null for a zero pointer.
            get {
                // The native getter's pointer is wrapped as a RegisterFeature when non-zero,
                // following the same order as the other feature getters.
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ImageData_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                RegisterFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new RegisterFeature(cPtr, false);
                    // As with the other feature wrappers, this object is handed to the
                    // RegisterFeature through addReference before it is returned.
                    ret.addReference(this);
                }
                return ret;
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Image data enable.
        ///	</para>
        /// </summary>
        public BoolFeature ImageDataEnable {
            // The getter follows the feature shape: exception check first, then a BoolFeature
            // wrapped and linked with addReference only for a non-zero pointer.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ImageDataEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                BoolFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new BoolFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // BoolFeature.getCPtr converts value to its native pointer for the native set
                // function; a pending error from that call is rethrown on the next line.
                neoapi_csharpPINVOKE.FeatureAccess_ImageDataEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Interface speed mode.
        ///	</para>
        /// </summary>
        public CInterfaceSpeedMode InterfaceSpeedMode {
            // Selector-style getter: the CInterfaceSpeedMode is constructed before the exception
            // check and returned without addReference.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_InterfaceSpeedMode_get(swigCPtr);
                // A new CInterfaceSpeedMode is created on every read; holding the returned object
                // does not keep it in step with later reads.
                CInterfaceSpeedMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CInterfaceSpeedMode(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // The setter hands over the native pointer of value, so the object assigned must
                // be one that getCPtr can resolve.
                neoapi_csharpPINVOKE.FeatureAccess_InterfaceSpeedMode_set(swigCPtr, CInterfaceSpeedMode.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the LUT content.
        ///	</para>
        /// </summary>
        public CLUTContent LUTContent {
            // Builds a CLUTContent from the native pointer, or returns null when that pointer is
            // zero.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LUTContent_get(swigCPtr);
                // The conditional expression folds the zero check into construction, so no
                // separate null branch exists in this getter.
                CLUTContent ret = (cPtr == global::System.IntPtr.Zero) ? null : new CLUTContent(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // Setting passes CLUTContent.getCPtr(value) to the native function and then
                // surfaces any pending native exception.
                neoapi_csharpPINVOKE.FeatureAccess_LUTContent_set(swigCPtr, CLUTContent.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the LUT enable.
        ///	</para>
        /// </summary>
        public BoolFeature LUTEnable {
            // LUTEnable returns a BoolFeature linked to this object with addReference, or null
            // when the native side returns a zero pointer.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LUTEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                BoolFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new BoolFeature(cPtr, false);
                    // addReference is called only after construction succeeds, so a null return
                    // never carries a reference.
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_LUTEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the LUT index.
        ///	</para>
        /// </summary>
        public IntegerFeature LUTIndex {
            // LUTIndex is reached through its own native getter, independent of LUTSelector and
            // LUTValue within this class; they share only swigCPtr.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LUTIndex_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The native set function receives the IntegerFeature's pointer; any error it
                // records is thrown right after.
                neoapi_csharpPINVOKE.FeatureAccess_LUTIndex_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the LUT selector.
        ///	</para>
        /// </summary>
        public CLUTSelector LUTSelector {
            // Another selector-shaped getter: construct first, then check for a pending exception,
            // with no addReference.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LUTSelector_get(swigCPtr);
                // If a native exception is pending, this CLUTSelector is built and then dropped
                // when the exception is thrown.
                CLUTSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CLUTSelector(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_LUTSelector_set(swigCPtr, CLUTSelector.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the LUT value.
        ///	</para>
        /// </summary>
        public IntegerFeature LUTValue {
            // LUTValue uses the feature shape, so a failure in the native getter throws before any
            // IntegerFeature exists.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LUTValue_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // Setting LUTValue passes the wrapper's native pointer, not an integer; the
                // exception check follows the call.
                neoapi_csharpPINVOKE.FeatureAccess_LUTValue_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line debouncer high time.
        ///	</para>
        /// </summary>
        public DoubleFeature LineDebouncerHighTime {
            // DoubleFeature getter: the exception check comes first, and a non-zero pointer is
            // wrapped and linked to this object.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineDebouncerHighTime_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                DoubleFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new DoubleFeature(cPtr, false);
                    // addReference passes this FeatureAccess to the DoubleFeature, as every
                    // feature getter in this file does on its non-null path.
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // DoubleFeature.getCPtr(value) gives the native pointer the set function receives.
                neoapi_csharpPINVOKE.FeatureAccess_LineDebouncerHighTime_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line debouncer high time (in us).
        ///	</para>
        /// </summary>
        public DoubleFeature LineDebouncerHighTimeAbs {
            // LineDebouncerHighTimeAbs has its own native get and set functions, separate from
            // LineDebouncerHighTime; the two getters share no state here beyond swigCPtr.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineDebouncerHighTimeAbs_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                DoubleFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new DoubleFeature(cPtr, false);
                    // Only a non-zero pointer is wrapped and given the addReference link; a zero
                    // pointer returns null.
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The native set call runs first and any pending exception is rethrown after it,
                // so the call is not skipped on failure.
                neoapi_csharpPINVOKE.FeatureAccess_LineDebouncerHighTimeAbs_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line debouncer low time.
        ///	</para>
        /// </summary>
        public DoubleFeature LineDebouncerLowTime {
            // Same DoubleFeature shape as the high-time getters: early exception check, null for a
            // zero pointer, addReference otherwise.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineDebouncerLowTime_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                DoubleFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new DoubleFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_LineDebouncerLowTime_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line debouncer low time (in us).
        ///	</para>
        /// </summary>
        public DoubleFeature LineDebouncerLowTimeAbs {
            // The Abs low-time getter calls its own native function; nothing in this class keeps
            // it in step with LineDebouncerLowTime.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineDebouncerLowTimeAbs_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                DoubleFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new DoubleFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The native pointer of value goes to the low-time Abs setter; errors are surfaced
                // by the check that follows.
                neoapi_csharpPINVOKE.FeatureAccess_LineDebouncerLowTimeAbs_set(swigCPtr, DoubleFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line format.
        ///	</para>
        /// </summary>
        public CLineFormat LineFormat {
            // CLineFormat is returned without addReference and is built before the exception
            // check.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineFormat_get(swigCPtr);
                // A zero pointer becomes null through the conditional; a non-zero one yields a new
                // CLineFormat on every read.
                CLineFormat ret = (cPtr == global::System.IntPtr.Zero) ? null : new CLineFormat(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // Setting passes CLineFormat.getCPtr(value) to the native set function; a pending
                // error is thrown afterwards.
                neoapi_csharpPINVOKE.FeatureAccess_LineFormat_set(swigCPtr, CLineFormat.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line inverter.
        ///	</para>
        /// </summary>
        public BoolFeature LineInverter {
            // BoolFeature getter; the exception check precedes wrapping, so a failed native read
            // produces no wrapper at all.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineInverter_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                BoolFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new BoolFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The BoolFeature's native pointer is what the line-inverter setter passes on.
                neoapi_csharpPINVOKE.FeatureAccess_LineInverter_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line length minimum.
        ///	</para>
        /// </summary>
        public IntegerFeature LineLengthMin {
            // LineLengthMin follows the integer feature shape, returning null for a zero pointer.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineLengthMin_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The setter forwards IntegerFeature.getCPtr(value) and then rethrows any pending
                // native exception.
                neoapi_csharpPINVOKE.FeatureAccess_LineLengthMin_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line mode.
        ///	</para>
        /// </summary>
        public CLineMode LineMode {
            // Selector-shaped getter for CLineMode: construction, then exception check, no
            // addReference.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineMode_get(swigCPtr);
                CLineMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CLineMode(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // CLineMode.getCPtr supplies the native pointer passed to the line-mode setter.
                neoapi_csharpPINVOKE.FeatureAccess_LineMode_set(swigCPtr, CLineMode.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line PWM configuration mode.
        ///	</para>
        /// </summary>
        public CLinePWMConfigurationMode LinePWMConfigurationMode {
            // Wraps the native pointer as CLinePWMConfigurationMode, or returns null when it is
            // zero.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LinePWMConfigurationMode_get(swigCPtr);
                CLinePWMConfigurationMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CLinePWMConfigurationMode(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // Assigning hands the configuration-mode object's native pointer to the native
                // setter, then checks for a pending exception.
                neoapi_csharpPINVOKE.FeatureAccess_LinePWMConfigurationMode_set(swigCPtr, CLinePWMConfigurationMode.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line PWM duration in us.
        ///	</para>
        /// </summary>
        public IntegerFeature LinePWMDuration {
            // LinePWMDuration is an IntegerFeature getter with the early exception check and the
            // addReference link.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LinePWMDuration_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The native set call receives the pointer of value; a failure recorded there is
                // thrown on the next line.
                neoapi_csharpPINVOKE.FeatureAccess_LinePWMDuration_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line PWM duty cycle.
        ///	</para>
        /// </summary>
        public IntegerFeature LinePWMDutyCycle {
            // LinePWMDutyCycle follows the same integer feature shape; each read creates a new
            // wrapper.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LinePWMDutyCycle_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_LinePWMDutyCycle_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line PWM max duration in us.
        ///	</para>
        /// </summary>
        public IntegerFeature LinePWMMaxDuration {
            // LinePWMMaxDuration is reached through its own native getter; no limit from it is
            // applied by this class to LinePWMDuration.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LinePWMMaxDuration_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The setter forwards the IntegerFeature pointer and then surfaces any pending
                // native error.
                neoapi_csharpPINVOKE.FeatureAccess_LinePWMMaxDuration_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line PWM max duty cycle.
        ///	</para>
        /// </summary>
        public IntegerFeature LinePWMMaxDutyCycle {
            // Same integer feature shape; a zero pointer yields null and no addReference call.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LinePWMMaxDutyCycle_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // IntegerFeature.getCPtr(value) is forwarded to the native max-duty-cycle setter.
                neoapi_csharpPINVOKE.FeatureAccess_LinePWMMaxDutyCycle_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line PWM mode.
        ///	</para>
        /// </summary>
        public CLinePWMMode LinePWMMode {
            // CLinePWMMode uses the selector shape: constructed before the exception check and
            // returned without addReference.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LinePWMMode_get(swigCPtr);
                CLinePWMMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CLinePWMMode(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // Setting passes CLinePWMMode.getCPtr(value) to the native setter, followed by the
                // pending-exception check.
                neoapi_csharpPINVOKE.FeatureAccess_LinePWMMode_set(swigCPtr, CLinePWMMode.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line PWM off time.
        ///	</para>
        /// </summary>
        public IntegerFeature LinePWMOffTime {
            // LinePWMOffTime is an IntegerFeature getter; a pending exception is thrown before any
            // wrapper is built.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LinePWMOffTime_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_LinePWMOffTime_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line PWM period time.
        ///	</para>
        /// </summary>
        public IntegerFeature LinePWMPeriodTime {
            // LinePWMPeriodTime is independent of LinePWMOffTime here; each getter calls its own
            // native function with swigCPtr.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LinePWMPeriodTime_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The period-time setter forwards the native pointer of value and then rethrows
                // any pending exception.
                neoapi_csharpPINVOKE.FeatureAccess_LinePWMPeriodTime_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line selector.
        ///	</para>
        /// </summary>
        public CLineSelector LineSelector {
            // CLineSelector is wrapped without addReference; a new object is built on every read.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineSelector_get(swigCPtr);
                // If the native getter left an exception pending, this CLineSelector is built and
                // then dropped when the next line throws.
                CLineSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CLineSelector(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // Setting the selector passes CLineSelector.getCPtr(value); nothing else in this
                // class changes in response.
                neoapi_csharpPINVOKE.FeatureAccess_LineSelector_set(swigCPtr, CLineSelector.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line source.
        ///	</para>
        /// </summary>
        public CLineSource LineSource {
            // CLineSource follows the selector shape, returning null for a zero pointer.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineSource_get(swigCPtr);
                CLineSource ret = (cPtr == global::System.IntPtr.Zero) ? null : new CLineSource(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // The native set function receives the CLineSource pointer; the check after it
                // surfaces any native failure.
                neoapi_csharpPINVOKE.FeatureAccess_LineSource_set(swigCPtr, CLineSource.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Line status.
        ///	</para>
        /// </summary>
        public BoolFeature LineStatus {
            // LineStatus is a BoolFeature getter with the early exception check and the
            // addReference link.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineStatus_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                BoolFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new BoolFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // Assigning forwards BoolFeature.getCPtr(value), then rethrows any pending native
                // exception.
                neoapi_csharpPINVOKE.FeatureAccess_LineStatus_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Line status value.
        ///	</para>
        /// </summary>
        public IntegerFeature LineStatusAll {
            // LineStatusAll returns an IntegerFeature, separate from the BoolFeature that
            // LineStatus returns.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LineStatusAll_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The setter forwards the IntegerFeature pointer to the native function.
                neoapi_csharpPINVOKE.FeatureAccess_LineStatusAll_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Lost event counter.
        ///	</para>
        /// </summary>
        public IntegerFeature LostEventCounter {
            // LostEventCounter follows the integer feature shape: early exception check, null on a
            // zero pointer, addReference otherwise.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_LostEventCounter_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The counter's setter passes IntegerFeature.getCPtr(value), followed by the usual
                // exception check.
                neoapi_csharpPINVOKE.FeatureAccess_LostEventCounter_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Set/Get the Median filter enable.
        ///	</para>
        /// </summary>
        public BoolFeature MedianFilterEnable {
            // MedianFilterEnable is a BoolFeature getter; each read produces a fresh wrapper
            // linked to this object.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MedianFilterEnable_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                BoolFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new BoolFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // Setting forwards the BoolFeature's native pointer and surfaces any error
                // recorded by the native call.
                neoapi_csharpPINVOKE.FeatureAccess_MedianFilterEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Memory active part.
        ///	</para>
        /// </summary>
        public CMemoryActivePart MemoryActivePart {
            // CMemoryActivePart uses the selector shape, built before the exception check and with
            // no addReference.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryActivePart_get(swigCPtr);
                CMemoryActivePart ret = (cPtr == global::System.IntPtr.Zero) ? null : new CMemoryActivePart(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // CMemoryActivePart.getCPtr(value) is the pointer the native setter receives.
                neoapi_csharpPINVOKE.FeatureAccess_MemoryActivePart_set(swigCPtr, CMemoryActivePart.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Memory filled blocks.
        ///	</para>
        /// </summary>
        public IntegerFeature MemoryFilledBlocks {
            // MemoryFilledBlocks, MemoryFreeBlocks and MemoryMaxBlocks each call their own native
            // getter; this class does not compute one from another.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryFilledBlocks_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_MemoryFilledBlocks_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Memory free blocks.
        ///	</para>
        /// </summary>
        public IntegerFeature MemoryFreeBlocks {
            // Integer feature shape: a zero pointer gives null, and a non-zero one gives a new
            // IntegerFeature linked by addReference.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryFreeBlocks_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                neoapi_csharpPINVOKE.FeatureAccess_MemoryFreeBlocks_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Memory maximum blocks.
        ///	</para>
        /// </summary>
        public IntegerFeature MemoryMaxBlocks {
            // As with the other block counts, a native failure throws before any wrapper exists.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryMaxBlocks_get(swigCPtr);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                IntegerFeature ret = null;
                if (cPtr != global::System.IntPtr.Zero) {
                    ret = new IntegerFeature(cPtr, false);
                    ret.addReference(this);
                }
                return ret;
            }
            set {
                // The setter forwards IntegerFeature.getCPtr(value) and then rethrows any pending
                // native exception.
                neoapi_csharpPINVOKE.FeatureAccess_MemoryMaxBlocks_set(swigCPtr, IntegerFeature.getCPtr(value));
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

        /// <summary>
        ///	<para>
        ///  Gets the Memory mode.
        ///	</para>
        /// </summary>
        public CMemoryMode MemoryMode {
            // CMemoryMode is wrapped after the native call and before the exception check, and
            // returned without addReference.
            get {
                global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_MemoryMode_get(swigCPtr);
                CMemoryMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CMemoryMode(cPtr, false);
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                return ret;
            }
            set {
                // Setting passes CMemoryMode.getCPtr(value) to the native setter.
                neoapi_csharpPINVOKE.FeatureAccess_MemoryMode_set(swigCPtr, CMemoryMode.getCPtr(value));
                // This final check lets a native failure during the set reach the caller as a
                // managed exception, matching every other setter in the file.
                if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
            }
        }

    }
}
