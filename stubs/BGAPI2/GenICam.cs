// Stands in for the camera SDK BGAPI2's GenICam node maps, written from 031's camera search and 023's GenICam driver.
using System.Collections.Generic;

namespace BGAPI2.GenICam
{
    /// <summary>One feature: its value (string, integer, float or boolean, as the feature holds it), range and access.</summary>
    public class Node
    {
        private readonly global::System.Action _execute;
        private readonly global::System.Func<object> _read;
        private dynamic _value;

        public Node()
        {
        }

        /// <summary>A value feature with its range (and increment for integers).</summary>
        internal Node(object value, object min = null, object max = null, object inc = null)
        {
            _value = value;
            Min = min;
            Max = max;
            Inc = inc ?? 1L;
        }

        /// <summary>An enumeration feature: its current entry and the entries it offers.</summary>
        internal Node(string value, params string[] entries) : this((object)value)
        {
            foreach (var entry in entries)
                EnumNodeList.Add(entry, new Node(entry));
        }

        /// <summary>A command feature.</summary>
        internal Node(global::System.Action execute) => _execute = execute;

        /// <summary>A read-only feature the device works out when it is read.</summary>
        internal Node(global::System.Func<object> read)
        {
            _read = read;
            IsWriteable = false;
        }

        public dynamic Value
        {
            get => _read != null ? _read() : _value;
            set => _value = value;
        }

        public dynamic Min { get; protected set; }

        public dynamic Max { get; protected set; }

        public dynamic Inc { get; protected set; } = 1L;

        public bool IsReadable { get; protected set; } = true;

        public bool IsWriteable { get; protected set; } = true;

        /// <summary>The entries an enumeration feature offers.</summary>
        public NodeMap EnumNodeList { get; } = new NodeMap();

        /// <summary>Runs a command feature on the device.</summary>
        public virtual void Execute() => _execute?.Invoke();
    }

    /// <summary>Features by name; the device describes which it has.</summary>
    public class NodeMap
    {
        protected readonly Dictionary<string, Node> Nodes = new Dictionary<string, Node>();

        public bool GetNodePresent(string name) => Nodes.ContainsKey(name);

        public Node this[string name] => Nodes.TryGetValue(name, out var node) ? node : throw new Exceptions.NotAvailableException(name);

        internal void Add(string name, Node node) => Nodes[name] = node;
    }
}
