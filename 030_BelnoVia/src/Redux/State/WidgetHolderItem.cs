using GeneralModuleUi.Dto;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State;

/// <summary>
/// Wrapper to store the widget content state with the widget id
/// (Comparing methods are not implemented in its UserControl)
/// </summary>
public class WidgetHolderItem : AbstractCopy<WidgetHolderItem>
{
    /// <summary>
    /// Keeps the content state paired with its widget id, so entries are matched by id rather than
    /// by the user control.
    /// </summary>
    public WidgetHolderItem(WidgetId id, WidgetContentState content)
    {
        Id = id;
        Content = content;
    }

    public WidgetId Id { get; set; }

    public WidgetContentState Content { get; set; }
}
