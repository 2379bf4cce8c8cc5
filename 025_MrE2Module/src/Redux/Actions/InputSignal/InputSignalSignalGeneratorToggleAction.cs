/*
 * Carries an explicit running flag for the signal generator on one axis; parameter order is
 * widget, flag, axis, unlike the arbitrary-vector running action, which takes the axis second.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalSignalGeneratorToggleAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public bool IsRunning { get; set; }
        public EAxis Axis { get; set; }

        public InputSignalSignalGeneratorToggleAction(WidgetId widgetId, bool isRunning, EAxis axis)
        {
            WidgetId = widgetId;
            IsRunning = isRunning;
            Axis = axis;
        }
    }
}
