/*
 * Declares storage for a mirror calibration config and two OpenCV Mat values, mtx and dist. It
 * supports get, set, default, loading from files and saving by mirror serial number, and the Try
 * methods report load success as a bool.
 */
using OpenCvSharp;
using Newtonsoft.Json;

namespace FoVSetupSetup.Mvvm.ViewExecutors
{
    public interface IMirrorCalibrationConfigHolder
    {
        MirrorCalibrationConfig GetFoVSetupConfig();
        void SetFoVSetupConfig(MirrorCalibrationConfig mirrorCalibrationConfig);
        void SaveFoVSetupConfigIntoFile(string mirrorSerialNumber);
        bool TryToLoadFoVSetupConfig(string file);
        bool TryToLoadMatrix(string path);
        void SetMtx(Mat mtx);
        Mat GetMtx();
        void SetDist(Mat dist);
        Mat GetDist();
        void SetDefaultFoVSetupConfig();
    }
}
