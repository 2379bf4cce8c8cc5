/*
 * Projects the workspace state into the container model. It builds one dashboard model per
 * dashboard, in state order, each holding view models for its widgets taken from the injected view
 * holder. The selected dashboard index is passed through unchanged.
 */
using BelnoVia.Dto;
using BelnoVia.Holders;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Redux.State;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Unity;

namespace BelnoVia.Redux.Selectors;
public class WorkspaceContainerSelector : AbstractSelector, IWorkspaceContainerSelector
{
    private IWidgetViewHolder _widgetViewHolder;

    /// <summary>
    /// Injection setter for the widget view holder.
    /// </summary>
    [Dependency]
    public IWidgetViewHolder WidgetViewHolder { set => _widgetViewHolder = value; }

    public WorkspaceContainerModel SelectModel(ReduxState state)
    {
        // ToList runs the lazy iterator at once, so the view holder is queried for every widget on
        // each call.
        return new WorkspaceContainerModel(GetDashboardsModel(state).ToList(), state.WorkspaceState.SelectedDashboardIndex);
    }

    private IEnumerable<DashboardModel> GetDashboardsModel(ReduxState state)
    {
        foreach (DashboardState dashboard in state.WorkspaceState.Dashboards)
        {
            // Width and Height are passed as stored; DashboardState defaults them to NaN when the
            // constructor got none.
            yield return new DashboardModel(new ObservableCollection<WidgetWrapperViewModel>(GetWidgetsModelForDashboard(dashboard.WidgetList).ToList()), dashboard.Name, dashboard.Id, dashboard.Width, dashboard.Height);
        }
    }

    private IEnumerable<WidgetWrapperViewModel> GetWidgetsModelForDashboard(System.Collections.Immutable.ImmutableList<WidgetWrapperState> widgets)
    {
        // Yields one view model per wrapper id, in widget-list order; the holder decides which
        // instance is returned.
        return widgets.Select(widgetState => _widgetViewHolder.GetViewModel(widgetState.WidgetWrapperId));
    }
}
