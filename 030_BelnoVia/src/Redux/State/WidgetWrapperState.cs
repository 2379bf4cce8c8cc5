using GeneralModuleUi.Dto;
using BelnoVia.Dto;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State;

/// <summary>
/// Widget wrapper content state.
/// </summary>
public class WidgetWrapperState : AbstractCopy<WidgetWrapperState>
{
    /// <summary>
    /// Widget wrapper identifier.
    /// </summary>
    public WidgetWrapperId WidgetWrapperId { get; set; }

    /// <summary>
    /// Widget wrapper label.
    /// </summary>
    public string OriginalLabel { get; set; }

    /// <summary>
    /// Absolute horizontal position in workspace for widget.
    /// </summary>
    public int Left { get; set; }

    /// <summary>
    /// Absolute vertical position in workspace for widget.
    /// </summary>
    public int Top { get; set; }

    /// <summary>
    /// Stacking order of the wrapper among its dashboard's widgets; the constructor's zIndex
    /// parameter is assigned here.
    /// </summary>
    public int WidgetZIndex { get; set; }

    /// <summary>
    /// Content state of widget.
    /// </summary>
    public WidgetContentState Content { get; set; }

    /// <summary>
    /// Widget wrapper width.
    /// </summary>
    public double Width { get; set; }

    /// <summary>
    /// Widget wrapper height.
    /// </summary>
    public double Height { get; set; }

    /// <summary>
    /// Related device or system.
    /// </summary>
    public SystemState RelatedSystem { get; set; }

    /// <summary>
    /// Left and Top are whole numbers while Width and Height are doubles, so positions are stored
    /// as integers and sizes are not.
    /// </summary>
    public WidgetWrapperState(WidgetWrapperId widgetWrapperId, string originalLabel, int left, int top, int zIndex, double width, double height, WidgetContentState content, SystemState relatedSystem)
    {
        WidgetWrapperId = widgetWrapperId;
        OriginalLabel = originalLabel;
        Left = left;
        Top = top;
        Content = content;
        Width = width;
        Height = height;
        RelatedSystem = relatedSystem;
        WidgetZIndex = zIndex;
    }
}
