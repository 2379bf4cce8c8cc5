/*
 * Renames an electronic item and carries the new name into the toolbox list, the selection and
 * matching dashboard widgets. A new item is built with the same id value, the new name and the old
 * properties, connection type and required devices. That item replaces the old one in the list
 * taken from the incoming state. Widgets are matched using the old item's Id.
 */
using System.Linq;

using BelnoVia.Redux.State;

using GeneralModuleUi.Redux;

using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Reducers.Products;

using EvmeVo.Dtos;

using LorsaLix.Dtos;

namespace BelnoVia.Redux.Reducers.Electronics
{
    public class RenameElectronicsReducer : AbstractRenameReducer<ElectronicItemState>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, RenameItemAction<ElectronicItemState> action)
        {
            var newState = state.Copy();

            var renamedElectronic = GetRenamedElectronic(action.ItemToRename, action.NewName);

            // The renamed item becomes the selection even if another item was selected before.
            UpdateElectronics(state, action.ItemToRename, newState, renamedElectronic);
            UpdateWidgets(action.ItemToRename, newState, renamedElectronic);

            return newState;
        }

        private void UpdateWidgets(ElectronicItemState itemToRename, ReduxState newState, ElectronicItemState renamedElectronic)
        {
            foreach (var dashboard in newState.WorkspaceState.Dashboards)
            {
                // Only widgets tied to this electronic and to no product are renamed. A widget
                // with the same ElectronicId but a non-null ProductId keeps its name.
                foreach (var widget in dashboard.WidgetList.Where(widget => Equals(widget.WidgetWrapperId.WidgetId.ElectronicId, itemToRename.Id) && Equals(widget.WidgetWrapperId.WidgetId.ProductId, null)))
                {
                    RenameWidget(renamedElectronic.Id.Name, dashboard, widget);
                }
            }
        }

        private static void UpdateElectronics(ReduxState state, ElectronicItemState itemToRename, ReduxState newState, ElectronicItemState renamedElectronic)
        {
            newState.ToolboxState.Electronics.List = state.ToolboxState.Electronics.List.Replace(itemToRename, renamedElectronic);
            newState.ToolboxState.Electronics.Selected = renamedElectronic;
        }

        private static ElectronicItemState GetRenamedElectronic(ElectronicItemState itemToRename, string newName)
        {
            // Only the name changes; the id value comes from the old item, so the item keeps its
            // identity.
            var entityId = new EntityId(itemToRename.Id.Id, newName);
            var renamedElectronic = new ElectronicItemState(entityId, itemToRename.Properties, itemToRename.ConnectionType, itemToRename.RequiredDevices);
            return renamedElectronic;
        }
    }
}
