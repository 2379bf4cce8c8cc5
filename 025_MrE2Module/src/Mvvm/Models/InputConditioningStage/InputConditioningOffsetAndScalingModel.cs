using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.InputConditioningStage
{
    /// <summary>
    /// This is the model bound to the UI, that contains all information for inputCondition/OffsetAndScaling.
    /// </summary>
    public class InputConditioningOffsetAndScalingModel : AbstractSeparateChannelsModel
    {
        /// <summary>
        /// Dimensioning of values is not set.
        /// </summary>
        public InputConditioningOffsetAndScalingAxisModel ValuesForAxis { get; set; }
        
        /// <summary>
        /// Per-axis real-time flag for this block, kept separately from
        /// InputConditioningModel.IsRealTime.
        /// </summary>
        public bool IsRealTimeInputEnabled { get; set; }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public InputConditioningOffsetAndScalingModel(
            InputConditioningOffsetAndScalingAxisModel valuesForAxis
            , bool isRealTimeInputEnabled)
        {
            // Stored as given, so a null argument leaves ValuesForAxis null.
            ValuesForAxis = valuesForAxis;
            IsRealTimeInputEnabled = isRealTimeInputEnabled;
        }
    }
}
