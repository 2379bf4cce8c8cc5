using GeneralModuleUi.Dto;
using GeneralModuleCore.Dtos;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalUsbUartChangedUnitAction : AbstractAxisAction
    {
        public EUnitType Option { get; set; }

        /// <summary>
        /// The value comes before the axis here.
        /// </summary>
        public InputSignalUsbUartChangedUnitAction(WidgetId widgetId, EUnitType unit, EAxis axis) : base(widgetId, axis)
        {
            Option = unit;
        }
    }
}
