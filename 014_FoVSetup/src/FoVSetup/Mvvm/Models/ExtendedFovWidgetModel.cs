/*
 * Holds the state of the extended FoV widget: the wide-camera image, four FovImage entries, flags
 * for the settings panel and a running autofocus, and four rectangles on the wide image given as
 * left, top, width and height. It also stores the wide image's pixel size. All members are plain
 * settable properties with no logic of their own, and the action list is handed to
 * AbstractWidgetModel.
 */
using System.Windows.Media;
using GeneralModuleUi.Mvvm.Module.Model;

namespace FoVSetup.Mvvm.Models;

public class ExtendedFovWidgetModel(
    ActionButtonContextMenuItem[] actionList,
    ImageSource wideImage,
    FovImage image0,
    FovImage image1,
    FovImage image2,
    FovImage image3)
    : AbstractWidgetModel(actionList)
{
    public ImageSource WideImage { get; set; } = wideImage;
    public FovImage Image0 { get; set; } = image0;
    public FovImage Image1 { get; set; } = image1;
    public FovImage Image2 { get; set; } = image2;
    public FovImage Image3 { get; set; } = image3;

    /// <summary>
    /// Both flags start false and only change when a caller sets them.
    /// </summary>
    public bool SettingsOpen { get; set; }

    public bool AutofocusRunning { get; set; }

    /// <summary>
    /// The four rectangles, numbered 0 to 3, all start at 0 until a caller sets them.
    /// </summary>
    public double WideFov0Left { get; set; }
    public double WideFov0Top { get; set; }
    public double WideFov0Width { get; set; }
    public double WideFov0Height { get; set; }
    public double WideFov1Left { get; set; }
    public double WideFov1Top { get; set; }
    public double WideFov1Width { get; set; }
    public double WideFov1Height { get; set; }
    public double WideFov2Left { get; set; }
    public double WideFov2Top { get; set; }
    public double WideFov2Width { get; set; }
    public double WideFov2Height { get; set; }
    public double WideFov3Left { get; set; }
    public double WideFov3Top { get; set; }
    public double WideFov3Width { get; set; }
    public double WideFov3Height { get; set; }
    /// <summary>
    /// Stored next to the rectangles, but this class does no conversion between pixel size and
    /// rectangle values.
    /// </summary>
    public double WideImagePixelWidth { get; set; }
    public double WideImagePixelHeight { get; set; }
}
