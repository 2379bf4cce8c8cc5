/*
 * Drives the input conditioning widget, which offers a single mode, offset and scaling. It
 * forwards the user's mode selection and real-time toggle into application state as actions tagged
 * with the widget id.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Redux.Actions.InputConditioning;
using MrE2Module.Resources.Localization;
using MrE2ModuleSdk.Dto;
using System.Collections.Immutable;

namespace MrE2Module.Mvvm.ViewExecutors.InputConditioningStage
{
    public class InputConditioningViewExecutor : AbstractWidgetViewExecutor<InputConditioningModel>, IInputConditioningViewExecutor
    {
        public override void PostConstructor()
        {
            // The context menu holds one read-from-device entry with id 0. The mode list and the
            // next two arguments all start from that single mode.
            Model = new InputConditioningModel(new[] 
                                               { 
                                                   new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.MenuItems_ReadValuesFromDevice, 0)
                                               }, 
                                               ImmutableList.Create(Localization.OffsetAndScaling),
                                               Localization.OffsetAndScaling, 
                                               Localization.OffsetAndScaling,
                                               false);
        }

        /// <summary>
        /// Nothing changes here directly; the dispatched action carries the widget id, the axis and
        /// the chosen mode.
        /// </summary>
        public void SelectionChanged(string selectedMode, EAxis axis)
        {
            Dispatch(new InputConditioningChangedModeAction(WidgetId, axis, selectedMode));
        }

        public void ToggleRealTime(bool isRealTime)
        {
            Dispatch(new InputConditioningToggleRealTimeAction(WidgetId, isRealTime));
        }
    }
}
