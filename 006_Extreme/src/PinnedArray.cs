using System;
using System.Runtime.InteropServices;

namespace Extreme
{
  /// <summary>
  /// Owns one pinned GCHandle. It must be disposed exactly once, because the handle is freed there.
  /// </summary>
  struct PinnedArray : IDisposable
  {
    private GCHandle handle;

    public PinnedArray(object array)
    {
       // Pinning stops the garbage collector from moving the array, so the address from Object
       // remains valid until Dispose.
       handle = GCHandle.Alloc(array, GCHandleType.Pinned);
    }

    public IntPtr Object
    {
      get
      {
        return handle.AddrOfPinnedObject();
      }
    }

    /// <summary>
    /// As a struct, a copy shares the same handle, so disposing more than one copy would free the
    /// handle more than once.
    /// </summary>
    /// <summary>The address of the pinned array, as the native wrappers read it.</summary>
    public IntPtr Handle { get { return Object; } }

    public static IntPtr GetPointer(PinnedArray array) { return array.Object; }

    public static IntPtr GetAddress(PinnedArray array) { return array.Object; }

    public void Dispose()
    {
      handle.Free();
    }
  }
}
