/*
 * Holds an offset and a scale as two floats, stored exactly as passed to the constructor.
 */
namespace MrE2Module.Dto
{
    public class ConfigFileInputConditioningOffsetAndScaling
    {
        public ConfigFileInputConditioningOffsetAndScaling(float offset, float scale)
        {
            Offset = offset;
            Scale = scale;
        }

        public float Offset { get; set; }
        public float Scale { get; set; }
    }
}
