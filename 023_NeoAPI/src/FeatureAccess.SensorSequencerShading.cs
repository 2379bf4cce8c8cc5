/*
 * Exposes the sensor, sequencer and shading features of a native FeatureAccess object as managed
 * properties, each a thin bridge over a pair of functions in neoapi_csharpPINVOKE. Setters pass
 * the native handle of the supplied wrapper to the native setter. Getters fetch a native pointer,
 * turn IntPtr.Zero into null and otherwise build a new wrapper around it. After every native call
 * the shared SWIGPendingException holder is polled and any recorded error is rethrown, so native
 * failures reach the caller as managed exceptions. Feature-typed results are tied back to this
 * object through addReference; the C-prefixed selector types are not, and command features are
 * read-only.
 */
using System;

namespace NeoAPI {
public partial class FeatureAccess : global::System.IDisposable {

  
  /// <summary>
  /// Integer feature behind the native SIPayloadTransferCount accessors. Its setter and getter are
  /// the template that every IntegerFeature, BoolFeature, DoubleFeature and StringFeature property
  /// below repeats, changing only the native function names.
  /// </summary>
  public IntegerFeature SIPayloadTransferCount
  {
    set
    {
      // The assigned wrapper is never kept on the managed side. Only the handle returned by
      // IntegerFeature.getCPtr is passed on, together with swigCPtr, the handle of this
      // FeatureAccess.
      neoapi_csharpPINVOKE.FeatureAccess_SIPayloadTransferCount_set(swigCPtr, IntegerFeature.getCPtr(value));
      // The native call signals failure by leaving an exception pending instead of throwing, so
      // this check has to come directly after it. Retrieve returns that exception and it is thrown
      // here, before the setter returns.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      // This yields only a raw pointer to the native feature; nothing is wrapped until the pending
      // check on the next line has passed.
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SIPayloadTransferCount_get(swigCPtr);
      // The check comes before any wrapper is built, so a failed native read throws here and no
      // IntegerFeature is created for a pointer that may not be valid.
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // If the native getter returns IntPtr.Zero, ret is null, the next line skips addReference,
      // and the caller receives null. Any other pointer gets a fresh wrapper on every read, so two
      // reads give two distinct IntegerFeature objects.
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      // Passes this FeatureAccess to the returned wrapper. Every feature-typed getter in this file
      // does this; the C-prefixed selector getters further down skip the step.
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Follows the same integer pattern as SIPayloadTransferCount, backed by the
  /// SIPayloadTransferSize native pair. A read returns null whenever the native side hands back a
  /// zero pointer.
  /// </summary>
  public IntegerFeature SIPayloadTransferSize
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SIPayloadTransferSize_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SIPayloadTransferSize_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// First of eight integer properties covering X and Y cut start and length for sensors 1 and 2.
  /// All eight use the integer accessor pattern and differ only in the native function pair they
  /// call.
  /// </summary>
  public IntegerFeature Sensor1XCutLength
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Sensor1XCutLength_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Sensor1XCutLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Reads and writes go to the Sensor1XCutStart native pair. Assigning passes on only the
  /// wrapper's native handle, so this class holds no reference to the assigned object.
  /// </summary>
  public IntegerFeature Sensor1XCutStart
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Sensor1XCutStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Sensor1XCutStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Reads go through the Sensor1YCutLength native getter, and the pending error check runs before
  /// wrapping, so a failed read throws instead of returning a wrapper.
  /// </summary>
  public IntegerFeature Sensor1YCutLength
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Sensor1YCutLength_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Sensor1YCutLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Backed by the Sensor1YCutStart native pair. Each read builds a new IntegerFeature, so compare
  /// the features' values, not the wrapper references.
  /// </summary>
  public IntegerFeature Sensor1YCutStart
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Sensor1YCutStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Sensor1YCutStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Sensor 2 counterpart of Sensor1XCutLength, with identical accessor logic over the
  /// Sensor2XCutLength native functions.
  /// </summary>
  public IntegerFeature Sensor2XCutLength
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Sensor2XCutLength_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Sensor2XCutLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Sensor 2 counterpart of Sensor1XCutStart. A native error during set or get surfaces as the
  /// exception returned by SWIGPendingException.Retrieve.
  /// </summary>
  public IntegerFeature Sensor2XCutStart
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Sensor2XCutStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Sensor2XCutStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Sensor 2 counterpart of Sensor1YCutLength. A zero native pointer makes the getter return null
  /// without calling addReference.
  /// </summary>
  public IntegerFeature Sensor2YCutLength
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Sensor2YCutLength_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Sensor2YCutLength_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Last of the eight cut properties, backed by the Sensor2YCutStart native pair with the same set
  /// and get sequence.
  /// </summary>
  public IntegerFeature Sensor2YCutStart
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_Sensor2YCutStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_Sensor2YCutStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Typed as CSensorADDigitization rather than a generic feature class. Every C-prefixed property
  /// in this file shares this getter shape: the wrapper is built before the error check and
  /// addReference is never called.
  /// </summary>
  public CSensorADDigitization SensorADDigitization
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorADDigitization_set(swigCPtr, CSensorADDigitization.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorADDigitization_get(swigCPtr);
      // Because construction comes before the pending check, a native failure still creates a
      // CSensorADDigitization here, which is then dropped when the next line throws.
      CSensorADDigitization ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSensorADDigitization(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// C-prefixed selector property following the SensorADDigitization shape. A zero pointer from
  /// FeatureAccess_SensorDigitizationTaps_get returns null, and the result is not tied to this
  /// object.
  /// </summary>
  public CSensorDigitizationTaps SensorDigitizationTaps
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorDigitizationTaps_set(swigCPtr, CSensorDigitizationTaps.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorDigitizationTaps_get(swigCPtr);
      // Wrapping before the check means the caller never sees this object on failure, though it is
      // still allocated.
      CSensorDigitizationTaps ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSensorDigitizationTaps(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// First BoolFeature property. Apart from the wrapper type and getCPtr source, it follows the
  /// integer template exactly, including the check-then-wrap order and addReference.
  /// </summary>
  public BoolFeature SensorEffectCorrection
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorEffectCorrection_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorEffectCorrection_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature read and written through the SensorFiFoOverflowCounter native pair. Its paired
  /// command SensorFiFoOverflowCounterReset follows directly below.
  /// </summary>
  public IntegerFeature SensorFiFoOverflowCounter
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorFiFoOverflowCounter_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorFiFoOverflowCounter_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// CommandFeature properties have no setter, and that holds for each of the four in this file.
  /// The command object itself cannot be replaced here; callers read the wrapper and act on it.
  /// </summary>
  public CommandFeature SensorFiFoOverflowCounterReset
  {
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorFiFoOverflowCounterReset_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // A zero pointer yields null. Otherwise a new CommandFeature wraps the native command and is
      // linked back to this FeatureAccess on the next line.
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature over the SensorHeight native pair. Its width counterpart, SensorWidth, appears
  /// further down with the same accessor logic.
  /// </summary>
  public IntegerFeature SensorHeight
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorHeight_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorHeight_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// StringFeature variant of the template. The setter passes StringFeature.getCPtr(value), so no
  /// managed string is copied here; only the native handle crosses the boundary.
  /// </summary>
  public StringFeature SensorName
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorName_set(swigCPtr, StringFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorName_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      // The string wrapper is created only after the pending check has passed, and only for a
      // non-zero pointer, matching the integer getters.
      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// First DoubleFeature property, backed by the SensorPixelHeight native pair. Like the integer
  /// properties, it returns a new wrapper on each read.
  /// </summary>
  public DoubleFeature SensorPixelHeight
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorPixelHeight_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorPixelHeight_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Width companion to SensorPixelHeight, with identical DoubleFeature handling over the
  /// SensorPixelWidth native functions.
  /// </summary>
  public DoubleFeature SensorPixelWidth
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorPixelWidth_set(swigCPtr, DoubleFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorPixelWidth_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// C-prefixed property over the SensorShutterMode native pair. Its getter wraps first, checks for
  /// a pending error second, and returns without calling addReference.
  /// </summary>
  public CSensorShutterMode SensorShutterMode
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorShutterMode_set(swigCPtr, CSensorShutterMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorShutterMode_get(swigCPtr);
      CSensorShutterMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSensorShutterMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// Same C-prefixed shape as SensorShutterMode. A null result means the native getter returned
  /// IntPtr.Zero.
  /// </summary>
  public CSensorTaps SensorTaps
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorTaps_set(swigCPtr, CSensorTaps.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorTaps_get(swigCPtr);
      CSensorTaps ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSensorTaps(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature for the SensorWidth native pair, mirroring SensorHeight. A failed set throws
  /// after the native call has already been made.
  /// </summary>
  public IntegerFeature SensorWidth
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SensorWidth_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SensorWidth_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// First sequencer property, a C-prefixed selector type. As with the sensor selectors, the
  /// returned CSequencerConfigurationMode is not linked to this FeatureAccess through addReference.
  /// </summary>
  public CSequencerConfigurationMode SequencerConfigurationMode
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerConfigurationMode_set(swigCPtr, CSequencerConfigurationMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerConfigurationMode_get(swigCPtr);
      CSequencerConfigurationMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSequencerConfigurationMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// BoolFeature over the SequencerFeatureEnable native pair. It follows the feature template, so
  /// the error check precedes wrapping and the result is passed this FeatureAccess.
  /// </summary>
  public BoolFeature SequencerFeatureEnable
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerFeatureEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerFeatureEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// C-prefixed property over the SequencerFeatureSelector native pair. Each read creates a new
  /// CSequencerFeatureSelector wrapper after the native call and before the pending check.
  /// </summary>
  public CSequencerFeatureSelector SequencerFeatureSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerFeatureSelector_set(swigCPtr, CSequencerFeatureSelector.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerFeatureSelector_get(swigCPtr);
      CSequencerFeatureSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSequencerFeatureSelector(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// C-prefixed property for the SequencerMode native pair, with the same wrap-then-check getter
  /// order as the other selector types.
  /// </summary>
  public CSequencerMode SequencerMode
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerMode_set(swigCPtr, CSequencerMode.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerMode_get(swigCPtr);
      CSequencerMode ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSequencerMode(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature over the SequencerPathSelector native pair. Despite the name, it uses the
  /// IntegerFeature template, not the C-prefixed selector shape.
  /// </summary>
  public IntegerFeature SequencerPathSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerPathSelector_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerPathSelector_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature backed by the SequencerSetActive native pair, with the standard
  /// null-on-zero-pointer rule and an addReference call on a non-null result.
  /// </summary>
  public IntegerFeature SequencerSetActive
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerSetActive_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerSetActive_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Read-only CommandFeature over FeatureAccess_SequencerSetLoad_get. As with every command
  /// property here, there is no setter to replace it.
  /// </summary>
  public CommandFeature SequencerSetLoad
  {
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerSetLoad_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature over the SequencerSetNext native pair. A native error raised during assignment
  /// is rethrown before the setter returns.
  /// </summary>
  public IntegerFeature SequencerSetNext
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerSetNext_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerSetNext_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Read-only CommandFeature over FeatureAccess_SequencerSetSave_get. The getter's sequence
  /// matches SequencerSetLoad line for line.
  /// </summary>
  public CommandFeature SequencerSetSave
  {
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerSetSave_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature over the SequencerSetSelector native pair. It uses the integer template rather
  /// than the C-prefixed selector shape, despite the name.
  /// </summary>
  public IntegerFeature SequencerSetSelector
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerSetSelector_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerSetSelector_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature over the SequencerSetStart native pair. A zero pointer from the native getter
  /// makes the property return null.
  /// </summary>
  public IntegerFeature SequencerSetStart
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerSetStart_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerSetStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// C-prefixed property over the SequencerTriggerActivation native pair. The getter builds the
  /// wrapper before checking for a pending error and returns it without addReference.
  /// </summary>
  public CSequencerTriggerActivation SequencerTriggerActivation
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerTriggerActivation_set(swigCPtr, CSequencerTriggerActivation.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerTriggerActivation_get(swigCPtr);
      CSequencerTriggerActivation ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSequencerTriggerActivation(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// C-prefixed property over the SequencerTriggerSource native pair. It is the last selector-type
  /// property in this file and follows the same wrap-then-check order.
  /// </summary>
  public CSequencerTriggerSource SequencerTriggerSource
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_SequencerTriggerSource_set(swigCPtr, CSequencerTriggerSource.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_SequencerTriggerSource_get(swigCPtr);
      CSequencerTriggerSource ret = (cPtr == global::System.IntPtr.Zero) ? null : new CSequencerTriggerSource(cPtr, false);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  
  /// <summary>
  /// Read-only CommandFeature over FeatureAccess_ShadingCalibrationStart_get. It is the fourth and
  /// last command property, and like the others it exposes no setter.
  /// </summary>
  public CommandFeature ShadingCalibrationStart
  {
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ShadingCalibrationStart_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// BoolFeature over the ShadingEnable native pair, using the same accessor template as
  /// SensorEffectCorrection and SequencerFeatureEnable.
  /// </summary>
  public BoolFeature ShadingEnable
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_ShadingEnable_set(swigCPtr, BoolFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ShadingEnable_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature over the ShadingMaxGain native pair. Each read yields a fresh wrapper linked
  /// to this FeatureAccess, or null for a zero native pointer.
  /// </summary>
  public IntegerFeature ShadingMaxGain
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_ShadingMaxGain_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ShadingMaxGain_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }

  
  /// <summary>
  /// Integer feature over the ShadingPortAddress native pair, the last property in this part of the
  /// class, built on the same set and get sequence as SIPayloadTransferCount.
  /// </summary>
  public IntegerFeature ShadingPortAddress
  {
    set
    {
      neoapi_csharpPINVOKE.FeatureAccess_ShadingPortAddress_set(swigCPtr, IntegerFeature.getCPtr(value));
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    } 
    get
    {
      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_ShadingPortAddress_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
      if (ret != null) ret.addReference(this);
      return ret;
    } 
  }
}
}
