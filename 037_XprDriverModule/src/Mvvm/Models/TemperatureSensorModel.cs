/*
 * Widget model that keeps the latest temperature reading as an integer, next to the base's action
 * list.
 */
using GeneralModuleUi.Mvvm.Module.Model;

namespace XprDriverModule.Mvvm.Models
{
    public class TemperatureSensorModel: AbstractWidgetModel
    {
        public TemperatureSensorModel(ActionButtonContextMenuItem[] actionList, int temperature): base(actionList)
        {
            Temperature = temperature;
        }

        public int Temperature { get; set; }
    }
}
