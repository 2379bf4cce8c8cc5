/*
 * Widget model for a temperature reading, a threshold, and a bool that flags a threshold update.
 * The constructor copies all three into settable properties and passes the action menu items to
 * the base.
 */
using GeneralModuleUi.Mvvm.Module.Model;

namespace MrE2Module.Mvvm.Models
{
    public class TemperatureSensorElectronicsModel : AbstractWidgetModel
    {
        public TemperatureSensorElectronicsModel(
            ActionButtonContextMenuItem[] actionList,
            int proxyBoardTemperature,
            int temperatureThreshold,
            bool thresholdUpdate) : base(actionList)
        {
            ProxyBoardTemperature = proxyBoardTemperature;
            TemperatureThreshold = temperatureThreshold;
            ThresholdUpdate = thresholdUpdate;
        }
        
        public int ProxyBoardTemperature { get; set; }
        public int TemperatureThreshold { get; set; }
        public bool ThresholdUpdate { get; set; }
    }
}
