/*
 * Wraps a native camera object in a managed class. Each constructor gets a native pointer and owns
 * it; the base class receives an upcast copy of that pointer, while swigCPtr keeps the pointer of
 * this type. Every chaining method forwards to the base call of the same name, then returns a
 * fresh non-owning Cam over the same native pointer, linked back to this one through addReference.
 * Dispose deletes the native object at most once, and only when this wrapper owns it; the property
 * f hands out non-owning FeatureAccess wrappers tied to this instance.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class Cam : CamBase {
  /// <summary>
  /// Pointer to the native object as this type. HandleRef keeps this wrapper reachable for the
  /// garbage collector while a native call that receives it is running.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The base class gets the pointer converted by Cam_SWIGUpcast, and the ownership flag goes to it
  /// too. Dispose later reads that flag through swigCMemOwn.
  /// </summary>
  internal Cam(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.Cam_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Cam obj) {
    // A null wrapper becomes a zero handle, so new Cam(null) passes IntPtr.Zero to new_Cam__SWIG_1
    // instead of throwing here.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Reached only if Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~Cam() {
    Dispose();
  }

  public override void Dispose() {
    // The lock serialises a user call against any other call on the same object, so the check and
    // the delete below happen as one step.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        // The flag is cleared before delete_Cam, so a second Dispose cannot delete the same native
        // object again. Non-owning wrappers, such as those returned by the chaining methods, never
        // delete.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_Cam(swigCPtr);
        }
        // The handle is zeroed even when this wrapper is not the owner, so a later Dispose skips
        // the native branch entirely.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // Runs on every call, after this type's own cleanup, so the base can release its upcast
      // pointer.
      base.Dispose();
    }
  }

  /// <summary>
  /// Returns a new wrapper, not this object. Because it is built with cMemoryOwn false, disposing
  /// it leaves the native camera alive; the original wrapper keeps ownership. Every chaining method
  /// below follows the same three steps.
  /// </summary>
  public new Cam Connect(string identifier) {
    base.Connect(identifier);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam Connect() {
    base.Connect();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam Disconnect() {
    base.Disconnect();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam StartStreaming() {
    base.StartStreaming();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam StopStreaming() {
    base.StopStreaming();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  /// <summary>
  /// Overloads are chosen by argument type at compile time, so SetFeature("x", 5) binds to the int
  /// version and 5L binds to this long version.
  /// </summary>
  public new Cam SetFeature(string name, long value) {
    base.SetFeature(name, value);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam SetFeature(string name, int value) {
    base.SetFeature(name, value);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam SetFeature(string name, double value) {
    base.SetFeature(name, value);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam SetFeature(string name, string value) {
    base.SetFeature(name, value);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam SetFeature(string name, bool value) {
    base.SetFeature(name, value);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam Execute(string name) {
    base.Execute(name);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam WriteFeatureStack(FeatureStack featurestack) {
    base.WriteFeatureStack(featurestack);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam ClearImages() {
    base.ClearImages();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam EnableImageCallback(NeoImageCallback callback) {
    base.EnableImageCallback(callback);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam DisableImageCallback() {
    base.DisableImageCallback();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam EnableChunk() {
    base.EnableChunk();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam EnableChunk(string name) {
    base.EnableChunk(name);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam DisableChunk() {
    base.DisableChunk();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam DisableChunk(string name) {
    base.DisableChunk(name);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam EnableEvent(string name) {
    base.EnableEvent(name);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam EnableEvent(string name, uint max_queuesize) {
    base.EnableEvent(name, max_queuesize);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam ClearEvents() {
    base.ClearEvents();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam ClearEvents(string name) {
    base.ClearEvents(name);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam DisableEvent(string name) {
    base.DisableEvent(name);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam EnableEventCallback(NeoEventCallback callback) {
    base.EnableEventCallback(callback);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam EnableEventCallback(NeoEventCallback callback, string name) {
    base.EnableEventCallback(callback, name);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam DisableEventCallback() {
    base.DisableEventCallback();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam DisableEventCallback(string name) {
    base.DisableEventCallback(name);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam ClearPnPEvents() {
    base.ClearPnPEvents();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam EnablePnPEventCallback(NeoEventCallback callback) {
    base.EnablePnPEventCallback(callback);
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  public new Cam DisablePnPEventCallback() {
    base.DisablePnPEventCallback();
    Cam xThis = new Cam(swigCPtr.Handle, false);
    xThis.addReference(this);
    return xThis;
  }

  /// <summary>
  /// Creates a native object that this wrapper owns. Any error raised by the native side is stored
  /// as a pending exception and rethrown here, after the base constructor has already run.
  /// </summary>
  public Cam() : this(neoapi_csharpPINVOKE.new_Cam__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Builds a separate native object from arg0's pointer. The new wrapper owns it, independently of
  /// arg0's ownership.
  /// </summary>
  public Cam(Cam arg0) : this(neoapi_csharpPINVOKE.new_Cam__SWIG_1(Cam.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public FeatureAccess f {
    get {
      // Each read creates a new FeatureAccess wrapper. A zero pointer gives null, and a non-zero
      // pointer gives a non-owning wrapper linked to this Cam through addReference.
      IntPtr cPtr = neoapi_csharpPINVOKE.Cam_f_get(swigCPtr);
      if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      FeatureAccess ret = (cPtr == IntPtr.Zero) ? null : new FeatureAccess(cPtr, false);
      if (ret!=null) ret.addReference(this);
      return ret;
    } 
  }

}

}
