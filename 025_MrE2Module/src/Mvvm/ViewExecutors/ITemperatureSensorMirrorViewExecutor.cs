/*
 * Periodically updated mirror temperature widget contract, with the same members as the
 * electronics one. The int threshold can be written with a validity flag, read back, or set in
 * state only.
 */
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public interface ITemperatureSensorMirrorViewExecutor : IPeriodicModelUpdateWidgetViewExecutor<TemperatureSensorMirrorModel>
    {
        Task SetTemperatureThreshold(int temperatureThreshold, bool isValid);
        Task ReadTemperatureThreshold();
        void SetTemperatureThresholdInState(int temperatureThreshold);
    }
}
