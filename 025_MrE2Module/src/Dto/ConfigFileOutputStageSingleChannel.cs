/*
 * Holds one output channel's selected system as a string, together with its linear output stage
 * settings.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileOutputStageSingleChannel
    {
        /// <summary>
        /// This enum has a single member. SelectedSystem stays a string, so its value is never
        /// checked against this enum.
        /// </summary>
        public enum EOutputStageSystem
        {
            LinearOutputStage
        }

        public ConfigFileOutputStageSingleChannel(
            string selectedSystem, 
            ConfigFileOutputSignalLinearOutputStage linearOutputStageSystem)
        {
            SelectedSystem = selectedSystem;
            LinearOutputStageSystem = linearOutputStageSystem;
        }

        public string SelectedSystem { get; set; }
        public ConfigFileOutputSignalLinearOutputStage LinearOutputStageSystem { get; set; }
    }
}
