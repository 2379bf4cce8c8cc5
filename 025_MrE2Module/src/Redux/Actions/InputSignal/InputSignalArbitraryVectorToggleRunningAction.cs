/*
 * Though named as a toggle, it carries an explicit IsRunning value and an axis, so sending the
 * same action twice asks for the same state rather than flipping back.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Redux.Actions.InputSignal
{
    public class InputSignalArbitraryVectorToggleRunningAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
        public EAxis Axis { get; set; }
        public bool IsRunning { get; set; }

        public InputSignalArbitraryVectorToggleRunningAction(WidgetId widgetId, EAxis axis, bool isRunning)
        {
            WidgetId = widgetId;
            Axis = axis;
            IsRunning = isRunning;
        }
    }
}
