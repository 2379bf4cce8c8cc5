/*
 * Groups the output-stage entries for the X and Y channels. The constructor keeps both references
 * as passed and does no null check.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileOutputStage
    {
        public ConfigFileOutputStage(ConfigFileOutputStageSingleChannel channelX, ConfigFileOutputStageSingleChannel channelY)
        {
            ChannelX = channelX;
            ChannelY = channelY;
        }

        public ConfigFileOutputStageSingleChannel ChannelX { get; set; }
        public ConfigFileOutputStageSingleChannel ChannelY { get; set; }
    }
}
