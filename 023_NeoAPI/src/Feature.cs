/*
 * Wraps a native GenICam feature of any interface type and reads or writes it through
 * neoapi_csharpPINVOKE. It offers typed accessors per interface and a Value property that picks
 * the accessor from the feature's Interface string. The nested SmartValue carries one boxed value
 * plus a type tag, so Value can accept and return double, long, int, bool or string through
 * implicit conversions. Enum entries and selected features are read by walking a native list with
 * begin/end iterators into a fresh dictionary of non-owning wrappers. Calls that return a Feature
 * wrap the native result without ownership and attach this object as parent, and every native call
 * is followed by a pending-exception check.
 */
using System;
using System.Runtime.InteropServices;

namespace NeoAPI {

using System;
using System.Collections.Generic;

/// <summary>
/// Main class providing all the functions to Read and Write Features on GenICam compliant cameras.
/// </summary>
public class Feature : IDisposable {
  /// <summary>
  /// Tagged box: genvalue holds the value and mObjType records which implicit conversion created
  /// it. Both are set by the conversion operators below.
  /// </summary>
  public class SmartValue {
    internal object genvalue;
    internal Type mObjType;
    internal SmartValue() {}
    /// <summary>
    /// Works for any tag by calling ToString on the boxed value, so a bool yields "True" or "False"
    /// and a double uses the current culture's format. A null receiver or a null stored string
    /// throws NullReferenceException.
    /// </summary>
    public static implicit operator string(SmartValue value) {
      return value.genvalue.ToString();
    }
    public static implicit operator SmartValue(string value) {
      SmartValue genericObject = new SmartValue();
      genericObject.genvalue = value;
      genericObject.mObjType = typeof (string);

      return genericObject;
    }

    /// <summary>
    /// Converts according to the recorded tag: a double is truncated toward zero (3.9 becomes 3,
    /// -3.9 becomes -3), an int widens, and a bool maps to 1 or 0. A long falls through to the
    /// final unboxing cast, and a string-tagged value also reaches that cast and throws
    /// InvalidCastException.
    /// </summary>
    public static implicit operator long(SmartValue value) {
      if (value.mObjType == typeof(double))
        return (long)((double)value.genvalue);
      else if (value.mObjType == typeof(int))
        return (int)value.genvalue;
      else if (value.mObjType == typeof(bool))
        return ((bool)value.genvalue)? 1 : 0;

      return (long)value.genvalue;
    }
    public static implicit operator SmartValue(long value) {
      SmartValue genericObject = new SmartValue();
      genericObject.genvalue = value;
      genericObject.mObjType = typeof (long);

      return genericObject;
    }

    /// <summary>
    /// Same scheme, narrowing to int: a double truncates, a long is narrowed by a plain cast, and a
    /// bool maps to 1 or 0. Only an int-tagged value unboxes at the end; a string tag throws
    /// InvalidCastException.
    /// </summary>
    public static implicit operator int(SmartValue value) {
      if (value.mObjType == typeof(double))
        return (int)((double)value.genvalue);
      else if (value.mObjType == typeof(long))
        return (int)((long)value.genvalue);
      else if (value.mObjType == typeof(bool))
        return ((bool)value.genvalue)? 1 : 0;

      return (int)value.genvalue;
    }
    public static implicit operator SmartValue(int value) {
      SmartValue genericObject = new SmartValue();
      genericObject.genvalue = value;
      genericObject.mObjType = typeof (int);

      return genericObject;
    }

    /// <summary>
    /// int and long widen to double, and a bool maps to 1.0 or 0.0. A double tag unboxes directly,
    /// and a string tag throws InvalidCastException rather than being parsed.
    /// </summary>
    public static implicit operator double(SmartValue value) {
      if (value.mObjType == typeof(int))
        return (int)value.genvalue;
      else if (value.mObjType == typeof(long))
        return (long)value.genvalue;
      else if (value.mObjType == typeof(bool))
        return ((bool)value.genvalue)? 1 : 0;

      return (double)value.genvalue;
    }
    public static implicit operator SmartValue(double value) {
      SmartValue genericObject = new SmartValue();
      genericObject.genvalue = value;
      genericObject.mObjType = typeof (double);

      return genericObject;
    }

    /// <summary>
    /// Unlike the numeric conversions, this checks no tag, so only a bool-tagged value converts. A
    /// numeric or string value throws InvalidCastException.
    /// </summary>
    public static implicit operator bool(SmartValue value) {
      return (bool)value.genvalue;
    }
    public static implicit operator SmartValue(bool value) {
      SmartValue genericObject = new SmartValue();
      genericObject.genvalue = value;
      genericObject.mObjType = typeof (bool);

      return genericObject;
    }
  }

