// Stands in for the camera SDK BGAPI2 (GenTL producers, their interfaces, devices, data streams and buffers), written
// from 031's camera search and 023's GenICam driver. No GenTL producer is installed here: the system list finds the one
// simulated producer of SimulatedCamera.cs, whose camera fills the queued buffers of its data stream.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using BGAPI2.Events;
using BGAPI2.GenICam;

namespace BGAPI2
{
    /// <summary>Entries by id; Refresh fills the list from what is attached.</summary>
    public class ItemList<T> : IEnumerable<KeyValuePair<string, T>>
    {
        private readonly global::System.Func<IEnumerable<KeyValuePair<string, T>>> _find;

        protected Dictionary<string, T> Items = new Dictionary<string, T>();

        public ItemList()
        {
        }

        internal ItemList(global::System.Func<IEnumerable<KeyValuePair<string, T>>> find)
        {
            _find = find;
        }

        public IEnumerable<T> Values => Items.Values;

        public IEnumerable<string> Keys => Items.Keys;

        public int Count => Items.Count;

        /// <summary>Builds the list anew, so a refresh on another thread never changes a list being read.</summary>
        public void Refresh(long timeout)
        {
            Items = Find().ToDictionary(item => item.Key, item => item.Value);
        }

        public void Refresh() => Refresh(0);

        protected virtual IEnumerable<KeyValuePair<string, T>> Find() => _find?.Invoke() ?? Enumerable.Empty<KeyValuePair<string, T>>();

        public IEnumerator<KeyValuePair<string, T>> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The GenTL producers installed on this machine.</summary>
    public class SystemList : ItemList<System>
    {
        public static SystemList Instance { get; } = new SystemList();

        protected override IEnumerable<KeyValuePair<string, System>> Find() =>
            new[] { new KeyValuePair<string, System>(SimulatedCamera.Producer.DisplayName, SimulatedCamera.Producer) };
    }

    public abstract class Openable
    {
        public bool IsOpen { get; private set; }

        public string DisplayName { get; protected set; }

        public virtual void Open() => IsOpen = true;

        public void Close() => IsOpen = false;
    }

    /// <summary>One GenTL producer.</summary>
    public class System : Openable
    {
        public System()
        {
        }

        internal System(string displayName, string version, Interface face)
        {
            DisplayName = displayName;
            Version = version;
            Interfaces = new ItemList<Interface>(() => new[] { new KeyValuePair<string, Interface>(face.DisplayName, face) });
        }

        public string Version { get; protected set; }

        public ItemList<Interface> Interfaces { get; } = new ItemList<Interface>();
    }

    public class Interface : Openable
    {
        public Interface()
        {
        }

        internal Interface(string displayName, Device device)
        {
            DisplayName = displayName;
            Devices = new ItemList<Device>(() => new[] { new KeyValuePair<string, Device>(device.Id, device) });
        }

        public ItemList<Device> Devices { get; } = new ItemList<Device>();

        public NodeMap NodeList { get; } = new NodeMap();
    }

    public class Device : Openable
    {
        public string Id { get; protected set; }
        public string Vendor { get; protected set; }
        public string Model { get; protected set; }
        public string SerialNumber { get; protected set; }
        public string TLType { get; protected set; }

        public DataStreamList DataStreams { get; protected set; } = new DataStreamList();

        /// <summary>The camera's own GenICam features.</summary>
        public NodeMap RemoteNodeList { get; } = new NodeMap();
    }

    /// <summary>
    /// An image stream of a device: while it is grabbing, the camera fills its oldest queued buffer with each frame and
    /// hands it to the new-buffer handler (event mode) or keeps it for GetFilledBuffer (polling mode).
    /// </summary>
    public class DataStream : Openable
    {
        private readonly Queue<Buffer> _filled = new Queue<Buffer>();

        public BufferList BufferList { get; } = new BufferList();

        public bool IsGrabbing { get; private set; }

