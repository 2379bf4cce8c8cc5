/*
 * Builds the systems panel model from two filtered views of the toolbox's system list. One holds
 * the systems available for the selected electronic. The other holds the selected product's main
 * systems in configured order, followed by its other systems. The injected configuration holder
 * supplies the allowed system ids and must be set before SelectModel runs. Header styling follows
 * the toolbox-wide expanded flag, as in the other toolbox selectors.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;
using EvmeVo.Holders;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Redux.Selectors;

public class SystemsSelector : AbstractSelector, ISystemsSelector
{
    /// <summary>
    /// Set through the Unity setter below; every filter method reads it.
    /// </summary>
    private IPortfolioConfigurationHolder _configurationHolder;

    /// <summary>
    /// Injection setter for the device configuration holder.
    /// </summary>
    [Dependency]
    public IPortfolioConfigurationHolder DeviceConfigurationHolder { set => _configurationHolder = value; }

    /// <param name="state">Application state</param>
    public SystemsModel SelectModel(ReduxState state)
    {
        bool toolboxExpanded = state.ToolboxState.ToolboxProperties.Expanded;

        // When the state list is empty, the holder is not queried and the selected electronic is
        // not read.
        ImmutableList<SystemState> electronicSystems = state.ToolboxState.Systems.List.IsEmpty
            ? ImmutableList<SystemState>.Empty
            : ImmutableList.ToImmutableList(GetElectronicSystems(state.ToolboxState.Systems.List, state.ToolboxState.Electronics.Selected.Properties.Type));
        // Union keeps the main systems first and drops any other-system entry equal to one already
        // taken, as judged by SystemState's equality.
        ImmutableList<SystemState> systems = state.ToolboxState.Systems.List.IsEmpty
            ? ImmutableList<SystemState>.Empty
            : ImmutableList.ToImmutableList(GetProductMainSystems(state.ToolboxState.Systems.List, state.ToolboxState.Products.Selected?.Properties.Type)
                .Union(GetProductOtherSystems(state.ToolboxState.Systems.List, state.ToolboxState.Products.Selected?.Properties.Type)));
        
        return new SystemsModel(electronicSystems,
            systems,
            state.ToolboxState.Systems.Expanded,
            BooleanToCollapseIconDownRight(state.ToolboxState.Systems.Expanded),
            toolboxExpanded,
            BooleanToDoubleOrientation(toolboxExpanded),
            BooleanToStringHeaderShadow(toolboxExpanded),
            BooleanToHeaderBoderThickness(toolboxExpanded),
            BooleanToHeaderPaddingThickness(toolboxExpanded)
        );
    }

    /// <summary>
    /// Keeps only the state systems whose id is in the holder's main list and sorts them by their
    /// position in that list, not by state order. Example: main ids 7, 3 and state order 3, 5, 7
    /// give 7 then 3, and 5 is dropped.
    /// </summary>
    private ImmutableList<SystemState> GetProductMainSystems(ImmutableList<SystemState> stateSystems, ProductType productId)
    {
        IImmutableList<long> orderedSystems = _configurationHolder.GetMainSystems(productId);
        
        // Maps each configured id to its position. A repeated id in the configured list makes
        // ToDictionary throw ArgumentException.
        Dictionary<long, int> indexedSystems = orderedSystems.Select((id, index) => new { Id = id, Index = index }).ToDictionary(i => i.Id, i => i.Index);
        
        return stateSystems
            .Where(system => orderedSystems.Contains(system.Id.Id))
            .Select(item => new { Index = indexedSystems[item.Id.Id], Source = item })
            .OrderBy(item => item.Index)
            .Select(item => item.Source)
            .ToImmutableList();
    }
    
    /// <summary>
    /// Result keeps state order; GetOtherSystems is called again for each system being tested.
    /// </summary>
    private ImmutableList<SystemState> GetProductOtherSystems(ImmutableList<SystemState> stateSystems, ProductType productId)
    {
        return stateSystems
            .Where(system => _configurationHolder.GetOtherSystems(productId).Contains(system.Id.Id))
            .ToImmutableList();
    }
    
    /// <summary>
    /// Result keeps state order; GetAvailableSystems is called again for each system being tested.
    /// </summary>
    private ImmutableList<SystemState> GetElectronicSystems(ImmutableList<SystemState> stateSystems, ElectronicType electronicId)
    {
        return stateSystems
            .Where(system => _configurationHolder.GetAvailableSystems(electronicId).Contains(system.Id.Id))
            .ToImmutableList();
    }
}
