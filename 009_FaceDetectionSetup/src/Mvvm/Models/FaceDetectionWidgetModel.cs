/*
 * Widget state for the face detection view: live images from the wide and mirror cameras, the
 * enable flags for autofocus, face detection and nominal-distance focus, the settings panel state,
 * and the measured distance and diopter readings.
 */
using FaceDetectionSetup.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.Model;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace FaceDetectionSetup.Mvvm.Models
{
    public class FaceDetectionWidgetModel : AbstractWidgetModel
    {
        public ImageSource LiveViewImage { get; set; }
        public ImageSource LiveViewImageMirror { get; set; }
        public bool AutofocusEnabled { get; set; }
        public bool FaceDetectionEnabled { get; set; }
        public bool IsGenIcam { get; set; }
        public double CalculatedDistance { get; set; }
        public bool SettingsOpen { get; set; }
        public bool SettingsUpdateEnabled { get; set; }
        public bool NominalFaceDistanceFocusEnabled { get; set; }
        public float Diopter { get; set; }

        /// <summary>
        /// The constructor takes BitmapSource values, but the properties are ImageSource, so later
        /// assignments may use any ImageSource.
        /// </summary>
        public FaceDetectionWidgetModel(ActionButtonContextMenuItem[] actionList, 
            BitmapSource liveViewImage = null, 
            BitmapSource liveViewImageMirror = null, 
            bool faceDetectionEnabled = false,
            bool settingsOpen = false,
            bool nominalFaceDistanceFocusEnabled = false
            ) : base(actionList)
        {
            LiveViewImage = liveViewImage;
            LiveViewImageMirror = liveViewImageMirror;
            FaceDetectionEnabled = faceDetectionEnabled;
            SettingsOpen = settingsOpen;
            NominalFaceDistanceFocusEnabled = nominalFaceDistanceFocusEnabled;
            // SettingsUpdateEnabled always starts false. AutofocusEnabled, IsGenIcam,
            // CalculatedDistance and Diopter keep their defaults of false and 0.
            SettingsUpdateEnabled = false;
        }
    }
}
