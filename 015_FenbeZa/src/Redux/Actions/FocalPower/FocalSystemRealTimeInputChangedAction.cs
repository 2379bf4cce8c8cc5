/*
 * Action that carries a widget id and the new real-time flag, which its reducer writes into the
 * focal system model and into its mode sub-models.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace FenbeZa.Redux.Actions.FocalPower;

public class FocalSystemRealTimeInputChangedAction : IWidgetAction
{
    public FocalSystemRealTimeInputChangedAction(WidgetId widgetId, bool isRealTime)
    {
        WidgetId = widgetId;
        IsRealTime = isRealTime;
    }
    
    public WidgetId WidgetId { get; set; }

    public bool IsRealTime { get; set; }
}
