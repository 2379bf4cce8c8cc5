/*
 * Wraps a native camera list and a native trace/log service in managed classes, each holding a
 * HandleRef to a native pointer plus a flag that says whether the wrapper owns that object. Every
 * forwarding method calls into neoapi_csharpPINVOKE and then rethrows any exception the native
 * call left pending. CamInfoList exposes camera entries through a lazily built cache that Refresh
 * drops, and forwards PnP event polling and callback registration. NeoTrace writes messages to the
 * native log and can route native log output back into managed code through a NeoTraceCallback,
 * which NeoTraceCallbackHandler turns into a Handler event.
 */
namespace NeoAPI
{
	using System;
	using System.Runtime.InteropServices;

	public class CamInfoList : IDisposable
	{
		/// <summary>
		/// HandleRef keeps this wrapper reachable for the duration of any native call that receives
		/// the pointer.
		/// </summary>
		private HandleRef swigCPtr;
		/// <summary>
		/// Get and the methods that return a CamInfoList all pass false, so those wrappers never
		/// own the native list.
		/// </summary>
		protected bool swigCMemOwn;
		/// <summary>
		/// Null until List is first read; Refresh sets it back to null so the next read rebuilds
		/// it.
		/// </summary>
		protected System.Collections.Generic.List<CamInfo> cam_info_list_;
		/// <summary>
		/// One default handler per list; keeping it in a field keeps it referenced for as long as
		/// this list is.
		/// </summary>
		protected NeoEventCallbackHandler pnp_event_callback_ = new NeoEventCallbackHandler();

		internal CamInfoList(IntPtr cPtr, bool cMemoryOwn)
		{			
			swigCMemOwn = cMemoryOwn;
			swigCPtr = new HandleRef(this, cPtr);
		}

