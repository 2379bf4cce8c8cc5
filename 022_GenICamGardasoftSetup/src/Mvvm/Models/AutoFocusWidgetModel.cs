/*
 * State of the autofocus widget: focus result, sweep plots, pixel-size limits, current-range
 * flags, image options and rotation angle.
 */
using System.Collections.Generic;
using System.Windows.Media;
using GeneralModuleUi.Mvvm.Module.Model;
using LiveCharts.Defaults;

namespace GenICamGardasoftSetup.Mvvm.Models;

public class AutoFocusWidgetModel : AbstractWidgetModel
{
    /// <summary>
    /// Only the best focus, button state, three plot lists, the magnification-length flag and the
    /// plot-update flag are set here. All other properties keep their defaults of zero, false or
    /// null until assigned.
    /// </summary>
    public AutoFocusWidgetModel(ActionButtonContextMenuItem[] actionList, float bestFocus, bool buttonEnabled,
        List<ObservablePoint> plotPoints, List<ObservablePoint> realPoints,
        List<ObservablePoint> fineSweepPlotValues, bool magLengthIsChecked, bool updatePlots) : base(actionList)
    {
        BestFocus = bestFocus;
        ButtonEnabled = buttonEnabled;
        PlotPoints = plotPoints;
        // The realPoints argument is stored as RealPlotValues.
        RealPlotValues = realPoints;
        FineSweepPlotValues = fineSweepPlotValues;
        MagLengthIsChecked = magLengthIsChecked;
        // Starts without an image, so a live view frame has to be assigned later.
        LiveViewImage = null;
        UpdatePlots = updatePlots;
    }

    public float BestFocus { get; set; }
    public long TimeNeededMiliseconds { get; set; }
    public bool ButtonEnabled { get; set; }
    public List<ObservablePoint> PlotPoints { get; set; }
    public ImageSource? LiveViewImage { get; set; }
    public List<ObservablePoint> RealPlotValues { get; set; }
    public List<ObservablePoint> FineSweepPlotValues { get; set; }
    public bool MagLengthIsChecked { get; set; }
    public int MinimumPixelWidth { get; set; }
    public int MinimumPixelHeight { get; set; }
    public int MaximumPixelHeight { get; set; }
    public int MaximumPixelWidth { get; set; }
    public bool IsCurrent { get; set; }
    public bool UpdateCurrentRange { get; set; }
    public float CoarseSweepDelta { get; set; }
    public float FineSweepDelta { get; set; }
    public bool SkipImageCropOnCamera { get; set; }
    public bool UpdatePlots { get; set; }
    public bool IsMonochrome { get; set; }
    public bool IsDistorted { get; set; }
    public bool IsColorCorrectionAvailable { get; set; }
    public bool IsColorCorrectionEnabled { get; set; }
    public bool IsFastAutoFocusEnabled { get; set; }

    /// <summary>
    /// Held in double precision, unlike the float focus and sweep values.
    /// </summary>
    public double RotationAngle { get; set; }
}
