using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.OutputConditioningStage;

namespace MrE2Module.Mvvm.ViewExecutors.OutputConditioningStage
{
    public interface IOutputConditioningViewExecutor : IWidgetViewExecutor<OutputConditioningModel>
    {
    }
}