		/// <summary>
		/// A null wrapper maps to a zero pointer, so native code receives null instead of a managed
		/// exception being raised.
		/// </summary>
		internal static HandleRef getCPtr(CamInfoList obj)
		{
			
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		public virtual void Dispose()
		{
			
			lock(this)
			{
				
				// A zero handle means Dispose already ran, so a repeated call only suppresses
				// finalization again.
				if (swigCPtr.Handle != IntPtr.Zero)
				{
					if (swigCMemOwn)
					{
						swigCMemOwn = false;
						throw new MethodAccessException("C++ destructor does not have public access");					
					}

					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}

				GC.SuppressFinalize(this);
			}
		}

		public NeoEventCallbackHandler PnPEventCallback
		{
			get
			{
				return pnp_event_callback_;
			}
		}

		/// <summary>
		/// Registers the built-in PnPEventCallback handler; the CamInfoList returned by the
		/// overload is discarded.
		/// </summary>
		public void EnablePnPEventCallback()
		{
			EnablePnPEventCallback(PnPEventCallback);
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<CamInfo> List
		{
			get
			{
				// Built on first read: for a native size of 3, IndexToCamInfo(0), (1) and (2) are
				// added, and later reads reuse the cache until Refresh.
				if(cam_info_list_ == null)
				{
					cam_info_list_ = new System.Collections.Generic.List<CamInfo>();

					// count is read from native once, before the loop, not on each iteration.
					for(uint i = 0, count = size(); i < count; ++i)
						cam_info_list_.Add(IndexToCamInfo(i));
				}

				// The read-only view wraps the current cache; after Refresh a new list is built,
				// so views handed out earlier keep showing the old entries.
				return cam_info_list_.AsReadOnly();
			}
		}

		/// <summary>
		/// Lets foreach walk the list; it goes through List, so enumerating also builds the cache.
		/// </summary>
		public System.Collections.Generic.IEnumerator<CamInfo> GetEnumerator()
		{
			return List.GetEnumerator();
		}

		public static CamInfoList Get() {
			CamInfoList ret = new CamInfoList(neoapi_csharpPINVOKE.CamInfoList_Get(), false);
			// Native errors are recorded as a pending exception rather than thrown across the
			// boundary, so each call checks and rethrows it here.
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		private CamInfo IndexToCamInfo(uint index) {
			// The CamInfo does not own its native object, so it depends on this list's native
			// storage staying alive.
			CamInfo ret = new CamInfo(neoapi_csharpPINVOKE.CamInfoList_IndexToCamInfo(swigCPtr, index), false);
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		/// <summary>
		/// Refreshes the native list first, then drops the cache so the next List read re-queries
		/// size and every entry; returns the native result unchanged.
		/// </summary>
		public virtual bool Refresh() {
			bool ret = neoapi_csharpPINVOKE.CamInfoList_Refresh(swigCPtr);
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();

            cam_info_list_ = null;

			return ret;
		}

		private uint size() {
			uint ret = neoapi_csharpPINVOKE.CamInfoList_size(swigCPtr);
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public virtual NeoEvent GetPnPEvent(uint timeout) {
			// Passes true so the returned NeoEvent wrapper is marked as owning the native event.
			NeoEvent ret = new NeoEvent(neoapi_csharpPINVOKE.CamInfoList_GetPnPEvent__SWIG_0(swigCPtr, timeout), true);
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public virtual NeoEvent GetPnPEvent() {
			// Overload without a timeout uses its own native entry point.
			NeoEvent ret = new NeoEvent(neoapi_csharpPINVOKE.CamInfoList_GetPnPEvent__SWIG_1(swigCPtr), true);
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public virtual CamInfoList ClearPnPEvents() {
			// Returns a new non-owning wrapper around the pointer native code hands back, not this
			// instance, so its List cache is separate.
			CamInfoList ret = new CamInfoList(neoapi_csharpPINVOKE.CamInfoList_ClearPnPEvents(swigCPtr), false);
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public virtual CamInfoList EnablePnPEventCallback(NeoEventCallback callback) {
			// A null callback is passed to native code as a zero pointer.
			CamInfoList ret = new CamInfoList(neoapi_csharpPINVOKE.CamInfoList_EnablePnPEventCallback(swigCPtr, NeoEventCallback.getCPtr(callback)), false);
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public virtual CamInfoList DisablePnPEventCallback() {
			CamInfoList ret = new CamInfoList(neoapi_csharpPINVOKE.CamInfoList_DisablePnPEventCallback(swigCPtr), false);
			if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}
	}

    /// <summary>
    /// Native log callback object; a subclass that overrides LogCallback receives each message
    /// native code emits.
    /// </summary>
    public class NeoTraceCallback : IDisposable {
      private HandleRef swigCPtr;
      protected bool swigCMemOwn;

      internal NeoTraceCallback(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
      }

      internal static HandleRef getCPtr(NeoTraceCallback obj) {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
      }

      /// <summary>
      /// Runs Dispose if the caller never did, so an owned native callback is still deleted.
      /// </summary>
      ~NeoTraceCallback() {
        Dispose();
      }

      public virtual void Dispose() {
        lock(this) {
          if (swigCPtr.Handle != IntPtr.Zero) {
            // Native memory is deleted only when owned; the flag is cleared first so a second
            // Dispose cannot delete it twice.
            if (swigCMemOwn) {
              swigCMemOwn = false;
              neoapi_csharpPINVOKE.delete_NeoTraceCallback(swigCPtr);
            }
            swigCPtr = new HandleRef(null, IntPtr.Zero);
          }
          GC.SuppressFinalize(this);
        }
      }

      /// <summary>
      /// The owning native object must exist before SwigDirectorConnect, because connecting hands
      /// swigCPtr to native code.
      /// </summary>
      public NeoTraceCallback() : this(neoapi_csharpPINVOKE.new_NeoTraceCallback(), true) {
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
        SwigDirectorConnect();
      }

      public delegate void SwigDelegateNeoTraceCallback_0(string msg);

      public virtual void LogCallback(string msg) {
        // Uses the native entry point whose name contains "Explicit" when a subclass overrides
        // LogCallback, and the plain entry point otherwise.
        if (SwigDerivedClassHasMethod("LogCallback", swigMethodTypes0)) neoapi_csharpPINVOKE.NeoTraceCallback_LogCallbackSwigExplicitNeoTraceCallback(swigCPtr, msg); else neoapi_csharpPINVOKE.NeoTraceCallback_LogCallback(swigCPtr, msg);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      private void SwigDirectorConnect() {
        // The delegate is created only when a subclass overrides LogCallback; otherwise
        // swigDelegate0 is still null when it is passed on.
        if (SwigDerivedClassHasMethod("LogCallback", swigMethodTypes0))
          swigDelegate0 = new SwigDelegateNeoTraceCallback_0(SwigDirectorLogCallback);
        neoapi_csharpPINVOKE.NeoTraceCallback_director_connect(swigCPtr, swigDelegate0);
      }

      private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
        // Finds the most-derived LogCallback(string): for NeoTraceCallbackHandler its declaring
        // type is a subclass, giving true; for a plain NeoTraceCallback it gives false.
        System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
        bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(NeoTraceCallback));
        return hasDerivedMethod;
      }

      /// <summary>
      /// Called from native code; catches every exception so none crosses back into the native
      /// caller, and logs it through a fresh NeoTrace instead.
      /// </summary>
      private void SwigDirectorLogCallback(string msg) {
        try{
          LogCallback(msg);
        } catch (Exception e) {
          NeoTrace trace = new NeoTrace();
          trace.Error(string.Concat("Catched unhandled exception! Message: ", e.Message), 
              (System.Reflection.Assembly.GetExecutingAssembly().GetName().Name), (System.Reflection.MethodBase.GetCurrentMethod().Name), this);
        } 
      }

      /// <summary>
      /// Parameter signature used by the reflection lookup, matching LogCallback(string).
      /// </summary>
      private static Type[] swigMethodTypes0 = new Type[]{ typeof(string) };
      /// <summary>
      /// Held in a field so the delegate given to native code stays referenced as long as this
      /// wrapper.
      /// </summary>
      private SwigDelegateNeoTraceCallback_0 swigDelegate0;
    }

      public class TraceEventArgs : EventArgs
      {
          public string Message { get; set; }
      }

      /// <summary>
      /// Turns each native log message into a Handler event carrying the text in TraceEventArgs.
      /// </summary>
      public class NeoTraceCallbackHandler : NeoTraceCallback
      {
          public override void LogCallback(string message)
          {
              // Copying to a local means an unsubscribe between the null check and the call cannot
              // leave h null.
              var h = Handler;
              if (h != null)
              {
                  var args = new TraceEventArgs();
                  args.Message = message;
                  h(this, args);
              }
          }

          public event EventHandler<TraceEventArgs> Handler;
      }

        /// <summary>
        /// Native trace service; the public constructor creates and owns it, so Dispose or the
        /// finalizer deletes it.
        /// </summary>
        public class NeoTrace : IDisposable {
      private HandleRef swigCPtr;
      protected bool swigCMemOwn;
    /// <summary>
    /// Default handler used by EnableLogCallback(); as a field it stays referenced for the life of
    /// this NeoTrace.
    /// </summary>
    protected NeoTraceCallbackHandler callback_ = new NeoTraceCallbackHandler();

      internal NeoTrace(IntPtr cPtr, bool cMemoryOwn) {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
      }

      internal static HandleRef getCPtr(NeoTrace obj) {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
      }

      ~NeoTrace() {
        Dispose();
      }

      public virtual void Dispose() {
        lock(this) {
          if (swigCPtr.Handle != IntPtr.Zero) {
            if (swigCMemOwn) {
              swigCMemOwn = false;
              neoapi_csharpPINVOKE.delete_NeoTrace(swigCPtr);
            }
            swigCPtr = new HandleRef(null, IntPtr.Zero);
          }
          GC.SuppressFinalize(this);
        }
      }

      public NeoTraceCallbackHandler Callback
      {
          get
          {
              return callback_;
          }
      }

      public void EnableLogCallback()
      {
          EnableLogCallback(Callback);
      }

      public void Info(string msg, string mod, string fct, Object obj)
      {
          // obj's hash code is passed as the IntPtr argument; obj must be non-null or GetHashCode
          // throws NullReferenceException.
          Info(msg, mod, fct, new IntPtr(obj.GetHashCode()));
      }
      
      public void Warning(string msg, string mod, string fct, Object obj)
      {
          Warning(msg, mod, fct, new IntPtr(obj.GetHashCode()));
      }
      
      public void Error(string msg, string mod, string fct, Object obj)
      {
          Error(msg, mod, fct, new IntPtr(obj.GetHashCode()));
      }
      
      public NeoTrace() : this(neoapi_csharpPINVOKE.new_NeoTrace(), true) {
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      /// <summary>
      /// Each level has three overloads: message only, message with module and function, and those
      /// plus an IntPtr argument.
      /// </summary>
      public void Info(string msg) {
        neoapi_csharpPINVOKE.NeoTrace_Info__SWIG_0(swigCPtr, msg);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void Info(string msg, string mod, string fct, IntPtr arg3) {
        neoapi_csharpPINVOKE.NeoTrace_Info__SWIG_1(swigCPtr, msg, mod, fct, arg3);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void Info(string msg, string mod, string fct) {
        neoapi_csharpPINVOKE.NeoTrace_Info__SWIG_2(swigCPtr, msg, mod, fct);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void Warning(string msg) {
        neoapi_csharpPINVOKE.NeoTrace_Warning__SWIG_0(swigCPtr, msg);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void Warning(string msg, string mod, string fct, IntPtr arg3) {
        neoapi_csharpPINVOKE.NeoTrace_Warning__SWIG_1(swigCPtr, msg, mod, fct, arg3);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void Warning(string msg, string mod, string fct) {
        neoapi_csharpPINVOKE.NeoTrace_Warning__SWIG_2(swigCPtr, msg, mod, fct);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void Error(string msg) {
        neoapi_csharpPINVOKE.NeoTrace_Error__SWIG_0(swigCPtr, msg);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void Error(string msg, string mod, string fct, IntPtr arg3) {
        neoapi_csharpPINVOKE.NeoTrace_Error__SWIG_1(swigCPtr, msg, mod, fct, arg3);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void Error(string msg, string mod, string fct) {
        neoapi_csharpPINVOKE.NeoTrace_Error__SWIG_2(swigCPtr, msg, mod, fct);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      /// <summary>
      /// Forwards the file name to native code unchanged; DisableLogfile stops file output.
      /// </summary>
      public void EnableLogfile(string filename) {
        neoapi_csharpPINVOKE.NeoTrace_EnableLogfile(swigCPtr, filename);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void DisableLogfile() {
        neoapi_csharpPINVOKE.NeoTrace_DisableLogfile(swigCPtr);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void EnableLogCallback(NeoTraceCallback callback) {
        // Passing null sends a zero pointer; DisableLogCallback removes the registration.
        neoapi_csharpPINVOKE.NeoTrace_EnableLogCallback(swigCPtr, NeoTraceCallback.getCPtr(callback));
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void DisableLogCallback() {
        neoapi_csharpPINVOKE.NeoTrace_DisableLogCallback(swigCPtr);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }

      public void SetSeverity(NeoTraceSeverity severity) {
        // The enum is passed as its underlying int value.
        neoapi_csharpPINVOKE.NeoTrace_SetSeverity(swigCPtr, (int)severity);
        if (neoapi_csharpPINVOKE.SWIGPendingException.Pending) throw neoapi_csharpPINVOKE.SWIGPendingException.Retrieve();
      }
    }
}
