/*
 * Holds a mirror temperature, a temperature threshold and a threshold-update flag as settable
 * properties. Each is seeded from the constructor, and the action menu items go to the base widget
 * model.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models
{
    public class TemperatureSensorMirrorModel : AbstractWidgetModel
    {
        public TemperatureSensorMirrorModel(
            ActionButtonContextMenuItem[] actionList,
            int mirrorTemperature,
            int temperatureThreshold,
            bool thresholdUpdate) : base(actionList)
        {
            MirrorTemperature = mirrorTemperature;
            TemperatureThreshold = temperatureThreshold;
            ThresholdUpdate = thresholdUpdate;
        }

        public int MirrorTemperature { get; set; }
        public int TemperatureThreshold { get; set; }
        public bool ThresholdUpdate { get; set; }
    }
}