  /// <summary>
  /// <para>
  /// The Value of this Feature.
  /// </para><para>
  /// IFloat: read as double (ValueDouble).<br></br>
  /// IInteger: read as long (ValueInt).<br></br>
  /// IBoolean: read as bool (ValueBool).<br></br>
  /// all other: read as string (ValueString)
  /// </para>
  /// </summary>
  public Feature.SmartValue Value {
    // Costs two native calls: one to read Interface and one typed read. The typed result converts
    // implicitly into a SmartValue tagged with its CLR type; for example, an IInteger feature
    // comes back tagged long, and an unrecognised interface comes back as a string.
    get {
      switch(Interface) {
        case "IFloat": return ValueDouble;
        case "IInteger": return ValueInt;
        case "IBoolean": return ValueBool;
        default: return ValueString;
      }
    }
    set {
      // Dispatch follows the tag of the incoming value, not the feature's Interface. Assigning an
      // int to a float feature therefore calls ValueInt, not ValueDouble.
      if ((value.mObjType == typeof(long)) || (value.mObjType == typeof(int)))
        ValueInt = value;
      else if (value.mObjType == typeof(double))
        ValueDouble = value;
      else if (value.mObjType == typeof(bool))
        ValueBool = value;
      else {
        // Only string-tagged values reach here. For a boolean feature, "True" and "False" (the
        // forms bool.ToString produces) are rewritten to "1" and "0" before the string write. The
        // comparison is case-sensitive, so "true" passes through unchanged.
        if (Interface == "IBoolean")
        {
          if ((string)value == "True")
            value = "1";
          if ((string)value == "False")
            value = "0";
        }
        // value converts back to string through its implicit operator, so a null stored string
        // throws NullReferenceException here or at the comparison above.
        ValueString = value;
      }
    }
  }

  /// <summary>
  /// Native handle used by every call in this class; it is zero once Dispose has run.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. Wrappers built from iterator entries, or
  /// returned by Execute, GetRegister and SetRegister, pass false.
  /// </summary>
  protected bool swigCMemOwn;
  /// <summary>
  /// Holds the parent wrapper so it stays reachable, and is not finalized, while a non-owning child
  /// made from its handle is still in use.
  /// </summary>
  private object parentReference;

  internal void addReference(Object parent)
  {
    parentReference = parent;
  }

