/*
 * Top-level settings object that combines four stages: input signal, input conditioning, control
 * mode and output. Each stage is split into X and Y channels.
 */
using System;

namespace MrE2Module.Dto
{
    public class MrE2ConfigFile
    {
        public MrE2ConfigFile(ConfigFileInputSignalStage inputSignalStage, ConfigFileInputConditioningStage inputConditioningStage, ConfigFileControlModeStage controlModeStage, ConfigFileOutputStage outputStage)
        {
            InputSignalStage = inputSignalStage;
            InputConditioningStage = inputConditioningStage;
            ControlModeStage = controlModeStage;
            OutputStage = outputStage;
        }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned through its setter.
        /// </summary>
        public Version ApplicationVersion { get; set; }
        public ConfigFileInputSignalStage InputSignalStage { get; set; }
        public ConfigFileInputConditioningStage InputConditioningStage { get; set; }
        public ConfigFileControlModeStage ControlModeStage { get; set; }
        public ConfigFileOutputStage OutputStage { get; set; }
    }
}
