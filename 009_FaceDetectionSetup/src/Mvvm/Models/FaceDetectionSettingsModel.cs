/*
 * Widget model for face detection settings: calibration offsets, the nominal face distance
 * calibration and the selected detection model index.
 */
using FaceDetectionSetup.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.Model;

namespace FaceDetectionSetup.Mvvm.Models
{
    public class FaceDetectionSettingsModel : AbstractWidgetModel
    {
        public double CalibrationOffsetX {  get; set; }
        public double CalibrationOffsetY {  get; set; }
        public NominalFaceDistanceCalibration NominalFaceDistanceCalibration { get; set; }
        public int SelectedFaceDetectionModel { get; set; }

        /// <summary>
        /// Offsets and all calibration numbers start at zero with the 50 mm lens type.
        /// SelectedFaceDetectionModel keeps the int default of 0.
        /// </summary>
        public FaceDetectionSettingsModel(params ActionButtonContextMenuItem[] actionList) : base(actionList) 
        {
            CalibrationOffsetX = 0;
            CalibrationOffsetY = 0;
            NominalFaceDistanceCalibration = new NominalFaceDistanceCalibration(0, 0, 0, 0, 0, ELensDiameter.FiftyMm);
        }
    }
}
