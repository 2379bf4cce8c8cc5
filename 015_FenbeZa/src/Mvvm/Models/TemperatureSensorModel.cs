/*
 * Carries one lens temperature reading, which is set at construction and can be changed
 * afterwards.
 */
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models
{
    public class TemperatureSensorModel : AbstractWidgetModel
    {
        public TemperatureSensorModel(float lensTemperature) : base()
        {
            LensTemperature = lensTemperature;
        }

        public float LensTemperature { get; set; }
    }
}
