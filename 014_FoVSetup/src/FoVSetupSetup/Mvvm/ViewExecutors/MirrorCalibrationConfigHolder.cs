/*
 * Keeps the calibration state for a camera and mirror setup: a JSON-serializable config object, an
 * OpenCV camera matrix and distortion row, and a selected model index. The config lives in a
 * static field, so every instance shares it, while the two matrices and the index belong to each
 * instance. The config is filled by SetDefaultFoVSetupConfig, SetFoVSetupConfig or
 * TryToLoadFoVSetupConfig, and SaveFoVSetupConfigIntoFile writes it back to a file named after a
 * serial number. The matrices are replaced by SetMtx, SetDist or TryToLoadMatrix, and nothing here
 * keeps them in step with the config's arrays. File and parse errors are logged and swallowed, and
 * the Try methods report them only through their bool results.
 */
using GeneralModuleUi.Services;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OpenCvSharp;
using LorsaLix.Services;
using System.Globalization;
using System.IO;
using System.Reflection;
using FoVSetup.Utils;
using Unity;

namespace FoVSetupSetup.Mvvm.ViewExecutors
{
    public class MirrorCalibrationConfigHolder : IMirrorCalibrationConfigHolder
    {

        /// <summary>
        /// Start as a 3x3 and a 1x5 matrix of doubles holding the same numbers as the default
        /// config in SetDefaultFoVSetupConfig, so GetMtx and GetDist return usable data before any
        /// load.
        /// </summary>
        private Mat Mtx = Mat.FromPixelData(3, 3, MatType.CV_64FC1, new double[] {1193.12107, 0, 709.346687, 0, 1200.4348, 1044.16969, 0, 0, 1});
        private Mat Dist = Mat.FromPixelData(1, 5, MatType.CV_64FC1, new double[] {-0.12396824, 0.17935299, 0.00127596, 0.00091092, -0.12527059});

        private static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodInfo.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Static, so a value set through one instance is seen by all; it is null until a setting
        /// or loading method runs, and GetFoVSetupConfig returns that null.
        /// </summary>
        private static MirrorCalibrationConfig? _mirrorCalibrationConfig;
        private int _selectedFoVSetupModel;

        public MirrorCalibrationConfig GetFoVSetupConfig()
        {
            return _mirrorCalibrationConfig;
        }

        public void SetFoVSetupConfig(MirrorCalibrationConfig mirrorCalibrationConfig)
        {
            _mirrorCalibrationConfig = mirrorCalibrationConfig;
        }

        public void SetMtx(Mat mtx)
        {
            Mtx = mtx;
        }

        public Mat GetMtx()
        {
            return Mtx;
        }

        public void SetDist(Mat dist)
        {
            Dist = dist;
        }

        public Mat GetDist()
        {
            return Dist;
        }

        public int GetSelectedFoVSetupModel()
        {
            return _selectedFoVSetupModel;
        }

        public void SetSelectedFoVSetupModel(int modelIndex)
        {
            _selectedFoVSetupModel = modelIndex;
        }

        /// <summary>
        /// Filled by Unity property injection; if the container has not set it,
        /// SaveFoVSetupConfigIntoFile throws inside its try block and only logs.
        /// </summary>
        [Dependency]
        public IFileSystemProviderManager FileSystemProviderManager { protected get; set; }

