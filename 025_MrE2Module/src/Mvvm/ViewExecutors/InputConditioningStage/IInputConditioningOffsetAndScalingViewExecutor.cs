/*
 * Declares the contract for an executor that keeps a per-axis offset and scale on
 * InputConditioningOffsetAndScalingModel.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2ModuleSdk.Dto;
using System.Threading.Tasks;

namespace MrE2Module.Mvvm.ViewExecutors.InputConditioningStage
{
    public enum EInputConditioningOffsetAndScaling
    {
        Offset,
        Scale
    }

    public interface IInputConditioningOffsetAndScalingViewExecutor : IDeviceValuesWidgetViewExecutor<InputConditioningOffsetAndScalingModel>
    {
        Task SetValues(EAxis axis, float offset, float scale);
        void SetAxis(EAxis axis);
        /// <summary>
        /// The value is typed object, so the command member tells the implementer which field it
        /// holds.
        /// </summary>
        Task ChangeValueInDeviceAsync(EInputConditioningOffsetAndScaling command, EAxis axis, object value, bool isRealTime, bool isValid);
        void ChangeValueInState(EInputConditioningOffsetAndScaling command, EAxis axis, object value);
    }
}
