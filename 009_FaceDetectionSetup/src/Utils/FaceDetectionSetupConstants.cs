/*
 * Shared ids, file-name patterns and defaults for the face-detection setup.
 */
namespace FaceDetectionSetup.Utils;

public static class FaceDetectionSetupConstants
{
    public const int LoadAutofocusCalibrationId = 98;
    public const int LoadCameraMatrixId = 99;
    public const int LoadCalibrationJson = 100;
    public const int ResetDefaultConfig = 101;
    /// <summary>
    /// {0} is a format placeholder that must be filled, for example with string.Format, before the
    /// name is used.
    /// </summary>
    public static string FaceDetectionCalibrationFilePath = "face_detection_config({0}).json";
    public static string CalibrationLocalPath = @"\Velrolio\Velrolio Cockpit\FaceDetection\";
    public const double DefaultExposureTime = 50000d;
}
