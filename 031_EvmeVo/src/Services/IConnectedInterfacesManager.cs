/*
 * Contract for a store keyed by electronic item id that holds device ports and IP address-port
 * pairs. It returns an entry by id as a nullable value and lists all stored ports or all stored
 * pairs. It can remove the interface for one id or remove everything.
 */
using System.Collections.Generic;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace EvmeVo.Services
{
    
    public interface IConnectedInterfacesManager
    {
        void AddComport(EntityId electronicId, IDevicePort devicePort);

        void AddIpPair(EntityId electronicId,IIpAddressPortPair ipPair);

        IDevicePort? GetPort(EntityId electronicId);
        
        IIpAddressPortPair? GetIpPair(EntityId electronicId);
        void RemoveInterface(EntityId electronicId);

        List<IDevicePort> GetAllConnectedComPorts();

        List<IIpAddressPortPair> GetAllConnectedIpPairs();

        void RemoveAll();
    }
}
