/*
 * Renames a product across the state. It builds a new ProductItemState that keeps the old numeric
 * id, electronics id and properties but takes the new name. That item replaces the old one in the
 * toolbox list and becomes the selection. Every dashboard is then copied, and each widget whose
 * product and electronic ids match the old item is passed to RenameWidget with the new name.
 * Toolbox state is copied before UpdateProducts writes into it, and workspace state before
 * UpdateWidgets does.
 */
using System.Collections.Immutable;
using System.Linq;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.Reducers.Products;

public class RenameProductsReducer : AbstractRenameReducer<ProductItemState>
{
    protected override ReduxState ExecuteReducer(ReduxState state, RenameItemAction<ProductItemState> action)
    {
        var newState = state.Copy();
        newState.ToolboxState = newState.ToolboxState.Copy();
        // The product list container is copied because UpdateProducts assigns its List and
        // Selected.
        newState.ToolboxState.Products = newState.ToolboxState.Products.Copy();

        var renamedProduct = GetRenamedProduct(action.ItemToRename, action.NewName);
        UpdateProducts(state, action.ItemToRename, newState, renamedProduct);
        // Widgets are matched against action.ItemToRename, the old item, not against
        // renamedProduct.
        UpdateWidgets(action.ItemToRename, newState, renamedProduct);

        return newState;
    }

    private void UpdateWidgets(ProductItemState itemToRename, ReduxState newState, ProductItemState renamedProduct)
    {
        newState.WorkspaceState = newState.WorkspaceState.Copy();
        // Each dashboard is replaced by its Copy, so RenameWidget works on dashboards that the
        // previous state does not hold.
        newState.WorkspaceState.Dashboards = newState.WorkspaceState.Dashboards
            .Select(dashboard => dashboard.Copy())
            .ToImmutableList();

        foreach (var dashboard in newState.WorkspaceState.Dashboards)
        {
            var widgetsToRename = dashboard.WidgetList
                .Where(
                    widget => Equals(widget.WidgetWrapperId.WidgetId.ProductId, itemToRename.Id)
                              &&
                              Equals(widget.WidgetWrapperId.WidgetId.ElectronicId, itemToRename.ElectronicsId));
            
            foreach (var widget in widgetsToRename)
            {
                RenameWidget(renamedProduct.Id.Name, dashboard, widget);
            }
        }
    }

    private static void UpdateProducts(ReduxState state, ProductItemState itemToRename, ReduxState newState,
        ProductItemState renamedProduct)
    {
        // Reads the list from the old state and swaps the old item for the renamed one. The
        // renamed product becomes Selected whatever was selected before.
        newState.ToolboxState.Products.List = state.ToolboxState.Products.List.Replace(itemToRename, renamedProduct);
        newState.ToolboxState.Products.Selected = renamedProduct;
    }

    /// <summary>
    /// Only the name changes. For example, an item with Id (7, "A") renamed to "B" becomes Id (7,
    /// "B") with the same ElectronicsId and Properties.
    /// </summary>
    private static ProductItemState GetRenamedProduct(ProductItemState itemToRename, string newName)
    {
        return new ProductItemState(
            new EntityId(itemToRename.Id.Id, newName),
            itemToRename.ElectronicsId,
            itemToRename.Properties);
    }
}
