using GeneralModuleUi.Dto;
using GeneralModuleCore.Dtos;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalSignalGeneratorSetUnitAction : AbstractAxisAction
    {
        public EUnitType UnitEnum { get; set; }

        /// <summary>
        /// The value comes before the axis here.
        /// </summary>
        public InputSignalSignalGeneratorSetUnitAction(WidgetId widgetId, EUnitType unitEnum, EAxis axis) : base(widgetId, axis)
        {
            UnitEnum = unitEnum;
        }
    }
}
