/*
 * Carries an electronics temperature reading as a whole-number int, so any fractional part must be
 * dropped or rounded by the caller before dispatch.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;

namespace MrE2Module.Redux.Actions
{
    public class TemperatureSensorElectronicTemperatureChangedAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public int Temperature { get; set; }


        public TemperatureSensorElectronicTemperatureChangedAction(WidgetId widgetId, int temperature)
        {
            WidgetId = widgetId;
            Temperature = temperature;
        }

    }
}
