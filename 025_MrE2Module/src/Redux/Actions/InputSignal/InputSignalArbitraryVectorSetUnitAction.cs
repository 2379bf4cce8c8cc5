/*
 * Carries the chosen unit for one axis of a widget; the constructor order is widget, axis, unit,
 * and the distinct parameter types make a swapped call fail to compile.
 */
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalArbitraryVectorSetUnitAction : IWidgetAction
    {
        public InputSignalArbitraryVectorSetUnitAction(WidgetId widgetId, EAxis axis, EUnitType unitEnum)
        {
            WidgetId = widgetId;
            UnitEnum = unitEnum;
            Axis = axis;
        }

        public WidgetId WidgetId { get; set; }
        public EUnitType UnitEnum { get; set; }
        public EAxis Axis { get; set; }

    }
}
