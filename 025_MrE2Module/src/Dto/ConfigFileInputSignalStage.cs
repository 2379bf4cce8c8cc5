/*
 * Bundles the input-signal entries for the X and Y channels. Both are stored as given and can be
 * replaced later through the setters.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileInputSignalStage
    {
        public ConfigFileInputSignalStage(ConfigFileInputSignalStageSingleChannel channelX, ConfigFileInputSignalStageSingleChannel channelY)
        {
            ChannelX = channelX;
            ChannelY = channelY;
        }

        public ConfigFileInputSignalStageSingleChannel ChannelX { get; set; }
        public ConfigFileInputSignalStageSingleChannel ChannelY { get; set; }
    }
}
