/*
 * Disconnects an electronic together with every electronic that depends on it, and can close their
 * dashboard widgets first. The electronics come from the toolbox state in the store, and the
 * widgets from the workspace state. Widgets are closed through the widget view holder and removed
 * by dispatched actions. Only then are the electronics disconnected and their products dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using BelnoVia.Holders;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using EvmeVo.Dtos;
using EvmeVo.Services;
using LorsaLix.Dtos;
using Redux;
using Unity;

namespace BelnoVia.Services;

public class ElectronicDisconnectHandler : IElectronicDisconnectHandler
{
    private IStore<ReduxState> _store;
    private IWidgetViewHolder _widgetViewHolder;
    private IElectronicsManager _electronicsManager;
    private IProductManager _productManager;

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
    public IElectronicsManager ElectronicsManager
    {
        set { _electronicsManager = value; }
    }

    [Dependency]
    public IProductManager ProductManager
    {
        set { _productManager = value; }
    }

    public Task DisconnectElectronic(ElectronicItemState electronic, bool removeWidgets)
    {
        // Materialized once so that the same list feeds both widget removal and the disconnect
        // loop, even though the store state changes in between.
        var electronicsToDisconnect = GetElectronicsToDisconnect(electronic).ToList();

        if (removeWidgets)
        {
            RemoveRelatedWidgets(electronicsToDisconnect.Select(item => item.Id).ToList());
        }

        foreach (var item in electronicsToDisconnect)
        {
            // Each electronic is disconnected before its products are removed, and the chosen
            // electronic comes last, after its dependants.
            _electronicsManager.Disconnect(item);
            _productManager.RemoveAllProductsForElectronic(item);
        }

        return Task.CompletedTask;
    }

    private IEnumerable<ElectronicItemState> GetElectronicsToDisconnect(ElectronicItemState electronic)
    {
        // Dependants are the electronics of connection type Dependant whose RequiredDevices
        // contain the given id. For example, if B and C require A, disconnecting A yields B, C,
        // then A. An electronic with null RequiredDevices is never a dependant.
        return _store.GetState().ToolboxState.Electronics.List
            .Where(item => item.ConnectionType == EConnectionType.Dependant && item.RequiredDevices != null && item.RequiredDevices.Contains(electronic.Id))
            .Concat(new[] { electronic });
    }

    private void RemoveRelatedWidgets(ICollection<EntityId> electronicIds)
    {
        _store.GetState().WorkspaceState.Dashboards.ForEach(dashboard =>
        {
            dashboard.WidgetList.ForEach(widget =>
            {
                if (!electronicIds.Contains(widget.WidgetWrapperId.WidgetId.ElectronicId))
                {
                    return;
                }

                _widgetViewHolder.GetWidgetViewModel(widget.WidgetWrapperId.WidgetId).PostClose();
                _widgetViewHolder.UnregisterView(widget.WidgetWrapperId);

                _store.Dispatch(new EnumerableAction(
                    new RemoveSystemFromDashboardAction(widget.WidgetWrapperId)
                ));
            });
        });
    }
}
