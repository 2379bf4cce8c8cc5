/*
 * Keeps the toolbox systems list in step with the selected electronic and product. Refresh asks
 * SystemsManager for the systems available to the selected types and drops any whose id already
 * belongs to a matching widget on the selected dashboard. CloseAll closes matching widgets on
 * every dashboard and then refreshes, so the closed systems are listed again.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Device;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using EvmeVo.Dtos;

namespace BelnoVia.Mvvm.ViewExecutors;

public class SystemsViewExecutor : AbstractAddRemoveWidgetViewExecutor<ISystemsSelector, SystemsModel, ReduxState>, ISystemsViewExecutor, IViewExecutor<SystemsModel>
{
    public void ToggleSystemsCollapse()
    {
         Dispatch(new SystemsToggleCollapseAction());
    }

    /// <summary>
    /// These three slices are bundled into one value tuple, compared element by element.
    /// </summary>
    protected override object GetRelatedTreeParts(ReduxState state)
    {
        return (
            state.ToolboxState.ToolboxProperties.Expanded,
            state.ToolboxState.Systems.List,
            state.ToolboxState.Systems.Expanded);
    }

    /// <summary>
    /// With no selected electronic the list stays empty, whatever product is selected.
    /// </summary>
    public void Refresh()
    {
        var selectedElectronic = Store.GetState().ToolboxState.Electronics.Selected;
        var selectedProduct = Store.GetState().ToolboxState.Products.Selected;
        IList<IUiDeviceSystem> systems = new List<IUiDeviceSystem>();
        
        if (selectedElectronic != null)
        {
            systems = SystemsManager.GetAvailableSystemsList(selectedElectronic.Properties.Type, selectedProduct?.Properties.Type);  
        }
        
        Dispatch(new RefreshSystemsAction(GetAvailableSystems(systems, selectedElectronic, selectedProduct)));
    }

    /// <summary>
    /// A system is kept only when no matching widget on the selected dashboard has its id as widget
    /// id. Example: systems X and Y, plus a matching widget for X, gives [Y].
    /// </summary>
    private List<IUiDeviceSystem> GetAvailableSystems(IList<IUiDeviceSystem> deviceSystems, ElectronicItemState selectedElectronic,
        ProductItemState? selectedProduct)
    {
        var dashboards = GetCurrentWidgetList();
        return deviceSystems.Where(system => !dashboards.FindAll(
                widget => IsWidgetRelatedToElectronicProduct(widget, selectedElectronic, selectedProduct))
            .Select(relatedWidget => relatedWidget.WidgetWrapperId.WidgetId.Id.Id).Contains(system.Id)).ToList();
    }

    /// <summary>
    /// Only the dashboard at SelectedDashboardIndex is looked at, unlike CloseAll, which visits all
    /// of them.
    /// </summary>
    private ImmutableList<WidgetWrapperState> GetCurrentWidgetList()
    {
        return Store.GetState().WorkspaceState
            .Dashboards[Store.GetState().WorkspaceState.SelectedDashboardIndex].WidgetList;
    }

    /// <summary>
    /// A widget that carries a product id matches only when both its electronic and its product
    /// equal the current selections; a widget with a different electronic never matches.
    /// </summary>
    private bool IsWidgetRelatedToElectronicProduct(WidgetWrapperState widget, ElectronicItemState selectedElectronic,
        ProductItemState? selectedProduct)
    {
        if (widget.WidgetWrapperId.WidgetId.ProductId == null)
        {
            return widget.WidgetWrapperId.WidgetId.ElectronicId.Equals(selectedElectronic?.Id);
        }

        if (widget.WidgetWrapperId.WidgetId.ElectronicId.Equals(selectedElectronic?.Id))
        {
            return widget.WidgetWrapperId.WidgetId.ProductId.Equals(selectedProduct?.Id);
        }

        return false;
    }

    /// <summary>
    /// Closes the widgets related to the selections as the systems list counts them: a widget
    /// without a product id matches on the electronic alone.
    /// </summary>
    public void CloseAll()
    {
        var selectedElectronic = Store.GetState().ToolboxState.Electronics.Selected;
        var selectedProduct = Store.GetState().ToolboxState.Products.Selected;
        foreach (var dashboard in Store.GetState().WorkspaceState.Dashboards)
        {
            foreach (var widget in dashboard.WidgetList)
            {
                if (IsWidgetRelatedToElectronicProduct(widget, selectedElectronic, selectedProduct))
                {
                    // For each match, the view model is closed, the view is unregistered and then
                    // the removal is dispatched, in that order.
                    WidgetViewHolder.GetWidgetViewModel(widget.WidgetWrapperId.WidgetId).PostClose();
                    WidgetViewHolder.UnregisterView(widget.WidgetWrapperId);
                    Dispatch(new RemoveSystemFromDashboardAction(widget.WidgetWrapperId));
                }
            }
        }
        
        // Refresh runs after the removals, so the systems of the closed widgets become available
        // again.
        Refresh();
    }
}
