/*
 * Groups the control-mode entries for the X and Y channels. The constructor stores both references
 * exactly as given, so either may be null.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileControlModeStage
    {
        public ConfigFileControlModeStage(ConfigFileControlModeStageSingleChannel channelX, ConfigFileControlModeStageSingleChannel channelY)
        {
            ChannelX = channelX;
            ChannelY = channelY;
        }

        public ConfigFileControlModeStageSingleChannel ChannelX { get; set; }
        public ConfigFileControlModeStageSingleChannel ChannelY { get; set; }
    }
}
