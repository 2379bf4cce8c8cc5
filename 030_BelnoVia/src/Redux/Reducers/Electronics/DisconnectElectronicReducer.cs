/*
 * Removes one electronic item from the toolbox list and moves the selection off it if it was
 * selected. The selection step runs first on the copied state, while the list still holds the
 * item, so its old position and the old count can pick a neighbour; only then is the item removed
 * from the list.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Electronics
{
    public class DisconnectElectronicReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, DisconnectElectronicAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, DisconnectElectronicAction action)
        {
            var newState = state.Copy();

            UpdateElectronicsSelection(action, newState);

            newState.ToolboxState.Electronics.List = newState.ToolboxState.Electronics.List.Remove(action.Electronic);
            
            return newState;
        }

        /// <summary>
        /// Changes the selection only when the removed item is the selected one, taking its old
        /// neighbour: next if one exists, else previous. For example, with three items, removing
        /// index 2 selects index 1 and removing index 0 selects index 1. A single-item list, or an
        /// item not in the list, leaves nothing selected.
        /// </summary>
        private static void UpdateElectronicsSelection(DisconnectElectronicAction action, ReduxState newState)
        {
            if (action.Electronic.Equals(newState.ToolboxState.Electronics.Selected))
            {
                var oldListIndex = newState.ToolboxState.Electronics.List.IndexOf(action.Electronic);
                var originalListCount = newState.ToolboxState.Electronics.List.Count;
                
                EvmeVo.Dtos.ElectronicItemState? newSelection = null;
                
                if (oldListIndex >= 0 && originalListCount > 1)
                {
                    var newSelectionIndex = (oldListIndex == originalListCount - 1) ? oldListIndex - 1 : oldListIndex + 1;
                    newSelection = newState.ToolboxState.Electronics.List[newSelectionIndex];
                }
                
                newState.ToolboxState.Electronics.Selected = newSelection;
                
            }
        }
    }
}
