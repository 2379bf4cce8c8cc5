/*
 * Declares connecting and disconnecting electronics, reading their properties, and listing
 * available ports, Ethernet devices and setups. Each Connect overload returns an
 * ElectronicItemState, which Disconnect and Reconnect take back.
 */
using EvmeVo.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;

namespace EvmeVo.Services
{
    public interface IElectronicsManager
    {
        ElectronicItemState Connect(DeviceDetailDto device);
        ElectronicItemState Connect(EthernetDeviceDetailDto device);
        ElectronicItemState Connect(SetupDetailDto setup, List<EntityId> requiredElectronics);
        void Disconnect(ElectronicItemState electronic);
        ImmutableList<KeyValuePair<string, string>> GetProperties(EntityId electronicId, ElectronicType electronicType);
        bool Reconnect(ElectronicItemState device);
        ImmutableList<DeviceDetailDto> GetAvailablePorts();
        Task<ImmutableList<EthernetDeviceDetailDto>> GetAvailableEthernetDevices();
        /// <summary>
        /// The lists it takes hold the item types that GetAvailablePorts and
        /// GetAvailableEthernetDevices return, but as List rather than ImmutableList.
        /// </summary>
        Task<ImmutableList<SetupDetailDto>> GetAvailableSetups(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices);
        ElectronicItemState Connect(OtherSetupDevice device);
        DeviceDetailDto TryToConnect(IDevicePort devicePort);
    }
}
