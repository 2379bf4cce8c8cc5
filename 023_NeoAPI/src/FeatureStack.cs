/*
 * Builds a list of named feature settings in native memory that Cam.WriteFeatureStack writes to a
 * camera in one call. The Add overloads take an int, long, double, bool or string value, or a name
 * alone, and every mutator returns a wrapper so calls can be chained. Those returned wrappers
 * never own native memory and, unlike Cam's chained results, are not linked back to their source.
 * Constructors and mutators rethrow any exception the native call left pending.
 */
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class FeatureStack : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True only for stacks created by the public constructors; chained results are built with false.
  /// </summary>
  protected bool swigCMemOwn;

  internal FeatureStack(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(FeatureStack obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~FeatureStack() {
    Dispose();
  }

  /// <summary>
  /// The flag is cleared before delete_FeatureStack, so a later call from the finalizer cannot free
  /// the stack a second time.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_FeatureStack(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public FeatureStack() : this(neoapi_csharpPINVOKE.new_FeatureStack__SWIG_0(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  public FeatureStack(FeatureStack arg0) : this(neoapi_csharpPINVOKE.new_FeatureStack__SWIG_1(FeatureStack.getCPtr(arg0)), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Wraps the pointer the native Add returns without ownership, before the pending check.
  /// Disposing the result never frees the stack, and the original instance must stay alive while
  /// the chained wrapper is used.
  /// </summary>
  public virtual FeatureStack Add(string name, int value) {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_Add__SWIG_0(swigCPtr, name, value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual FeatureStack Add(string name, long value) {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_Add__SWIG_1(swigCPtr, name, value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual FeatureStack Add(string name, double value) {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_Add__SWIG_2(swigCPtr, name, value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual FeatureStack Add(string name, bool value) {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_Add__SWIG_3(swigCPtr, name, value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual FeatureStack Add(string name, string value) {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_Add__SWIG_4(swigCPtr, name, value), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Name-only overload; no value is sent, so what gets stored for the name is decided natively.
  /// </summary>
  public virtual FeatureStack Add(string name) {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_Add__SWIG_5(swigCPtr, name), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Returns a non-owning wrapper like Add, so a chain such as stack.Clear().Add(name, 2.0) works.
  /// </summary>
  public virtual FeatureStack Clear() {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_Clear(swigCPtr), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public virtual FeatureStack SetReplaceMode(bool replace) {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_SetReplaceMode__SWIG_0(swigCPtr, replace), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// The parameterless form passes no bool, leaving the replace setting to the native side.
  /// </summary>
  public virtual FeatureStack SetReplaceMode() {
    FeatureStack ret = new FeatureStack(neoapi_csharpPINVOKE.FeatureStack_SetReplaceMode__SWIG_1(swigCPtr), false);
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
