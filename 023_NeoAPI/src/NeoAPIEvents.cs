/*
 * Bridges native image callbacks into .NET: NeoImageCallback creates a native object and, when a
 * subclass overrides ImageCallback, connects a delegate so that native calls reach that override.
 * The handler subclasses turn those callbacks into ordinary C# events carrying the image or event.
 * Dispose frees the native object only when this wrapper owns it.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace NeoAPI {

public class NeoImageCallback : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal NeoImageCallback(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(NeoImageCallback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~NeoImageCallback() {
    Dispose();
  }

  /// <summary>
  /// Locked and idempotent: the handle is zeroed after the first run, so later calls skip the
  /// native delete.
  /// </summary>
  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Ownership is cleared before deleting, so a repeated call cannot free the native object
          // twice.
          swigCMemOwn = false;
          neoapi_csharpPINVOKE.delete_NeoImageCallback(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public NeoImageCallback() : this(neoapi_csharpPINVOKE.new_NeoImageCallback(), true) {
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
    // Must run after the native object exists, because the connection uses swigCPtr.
    SwigDirectorConnect();
  }

  public delegate void SwigDelegateNeoImageCallback_0(IntPtr image);
  private SwigDelegateNeoImageCallback_0 swigDelegate0;

  public virtual void ImageCallback(Image image) {
    if (SwigDerivedClassHasMethod("ImageCallback", swigMethodTypes0))
      neoapi_csharpPINVOKE.NeoImageCallback_ImageCallbackSwigExplicitNeoImageCallback(swigCPtr, Image.getCPtr(image));
    else
      neoapi_csharpPINVOKE.NeoImageCallback_ImageCallback(swigCPtr, Image.getCPtr(image));
    if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
  }

  private void SwigDirectorConnect() {
    // Without an override, swigDelegate0 stays null, and null is what gets connected.
    if (SwigDerivedClassHasMethod("ImageCallback", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateNeoImageCallback_0(SwigDirectorImageCallback);
    neoapi_csharpPINVOKE.NeoImageCallback_director_connect(swigCPtr, swigDelegate0);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    MethodInfo methodInfo = this.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, methodTypes, null);
    // True only for a strict subclass: NeoImageCallbackHandler declares the override, so it gives
    // true, while a plain NeoImageCallback gives false.
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(NeoImageCallback));
    return hasDerivedMethod;
  }

  private void SwigDirectorImageCallback(IntPtr image) {
    // Exceptions are caught and logged through NeoTrace, so none escape back into the native
    // caller.
    try {
      ImageCallback(new Image(image, false));
    } catch (System.Exception e) {
      var trace = new NeoAPI.NeoTrace();
      var ch = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
      trace.Error( "Catched unhandled exception! Message: " + e.Message, ch, System.Reflection.MethodInfo.GetCurrentMethod().Name, this );
    }
  }

  private static Type[] swigMethodTypes0 = new Type[] { typeof(Image) };
}

public class ImageEventArgs : EventArgs
{
    public Image Image { get; set; }
}

public class NeoImageCallbackHandler : NeoImageCallback
{
    public event EventHandler<ImageEventArgs> Handler;

    public override void ImageCallback(Image image)
    {
        // Copied to a local so that an unsubscribe between the null check and the call cannot
        // leave it null.
        EventHandler<ImageEventArgs> handler = Handler;

        if (handler != null)
        {
            var args = new ImageEventArgs();
            args.Image = image;

            handler(this, args);
        }
    }
}

public class NeoEventEventArgs : EventArgs
{
    public NeoEvent Event { get; set; }
}

public class NeoEventCallbackHandler : NeoEventCallback
{
    public event EventHandler<NeoEventEventArgs> Handler;

    public override void EventCallback(NeoEvent neoevent)
    {
        // Same local copy as in NeoImageCallbackHandler.
        EventHandler<NeoEventEventArgs> handler = Handler;

        if (handler != null)
        {
            var args = new NeoEventEventArgs();
            args.Event = neoevent;

            handler(this, args);
        }
    }
}
}
