/*
 * Holds the state of the camera properties widget. Each setting is a value that usually comes with
 * its own minimum, maximum and an Is...Allowed flag, plus option lists with their selected entries
 * for the auto modes, binning and white balance. The view executor fills and changes these
 * properties and then propagates the whole model.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using System.Collections.Generic;

namespace GenICamDriverModule.Mvvm.Models;

public class CameraPropertiesWidgetModel : AbstractWidgetModel
{
    /// <summary>
    /// Only the real-time flag, the option lists and the auto exposure, auto gain and binning
    /// selections are set here. SelectedWhiteBalanceOption, every numeric value and every
    /// Is...Allowed flag keep their defaults (null, 0 or false) until they are assigned.
    /// </summary>
    public CameraPropertiesWidgetModel(ActionButtonContextMenuItem[] actionList, bool isRealTimeInputEnabled, List<string> autoExposureOptions, string selectedAutoExposureOption, string selectedAutoGainOption, List<string> binningOptions, string selectedHorizontalBinningOption, string selectedVerticalBinningOption, List<string> whiteBalanceOptions) : base(actionList)
    {
        IsRealTimeInputEnabled = isRealTimeInputEnabled;
        AutoExposureOptions = autoExposureOptions;
        SelectedAutoExposureOption = selectedAutoExposureOption;
        SelectedAutoGainOption = selectedAutoGainOption;
        BinningOptions = binningOptions;
        SelectedHorizontalBinningOption = selectedHorizontalBinningOption;
        SelectedVerticalBinningOption = selectedVerticalBinningOption;
        WhiteBalanceOptions = whiteBalanceOptions;
    }

    public bool IsRealTimeInputEnabled { get; set; }

    /// <summary>
    /// The exposure time is a float, but its bounds are doubles, so a range check widens the value
    /// to double.
    /// </summary>
    public float ExposureTime { get; set; }

    public double ExposureTimeMin { get; set; }

    public double ExposureTimeMax { get; set; }

    public List<string> AutoExposureOptions { get; set; }

    public string SelectedAutoExposureOption { get; set; }

    public float FrameRateMax { get; set; }
    public float FrameRateMin { get; set; }
    public float FrameRate { get; set; }

    public bool IsFrameRateEnabled { get; set; }

    public string SelectedAutoGainOption { get; set; }

    public float Gain { get; set; }

    public float GainMin { get; set; }

    public float GainMax { get; set; }

    public float GammaMin { get; set; }

    public float GammaMax { get; set; }

    public float Gamma { get; set; }

    /// <summary>
    /// The horizontal and vertical binning values are ints, and the binning option lists and
    /// selections are strings. The two forms are held side by side.
    /// </summary>
    public int HorizontalBinning { get; set; }

    public int HorizontalBinningMin { get; set; }

    public int HorizontalBinningMax { get; set; }

    public List<string> BinningOptions { get; set; }

    public string SelectedHorizontalBinningOption { get; set; }

    public bool IsBinningAllowed { get; set; }

    public string SelectedVerticalBinningOption { get; set; }

    public int VerticalBinningMin { get; set; }

    public int VerticalBinningMax { get; set; }

    public int VerticalBinning { get; set; }

    /// <summary>
    /// The subsampling values are longs, while their bounds are ints.
    /// </summary>
    public bool IsSubSamplingAllowed { get; set; }

    public int HorizontalSubSamplingMin { get; set; }

    public int HorizontalSubSamplingMax { get; set; }

    public long HorizontalSubSampling { get; set; }

    public int VerticalSubSamplingMin { get; set; }

    public int VerticalSubSamplingMax { get; set; }

    public long VerticalSubSampling { get; set; }

    public bool IsMirrorAroundX { get; set; }

    public bool IsMirrorAroundY { get; set; }

    /// <summary>
    /// The area-of-interest width and height have minimums and maximums. The X and Y offsets carry
    /// only minimums here.
    /// </summary>
    public int WidthMin { get; set; }

    public int MaxWidthOfAoI { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public int OffsetX { get; set; }

    public int OffsetY { get; set; }

    public int OffsetXMin { get; set; }

    public int HeightMin { get; set; }

    public int MaxHeightOfAoI { get; set; }

    public int OffsetYMin { get; set; }

    public bool IsExposureTimeAllowed { get; set; }
        
    public bool IsFrameRateAllowed { get; set; }
        
    public bool IsGainAllowed { get; set; }
        
    public bool IsGammaAllowed { get; set; }
        
    public bool IsMirroringAllowed { get; set; }
        
    /// <summary>
    /// Bindings must use this exact property name, spelled with a double "l".
    /// </summary>
    public bool IsWhiteBallanceAllowed { get; set; }

    public List<string> WhiteBalanceOptions { get; set; }

    public string SelectedWhiteBalanceOption { get; set; }
}
