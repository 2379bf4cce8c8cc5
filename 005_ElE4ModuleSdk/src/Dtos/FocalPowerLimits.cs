/*
 * Holds minimum and maximum focal power in diopters, as decoded from a temperature-limits reply.
 */
namespace ElE4ModuleSdk.Dtos
{
    public class FocalPowerLimits
    {
        public double FocalPowerMin { get; set; }
        public double FocalPowerMax { get; set; }

        public FocalPowerLimits(double focalPowerMin, double focalPowerMax)
        {
            FocalPowerMin = focalPowerMin;
            FocalPowerMax = focalPowerMax;
        }
    }
}
