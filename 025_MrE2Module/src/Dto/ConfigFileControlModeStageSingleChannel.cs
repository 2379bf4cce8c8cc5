/*
 * Pairs a selected-system name, kept as free text, with a set of three gains. Nothing here ties
 * the name to the gains.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileControlModeStageSingleChannel
    {
        public ConfigFileControlModeStageSingleChannel(string selectedSystem, XyConfigFileCloseLoop xyCloseLoop)
        {
            SelectedSystem = selectedSystem;
            XyCloseLoop = xyCloseLoop;
        }

        public string SelectedSystem { get; set; }
        public XyConfigFileCloseLoop XyCloseLoop { get; set; }
    }
}
