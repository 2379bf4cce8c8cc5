/*
 * Action that carries a widget id and whether real-time input is allowed for that widget; its
 * reducer copies the flag into the focal system model.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace FenbeZa.Redux.Actions.FocalPower;

public class FocalSystemRealTimeInputAllowedChangedAction : IWidgetAction
{
    public FocalSystemRealTimeInputAllowedChangedAction(WidgetId widgetId, bool isRealTimeAllowed)
    {
        WidgetId = widgetId;
        IsRealTimeAllowed = isRealTimeAllowed;
    }
    
    public WidgetId WidgetId { get; set; }

    public bool IsRealTimeAllowed { get; set; }
}
