/*
 * Carries a chosen output signal as a free string plus the axis it applies to; unlike the limit
 * actions it implements the interface directly instead of using the axis base class.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.OutputSignal
{
    public class OutputSignalSelectedSignalChangedAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public string Signal { get; set; }
        public EAxis Axis { get; set; }

        public OutputSignalSelectedSignalChangedAction(WidgetId widgetId, string signal, EAxis axis)
        {
            WidgetId = widgetId;
            Signal = signal;
            Axis = axis;        }
    }
}
