/*
 * Holds one channel's input-conditioning choice as a string, together with its offset-and-scaling
 * settings.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileInputConditioningStageSingleChannel
    {
        /// <summary>
        /// This enum has a single member. SelectedSystem is a plain string, so nothing here forces
        /// it to match that member's name.
        /// </summary>
        public enum EInputConditioningStageSystems
        {
            ScaleAndOffset,
        }

        public ConfigFileInputConditioningStageSingleChannel(string selectedSystem, ConfigFileInputConditioningOffsetAndScaling offsetAndScalingSystem)
        {
            SelectedSystem = selectedSystem;
            OffsetAndScalingSystem = offsetAndScalingSystem;
        }

        public string SelectedSystem { get; set; }
        public ConfigFileInputConditioningOffsetAndScaling OffsetAndScalingSystem { get; set; }
    }
}
