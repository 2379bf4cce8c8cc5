/*
 * Handles the output-signal selector widget. Its model starts with one context-menu item, read
 * values from device with id 0, and a single choice, the linear output stage, which is selected.
 * The two public methods only dispatch store actions and touch no device.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Redux.Actions.OutputSignal;
using MrE2ModuleSdk.Dto;
using System.Collections.Immutable;
using GeneralModuleUi.Redux;
using GeneralModuleUi.Resources;
using MrE2ModuleLocalization = MrE2Module.Resources.Localization.Localization;

namespace MrE2Module.Mvvm.ViewExecutors.OutputStage
{
    public class OutputSignalViewExecutor : AbstractWidgetViewExecutor<OutputSignalModel>,
        IOutputSignalViewExecutor
    {
        public override void PostConstructor()
        {
            Model = new OutputSignalModel(
                new[]
                {
                    new ActionButtonContextMenuItem(
                        Localization.MenuItems_ReadValuesFromDevice,
                        0
                    )
                },
                ImmutableList.Create(MrE2ModuleLocalization.LinearOutputStage),
                MrE2ModuleLocalization.LinearOutputStage,
                MrE2ModuleLocalization.LinearOutputStage,
                false
            );
        }

        public void ToggleRealTime(bool isRealTime)
        {
            Dispatch(new OutputSignalToggleRealTimeAction(WidgetId, isRealTime));
        }

        /// <summary>
        /// The axis comes from the caller rather than from this executor, so a selection can be
        /// recorded for any axis.
        /// </summary>
        public void SelectionChanged(string selectedOutputSignal, EAxis axis)
        {
            Dispatch(new OutputSignalSelectedSignalChangedAction(WidgetId, selectedOutputSignal, axis));
        }
    }
}
