/*
 * Redux action resizing a widget wrapper to integer width and height. Its setters are private, so
 * values are fixed after construction.
 */
using GeneralModuleUi.Dto;

namespace BelnoVia.Redux.Actions;

using global::Redux;

public class ResizeWidgetAction : IAction
{
    public ResizeWidgetAction(int width, int height, WidgetWrapperId id)
    {
        Width = width;
        Height = height;
        Id = id;
    }

    public int Width { get; private set; }
    public int Height { get; private set; }
    public WidgetWrapperId Id { get; private set; }
}
