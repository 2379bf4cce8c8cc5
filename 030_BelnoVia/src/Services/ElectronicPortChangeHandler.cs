/*
 * Handles a port swap, where one electronic item has disconnected and another connected, by
 * updating the Redux store and views and then moving dashboard widgets to a target item. The
 * connected item is dispatched into the store and the product view refreshed first. Then every
 * widget on every dashboard that belonged to the disconnected item is closed, unregistered,
 * removed from the store and re-added for the target item. All collaborators arrive through Unity
 * property injection and must be set before ReplaceDisconnectedElectronic runs.
 */
using System.Linq;
using BelnoVia.Holders;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using EvmeVo.Dtos;
using EvmeVo.Services;
using Redux;
using Unity;

namespace BelnoVia.Services;

public class ElectronicPortChangeHandler : IElectronicPortChangeHandler
{
    /// <summary>
    /// These stay null until the container calls the matching write-only setters below.
    /// </summary>
    private IStore<ReduxState> _store;
    private IWidgetViewHolder _widgetViewHolder;
    private IProductManager _productManager;
    private IElectronicsViewExecutor _electronicsViewExecutor;
    private IProductViewExecutor _productViewExecutor;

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

    [Dependency]
    public IProductManager ProductManager
    {
        set { _productManager = value; }
    }

    [Dependency]
    public IElectronicsViewExecutor ElectronicsViewExecutor
    {
        set { _electronicsViewExecutor = value; }
    }

    [Dependency]
    public IProductViewExecutor ProductViewExecutor
    {
        set { _productViewExecutor = value; }
    }

    public void ReplaceDisconnectedElectronic(
        ElectronicItemState disconnectedElectronic,
        ElectronicItemState connectedElectronic,
        ElectronicItemState targetElectronic)
    {
        // The toolbox is updated before widgets are rebound, so the connected item is already in
        // the store when widgets are re-added.
        UpdateToolbox(connectedElectronic);
        RebindRelatedWidgets(disconnectedElectronic, targetElectronic);
    }

    private void UpdateToolbox(ElectronicItemState electronic)
    {
        // The add action is dispatched before the changed action, so the change refers to an item
        // the store already holds.
        _store.Dispatch(new AddElectronicAction(electronic));
        _store.Dispatch(new ElectronicChangedAction(electronic));
        _productViewExecutor.RefreshProduct();
    }

    private void RebindRelatedWidgets(
        ElectronicItemState disconnectedElectronic,
        ElectronicItemState targetElectronic)
    {
        // Fetched once for the target and shared by every rebound widget.
        var products = _productManager.GetProducts(targetElectronic);

        _store.GetState().WorkspaceState.Dashboards.ForEach(dashboard =>
        {
            dashboard.WidgetList.ForEach(widget =>
            {
                // Widgets of any other electronic item are left untouched.
                if (!widget.WidgetWrapperId.WidgetId.ElectronicId.Equals(disconnectedElectronic.Id))
                {
                    return;
                }

                // The view model is looked up and closed while its view is still registered, and
                // only then unregistered.
                _widgetViewHolder.GetWidgetViewModel(widget.WidgetWrapperId.WidgetId).PostClose();
                _widgetViewHolder.UnregisterView(widget.WidgetWrapperId);

                _store.Dispatch(new RemoveSystemFromDashboardAction(widget.WidgetWrapperId));

                // The related system and dashboard are kept. A widget without a product gets null.
                // A widget with a product gets the target's first product, or null if the list is
                // null or empty.
                _electronicsViewExecutor.AddWidgetToDashboard(
                    widget.RelatedSystem,
                    targetElectronic,
                    widget.WidgetWrapperId.WidgetId.ProductId == null ? null : products?.FirstOrDefault(),
                    widget.WidgetWrapperId.DashboardId);
            });
        });
    }
}
