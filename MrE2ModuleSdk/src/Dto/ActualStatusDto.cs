namespace MrE2ModuleSdk.Dto
{
    /// <summary>
    /// Mirror temperature and the actual output of both axes, read in one message.
    /// </summary>
    public class ActualStatusDto
    {
        public ActualStatusDto(int temperatureDevice, float outputStageCurrentX, float outputStageCurrentY,
            float outputOpticalFeedbackX, float outputOpticalFeedbackY, float outputAngleX, float outputAngleY)
        {
            TemperatureDevice = temperatureDevice;
            OutputStageCurrentX = outputStageCurrentX;
            OutputStageCurrentY = outputStageCurrentY;
            OutputOpticalFeedbackX = outputOpticalFeedbackX;
            OutputOpticalFeedbackY = outputOpticalFeedbackY;
            OutputAngleX = outputAngleX;
            OutputAngleY = outputAngleY;
        }

        public int TemperatureDevice { get; }
        public float OutputStageCurrentX { get; }
        public float OutputStageCurrentY { get; }
        public float OutputOpticalFeedbackX { get; }
        public float OutputOpticalFeedbackY { get; }
        public float OutputAngleX { get; }
        public float OutputAngleY { get; }
    }
}
