/*
 * Widget model that holds one set of status readings: a mirror temperature as an integer, plus
 * paired X/Y floats for output stage current, optical feedback and angle. The constructor passes
 * the action menu items to the base model and copies each reading into a settable property, so
 * callers can later overwrite single values in place.
 */
using GeneralModuleUi.Mvvm.Module.Model;

namespace MrE2Module.Mvvm.Models
{
    public class ActualStatusWidgetModel : AbstractWidgetModel
    {
        public ActualStatusWidgetModel(
            ActionButtonContextMenuItem[] actionList,
            int mirrorTemperature,
            float outputStageCurrentX,
            float outputStageCurrentY,
            float outputOpticalFeedbackX,
            float outputOpticalFeedbackY,
            float outputAngleX,
            float outputAngleY) : base(actionList)
        {
            MirrorTemperature = mirrorTemperature;
            OutputStageCurrentX = outputStageCurrentX;
            OutputStageCurrentY = outputStageCurrentY;
            OutputOpticalFeedbackX = outputOpticalFeedbackX;
            OutputOpticalFeedbackY = outputOpticalFeedbackY;
            OutputAngleX = outputAngleX;
            OutputAngleY = outputAngleY;
        }

        public int MirrorTemperature { get; set; }
        public float OutputStageCurrentX { get; set; }
        public float OutputStageCurrentY { get; set; }
        public float OutputOpticalFeedbackX { get; set; }
        public float OutputOpticalFeedbackY { get; set; }
        public float OutputAngleX { get; set; }
        public float OutputAngleY { get; set; }
    }
}
