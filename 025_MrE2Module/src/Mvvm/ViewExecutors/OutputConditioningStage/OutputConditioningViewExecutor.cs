/*
 * Starts the output-conditioning widget with a single option, the localized low-pass filter label,
 * already selected. This executor adds no device access and no commands beyond that initial model.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.OutputConditioningStage;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Mvvm.ViewExecutors.OutputConditioningStage
{
    public class OutputConditioningViewExecutor : AbstractWidgetViewExecutor<OutputConditioningModel>,
        IOutputConditioningViewExecutor
    {
        public override void PostConstructor()
        {
            Model = new OutputConditioningModel
            {
                Conditionings = ImmutableList.Create(Localization.LPFilter),
                SelectedConditioning = Localization.LPFilter
            };
        }
    }
}
