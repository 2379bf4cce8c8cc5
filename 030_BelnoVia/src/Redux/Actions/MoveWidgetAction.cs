/*
 * Redux action moving a widget wrapper to integer Left/Top coordinates. Its setters are private,
 * so values are fixed after construction.
 */
namespace BelnoVia.Redux.Actions;

using global::Redux;
using GeneralModuleUi.Dto;

public class MoveWidgetAction : IAction
{
    public MoveWidgetAction(int left, int top, WidgetWrapperId id)
    {
        Left = left;
        Top = top;
        Id = id;
    }

    public int Left { get; private set; }
    public int Top { get; private set; }
    public WidgetWrapperId Id { get; private set; }
}
