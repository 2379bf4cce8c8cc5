/*
 * Adds the action's electronic item to the toolbox list, renaming it first if its name is already
 * taken. The name check scans the list before the add. GetUniqueName keeps trying numbered
 * suffixes until no listed item has that name.
 */
using System.Collections.Immutable;
using System.Linq;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Reducers.Electronics
{
    public class AddElectronicReducer : GeneralModuleUi.Redux.AbstractReducer<ReduxState, AddElectronicAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, AddElectronicAction action)
        {
            var newState = state.Copy();

            var connectedElectronics = newState.ToolboxState.Electronics.List;

            // Must run before the add on the next line, so the new item is never compared against
            // itself. The name is rewritten on the action's own item object, so the item that gets
            // added carries the suffix.
            ModifyNamesToBeUnique(action, connectedElectronics);

            newState.ToolboxState.Electronics.List = state.ToolboxState.Electronics.List.Add(action.Electronics);

            return newState;
        }

        private static void ModifyNamesToBeUnique(AddElectronicAction addElectronicAction, ImmutableList<EvmeVo.Dtos.ElectronicItemState> connectedElectronics)
        {
            var hasElectronicUniqueName =
                connectedElectronics.Any(existingElectronic => existingElectronic.Id.Name == addElectronicAction.Electronics.Id.Name);

            // True when some listed item already has the incoming name.
            if (hasElectronicUniqueName)
            {
                var newName = GetUniqueName(connectedElectronics, addElectronicAction.Electronics.Id.Name);
                addElectronicAction.Electronics.Id.Name = newName;
            }
        }

        private static string GetUniqueName(ImmutableList<EvmeVo.Dtos.ElectronicItemState> referenceCollection, string originalName)
        {
            string newName;

            // Starts at 1 and is raised before its first use, so the first candidate gets suffix
            // (2). With Amp and Amp (2) listed, Amp becomes Amp (3).
            var i = 1;
            
            do
            {
                i++;
                newName = $"{originalName} ({i})";
            }
            while (referenceCollection.Any(existingElectronic => existingElectronic.Id.Name == newName));
            
            return newName;
        }
    }
}
