/*
 * Holds the face detection settings: a 3x3 and a 1x5 double OpenCV Mat that start from fixed
 * values, a selected model index, and a FaceDetectionConfig kept in a static field, so every
 * instance reads and writes the same config. That config stays null until
 * SetDefaultFaceDetectionConfig, TryToLoadFaceDetectionConfig or SetFaceDetectionConfig fills it,
 * and TryToLoadAutofocusParameters and SaveFaceDetectionConfigIntoFile work on whatever is there.
 * The save and load methods catch any exception, log it and report failure through their bool
 * result (or just return, for saving) instead of throwing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using FaceDetectionSetup.Utils;
using GeneralModuleUi.Services;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OpenCvSharp;
using LorsaLix.Services;
using Unity;

namespace FaceDetectionSetup.Mvvm.ViewExecutors;

public class FaceDetectionSettingsHolder : IFaceDetectionSettingsHolder
{
    /// <summary>
    /// The Mats are built here, so GetMtx and GetDist return the built-in values until
    /// TryToLoadMatrix or a setter replaces them.
    /// </summary>
    public FaceDetectionSettingsHolder()
    {
        Mtx = CreateDefaultMtx();
        Dist = CreateDefaultDist();
    }
    
    private static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private OpenCvSharp.Mat Mtx;
    private OpenCvSharp.Mat Dist;
    /// <summary>
    /// Static, unlike the Mats and the model index, so a config loaded or defaulted through one
    /// instance is what every other instance returns.
    /// </summary>
    private static FaceDetectionConfig _faceDetectionConfig;
    /// <summary>
    /// Not part of FaceDetectionConfig, so it is never written by SaveFaceDetectionConfigIntoFile
    /// and resets to 0 with each new instance.
    /// </summary>
    private int _selectedFAceDetectionModel;
    /// <summary>
    /// SetDefaultFaceDetectionConfig puts this same object into each default config, so changing
    /// its members in place would change it for every later default too.
    /// </summary>
    private static NominalFaceDistanceCalibration _nominalFaceDistanceCalibration50mm = new NominalFaceDistanceCalibration(0.05470, 220, 1488.72, -0.506, -350.594, ELensDiameter.FiftyMm);

    private static Mat CreateDefaultMtx()
    {
        // EnsureLoaded runs before any Mat is created, here and in TryToLoadMatrix.
        GenICamModuleSdk.Utils.OpenCvSharpNativeLibraryLoader.EnsureLoaded();
        return Mat.FromPixelData(3, 3, MatType.CV_64F,
            new double[] { 947.11605809, 0, 941.33865806, 0, 953.08913443, 561.57829238, 0, 0, 1 });
    }
    private static Mat CreateDefaultDist()
    {
        GenICamModuleSdk.Utils.OpenCvSharpNativeLibraryLoader.EnsureLoaded();
        return Mat.FromPixelData(1, 5, MatType.CV_64F,
            new double[] { -0.355376284, 0.11952200, 0.000006764382, -0.00141059029, -0.0169155365 });
    }

    public FaceDetectionConfig GetFaceDetectionConfig()
    {
        return _faceDetectionConfig;
    }
    
    public void SetFaceDetectionConfig(FaceDetectionConfig faceDetectionConfig)
    {
        _faceDetectionConfig = faceDetectionConfig;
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
    
    public int GetSelectedFaceDetectionModel()
    {
        return _selectedFAceDetectionModel;
    }

    public void SetSelectedFaceDetectionModel(int modelIndex)
    {
        _selectedFAceDetectionModel = modelIndex;
    }
    
    [Dependency]
    public IFileSystemProviderManager FileSystemProviderManager { protected get; set; }
    
    public void SaveFaceDetectionConfigIntoFile(string serialNumber)
    {
        try
        {
            // The folder is made first because the file write below targets a path inside it.
            if(!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + FaceDetectionSetupConstants.CalibrationLocalPath))
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + FaceDetectionSetupConstants.CalibrationLocalPath);
            }
            
            // Plain string concatenation, so CalibrationLocalPath must carry its own separators;
            // the file name comes from formatting the constant with the serial number.
            var filePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + FaceDetectionSetupConstants.CalibrationLocalPath + string.Format(FaceDetectionSetupConstants.FaceDetectionCalibrationFilePath, serialNumber);
            var outputString =  JsonConvert.SerializeObject(_faceDetectionConfig, Newtonsoft.Json.Formatting.Indented);
            // FileSystemProviderManager is set by the Unity container through the Dependency
            // property, so this call needs the holder to have been resolved from the container.
            FileSystemProviderManager.WriteToFile(filePath, outputString);
            
        }
        catch (Exception ex)
        {
            // Failures are only logged; the caller is not told whether the file was written.
            Logger.LogError(ex, "Exception in {Component}. Message: {Message}", new[] { GetType().Name, ex.Message });
        }
    }

    public bool TryToLoadAutofocusParameters(string file)
    {
        try
        {
            using var reader = new StreamReader(file);
                
            var dataMtx = reader.ReadLine();
            // Only the first line is read, and it must split into exactly five comma-separated
            // fields, or the method returns false and leaves the config unchanged.
            var array = dataMtx?.Split(',');
            if(array!=null && array.Length == 5)
            {
                // Parsing uses the invariant culture, so values use a period as decimal
                // separator whatever the machine locale.
                var maxInterval =  int.Parse(array[0].Trim(' '), CultureInfo.InvariantCulture);
                // The first field must be an integer and the other four floats, for example "10,
                // -0.5, 3, 0.6, 0.1" gives maxInterval 10 and the four diopter values -0.5, 3, 0.6
                // and 0.1; a field that does not parse throws and ends in false.
                var minPowerlineInDiopter = float.Parse(array[1].Trim(' '), CultureInfo.InvariantCulture);
                var maxPowerlineInDiopter = float.Parse(array[2].Trim(' '), CultureInfo.InvariantCulture);
                var topCutOffInDiopter = float.Parse(array[3].Trim(' '), CultureInfo.InvariantCulture);
                var bottomCutOffInDiopter = float.Parse(array[4].Trim(' '), CultureInfo.InvariantCulture);
                // Writes into the shared static config, so it must have been set before this call;
                // if it is still null the call throws, is logged, and the method returns false.
                _faceDetectionConfig.AutofocusCalibration = new AutofocusCalibration(maxInterval, minPowerlineInDiopter, maxPowerlineInDiopter, topCutOffInDiopter, bottomCutOffInDiopter);
                    
                return true;
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Exception in {Component}. Message: {Message}", new[] { GetType().Name, ex.Message });
        }

        return false;
    }

    public bool TryToLoadFaceDetectionConfig(string file)
    {
        try
        {
            using var reader = new StreamReader(file);
            var json = reader.ReadToEnd();
            // The whole file is read as JSON and replaces the shared config outright, dropping any
            // values set earlier.
            var config = JsonConvert.DeserializeObject<FaceDetectionConfig>(json);
            _faceDetectionConfig = config;
                    
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Exception in {Component}. Message: {Message}", new[] { GetType().Name, ex.Message });
        }

        return false;
    }
    
    public bool TryToLoadMatrix(string path)
    {
        try
        {
            using var reader = new StreamReader(path);
            
            // Expects the 3x3 values on the first line and the five values on the second; a file
            // with fewer than two lines returns false.
            var dataMtx = reader.ReadLine();
            var arrayMtx = dataMtx?.Split(',');
            var dataDist = reader.ReadLine();
            var arrayDist = dataDist?.Split(',');
            
            if (arrayMtx != null && arrayDist != null)
            {
                // Trim only strips spaces, so fields like " 0.5" parse, but any other text throws
                // and the method returns false.
                var mtx = arrayMtx.Select(value => double.Parse(value.Trim(' '), CultureInfo.InvariantCulture))
                    .ToArray();
                var dist = arrayDist.Select(value => double.Parse(value.Trim(' '), CultureInfo.InvariantCulture))
                    .ToArray();
                // Both counts must match before anything is assigned, so a file with for example
                // eight values on its first line keeps the current Mats unchanged.
                if (mtx.Count() == 9 && dist.Count() == 5)
                {
                    GenICamModuleSdk.Utils.OpenCvSharpNativeLibraryLoader.EnsureLoaded();
                    
                    Mtx = OpenCvSharp.Mat.FromPixelData(3, 3, MatType.CV_64F, mtx);
                    Dist = OpenCvSharp.Mat.FromPixelData(1, 5, MatType.CV_64F, dist);
                    
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Exception in {Component}. Message: {Message}", new[] { GetType().Name, ex.Message });
        }

        return false;
    }
    
    public NominalFaceDistanceCalibration GetNominalFaceDistanceCalibration50mm()
    {
        return _nominalFaceDistanceCalibration50mm;
    }
    

    /// <summary>
    /// Builds a fresh config from fixed values, replacing any loaded one: isGenIcam picks the
    /// camera set, isMrE3 picks the mirror set.
    /// </summary>
    public void SetDefaultFaceDetectionConfig(bool isGenIcam, bool isMrE3)
    {
        CameraCalibration cameraCalibration;
        if(isGenIcam)
        {
            cameraCalibration = new CameraCalibration(new[] { 1193.12107, 0, 709.346687, 0, 1200.4348, 1044.16969, 0, 0, 1 },
                new[] { -0.12396824, 0.17935299, 0.00127596, 0.00091092, -0.12527059 }, 50000);
        }
        else
        {
            // The same values that CreateDefaultMtx and CreateDefaultDist put into the Mats.
            cameraCalibration = new CameraCalibration(new[] { 947.11605809, 0, 941.33865806, 0, 953.08913443, 561.57829238, 0, 0, 1 },
                new[] { -0.355376284, 0.11952200, 0.000006764382, -0.00141059029, -0.0169155365 }, 50000);
        }
        
        MirrorCalibration mirrorCalibration;
        if(isMrE3)
        {
            mirrorCalibration =  new MirrorCalibration(15, 200, 0.05, 0f, 0f);
        }
        else
        {
            mirrorCalibration = new MirrorCalibration(20, 0, 800, 0.1f, -0.03f);
        }
        
        // The autofocus values are the same for every device choice.
        _faceDetectionConfig = new FaceDetectionConfig(
            cameraCalibration, 
            _nominalFaceDistanceCalibration50mm,
            new AutofocusCalibration(10, -0.5f, 3, 0.6f, 0.1f),
            mirrorCalibration);
    }
}
