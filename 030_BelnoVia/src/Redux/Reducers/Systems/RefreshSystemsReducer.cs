/*
 * Rebuilds the toolbox's systems list from the systems carried by the action, and returns it in a
 * new state. ExecuteReducer copies the state, the toolbox and the systems node before replacing
 * the list. For each system it builds an entry holding the system's id, its label after
 * GetSystemLabel, and a flag that is true only when the id is among the systems the configuration
 * holder lists for the selected electronics type. GetSystemLabel reads the incoming state, not the
 * copy.
 */
using System.Collections.Immutable;
using System.Linq;
using BelnoVia.Dto;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using GeneralModuleUi.Redux;
using EvmeVo.Holders;
using Unity;

namespace BelnoVia.Redux.Reducers.Systems
{
    public class RefreshSystemsReducer : AbstractReducer<ReduxState, RefreshSystemsAction>
    {
        /// <summary>
        /// Filled by Unity property injection, and must be set before ExecuteReducer runs.
        /// </summary>
        private IPortfolioConfigurationHolder _configurationHolder;
        [Dependency]
        public IPortfolioConfigurationHolder PortfolioConfigurationHolder { set => _configurationHolder = value; }
        
        protected override ReduxState ExecuteReducer(ReduxState state, RefreshSystemsAction action)
        {
            var statesCopy = state.Copy();
            // With no electronics selected this is null, and null is passed to GetAvailableSystems
            // as is.
            var electronic = state.ToolboxState.Electronics.Selected?.Properties?.Type;
            var electronicSystems = _configurationHolder.GetAvailableSystems(electronic);
            
            // ToolboxState and Systems are copied before Systems.List is set, so the earlier state
            // keeps its own objects.
            statesCopy.ToolboxState = statesCopy.ToolboxState.Copy();
            statesCopy.ToolboxState.Systems = statesCopy.ToolboxState.Systems.Copy();
            // Entries keep the order of action.Systems, and the old list is dropped.
            statesCopy.ToolboxState.Systems.List = action.Systems.Select(system => new SystemState(
                new LorsaLix.Dtos.EntityId(system.Id,GetSystemLabel(state, system.Label) ), electronicSystems.Contains(system.Id)))
                .ToImmutableList();
            return statesCopy;
        }

        private static string GetSystemLabel(ReduxState state, string systemLabel)
        {
            // The product selection is checked here, not the electronics selection used for
            // availability.
            var electronicsName = state.ToolboxState.Products.Selected?.Properties?.Type?.ToString();
            // Any other product type, or no selected product, keeps every label unchanged.
            if (electronicsName != "TP-17-25")
                return systemLabel;
            // If the resource lookup returns null, the mirror sensor label falls back to the prism
            // sensor name.
            if (systemLabel == Localization.TemperatureSensorMirrorName)
                return Localization.ResourceManager.GetString("TemperatureSensorHallOnPrismName") ?? Localization.TemperatureSensorPrismName;
            // An unmatched label passes through unchanged.
            return systemLabel == Localization.ResourceManager.GetString("TemperatureSensorElectronicsName")
                ? Localization.ResourceManager.GetString("TemperatureSensorGyroOnPrismName") ?? systemLabel
                : systemLabel == Localization.MirrorEepromReadWriteName
                    ? Localization.PrismEepromReadWriteName
                    : systemLabel;
        }
    }
}
