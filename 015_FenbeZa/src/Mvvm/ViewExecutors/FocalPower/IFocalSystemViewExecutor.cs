/*
 * Defines the actions a view executor performs for a FocalSystemModel widget, including an
 * awaitable device read and focal power limit queries.
 */
using System.Threading.Tasks;
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public interface IFocalSystemViewExecutor : IWidgetViewExecutor<FocalSystemModel>
    {
        void ToggleRealTime(bool value);

        void OperationModeChanged(string value);

        Task GetValuesFromDevice();

        void CheckLensConfigured();
        float GetFocalPowerMinimum();
        float GetFocalPowerMaximum();
        /// <summary>
        /// Takes the current range before the focal power range, each minimum before maximum.
        /// </summary>
        void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower, float maximumFocalPower);
    }
}
