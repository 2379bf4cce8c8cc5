// Stands in for the camera SDK BGAPI2 (GenTL producers, their interfaces, devices, data streams and buffers), written
// from 031's camera search and 023's GenICam driver. No GenTL producer is installed here, so the system list finds no
// camera system, and a search or a connect finds no camera.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BGAPI2.Events;
using BGAPI2.GenICam;

namespace BGAPI2
{
    /// <summary>Entries by id; Refresh fills the list from what is attached.</summary>
    public class ItemList<T> : IEnumerable<KeyValuePair<string, T>>
    {
        protected readonly Dictionary<string, T> Items = new Dictionary<string, T>();

        public IEnumerable<T> Values => Items.Values;

        public IEnumerable<string> Keys => Items.Keys;

        public int Count => Items.Count;

        public void Refresh(long timeout)
        {
            Items.Clear();
            foreach (var item in Find())
                Items[item.Key] = item.Value;
        }

        public void Refresh() => Refresh(0);

        protected virtual IEnumerable<KeyValuePair<string, T>> Find() => Enumerable.Empty<KeyValuePair<string, T>>();

        public IEnumerator<KeyValuePair<string, T>> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The GenTL producers installed on this machine.</summary>
    public class SystemList : ItemList<System>
    {
        public static SystemList Instance { get; } = new SystemList();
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
        public string Version { get; protected set; }

        public ItemList<Interface> Interfaces { get; } = new ItemList<Interface>();
    }

    public class Interface : Openable
    {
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

        public DataStreamList DataStreams { get; } = new DataStreamList();

        /// <summary>The camera's own GenICam features.</summary>
        public NodeMap RemoteNodeList { get; } = new NodeMap();
    }

    /// <summary>An image stream of a device: the camera fills its queued buffers while it is grabbing.</summary>
    public class DataStream : Openable
    {
        public BufferList BufferList { get; } = new BufferList();

        public bool IsGrabbing { get; private set; }

        public EventMode EventMode { get; private set; } = EventMode.POLLING;

        public event NewBufferEventHandler NewBufferEvent;

        public void StartAcquisition() => IsGrabbing = true;

        public void StopAcquisition() => IsGrabbing = false;

        public void RegisterNewBufferEvent(EventMode mode) => EventMode = mode;

        public void UnregisterNewBufferEvent() => EventMode = EventMode.POLLING;

        /// <summary>The next filled buffer, or null when none arrived in time (no camera fills one here).</summary>
        public Buffer GetFilledBuffer(long timeout) => null;
    }

    public class DataStreamList : ItemList<DataStream>
    {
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
    }
}
