/*
 * Groups the input-conditioning entries for the X and Y channels in one object. The constructor
 * stores both references unchanged and checks neither for null.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileInputConditioningStage
    {
        public ConfigFileInputConditioningStage(ConfigFileInputConditioningStageSingleChannel channelX, ConfigFileInputConditioningStageSingleChannel channelY)
        {
            ChannelX = channelX;
            ChannelY = channelY;
        }

        public ConfigFileInputConditioningStageSingleChannel ChannelX { get; set; }
        public ConfigFileInputConditioningStageSingleChannel ChannelY { get; set; }
    }
}
