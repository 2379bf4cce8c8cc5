/*
 * Handles the workspace's dashboards: selecting, adding, removing, renaming, duplicating them and
 * saving scroll position. Selecting or removing a dashboard is followed by a systems refresh,
 * because the available systems exclude widgets open on the current dashboard.
 */
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Holders;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using Localization = BelnoVia.Resources.Localization;
using BelnoVia.Utils;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors;

public class WorkspaceContainerViewExecutor : AbstractRenameViewExecutor<IWorkspaceContainerSelector, WorkspaceContainerModel, ReduxState>, IWorkspaceContainerViewExecutor,
    IViewExecutor<WorkspaceContainerModel>
{

    private ISystemsViewExecutor _systemsViewExecutor;
    private IWidgetViewHolder _widgetViewHolder;

    [Dependency]
    public ISystemsViewExecutor SystemsViewExecutor {
        set => _systemsViewExecutor = value; 
    }

    [Dependency]
    public IWidgetViewHolder WorkspaceWidgetViewHolder
    {
        set => _widgetViewHolder = value;
    }

    /// <summary>
    /// The view depends on the dashboard list and the selected index.
    /// </summary>
    protected override object GetRelatedTreeParts(ReduxState state)
    {
        return (state.WorkspaceState.Dashboards, state.WorkspaceState.SelectedDashboardIndex);
    }

    /// <summary>
    /// The refresh runs after the dispatch so that it reads the newly selected dashboard.
    /// </summary>
    public void SelectedDashboardChanged(int selectedDashboardIndex)
    {
        Dispatch(new SelectedDashboardChangedAction(selectedDashboardIndex));
        _systemsViewExecutor.Refresh();
    }

    public void AddDashboard()
    {
        Dispatch(new AddDashboardAction(NamingUtils.GetNewDashboardName(), NamingUtils.GetNewDashboardId()));
    }

    /// <summary>
    /// A widget's view model gets PostClose only when this is its last occurrence, so a widget
    /// still shown elsewhere stays alive. Every wrapper on the dashboard is unregistered, and the
    /// widgets are read before RemoveDashboardAction drops the dashboard from the store.
    /// </summary>
    public void RemoveDashboard(int index)
    {
        foreach (var widget in Store.GetState().WorkspaceState.Dashboards[index].WidgetList)
        {
            if (_widgetViewHolder.IsWidgetsLastOccurrence(widget.WidgetWrapperId.WidgetId))
            {
                var widgetViewModel = _widgetViewHolder.GetWidgetViewModel(widget.WidgetWrapperId.WidgetId);
                widgetViewModel?.PostClose();
            }
            _widgetViewHolder.UnregisterView(widget.WidgetWrapperId);

        }
        Dispatch(new RemoveDashboardAction(index));
        _systemsViewExecutor.Refresh();
    }

    public void RenameDashboard(DashboardModel selectedDashboard)
    {
        RenameSelectedItem(selectedDashboard, selectedDashboard.Header, Localization.Localization.Dashboard,
            newText => new RenameItemAction<DashboardModel>(selectedDashboard, newText));
    }

    public void DuplicateDashboard(DashboardModel selectedDashboard)
    {
        // The copy gets a derived name and a fresh id from NamingUtils, so it never shares an id
        // with the original.
        Dispatch(new DuplicateDashboardAction(NamingUtils.GetDashboardCopyName(selectedDashboard.Header), NamingUtils.GetNewDashboardId()));
    }

    public void SaveScrollPosition(double scrollHorizontal, double scrollVertical)
    {
        Dispatch(new SaveScrollPositionAction(scrollHorizontal,scrollVertical));
    }

}
