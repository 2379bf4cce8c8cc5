/*
 * Holds the live view widget's state: the latest frame, whether the play, stop and pause buttons
 * are enabled, and the image rotation in degrees.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GeneralModuleUi.Mvvm.Module.Model;

namespace GenICamDriverModule.Mvvm.Models;

public class LiveViewWidgetModel : AbstractWidgetModel
{
    public LiveViewWidgetModel(ActionButtonContextMenuItem[] actionList, BitmapSource liveViewImage, bool playEnabled, bool stopEnabled, bool pauseEnabled) : base(actionList)
    {
        LiveViewImage = liveViewImage;
        PlayEnabled = playEnabled;
        StopEnabled = stopEnabled;
        PauseEnabled = pauseEnabled;
        // The rotation always starts at 0. The view executor keeps later values in the range [0,
        // 360).
        RotationAngle = 0d;
    }

    /// <summary>
    /// This is nullable even though the constructor takes a BitmapSource, because the initial model
    /// is built with a null image.
    /// </summary>
    public ImageSource? LiveViewImage { get; set; }

    public bool PlayEnabled { get; set; }

    public bool StopEnabled { get; set; }

    public bool PauseEnabled { get; set; }

    public double RotationAngle { get; set; }
}
