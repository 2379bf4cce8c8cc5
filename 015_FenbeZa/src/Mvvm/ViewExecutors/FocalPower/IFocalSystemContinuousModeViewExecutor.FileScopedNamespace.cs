/*
 * Defines what the continuous focal power widget can do: change its value in the state or on the
 * device, read the device's limits and send a value.
 */
using System.Threading.Tasks;
using FenbeZa.Utils;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower;

public interface IFocalSystemContinuousModeViewExecutor : IDeviceValuesWidgetViewExecutor<Models.FocalPower.FocalSystemContinuousModeModel>
{
  void ChangeValueInState(float value);
  /// <summary>
  /// Besides the value, takes real-time and validity flags.
  /// </summary>
  Task ChangeValueInDeviceAsync(float value, bool isRealTime, bool isValid);
  Task<float> GetFocalPowerMinimum();
  Task<float> GetFocalPowerMaximum();
  Task FocalPowerSetToDevice(float focalPowerValue);
}
