/*
 * Carries a new electronics temperature threshold as an int; it is a plain value carrier with no
 * check on the threshold.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions
{
    public class TemperatureSensorElectronicThresholdChangedActions : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public int Threshold { get; set; }


        public TemperatureSensorElectronicThresholdChangedActions(WidgetId widgetId, int threshold)
        {
            WidgetId = widgetId;
            Threshold = threshold;
        }
    }
}
