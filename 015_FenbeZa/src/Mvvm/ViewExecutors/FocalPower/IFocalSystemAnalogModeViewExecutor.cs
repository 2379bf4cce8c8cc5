/*
 * Defines the analog-mode widget actions on top of the grid-plot and device-values executors:
 * toggling the analog transition, adding the current point, setting focal-power bounds, and
 * sending the result to the device asynchronously.
 */
using System.Threading.Tasks;
using FenbeZa.Dto;
using FenbeZa.Mvvm.Models.FocalPower;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{



    public interface IFocalSystemAnalogModeViewExecutor : IFocalSystemGridPlotViewExecutor<FocalSystemAnalogModeModel, FocalAnalogDataRow>, IDeviceValuesWidgetViewExecutor<FocalSystemAnalogModeModel>
    {
        void IsAnalogTransitionChanged(bool value);

        Task SetToDevice();

        void SetFocalPowerBoundaries(float minimum, float maximum);

        void AddCurrentAnalogPoint();
    }

}
