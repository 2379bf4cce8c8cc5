using System;

namespace NeoAPI {
                using System;
                
                public partial class  FeatureAccess : IDisposable {

                  
                  /// <summary>
                  /// Select the endianness of the device registers.&#xA;  &#xA;    Note: The GenICam standard requires the Local Device registers to adhere to big-endian. An exception is NCam1-D.&#xA;    Little-endian is selected by:&#xA;      - not forcing big-endian mode in the GenICam Node Map Browser UI&#xA;      - setting this feature to the default value of \&quot;LittleEndian\&quot;.
                  /// </summary>
                  public CDeviceRegistersEndianness DeviceRegistersEndianness {
                    set {
                      // getCPtr passes the native pointer behind value; the native setter does the
                      // assignment, and any failure it records is raised on the next line rather
                      // than lost.
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceRegistersEndianness_set(swigCPtr, CDeviceRegistersEndianness.getCPtr(value));
                      // Native errors cannot cross the P/Invoke boundary as .NET exceptions, so
                      // they are stored and must be checked right after every native call;
                      // skipping this check would leave the error pending until some unrelated
                      // later call picks it up.
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    get {
                      // The wrapper is built with false, so it does not own the native object and
                      // will not free it; the native side keeps ownership of the endianness node.
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceRegistersEndianness_get(swigCPtr);
                      // A zero pointer from the native getter becomes null, so callers must check
                      // for null before reading the selection.
                      CDeviceRegistersEndianness ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceRegistersEndianness(cPtr, false);
                      // In the selector-type getters the pending-exception check comes after the
                      // wrapper is built; if the native call failed, the non-owning wrapper is
                      // just discarded and the stored native exception is rethrown in its place.
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Resets the Device
                  /// </summary>
                  public CommandFeature DeviceReset {
                    // No setter exists here, so the command can only be fetched and executed,
                    // never replaced.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceReset_get(swigCPtr);
                      // For feature-type getters the pending check runs before the wrapper is
                      // built, so a failed call never reaches addReference below.
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      // Like the selector getters, the wrapper is non-owning (false), and a zero
                      // pointer yields null instead of an object.
                      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
                      // addReference(this) ties the returned command to this FeatureAccess; it is
                      // skipped for null so the getter can return null without throwing.
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Restores the device to the state before the first open operation.
                  /// </summary>
                  public CommandFeature DeviceResetToDeliveryState {
                    // Same shape as DeviceReset: read-only, non-owning wrapper, null when the
                    // native node is missing.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceResetToDeliveryState_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      CommandFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new CommandFeature(cPtr, false);
                      // Registers this object with the returned command, as every feature-type
                      // getter in this class does; the selector-type getters never do this.
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Indicates the major version of the SFNC release, which the device is adhering to. &#xA;    Example: If the SFNC version is 2.3.1, the SFNC major version is 2.&#xA;    Note: SFNC major versions must be backwards compatible meaning, the version N+1 may contain new nodemap items that are not defined in version N but modification of features defined in version N are not allowed.
                  /// </summary>
                  public IntegerFeature DeviceSFNCVersionMajor {
                    set {
                      // Assigning null here passes a zero native pointer to the native setter, and
                      // what happens then is decided there; any error it records is rethrown on
                      // the next line.
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSFNCVersionMajor_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Worked example for the version triple: an SFNC version of 2.3.1 reads back
                    // as 2 here, 3 from the minor getter and 1 from the sub-minor getter.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSFNCVersionMajor_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      // Every IntegerFeature getter follows this order: native call, pending
                      // check, non-owning wrap, then addReference only when not null.
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Indicates the minor version of the SFNC release, which the device is adhering to. &#xA;    Example: If the SFNC version is 2.3.1, the SFNC minor version is 3.&#xA;    Note: SFNC minor versions must provide synonyms for features that have changed in point releases. This means if the version x.n renamed a feature then x.m must still provide the old name in addition to the new name.
                  /// </summary>
                  public IntegerFeature DeviceSFNCVersionMinor {
                    // Setter pattern matches the major-version setter; the three version parts are
                    // written independently, with nothing here keeping them consistent with each
                    // other.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSFNCVersionMinor_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // For SFNC 2.3.1 this feature holds 3.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSFNCVersionMinor_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Indicates the sub minor version of the SFNC release, which the device is adhering to. &#xA;    Example: If the SFNC version is 2.3.1, the SFNC sub minor version is .1.&#xA;    Note: Companies who sign up to declare compatibility with an SFNC version are strongly encouraged to support the latest sub minor release as soon as possible.
                  /// </summary>
                  public IntegerFeature DeviceSFNCVersionSubMinor {
                    // Writes the third part of the SFNC version on its own; the major and minor
                    // parts are untouched.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSFNCVersionSubMinor_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // For SFNC 2.3.1 this feature holds 1.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSFNCVersionSubMinor_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Type of the device. &#xA;    Tap type refers to the number of pixels that the device simultaneously transfers.&#xA;    Note: Some devices report multiple configurations via multiple streams but may not support transfer of multiple streams at the same time.
                  /// </summary>
                  public CDeviceScanType DeviceScanType {
                    // Enum-like selector type: its getter does not call addReference, unlike the
                    // IntegerFeature, BoolFeature, DoubleFeature, StringFeature and CommandFeature
                    // getters.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceScanType_set(swigCPtr, CDeviceScanType.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Returns null when the native layer hands back no node, so code reading the
                    // scan type must allow for null.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceScanType_get(swigCPtr);
                      CDeviceScanType ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceScanType(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Indicates whether a sensor is connected.
                  /// </summary>
                  public BoolFeature DeviceSensorConnected {
                    // A BoolFeature property; reading and writing both go through the native
                    // layer, so each access can throw the stored native exception.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorConnected_set(swigCPtr, BoolFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorConnected_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      // Null is returned when the native pointer is zero, before any reference is
                      // added.
                      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Indicates whether the sensor is initialized and useable. If initialization fails, camera will not operate and will remain in snapshot mode.
                  /// </summary>
                  public BoolFeature DeviceSensorInitialized {
                    // Same pattern as DeviceSensorConnected; the flag's meaning is owned by the
                    // device, not by this wrapper.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorInitialized_set(swigCPtr, BoolFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorInitialized_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Select a sensor to operate on. &#xA;    Note: Future sensors could have multiple available sensors, they could be in the same camera (like multihead camera) or located outside (like a sensor controller).
                  /// </summary>
                  public CDeviceSensorSelector DeviceSensorSelector {
                    // The sensor selector is a selector type: set it before reading per-sensor
                    // values such as DeviceSensorType or DeviceSensorVersion when they depend on
                    // the chosen sensor.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorSelector_set(swigCPtr, CDeviceSensorSelector.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Getter order for selector types is wrap first, then check, so a failed call
                    // discards the wrapper before throwing.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorSelector_get(swigCPtr);
                      CDeviceSensorSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceSensorSelector(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Indicates the device type (i.e. mono or color, CMOS or CCD).
                  /// </summary>
                  public CDeviceSensorType DeviceSensorType {
                    // Selector-type setter; the native layer receives the pointer held by value.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorType_set(swigCPtr, CDeviceSensorType.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Returns null instead of a wrapper when the native pointer is zero.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorType_get(swigCPtr);
                      CDeviceSensorType ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceSensorType(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Gets the version number of the selected sensor. This can be an internal version ID or string.
                  /// </summary>
                  public CDeviceSensorVersion DeviceSensorVersion {
                    // Although the summary says "gets", a setter is exposed and forwards to the
                    // native layer like the others.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorVersion_set(swigCPtr, CDeviceSensorVersion.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Non-owning wrapper; null when no native node is returned.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSensorVersion_get(swigCPtr);
                      CDeviceSensorVersion ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceSensorVersion(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// The device manufacturer&apos;s file identifier or code that is typically printed on a label on the device. This may be a printed serial number or code. Note that the primary device identifier for a device is the DeviceID feature that is available in the Transport Layer.
                  /// </summary>
                  public StringFeature DeviceSerialNumber {
                    // StringFeature setter; the wrapper's native pointer is what gets passed on.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSerialNumber_set(swigCPtr, StringFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Returns a non-owning StringFeature tied to this object through addReference,
                    // or null.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSerialNumber_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Selects the baud rate used for transfer.
                  /// </summary>
                  public CDeviceSerialPortBaudRate DeviceSerialPortBaudRate {
                    // Baud rate is a selector type, so the returned wrapper carries no
                    // addReference link back to this object.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSerialPortBaudRate_set(swigCPtr, CDeviceSerialPortBaudRate.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Pending-exception check follows the wrap, as in every selector-type getter.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSerialPortBaudRate_get(swigCPtr);
                      CDeviceSerialPortBaudRate ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceSerialPortBaudRate(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Selects the serial port used for GenICam Generic RS232 Control Channel.
                  /// </summary>
                  public CDeviceSerialPortSelector DeviceSerialPortSelector {
                    // Selects which serial port the baud-rate setting applies to; choose the port
                    // before changing DeviceSerialPortBaudRate.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceSerialPortSelector_set(swigCPtr, CDeviceSerialPortSelector.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Null when the native layer returns no selector.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceSerialPortSelector_get(swigCPtr);
                      CDeviceSerialPortSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceSerialPortSelector(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Number of stream channels supported by the device implementation.
                  /// </summary>
                  public IntegerFeature DeviceStreamChannelCount {
                    // Each of these calls goes straight to the native layer; the wrapper keeps no
                    // cached copy of the stream channel count.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelCount_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Valid values for DeviceStreamChannelSelector are bounded by this count as
                    // reported by the device; this getter does not check them.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelCount_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Select the endianness of the stream channel &apos;StreamChannelSelector&apos;.&#xA;    Please refer to the GenICam Endianness section for more details.
                  /// </summary>
                  public CDeviceStreamChannelEndianness DeviceStreamChannelEndianness {
                    // Endianness applies to the channel picked by DeviceStreamChannelSelector, so
                    // set that selector first.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelEndianness_set(swigCPtr, CDeviceStreamChannelEndianness.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Null when the native layer returns no node.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelEndianness_get(swigCPtr);
                      CDeviceStreamChannelEndianness ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceStreamChannelEndianness(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Default packet size of the stream channel. This this feature does not exist, please refer to the transport layer specific Stream Channel PacketSize (like GevSCPSPacketSize) feature.
                  /// </summary>
                  public IntegerFeature DeviceStreamChannelPacketSize {
                    // Packet size also applies per selected stream channel.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelPacketSize_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // May return null if the native node is absent; the summary points to
                    // transport-specific packet-size features for that case.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelPacketSize_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Selects the stream channel that is to be addressed.
                  /// </summary>
                  public IntegerFeature DeviceStreamChannelSelector {
                    // Choosing a channel here changes which channel the other DeviceStreamChannel*
                    // properties refer to; reorder calls with care.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelSelector_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Non-owning IntegerFeature, linked to this object through addReference when
                    // not null.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelSelector_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Stream channel type.
                  /// </summary>
                  public CDeviceStreamChannelType DeviceStreamChannelType {
                    // Selector-type setter for the stream channel type.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelType_set(swigCPtr, CDeviceStreamChannelType.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Null when the native pointer is zero.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceStreamChannelType_get(swigCPtr);
                      CDeviceStreamChannelType ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceStreamChannelType(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Transport layer technology.
                  /// </summary>
                  public CDeviceTLType DeviceTLType {
                    // Selector-type setter for the transport layer type.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTLType_set(swigCPtr, CDeviceTLType.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Null when the native pointer is zero; the pending check comes after the
                    // wrap.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTLType_get(swigCPtr);
                      CDeviceTLType ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceTLType(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Returns the major version of the device&apos;s transport layer interface. &#xA;    Example: If the transport layer version is 1.2.1, the major version is 1.
                  /// </summary>
                  public IntegerFeature DeviceTLVersionMajor {
                    // Transport layer version, split the same way as the SFNC version: for 1.2.1
                    // major is 1.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTLVersionMajor_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Returns null or a non-owning IntegerFeature tied to this object.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTLVersionMajor_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Returns the minor version of the device&apos;s transport layer interface. &#xA;    Example: If the transport layer version is 1.2.1, the minor version is 2.
                  /// </summary>
                  public IntegerFeature DeviceTLVersionMinor {
                    // For transport layer version 1.2.1 the minor part is 2.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTLVersionMinor_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Same getter order as the other IntegerFeature properties.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTLVersionMinor_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Returns the sub minor version of the device&apos;s transport layer interface. &#xA;    Example: If the transport layer version is 1.2.1, the sub minor version is 1.
                  /// </summary>
                  public IntegerFeature DeviceTLVersionSubMinor {
                    // For transport layer version 1.2.1 the sub-minor part is 1.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTLVersionSubMinor_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Same getter order as the other IntegerFeature properties.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTLVersionSubMinor_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Types of pixel readout architectures. &#xA;   Each CMOS sensor has a unique readout architecture, those architectures influence camera&apos;s operation and capabilities.
                  /// </summary>
                  public CDeviceTapGeometry DeviceTapGeometry {
                    // Selector-type setter for the tap geometry.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTapGeometry_set(swigCPtr, CDeviceTapGeometry.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Null when the native layer returns no node.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTapGeometry_get(swigCPtr);
                      CDeviceTapGeometry ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceTapGeometry(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Camera&apos;s temperature [°C]
                  /// </summary>
                  public DoubleFeature DeviceTemperature {
                    // Temperature is a DoubleFeature in degrees Celsius; which location it reports
                    // depends on DeviceTemperatureSelector.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperature_set(swigCPtr, DoubleFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Set DeviceTemperatureSelector before this read when the reading depends on
                    // location.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperature_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      DoubleFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new DoubleFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Value indicating if the maximal temperature bulk has been exceeded.
                  /// </summary>
                  public BoolFeature DeviceTemperatureExceeded {
                    // BoolFeature flag; each access goes to the native layer and may throw the
                    // stored exception.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureExceeded_set(swigCPtr, BoolFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Null when the native pointer is zero, before any reference is added.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureExceeded_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Allows disabling/enabling the Peltier temperature regulation. Functional deactivation with the sensor remaining powered on. &#xA;    On some devices, this feature can only be cycled off/on (for example, using the Pulse command) at the start of image acquisition. On other devices, this feature can be switched off/on at any time.
                  /// </summary>
                  public BoolFeature DeviceTemperaturePeltierEnable {
                    // Whether toggling takes effect at any time or only at the start of
                    // acquisition depends on the device, not on this wrapper.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperaturePeltierEnable_set(swigCPtr, BoolFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Same BoolFeature getter order as the other flags.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperaturePeltierEnable_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Locations within the device at which temperatures are measured. &#xA;    This functionality deals with temperature generated by the device (like the sensor area or the analog-to-digital converter circuitry). Temperatures are not necessarily compensated for heat generated via light to heat conversion.
                  /// </summary>
                  public CDeviceTemperatureSelector DeviceTemperatureSelector {
                    // Selector for the temperature location; DeviceTemperature and the status
                    // features follow the chosen location.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureSelector_set(swigCPtr, CDeviceTemperatureSelector.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Selector-type getter: wrap, then pending check, with no addReference.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureSelector_get(swigCPtr);
                      CDeviceTemperatureSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceTemperatureSelector(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Indicates the temperature state.
                  /// </summary>
                  public CDeviceTemperatureStatus DeviceTemperatureStatus {
                    // Selector-type setter for the temperature status.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureStatus_set(swigCPtr, CDeviceTemperatureStatus.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Null when the native pointer is zero.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureStatus_get(swigCPtr);
                      CDeviceTemperatureStatus ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceTemperatureStatus(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Returns the amount of transitions to/from the selected device temperature status. For example, the transition Normal &amp;gt; Warning &amp;gt; Normal counts as two transitions.
                  /// </summary>
                  public IntegerFeature DeviceTemperatureStatusTransition {
                    // Counts transitions for the state chosen by
                    // DeviceTemperatureStatusTransitionSelector; Normal > Warning > Normal adds 2,
                    // one for each change.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureStatusTransition_set(swigCPtr, IntegerFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Set the transition selector first, or this reads the count for whatever
                    // state was selected before.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureStatusTransition_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      IntegerFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new IntegerFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Selects the device temperature status transition used for retrieving the number of state transitions of a selected state
                  /// </summary>
                  public CDeviceTemperatureStatusTransitionSelector DeviceTemperatureStatusTransitionSelector {
                    // Selects which status the transition counter refers to.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureStatusTransitionSelector_set(swigCPtr, CDeviceTemperatureStatusTransitionSelector.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Selector-type getter; null when no native node is returned.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureStatusTransitionSelector_get(swigCPtr);
                      CDeviceTemperatureStatusTransitionSelector ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceTemperatureStatusTransitionSelector(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Value indicating if the lowest temperature has been exceeded.
                  /// </summary>
                  public BoolFeature DeviceTemperatureUnderrun {
                    // BoolFeature flag, read and written through the native layer like
                    // DeviceTemperatureExceeded.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureUnderrun_set(swigCPtr, BoolFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Same BoolFeature getter order as the other flags.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceTemperatureUnderrun_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      BoolFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new BoolFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Type of the device.
                  /// </summary>
                  public CDeviceType DeviceType {
                    // Selector-type setter for the device type.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceType_set(swigCPtr, CDeviceType.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Null when the native pointer is zero.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceType_get(swigCPtr);
                      CDeviceType ret = (cPtr == global::System.IntPtr.Zero) ? null : new CDeviceType(cPtr, false);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// String returned from the device containing GUID of the GenICam XML file that describes the device. This allows Transport Layers to load the GenICam XML file from the Transport Layer without requiring explicit device knowledge by the application. The format of the GUID is defined in URL.
                  /// </summary>
                  public StringFeature DeviceUSB3VisionGUID {
                    // StringFeature setter for the USB3 Vision GUID string.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceUSB3VisionGUID_set(swigCPtr, StringFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Returns null or a non-owning StringFeature tied to this object.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceUSB3VisionGUID_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// (Deprecated) 16-character string to specify the user name. This is deprecated because the larger capacity DeviceUserDefinedName node is handled by all devices that support the string concept. For maximum compatibility, users are encouraged to place a unique string into both the DeviceUserID and DeviceUserDefinedName.&#xA;    Warning: the length of this node has changed from new devices (max 512) to legacy devices (max 16). New devices write a warning to the log when more than 16 characters were written to the node.
                  /// </summary>
                  public StringFeature DeviceUserID {
                    // Per the summary, new devices accept up to 512 characters and legacy ones
                    // only 16; this setter passes the value on without checking its length.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceUserID_set(swigCPtr, StringFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Same StringFeature getter order as the other string properties.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceUserID_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

                  
                  /// <summary>
                  /// Device vendor name of the selected device.
                  /// </summary>
                  public StringFeature DeviceVendorName {
                    // StringFeature setter for the vendor name.
                    set {
                      neoapi_csharpPINVOKE.FeatureAccess_DeviceVendorName_set(swigCPtr, StringFeature.getCPtr(value));
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                    } 
                    // Returns null or a non-owning StringFeature linked through addReference.
                    get {
                      global::System.IntPtr cPtr = neoapi_csharpPINVOKE.FeatureAccess_DeviceVendorName_get(swigCPtr);
                      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
                      StringFeature ret = (cPtr == global::System.IntPtr.Zero) ? null : new StringFeature(cPtr, false);
                      if (ret != null) ret.addReference(this);
                      return ret;
                    } 
                  }
                  

}
}
