using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    public interface IControlModeAnglePidViewExecutor : IDeviceValuesWidgetViewExecutor<ControlModeAnglePidModel>
    {
        void SetAxis(EAxis axis);
        /// <summary>
        /// Takes all three gains, the cutoff frequency and a validity flag. Only the cutoff has a
        /// separate in-state setter.
        /// </summary>
        Task SetValues(float pGainValue, float iGainValue, float dGainValue, float cutOffFrequency, bool isValid);
        void ChangeCutOffFrequencyValueInState(float value);
    }
}
