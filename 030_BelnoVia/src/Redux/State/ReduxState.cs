using LorsaLix.Dtos;

namespace BelnoVia.Redux.State;

/// <summary>
/// Represents the application state that groups toolbox, workspace and dialog states.
/// </summary>
public class ReduxState : AbstractCopy<ReduxState>
{
    /// <summary>
    /// The state holds the window properties.
    /// </summary>
    public AppWindow AppWindow { get; set; }

    public ToolboxState ToolboxState { get; set; }

    public WorkspaceState WorkspaceState { get; set; }

    public DialogState DialogState { get; set; }

    /// <summary>
    /// Groups the whole application state; selectors dereference every part of it, so none of these
    /// may be null.
    /// </summary>
    public ReduxState(AppWindow appWindow, ToolboxState toolboxState, WorkspaceState workspaceState, DialogState dialogState)
    {
        AppWindow = appWindow;
        ToolboxState = toolboxState;
        WorkspaceState = workspaceState;
        DialogState = dialogState;
    }
}
