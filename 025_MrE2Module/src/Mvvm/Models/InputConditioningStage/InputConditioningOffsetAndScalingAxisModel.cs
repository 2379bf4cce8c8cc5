/*
 * Holds one axis's offset and scale as floats. Both are set by the constructor and can be changed
 * afterwards.
 */
namespace MrE2Module.Mvvm.Models.InputConditioningStage
{
    /// <summary>
    /// Contains Values for a specific Axis.
    /// </summary>
    public class InputConditioningOffsetAndScalingAxisModel
    {
        public float Offset { get; set; }
        public float Scale { get; set; }

        public InputConditioningOffsetAndScalingAxisModel(float offset, float scale)
        {
            Offset = offset;
            Scale = scale;
        }
    }
}
