/*
 * Maps window and toolbox state into the main window model: the window opacity, a notification
 * model over the current notifications, and a toolbox properties model with width and expanded
 * flag.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Selectors;

public class MainWindowSelector : AbstractSelector, IMainWindowSelector
{
    /// <param name="state">Application state</param>
    public MainWindowModel SelectModel(ReduxState state)
    {
        // The toolbox expanded flag is passed twice, inside the toolbox properties model and again
        // on its own.
        return new MainWindowModel(state.AppWindow.WindowOpacity,
            new NotificationPropertiesModel(state.AppWindow.NotificationPropertiesState.Notifications),
            new ToolboxPropertiesModel(state.ToolboxState.ToolboxProperties.Width,
                state.ToolboxState.ToolboxProperties.Expanded),
            state.ToolboxState.ToolboxProperties.Expanded);
    }
}