  internal Feature(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, which is what the copy constructor passes to native code
  /// when given null.
  /// </summary>
  internal static HandleRef getCPtr(Feature obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Each list is replaced by a new dictionary on every call to its getter, so dictionaries
  /// returned earlier keep their old entries.
  /// </summary>
  protected Dictionary<string, Feature> enum_value_list_;
  protected Dictionary<string, Feature> selected_feature_list_;

  ~Feature() {
    Dispose();
  }

  /// <summary>
  /// Serialized by a lock on this. Ownership is cleared before the native delete and the handle is
  /// zeroed after, so a repeated call skips both; a non-owning wrapper only zeroes its handle.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if(swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_Feature(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// Creates an owning wrapper around a new native Feature; any native error is rethrown before the
  /// constructor completes.
  /// </summary>
  public Feature() : this(neoapi_csharpPINVOKE.new_Feature__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public Feature(Feature arg0) : this(neoapi_csharpPINVOKE.new_Feature__SWIG_1(Feature.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Get enum value list for a Feature of type Enum
  /// </summary>
  /// <returns>Returns the enum_value_list_</returns>
  public virtual Dictionary<string,Feature> GetEnumValueList() {
    enum_value_list_ = new Dictionary<string,Feature>();

    IntPtr cPtr = neoapi_csharpPINVOKE.Feature_GetEnumValueList(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    // Walks from begin until the iterator compares equal to end. Each step adds the entry's name
    // with a non-owning Feature for the referenced object, so disposing an entry leaves the native
    // object alone.
    IntPtr begin = neoapi_csharpPINVOKE.FeatureList_begin(cPtr);
    IntPtr end = neoapi_csharpPINVOKE.FeatureList_end(cPtr);
    while(neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(begin, end))
    {
      // Dictionary.Add throws ArgumentException if two entries share a name, so names from the
      // native list must be unique.
      enum_value_list_.Add(neoapi_csharpPINVOKE.FeatureListIterator_GetName(begin),
                            new Feature(neoapi_csharpPINVOKE.FeatureListIterator___ref__(begin), false));

      // The iterator returned by the postfix increment replaces begin for the next comparison.
      begin = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(begin);
    }

    // Both iterator objects are released once the walk ends.
    neoapi_csharpPINVOKE.delete_FeatureListIterator(end);
    neoapi_csharpPINVOKE.delete_FeatureListIterator(begin);

    // Catches a native error recorded during the iteration calls, which are not checked one by
    // one, after the iterators have been released.
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return enum_value_list_;
  }

  /// <summary>
  /// Execute command for a Feature of type Command.
  /// </summary>
  /// <returns>Returns the updated Feature</returns>
  public virtual Feature Execute() {
    // The result wraps the pointer returned by the native execute call without ownership and
    // records this as its parent, so this wrapper stays reachable as long as the returned one is.
    IntPtr cPtr = neoapi_csharpPINVOKE.Feature_Execute(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    Feature retVar = new Feature(cPtr, false);
    retVar.addReference(this);
    return retVar;
  }

  /// <summary>
  /// Get the list of Features selected by this Feature, if it is a Feature Container.
  /// </summary>
  /// <returns>Returns the selected_feature_list_</returns>
  public virtual Dictionary<string,Feature> GetSelectedFeatureList() {
    // Same walk as GetEnumValueList, over the features this one selects. An empty native list
    // makes begin equal end at once and yields an empty dictionary.
    selected_feature_list_ = new Dictionary<string,Feature>();
    IntPtr cPtr = neoapi_csharpPINVOKE.Feature_GetSelectedFeatureList(swigCPtr);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    IntPtr begin = neoapi_csharpPINVOKE.FeatureList_begin(cPtr);
    IntPtr end = neoapi_csharpPINVOKE.FeatureList_end(cPtr);
    while(neoapi_csharpPINVOKE.FeatureListIterator_operator_not_equal(begin, end))
    {
      selected_feature_list_.Add(neoapi_csharpPINVOKE.FeatureListIterator_GetName(begin),
                                     new Feature(neoapi_csharpPINVOKE.FeatureListIterator___ref__(begin), false));

      begin = neoapi_csharpPINVOKE.FeatureListIterator_operator_plus_plus_postfix(begin);
    }

    neoapi_csharpPINVOKE.delete_FeatureListIterator(end);
    neoapi_csharpPINVOKE.delete_FeatureListIterator(begin);

    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return selected_feature_list_;
  }

  /// <summary>
  /// Forwards buffer and length to the native register read and, like Execute, returns a non-owning
  /// wrapper tied to this one.
  /// </summary>
  public virtual Feature GetRegister(byte[] buffer, ulong length) {
    IntPtr cPtr = neoapi_csharpPINVOKE.Feature_GetRegister(swigCPtr, buffer, length);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    Feature retVar = new Feature(cPtr, false);
    retVar.addReference(this);
    return retVar;
  }

  /// <summary>
  /// Mirrors GetRegister for the native register write, with the same non-owning result.
  /// </summary>
  public virtual Feature SetRegister(byte[] buffer, ulong length) {
  IntPtr cPtr = neoapi_csharpPINVOKE.Feature_SetRegister(swigCPtr, buffer, length);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

    Feature retVar = new Feature(cPtr, false);
    retVar.addReference(this);
    return retVar;
  }

/// <summary>
/// The Interface type of the Feature IFloat, IInteger, IBoolean etc...
/// </summary>
  public string Interface {
    // Value compares this result exactly with "IFloat", "IInteger" and "IBoolean"; any other
    // string sends Value to the string accessors.
    get {
      string ret = neoapi_csharpPINVOKE.Feature_Interface_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The tooltip of the Feature.
/// </summary>
  public string ToolTip {
    get {
      string ret = neoapi_csharpPINVOKE.Feature_ToolTip_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The description of the Feature.
/// </summary>
  public string Description {
    get {
      string ret = neoapi_csharpPINVOKE.Feature_Description_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Name of the Feature
/// </summary>
  public string Name {
    get {
      string ret = neoapi_csharpPINVOKE.Feature_Name_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Display name of the Feature.
/// </summary>
  public string DisplayName {
    get {
      string ret = neoapi_csharpPINVOKE.Feature_DisplayName_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public string Visibility {
    get {
      string ret = neoapi_csharpPINVOKE.Feature_Visibility_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Determines if the Feature is Readable.
/// </summary>
  public bool IsReadable {
    get {
      bool ret = neoapi_csharpPINVOKE.Feature_IsReadable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Determines if the Feature is Writable.
/// </summary>
  public bool IsWritable {
    get {
      bool ret = neoapi_csharpPINVOKE.Feature_IsWritable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Representation of the Feature.
/// </summary>
  public string Representation {
    get {
      string ret = neoapi_csharpPINVOKE.Feature_Representation_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Unit of the Feature.
/// </summary>
  public string Unit {
    get {
      string ret = neoapi_csharpPINVOKE.Feature_Unit_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Determines if the Feature is Available.
/// </summary>
  public bool IsAvailable {
    get {
      bool ret = neoapi_csharpPINVOKE.Feature_IsAvailable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Getter and Setter Int Value of the Feature.
/// </summary>
  public long ValueInt {
    // Value's setter routes both long- and int-tagged SmartValues here, with an int widening to
    // long on the way.
    set {
      neoapi_csharpPINVOKE.Feature_ValueInt_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } get {
      long ret = neoapi_csharpPINVOKE.Feature_ValueInt_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Min Int Value of the Feature.
/// </summary>
  public long IntMin {
    // Limits and increment are read fresh from the native feature on each access; nothing is
    // cached on the managed side.
    get {
      long ret = neoapi_csharpPINVOKE.Feature_IntMin_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Max Int Value of the Feature.
/// </summary>
  public long IntMax {
    get {
      long ret = neoapi_csharpPINVOKE.Feature_IntMax_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The increment of the Feature.
/// </summary>
  public long IntInc {
    get {
      long ret = neoapi_csharpPINVOKE.Feature_IntInc_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Getter and Setter Double Value of the Feature.
/// </summary>
  public double ValueDouble {
    // Target of Value for IFloat features and for double-tagged assignments.
    set {
      neoapi_csharpPINVOKE.Feature_ValueDouble_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } get {
      double ret = neoapi_csharpPINVOKE.Feature_ValueDouble_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Min Double Value of the Feature.
/// </summary>
  public double DoubleMin {
    get {
      double ret = neoapi_csharpPINVOKE.Feature_DoubleMin_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Max Double Value of the Feature.
/// </summary>
  public double DoubleMax {
    get {
      double ret = neoapi_csharpPINVOKE.Feature_DoubleMax_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The increment of the Feature.
/// </summary>
  public double DoubleInc {
    get {
      double ret = neoapi_csharpPINVOKE.Feature_DoubleInc_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Precision of the Feature.
/// </summary>
  public long DoublePrecision {
    get {
      long ret = neoapi_csharpPINVOKE.Feature_DoublePrecision_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Maxstringlength of the Feature.
/// </summary>
  public long MaxStringLength {
    get {
      long ret = neoapi_csharpPINVOKE.Feature_MaxStringLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Getter and Setter String Value of the Feature.
/// </summary>
  public string ValueString {
    set {
      // Fallback target of Value for any interface other than IFloat, IInteger and IBoolean, and
      // for boolean features after "True"/"False" have been rewritten to "1"/"0".
      neoapi_csharpPINVOKE.Feature_ValueString_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } get {
      string ret = neoapi_csharpPINVOKE.Feature_ValueString_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Determines if the Feature is done.
/// </summary>
  public bool IsDone {
    get {
      bool ret = neoapi_csharpPINVOKE.Feature_IsDone_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Getter and Setter Bool Value of the Feature.
/// </summary>
  public bool ValueBool {
    set {
      // Target of Value for bool-tagged assignments; a string assigned to a boolean feature goes
      // through ValueString instead.
      neoapi_csharpPINVOKE.Feature_ValueBool_set(swigCPtr, value);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } get {
      bool ret = neoapi_csharpPINVOKE.Feature_ValueBool_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// Determines if the Feature is a Feature Container.
/// </summary>
  public bool IsSelector {
    get {
      // When true, GetSelectedFeatureList is the call that lists what this feature selects.
      bool ret = neoapi_csharpPINVOKE.Feature_IsSelector_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  /// <summary>
  /// The Length of the Register.
  /// </summary>
  public ulong RegisterLength {
    get {
      // Register size as reported by native code; GetRegister and SetRegister take their own
      // length argument rather than reading this.
      ulong ret = neoapi_csharpPINVOKE.Feature_RegisterLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

/// <summary>
/// The Address of the Register.
/// </summary>
  public ulong RegisterAddress {
    get {
      ulong ret = neoapi_csharpPINVOKE.Feature_RegisterAddress_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

}
}
