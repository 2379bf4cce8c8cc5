/*
 * UI model for one channel's linear output stage. It holds four float limits and a real-time input
 * flag, and the constructor copies each one in without range checks.
 */
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.OutputStage
{
    /// <summary>
    /// This is the model bound to the UI, that contains all information for outputSignal/LinearOutputStage.
    /// </summary>
    public class OutputSignalLinearOutputStageModel : AbstractSeparateChannelsModel
    {
        public bool IsRealTimeInputEnabled { get; set; }
        public float CurrentLimit { get; set; }
        public float AverageLimitPeriod { get; set; }
        public float AverageLimitSum { get; set; }
        public float CooldownPeriod { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OutputSignalLinearOutputStageModel(
            float currentLimit
            , float averageLimitPeriod
            , float averageLimitSum
            , float cooldownPeriod
            , bool isRealTimeInputEnabled)
        {
            // The constructor takes averageLimitSum before cooldownPeriod, the reverse of the
            // config-file linear output stage. Any mapping between the two must therefore pair the
            // values by name, not by position.
            CurrentLimit = currentLimit;
            IsRealTimeInputEnabled = isRealTimeInputEnabled;
            AverageLimitPeriod = averageLimitPeriod;
            AverageLimitSum = averageLimitSum;
            CooldownPeriod = cooldownPeriod;
        }
    }
}
