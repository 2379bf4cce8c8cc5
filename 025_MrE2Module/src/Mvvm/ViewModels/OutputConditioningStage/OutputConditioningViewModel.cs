/*
 * Mirrors an output-conditioning model into bindable properties: OnViewExecutorChange copies the
 * model's list of conditionings and its selected entry, and each setter raises change notification
 * through SetProperty.
 */
using System.Collections.Immutable;
using MrE2Module.Mvvm.Models.OutputConditioningStage;
using MrE2Module.Mvvm.ViewExecutors.OutputConditioningStage;
using GeneralModuleUi.Mvvm.Module.ViewModel;

namespace MrE2Module.Mvvm.ViewModels.OutputConditioningStage
{
    public class OutputConditioningViewModel : AbstractWidgetViewModel<IOutputConditioningViewExecutor, OutputConditioningModel, OutputConditioningViewModel>
    {
        private ImmutableList<string> _conditionings;
        private string _selectedConditioning;

        public ImmutableList<string> Conditionings
        {
            get => _conditionings;
            set => SetProperty(ref _conditionings, value);
        }

        public string SelectedConditioning
        {
            get => _selectedConditioning;
            set => SetProperty(ref _selectedConditioning, value);
        }


        public override void OnViewExecutorChange(OutputConditioningModel model)
        {
            // A null model leaves both the list and the selection as they were.
            if (model == null)
                return;

            // The list is assigned before the selection, so a view bound to both is notified of
            // the new entries first.
            Conditionings = model.Conditionings;
            SelectedConditioning = model.SelectedConditioning;
        }
    }
}
