/*
 * Plain data holders for the face detection configuration. FaceDetectionConfig bundles the four
 * calibration groups: camera, nominal face distance, autofocus and mirror. Each group is a class
 * with public setters filled from its constructor, with no validation or copying. Settings holders
 * and models pass these objects around and change them in place.
 */
namespace FaceDetectionSetup.Mvvm.ViewExecutors
{
    /// <summary>
    /// The four parts are held by reference. Changing a part through one config changes it for
    /// every holder of the same object.
    /// </summary>
    public class FaceDetectionConfig
    {
        public CameraCalibration CameraCalibration { get; set; }
        public NominalFaceDistanceCalibration NominalFaceDistance { get; set; }
        public AutofocusCalibration AutofocusCalibration { get; set; }
        public MirrorCalibration MirrorCalibration { get; set; }

        public FaceDetectionConfig(CameraCalibration cameraCalibration, NominalFaceDistanceCalibration nominalFaceDistance, AutofocusCalibration autofocusCalibration, MirrorCalibration mirrorCalibration)
        {
            CameraCalibration = cameraCalibration;
            NominalFaceDistance = nominalFaceDistance;
            AutofocusCalibration = autofocusCalibration;
            MirrorCalibration = mirrorCalibration;
        }
    }

    /// <summary>
    /// The constructor stores the values exactly as given. No range or sign is enforced, and the
    /// setters allow later edits.
    /// </summary>
    public class MirrorCalibration
    {
        public double P { get; set; }
        public double I { get; set; }
        public double D { get; set; }
        public float CameraMirrorOffsetX { get; set; }
        public float CameraMirrorOffsetY { get; set; }

        public MirrorCalibration(double p, double i, double d, float cameraMirrorOffsetX, float cameraMirrorOffsetY)
        {
            P = p;
            I = i;
            D = d;
            CameraMirrorOffsetX = cameraMirrorOffsetX;
            CameraMirrorOffsetY = cameraMirrorOffsetY;
        }
    }

    /// <summary>
    /// Nothing checks that the sweep deltas are positive or how StartDiopter relates to EndDiopter,
    /// so any values passed in are kept.
    /// </summary>
    public class AutofocusCalibration
    {
        /// <summary>
        /// SettleTime is an int, while every other autofocus value is a float.
        /// </summary>
        public int SettleTime { get; set; }
        public float StartDiopter { get; set; }
        public float EndDiopter { get; set; }
        public float CoarseSweepDelta { get; set; }
        public float FineSweepDelta { get; set; }

        public AutofocusCalibration(int settleTime, float startDiopter, float endDiopter, float coarseSweepDelta, float fineSweepDelta)
        {
            SettleTime = settleTime;
            StartDiopter = startDiopter;
            EndDiopter = endDiopter;
            CoarseSweepDelta = coarseSweepDelta;
            FineSweepDelta = fineSweepDelta;
        }
    }

    /// <summary>
    /// Mtx and Dist are plain arrays here. IFaceDetectionSettingsHolder exposes the same data as
    /// OpenCvSharp Mat through its SetMtx, GetMtx, SetDist and GetDist methods.
    /// </summary>
    public class CameraCalibration
    {
        public double[] Mtx { get; set; }
        public double[] Dist { get; set; }
        public double ExposureTime { get; set; }

        /// <summary>
        /// The array references are stored without copying, so a caller who later changes the
        /// passed array also changes this calibration.
        /// </summary>
        public CameraCalibration(double[] mtx, double[] dist, double exposureTime)
        {
            Mtx = mtx;
            Dist = dist;
            ExposureTime = exposureTime;
        }
    }

    /// <summary>
    /// FaceDetectionSettingsModel creates this with every number 0 and LensType set to FiftyMm as
    /// its starting state.
    /// </summary>
    public class NominalFaceDistanceCalibration
    {
        public double FovScale { get; set; }
        public double NominalFaceHeight { get; set; }
        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public ELensDiameter LensType { get; set; }

        public NominalFaceDistanceCalibration(double fovScale, double nominalFaceHeight, double a, double b, double c, ELensDiameter lensType)
        {
            FovScale = fovScale;
            NominalFaceHeight = nominalFaceHeight;
            A = a;
            B = b;
            C = c;
            LensType = lensType;
        }
    }
}
