/*
 * Keeps a registry of connected interfaces keyed by EntityId in two concurrent dictionaries, one
 * for serial device ports and one for IP address/port pairs. A single id may appear in both.
 * Lookups return null for unknown ids. RemoveInterface drops an id from both maps, and RemoveAll
 * clears everything.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace EvmeVo.Services
{
    public class ConnectedInterfacesManager : IConnectedInterfacesManager
    {
        /// <summary>
        /// Both maps are typed as IDictionary, so Add goes through ConcurrentDictionary's
        /// IDictionary.Add, which throws ArgumentException when the key already exists.
        /// </summary>
        private readonly IDictionary<EntityId, IDevicePort> _comPorts = new ConcurrentDictionary<EntityId, IDevicePort>();
        private readonly IDictionary<EntityId, IIpAddressPortPair> _ipPairs = new ConcurrentDictionary<EntityId, IIpAddressPortPair>();

        public void AddComport(EntityId electronicId, IDevicePort devicePort)
        {
            // Adding a second port for the same id throws rather than replacing the first one.
            _comPorts.Add(electronicId, devicePort);
        }

        public void AddIpPair(EntityId electronicId, IIpAddressPortPair ipPair)
        {
            _ipPairs.Add(electronicId, ipPair);
        }

        public IDevicePort GetPort(EntityId electronicId)
        {
            // Returns null instead of throwing when the id was never added or has been removed.
            return _comPorts.ContainsKey(electronicId) ? _comPorts[electronicId] : null;
        }

        public IIpAddressPortPair GetIpPair(EntityId electronicId)
        {
            return _ipPairs.ContainsKey(electronicId) ? _ipPairs[electronicId] : null;
        }

        public void RemoveInterface(EntityId electronicId)
        {
            // The key check makes removal a no-op for an id that has only one kind of interface,
            // or neither.
            if (_comPorts.ContainsKey(electronicId))
            {
                _comPorts.Remove(electronicId);
            }

            if (_ipPairs.ContainsKey(electronicId))
            {
                _ipPairs.Remove(electronicId);
            }
        }

        public List<IDevicePort> GetAllConnectedComPorts()
        {
            // Returns a new list copied from the current values, so later adds and removals do not
            // change it.
            return _comPorts.Values.ToList();
        }

        public List<IIpAddressPortPair> GetAllConnectedIpPairs()
        {
            return _ipPairs.Values.ToList();
        }

        public void RemoveAll()
        {
            _ipPairs.Clear();
            _comPorts.Clear();
        }
    }
}
