/*
 * Defines the analog-mode actions of the focal power widget: grid-plot handling of analog data
 * rows, device value reads, and analog-specific edits.
 */
using System.Threading.Tasks;
using FenbeZa.Utils;
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower;

public interface IFocalSystemAnalogModeViewExecutor : IFocalSystemGridPlotViewExecutor<Models.FocalPower.FocalSystemAnalogModeModel, FocalAnalogDataRow>, IDeviceValuesWidgetViewExecutor<Models.FocalPower.FocalSystemAnalogModeModel>
{
  void IsAnalogTransitionChanged(bool value);
  Task SetToDevice();
  /// <summary>
  /// The minimum is given before the maximum.
  /// </summary>
  void SetFocalPowerBoundaries(float minimum, float maximum);
  void AddCurrentAnalogPoint();
}