        public void SaveFoVSetupConfigIntoFile(string serialNumber)
        {
            try
            {
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + FovSetupConstants.MirrorCalibrationLocalPath))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + FovSetupConstants.MirrorCalibrationLocalPath);
                }

                // The path is the roaming application data folder plus the calibration folder
                // constant, plus the file name constant formatted with the serial number.
                string localFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + FovSetupConstants.MirrorCalibrationLocalPath + string.Format(FovSetupConstants.MirrorCalibrationConfigFilePath,serialNumber);

                // If no config was set, Newtonsoft writes the JSON literal null.
                string json = JsonConvert.SerializeObject(_mirrorCalibrationConfig, Formatting.Indented);

                FileSystemProviderManager.WriteToFile(localFilePath, json);
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so callers cannot tell a failed save from a
                // successful one.
                Logger.LogError(ex, "Exception in {Component}. Message: {Message}", new object[]
                {
                    GetType().Name,
                    ex.Message
                });
            }
        }

        public bool TryToLoadFoVSetupConfig(string file)
        {
            try
            {
                using (StreamReader r = new StreamReader(file))
                {
                    // The stored config is replaced only after deserialization returns, so a throw
                    // leaves the old one in place; true means only that nothing threw, since the
                    // result is stored without a null check.
                    _mirrorCalibrationConfig = JsonConvert.DeserializeObject<MirrorCalibrationConfig>(r.ReadToEnd());
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Exception in {Component}. Message: {Message}", new object[]
                {
                    GetType().Name,
                    ex.Message
                });
            }
            return false;
        }

        public bool TryToLoadMatrix(string path)
        {
            try
            {
                using StreamReader r = new StreamReader(path);
                // Expects two comma-separated lines: nine values for the 3x3 matrix, filled row by
                // row, then five distortion values. For example "1,0,2,0,1,3,0,0,1" gives rows
                // [1,0,2], [0,1,3], [0,0,1]. A missing line returns false without logging.
                string[] mtxLine = r.ReadLine()?.Split(',');
                string[] distLine = r.ReadLine()?.Split(',');
                if (mtxLine != null && distLine != null)
                {
                    // Parsing uses the invariant culture, so values use a period as decimal
                    // separator whatever the machine locale.
                    var mtxData = mtxLine.Select(value => double.Parse(value.Trim(' '), CultureInfo.InvariantCulture)).ToArray();
                    var distData = distLine.Select(value => double.Parse(value.Trim(' '), CultureInfo.InvariantCulture)).ToArray();

                    // Both matrices are replaced together or not at all; wrong counts leave the
                    // previous values in place. A value that does not parse throws a
                    // FormatException, which is logged below.
                    if (mtxData.Count() == 9 && distData.Count() == 5)
                    {
                        Mtx = Mat.FromPixelData(3, 3, MatType.CV_64FC1, mtxData);
                        Dist = Mat.FromPixelData(1, 5, MatType.CV_64FC1, distData);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Exception in {Component}. Message: {Message}", new object[]
                {
                    GetType().Name,
                    ex.Message
                });
            }

            return false;
        }

        public void SetDefaultFoVSetupConfig()
        {
            // Builds a new config with the same camera numbers as the Mtx and Dist field defaults
            // and fixed mirror offsets; this instance's matrices are left unchanged.
            var cameraCalibration = new CameraCalibration([1193.12107, 0, 709.346687, 0, 1200.4348, 1044.16969, 0, 0, 1], [-0.12396824, 0.17935299, 0.00127596, 0.00091092, -0.12527059]);
            var mirrorCalibration = new MirrorCalibration(0.1f, -0.03f);
            _mirrorCalibrationConfig = new MirrorCalibrationConfig(cameraCalibration, mirrorCalibration);
        }
    }

    /// <summary>
    /// With no parameterless constructor, Newtonsoft builds this class through its constructor,
    /// matching parameter names to JSON property names.
    /// </summary>
    public class MirrorCalibrationConfig
    {

        public MirrorCalibrationConfig(CameraCalibration cameraCalibration, MirrorCalibration mirrorCalibration)
        {
            CameraCalibration = cameraCalibration;
            MirrorCalibration = mirrorCalibration;
        }

        public CameraCalibration CameraCalibration { get; set; }
        public MirrorCalibration MirrorCalibration { get; set; }
    }

    public class MirrorCalibration
    {
        public MirrorCalibration(float cameraMirrorOffsetX, float cameraMirrorOffsetY)
        {
            CameraMirrorOffsetX = cameraMirrorOffsetX;
            CameraMirrorOffsetY = cameraMirrorOffsetY;
        }

        public float CameraMirrorOffsetX { get; set; }
        public float CameraMirrorOffsetY { get; set; }
    }

    /// <summary>
    /// Plain double arrays, 9 and 5 long in the defaults, so the JSON holds number lists rather
    /// than OpenCV matrices.
    /// </summary>
    public class CameraCalibration
    {
        public CameraCalibration(double[] mtx, double[] dist)
        {
            Mtx = mtx;
            Dist = dist;
        }

        public double[] Mtx { get; set; }
        public double[] Dist { get; set; }
    }
}
