/*
 * Closes and removes every dashboard widget whose product properties are in the given list.
 */
using System.Collections.Generic;
using System.Linq;
using GeneralModuleUi.Redux;
using BelnoVia.Holders;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using LorsaLix.Dtos;
using Redux;
using Unity;

namespace BelnoVia.Services;

public class ProductWidgetCleanupService : IProductWidgetCleanupService
{
    private IStore<ReduxState> _store;
    private IWidgetViewHolder _widgetViewHolder;

    [Dependency]
    public IStore<ReduxState> Store
    {
        set { _store = value; }
    }

    [Dependency]
    public IWidgetViewHolder WidgetViewHolder
    {
        set { _widgetViewHolder = value; }
    }

    public void RemoveRelatedWidgets(List<ProductProperties> productPropertiesList)
    {
        var removeWidgetsList = new List<IAction>();

        _store.GetState().WorkspaceState.Dashboards.ForEach(dashboard =>
        {
            dashboard.WidgetList.ForEach(widget =>
            {
                // Matching relies on the equality of ProductProperties through List.Contains.
                if (!productPropertiesList.Contains(widget.WidgetWrapperId.WidgetId.ProductProperties))
                {
                    return;
                }

                // The view model is closed and the view unregistered at once, while the removal
                // actions are only collected.
                var saveModel = _widgetViewHolder.GetWidgetViewModel(widget.WidgetWrapperId.WidgetId);
                saveModel.PostClose();
                _widgetViewHolder.UnregisterView(widget.WidgetWrapperId);

                removeWidgetsList.Add(new RemoveSystemFromDashboardAction(widget.WidgetWrapperId));
            });
        });

        // All removals go out in one EnumerableAction after the traversal. Nothing is dispatched
        // when no widget matched, for example when the given list is empty.
        if (removeWidgetsList.Any())
        {
            _store.Dispatch(new EnumerableAction(removeWidgetsList.ToArray()));
        }
    }
}
