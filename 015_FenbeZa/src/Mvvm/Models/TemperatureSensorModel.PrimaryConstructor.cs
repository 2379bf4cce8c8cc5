/*
 * Widget model with no menu actions that holds a lens temperature value, set at construction and
 * replaceable afterwards.
 */
using ZalvaNex.Device;
using ZalvaNex.Device.Widgets;
using GeneralModuleUi.Mvvm.Module.Model;
using CylaTo.Extensions;

namespace FenbeZa.Mvvm.Models;

public class TemperatureSensorModel(float lensTemperature)
    : AbstractWidgetModel(actionList: [])
{
    public float LensTemperature { get; set; } = lensTemperature;
}
