/*
 * Resolves the single widget wrapper named by the Id property into a model that pairs its state
 * with its view. It finds the dashboard by Id.DashboardId, then the wrapper inside it, then asks
 * the injected view holder for the widget's view. Id and the holder must be set before SelectModel
 * runs.
 */
using System.Linq;
using System.Windows.Controls;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using BelnoVia.Holders;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;
using Unity;

namespace BelnoVia.Redux.Selectors;

/// <summary>
///  Selector for selecting widget wrapper data and its associated view model.
/// </summary>
public class WidgetWrapperSelector : AbstractSelector, IWidgetWrapperSelector
{
    private IWidgetViewHolder _widgetViewHolder;

    /// <summary>
    /// Injection setter for the widget view holder.
    /// </summary>
    [Dependency]
    public IWidgetViewHolder WidgetViewHolder { set => _widgetViewHolder = value; }

    public WidgetWrapperId Id { get; set; }

    public WidgetWrapperModel SelectModel(ReduxState state)
    {
        DashboardState dashboard = state.WorkspaceState.Dashboards.FirstOrDefault(d => d.Id == Id.DashboardId);
        if (dashboard == null)
        {
            // A null result means no dashboard matches, so callers must handle null.
            return null;
        }
        
        WidgetWrapperState widgetWrapperState = dashboard.WidgetList.FirstOrDefault(w => Equals(w.WidgetWrapperId, Id));
        if (widgetWrapperState == null)
        {
            // Also null when the dashboard has no wrapper equal to Id.
            return null;
        }
        
        object viewModel = _widgetViewHolder.GetView(Id.WidgetId);
        
        // A non-null view that is not a UserControl makes this cast throw InvalidCastException.
        return new WidgetWrapperModel(widgetWrapperState, (UserControl)viewModel);
    }
}
