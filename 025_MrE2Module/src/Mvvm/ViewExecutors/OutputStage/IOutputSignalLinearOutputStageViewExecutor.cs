/*
 * Defines how a view changes the linear output-stage settings for an axis: on the device
 * asynchronously, in local state only, or both at once.
 */
using System.Threading.Tasks;
using MrE2ModuleSdk.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.OutputStage;

namespace MrE2Module.Mvvm.ViewExecutors.OutputStage
{
    public interface IOutputSignalLinearOutputStageViewExecutor :
        IDeviceValuesWidgetViewExecutor<OutputSignalLinearOutputStageModel>
    {
        Task ChangeValueInDeviceAsync(EOutputSignalLinearOutputStage command, EAxis axis, float value, bool isRealTime, bool isValid);
        void ChangeValueInState(EOutputSignalLinearOutputStage command, EAxis axis, float value);
        void SetAxis(EAxis axis);
        void ChangeValueInDeviceAndState(EOutputSignalLinearOutputStage command, EAxis axis, float value);
    }

    /// <summary>
    /// Each member picks which setting the float value passed to the methods above refers to.
    /// </summary>
    public enum EOutputSignalLinearOutputStage
    {
        AverageLimitPeriod,
        CurrentLimit,
        AverageLimitSum,
        CooldownPeriod
    }
}
