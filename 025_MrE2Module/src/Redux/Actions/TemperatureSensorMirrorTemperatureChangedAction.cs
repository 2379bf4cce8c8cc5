/*
 * Carries a mirror temperature reading as an int, matching the int mirror temperature in the
 * status update action rather than the float fields there.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions
{
    public class TemperatureSensorMirrorTemperatureChangedAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public int Temperature { get; set; }


        public TemperatureSensorMirrorTemperatureChangedAction(WidgetId widgetId, int temperature)
        {
            WidgetId = widgetId;
            Temperature = temperature;
        }

    }
}
