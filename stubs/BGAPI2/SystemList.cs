// Stands in for the camera SDK BGAPI2 (GenTL producers, their interfaces and devices), written from 031's camera search.
// No GenTL producer is installed here, so the system list finds no camera system and the search finds no camera.
using System.Collections.Generic;

namespace BGAPI2
{
    /// <summary>A list that Refresh fills from what is attached; Values are the entries found.</summary>
    public class ItemList<T>
    {
        protected readonly List<T> Items = new List<T>();

        public IEnumerable<T> Values => Items;

        public void Refresh(long timeout)
        {
            Items.Clear();
            Items.AddRange(Find());
        }

        protected virtual IEnumerable<T> Find() => new T[0];
    }

    /// <summary>The GenTL producers installed on this machine.</summary>
    public class SystemList : ItemList<CameraSystem>
    {
        public static SystemList Instance { get; } = new SystemList();

        public void Refresh() => Refresh(0);
    }

    public abstract class Openable
    {
        public bool IsOpen { get; private set; }

        public string DisplayName { get; protected set; }

        public virtual void Open() => IsOpen = true;

        public void Close() => IsOpen = false;
    }

    public class CameraSystem : Openable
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
    }

    public class Node
    {
        public object Value { get; set; }
    }

    public class NodeMap
    {
        private readonly Dictionary<string, Node> _nodes = new Dictionary<string, Node>();

        public Node this[string name] => _nodes.TryGetValue(name, out var node) ? node : throw new Exceptions.NotAvailableException(name);
    }
}
