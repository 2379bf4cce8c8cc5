/*
 * Carries one reading of status values for a widget: the mirror temperature as an int, and four
 * floats for output-stage current and optical feedback on X and Y.
 */
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2ModuleSdk.Dto;
using MrE2ModuleSdk.Device;

namespace MrE2Module.Redux.Actions
{

    public class ActualStatusUpdateStatusAction : IWidgetAction
    {
        /// <summary>
        /// Parameters run current X, current Y, feedback X, feedback Y; all four share the float
        /// type, so swapping two of them at a call site still compiles.
        /// </summary>
        public ActualStatusUpdateStatusAction(WidgetId widgetId, int mirrorTemperature, float outputStageCurrentX, float outputStageCurrentY, float outputOpticalFeedbackX, float outputOpticalFeedbackY)
        {
            WidgetId = widgetId;
            MirrorTemperature = mirrorTemperature;
            OutputStageCurrentX = outputStageCurrentX;
            OutputStageCurrentY = outputStageCurrentY;
            OutputOpticalFeedbackX = outputOpticalFeedbackX;
            OutputOpticalFeedbackY = outputOpticalFeedbackY;
        }

        public WidgetId WidgetId { get; set; }
        public int MirrorTemperature { get; set; }
        public float OutputStageCurrentX { get; set; }
        public float OutputStageCurrentY { get; set; }
        public float OutputOpticalFeedbackX { get; set; }
        public float OutputOpticalFeedbackY { get; set; }
    }
}
