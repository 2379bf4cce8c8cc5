using GeneralModuleUi.Dto;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalUsbUartAngleSetAction : AbstractAxisAction
    {
        public float Value { get; set; }

        /// <summary>
        /// The value comes before the axis here.
        /// </summary>
        public InputSignalUsbUartAngleSetAction(WidgetId widgetId, float value, EAxis axis) : base(widgetId, axis)
        {
            Value = value;
        }
    }
}