        public EventMode EventMode { get; private set; } = EventMode.POLLING;

        public event NewBufferEventHandler NewBufferEvent;

        public void StartAcquisition() => IsGrabbing = true;

        public void StopAcquisition()
        {
            IsGrabbing = false;
            lock (_filled)
                _filled.Clear();
        }

        public void RegisterNewBufferEvent(EventMode mode) => EventMode = mode;

        public void UnregisterNewBufferEvent() => EventMode = EventMode.POLLING;

        /// <summary>The next filled buffer, or null when none arrived within the timeout (milliseconds).</summary>
        public Buffer GetFilledBuffer(long timeout)
        {
            lock (_filled)
            {
                if (_filled.Count == 0)
                    Monitor.Wait(_filled, (int)timeout);
                return _filled.Count > 0 ? _filled.Dequeue() : null;
            }
        }

        /// <summary>
        /// A frame from the camera: written into the oldest queued buffer; with no buffer queued (or the stream not
        /// grabbing) the frame is lost, as on a device.
        /// </summary>
        internal void Deliver(string pixelFormat, int width, int height, byte[] pixels, int capacity)
        {
            var buffer = IsGrabbing ? BufferList.Values.FirstOrDefault(queued => queued.IsQueued) : null;
            if (buffer == null)
                return;
            buffer.Fill(pixelFormat, width, height, pixels, capacity);
            var handler = NewBufferEvent;
            if (EventMode == EventMode.EVENT_HANDLER && handler != null)
            {
                handler(this, new NewBufferEventArgs(buffer));
                return;
            }

            lock (_filled)
            {
                _filled.Enqueue(buffer);
                Monitor.PulseAll(_filled);
            }
        }
    }

    public class DataStreamList : ItemList<DataStream>
    {
        public DataStreamList()
        {
        }

        internal DataStreamList(DataStream stream) : base(() => new[] { new KeyValuePair<string, DataStream>("Stream0", stream) })
        {
        }
    }

    public class BufferList : ItemList<Buffer>
    {
        public void Add(Buffer buffer) => Items[Items.Count.ToString()] = buffer;

        public void DiscardAllBuffers()
        {
            foreach (var buffer in Items.Values)
                buffer.IsQueued = false;
        }

        public void RevokeBuffer(Buffer buffer)
        {
            foreach (var key in Items.Where(item => item.Value == buffer).Select(item => item.Key).ToList())
                Items.Remove(key);
            buffer.Release();
        }
    }

    /// <summary>Image memory of a data stream; the camera fills it while it is queued.</summary>
    public class Buffer
    {
        public bool IsQueued { get; internal set; }
        public bool IsIncomplete { get; protected set; }
        public string PixelFormat { get; protected set; }
        public ulong Width { get; protected set; }
        public ulong Height { get; protected set; }
        public global::System.IntPtr MemPtr { get; protected set; }
        public ulong ImageOffset { get; protected set; }
        public ulong SizeFilled { get; protected set; }

        public void QueueBuffer() => IsQueued = true;

        /// <summary>
        /// Copies a frame in. The memory is taken once, for the largest frame the camera sends, so images made on it
        /// stay valid until the buffer is revoked.
        /// </summary>
        internal void Fill(string pixelFormat, int width, int height, byte[] pixels, int capacity)
        {
            if (MemPtr == global::System.IntPtr.Zero)
                MemPtr = Marshal.AllocHGlobal(capacity);
            Marshal.Copy(pixels, 0, MemPtr, pixels.Length);
            (PixelFormat, Width, Height, SizeFilled, IsIncomplete, IsQueued) =
                (pixelFormat, (ulong)width, (ulong)height, (ulong)pixels.Length, false, false);
        }

        internal void Release()
        {
            if (MemPtr != global::System.IntPtr.Zero)
                Marshal.FreeHGlobal(MemPtr);
            MemPtr = global::System.IntPtr.Zero;
        }
    }
}
