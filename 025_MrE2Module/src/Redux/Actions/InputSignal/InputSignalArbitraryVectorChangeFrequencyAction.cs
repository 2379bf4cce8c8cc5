/*
 * Carries a new frequency for one axis of a widget as a float; nothing here checks sign or range,
 * so zero or negative values pass through unchanged.
 */
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalArbitraryVectorChangeFrequencyAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public EAxis Axis { get; set; }
        public float Frequency { get; set; }

        public InputSignalArbitraryVectorChangeFrequencyAction(WidgetId widgetId, EAxis axis, float frequency)
        {
            WidgetId = widgetId;
            Axis = axis;
            Frequency = frequency;
        }
    }
}
