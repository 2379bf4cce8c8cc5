using System.Collections.Immutable;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State;

/// <summary>
/// Represents the state of the dialog containing Ethernet device details.
/// </summary>
/// <param name="ethernetDevices">List of pair of serial number and ethernet IP</param>
/// <param name="isSearchFinished">Ethernet search finished</param>
public class DialogState(ImmutableList<EthernetDeviceDetailDto> ethernetDevices, bool isSearchFinished, ImmutableList<SetupDetailDto> setups, bool isComportSearchFinished, ImmutableList<DeviceDetailDto> comPorts) : AbstractCopy<DialogState>
{
    /// <summary>
    /// The Ethernet search results and their finished flag are exposed separately from the COM port
    /// results and their own finished flag, so each search can complete on its own.
    /// </summary>
    public ImmutableList<EthernetDeviceDetailDto> EthernetDevices { get; set; } = ethernetDevices;
    public bool IsSearchFinished { get; set; } = isSearchFinished;
    public ImmutableList<SetupDetailDto> Setups { get; set; } = setups;
    public ImmutableList<DeviceDetailDto> ComPorts { get; set; } = comPorts;
    public bool IsComportSearchFinished { get; set; } = isComportSearchFinished;
}
