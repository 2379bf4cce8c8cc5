/*
 * Declares the lens type choices and the contract for storing, loading and saving the face
 * detection configuration, including the OpenCvSharp Mat access to the Mtx and Dist data and the
 * selected detection model index.
 */
using OpenCvSharp;


namespace FaceDetectionSetup.Mvvm.ViewExecutors
{
    public enum ELensDiameter
    {
        /// <summary>
        /// FiftyMm is value 0, so default(ELensDiameter) is FiftyMm.
        /// </summary>
        FiftyMm,
        SeventyFiveMm,
        Custom
    }

    public interface IFaceDetectionSettingsHolder
    {
        FaceDetectionConfig GetFaceDetectionConfig();
        void SetFaceDetectionConfig(FaceDetectionConfig faceDetectionConfig);
        /// <summary>
        /// The file to save is chosen from the mirror serial number, while the TryToLoad methods
        /// take an explicit file or path. They report failure by returning false.
        /// </summary>
        void SaveFaceDetectionConfigIntoFile(string mirrorSerialNumber);
        bool TryToLoadAutofocusParameters(string file);
        bool TryToLoadFaceDetectionConfig(string file);

        bool TryToLoadMatrix(string path);
        void SetMtx(Mat mtx);
        Mat GetMtx();
        void SetDist(Mat dist);
        Mat GetDist();
        int GetSelectedFaceDetectionModel();
        void SetSelectedFaceDetectionModel(int modelIndex);
        void SetDefaultFaceDetectionConfig(bool isGenIcam, bool isMrE3);
        NominalFaceDistanceCalibration GetNominalFaceDistanceCalibration50mm();
    }
}
