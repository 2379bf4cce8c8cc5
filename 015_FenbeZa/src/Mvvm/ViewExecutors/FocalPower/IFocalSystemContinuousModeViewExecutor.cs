/*
 * Defines the continuous-mode actions: changing the focal power in widget state or on the device,
 * reading the minimum and maximum asynchronously, and setting a focal power on the device. The
 * registrar binds it to a transient executor.
 */
using System.Threading.Tasks;
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{



    public interface IFocalSystemContinuousModeViewExecutor : IDeviceValuesWidgetViewExecutor<FocalSystemContinuousModeModel>
    {
        void ChangeValueInState(float value);

        Task ChangeValueInDeviceAsync(float value, bool isRealTime, bool isValid);

        Task<float> GetFocalPowerMinimum();

        Task<float> GetFocalPowerMaximum();

        Task FocalPowerSetToDevice(float focalPowerValue);
    }

}
