/*
 * Redux action carrying found Ethernet device details as an immutable list, stored by
 * SearchEthernetDevicesReducer in DialogState.EthernetDevices.
 */
using System.Collections.Immutable;
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;

public class SearchEthernetDevicesAction : global::Redux.IAction
{
    public SearchEthernetDevicesAction(ImmutableList<EthernetDeviceDetailDto> ethernetDevices)
    {
        EthernetDevices = ethernetDevices;
    }

    public ImmutableList<EthernetDeviceDetailDto> EthernetDevices { get; set; }
}
