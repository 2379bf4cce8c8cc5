/*
 * Base class for reducers that handle RenameItemAction on a copyable item type. It gives them
 * RenameWidget, which rebuilds one widget's id with a name derived from the widget's original
 * label and the new item name, then swaps the widget into its dashboard.
 */
using BelnoVia.Dto;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;

using GeneralModuleUi.Redux;
using GeneralModuleUi.Dto;
using LorsaLix.Dtos;
using BelnoVia.Utils;

namespace BelnoVia.Redux.Reducers.Products
{
    public abstract class AbstractRenameReducer<TItem> : AbstractReducer<ReduxState, RenameItemAction<TItem>> 
        where TItem:AbstractCopy<TItem>
    {
        protected void RenameWidget(string newName, DashboardState dashboard, WidgetWrapperState original)
        {
            var widget = original.Copy();
            widget.WidgetWrapperId = widget.WidgetWrapperId.Copy();
            // Only the name part changes; the inner Id, electronic id, product id and product
            // properties are carried over.
            var widgetId = new WidgetId(new EntityId(widget.WidgetWrapperId.WidgetId.Id.Id, NamingUtils.GetWidgetName(widget.OriginalLabel, newName)), widget.WidgetWrapperId.WidgetId.ElectronicId,
                widget.WidgetWrapperId.WidgetId.ProductId, widget.WidgetWrapperId.WidgetId.ProductProperties);
            widget.WidgetWrapperId = new GeneralModuleUi.Dto.WidgetWrapperId(widget.WidgetWrapperId.DashboardId, widgetId, widget.WidgetWrapperId.ParentScrollingDisabled);
            // Replace throws when original is not in the list, so callers must pass a widget taken
            // from this dashboard's current list.
            dashboard.WidgetList = dashboard.WidgetList.Replace(original, widget);
        }
    }
}
