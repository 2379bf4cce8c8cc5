/*
 * Carries a new mirror temperature threshold as an int for one widget; it is stored as given,
 * without bounds or unit conversion here.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions
{
    public class TemperatureSensorMirrorThresholdChangedActions : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public int Threshold { get; set; }


        public TemperatureSensorMirrorThresholdChangedActions(WidgetId widgetId, int threshold)
        {
            WidgetId = widgetId;
            Threshold = threshold;
        }
    }
}
