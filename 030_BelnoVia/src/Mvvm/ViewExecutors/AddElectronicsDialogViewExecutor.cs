/*
 * Drives device discovery for the add-electronics dialog. Each search first dispatches empty lists
 * to clear earlier results. It then asks IElectronicsManager for devices and dispatches what it
 * finds. SearchSetups reads the COM ports and Ethernet devices already in Model, so its result
 * depends on the port and device searches having filled the state first. Completion flags are set
 * separately by the caller through the two Finished methods.
 */
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using EvmeVo.Dtos;
using EvmeVo.Services;
using System.Collections.Immutable;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors;

public class AddElectronicsDialogViewExecutor : AbstractViewExecutor<IAddElectronicsDialogSelector, AddElectronicsDialogModel, ReduxState>, IAddElectronicsDialogViewExecutor
{
    [Dependency]
    public IElectronicsManager ElectronicsManager { private get; set; }

    /// <summary>
    /// Wraps state.DialogState in an anonymous object as this executor's related part of the state
    /// tree.
    /// </summary>
    protected override object? GetRelatedTreeParts(ReduxState state) => new
    {
        state.DialogState
    };

    public async Task SearchComPorts()
    {
        // Setups are cleared together with the ports, since any setups found earlier came from the
        // old port list.
        await Dispatch(new SearchComPortsAction(new List<DeviceDetailDto>().ToImmutableList()), new SearchSetupsAction(new List<SetupDetailDto>().ToImmutableList()));
        // GetAvailablePorts is synchronous, so Task.Run moves it off the calling thread.
        ImmutableList<DeviceDetailDto> comPorts = await Task.Run(() =>
        {
            return ElectronicsManager.GetAvailablePorts();
        });
        Dispatch(new SearchComPortsAction(comPorts));
    }

    public async Task SearchEthernetDevices()
    {
        await Dispatch(new SearchEthernetDevicesAction(new List<EthernetDeviceDetailDto>().ToImmutableList()), new SearchSetupsAction(new List<SetupDetailDto>().ToImmutableList()));
        ImmutableList<EthernetDeviceDetailDto> ethernetDevices = await ElectronicsManager.GetAvailableEthernetDevices();
        Dispatch(new SearchEthernetDevicesAction(ethernetDevices));
    }

    public async Task SearchSetups()
    {
        Dispatch(new SearchSetupsAction(new List<SetupDetailDto>().ToImmutableList()));
        // ToList takes a snapshot of the model's current lists at the moment the search starts.
        ImmutableList<SetupDetailDto> availableSetups = await ElectronicsManager.GetAvailableSetups(Model.ComPorts.ToList(), Model.EthernetDevices.ToList());
        Dispatch(new SearchSetupsAction(availableSetups));
    }

    public void SearchComportFinished(bool finished)
    {
        Dispatch(new IsSearchComPortsFinishedChangedAction(finished));
    }

    public void SearchFinished(bool finished)
    {
        Dispatch(new IsSearchFinishedChangedAction(finished));
    }
}
