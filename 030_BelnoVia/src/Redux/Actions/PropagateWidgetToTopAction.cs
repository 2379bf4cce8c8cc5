/*
 * Redux action asking to bring the widget wrapper with the given id to the top.
 */
using GeneralModuleUi.Dto;

namespace BelnoVia.Redux.Actions;

using global::Redux;

public class PropagateWidgetToTopAction : IAction
{
    public PropagateWidgetToTopAction(WidgetWrapperId id)
    {
        Id = id;
    }

    public WidgetWrapperId Id { get; private set; }
}
