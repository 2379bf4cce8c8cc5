/*
 * Actions that bundle several Redux actions into one list.
 */
using System.Linq;
using GeneralModuleUi.Dto;

namespace GeneralModuleUi.Redux;

public class EnumerableAction(params global::Redux.IAction[] actions) : AbstractEnumerableAction<global::Redux.IAction>(actions)
{
}

/// <summary>
/// The widget variant stamps widgetId onto every passed action object before copying them into its
/// list.
/// </summary>
public class EnumerableWidgetAction(WidgetId widgetId, params IWidgetAction[] actions) : AbstractEnumerableAction<IWidgetAction>([..actions.Select(action =>
{
    action.WidgetId = widgetId;
    return action;
})])
{
}

public abstract class AbstractEnumerableAction<TAction>(params TAction[] actions) : global::Redux.IAction where TAction : global::Redux.IAction
{
    public System.Collections.Generic.IList<TAction> Actions { get; set; } = new System.Collections.Generic.List<TAction>(actions);
}
