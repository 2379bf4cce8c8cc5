/*
 * Holds one channel's linear output stage limits as four floats.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileOutputSignalLinearOutputStage
    {
        /// <summary>
        /// The constructor takes cooldownPeriod before averageLimitSum.
        /// OutputSignalLinearOutputStageModel takes them the other way round, so any mapping
        /// between the two must match by name.
        /// </summary>
        public ConfigFileOutputSignalLinearOutputStage(float currentLimit, float averageLimitPeriod, float cooldownPeriod, float averageLimitSum)
        {
            CurrentLimit = currentLimit;
            AverageLimitPeriod = averageLimitPeriod;
            CooldownPeriod = cooldownPeriod;
            AverageLimitSum = averageLimitSum;
        }

        public float CurrentLimit { get; set; }
        public float AverageLimitPeriod { get; set; }
        public float CooldownPeriod { get; set; }
        public float AverageLimitSum { get; set; }
    }
}
