/*
 * Redux action carrying found COM port details; SearchComPortsReducer stores it in
 * DialogState.ComPorts.
 */
using System.Collections.Immutable;
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;

public class SearchComPortsAction : global::Redux.IAction
{
    public SearchComPortsAction(ImmutableList<DeviceDetailDto> comPorts)
    {
        ComPorts = comPorts;
    }

    public ImmutableList<DeviceDetailDto> ComPorts { get; set; }
}
