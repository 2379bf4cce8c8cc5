// Stands in for the camera SDK BGAPI2's GenICam node maps, written from 031's camera search and 023's GenICam driver.
using System.Collections.Generic;

namespace BGAPI2.GenICam
{
    /// <summary>One feature: its value (string, integer, float or boolean, as the feature holds it), range and access.</summary>
    public class Node
    {
        public dynamic Value { get; set; }

        public dynamic Min { get; protected set; }

        public dynamic Max { get; protected set; }

        public dynamic Inc { get; protected set; } = 1L;

        public bool IsReadable { get; protected set; } = true;

        public bool IsWriteable { get; protected set; } = true;

        /// <summary>The entries an enumeration feature offers.</summary>
        public NodeMap EnumNodeList { get; } = new NodeMap();

        /// <summary>Runs a command feature on the device.</summary>
        public virtual void Execute()
        {
        }
    }

    /// <summary>Features by name; the device describes which it has.</summary>
    public class NodeMap
    {
        protected readonly Dictionary<string, Node> Nodes = new Dictionary<string, Node>();

        public bool GetNodePresent(string name) => Nodes.ContainsKey(name);

        public Node this[string name] => Nodes.TryGetValue(name, out var node) ? node : throw new Exceptions.NotAvailableException(name);
    }
}
