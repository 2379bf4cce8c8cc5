using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    public interface IControlModeOfPidViewExecutor : IDeviceValuesWidgetViewExecutor<ControlModeOfPidModel>
    {
        void SetAxis(EAxis axis);
        /// <summary>
        /// Unlike the angle PID executor, this takes no cutoff frequency and no validity flag.
        /// </summary>
        Task SetValues(float pGainValue, float iGainValue, float dGainValue);
    }
}
