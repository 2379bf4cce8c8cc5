using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.InputConditioningStage
{
    /// <summary>
    /// This is the model bound to the UI.
    /// </summary>
    public class InputConditioningModel : AbstractWidgetModel
    {
        /// <summary>
        /// Contains all inputCondition names.
        /// </summary>
        public ImmutableList<string> InputConditionings { get; set; }
        
        /// <summary>
        /// Stored as given; nothing here checks that these names occur in InputConditionings.
        /// </summary>
        public string SelectedConditioningX { get; set; }
        public string SelectedConditioningY { get; set; }
        
        /// <summary>
        /// Settings of "offset and scaling" for Axis X.
        /// </summary>
        public InputConditioningOffsetAndScalingModel OffsetAndScalingX { get; set; }
        
        /// <summary>
        /// Settings of "offset and scaling" for Axis Y.
        /// </summary>
        public InputConditioningOffsetAndScalingModel OffsetAndScalingY { get; set; }
        
        public bool IsRealTime { get; set; }
        
        public InputConditioningModel(ActionButtonContextMenuItem[] actionList
            ,ImmutableList<string> inputConditionings
            , string selectedConditioningX
            , string selectedConditioningY
            , bool isRealTime) : base(actionList)
        {
            // OffsetAndScalingX and OffsetAndScalingY are not set here; callers assign them after
            // construction.
            InputConditionings = inputConditionings;
            SelectedConditioningX = selectedConditioningX;
            SelectedConditioningY = selectedConditioningY;
            IsRealTime = isRealTime;
        }

        /// <summary>
        /// Any axis other than EAxis.X yields the Y model. Either result is null until assigned,
        /// because the constructor does not set them.
        /// </summary>
        public InputConditioningOffsetAndScalingModel GetOffsetAndScalingModel(EAxis axis)
        {
            return axis == EAxis.X ? OffsetAndScalingX : OffsetAndScalingY;
        }
    }
}
