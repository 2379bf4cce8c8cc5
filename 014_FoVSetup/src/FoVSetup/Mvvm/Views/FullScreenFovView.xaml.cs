using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;
using System.Windows.Shapes;
using FoVSetup.Mvvm.ViewExecutors;
using Canvas = System.Windows.Controls.Canvas;
using Key = System.Windows.Input.Key;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Point = System.Windows.Point;
using Screen = System.Windows.Forms.Screen;
using Size = System.Windows.Size;

namespace FoVSetup.Mvvm.Views;

public partial class FullScreenFovView
{
    private System.Timers.Timer _timer;

    public FullScreenFovView()
    {
        InitializeComponent();

        // One-shot 2.5 s timer; every mouse move or touch restarts it, so the controls hide 2.5 s
        // after the last input.
        _timer = new System.Timers.Timer(2500)
        {
            AutoReset = false
        };

        _timer.Elapsed += TimerElapsed;
    }

    public void SetMonitor(int monitorIndex)
    {
        var screens = Screen.AllScreens;

        if (screens.Length == 0)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WindowState = WindowState.Maximized;
            return;
        }

        // An index past either end is clamped to the first or last screen, so a stale saved index
        // still opens on some monitor.
        var safeIndex = Math.Max(0, Math.Min(monitorIndex, screens.Length - 1));
        var targetScreen = screens[safeIndex];
        var bounds = targetScreen.Bounds;

        // Manual placement with Normal state lets the window cover exactly the chosen screen's
        // bounds; Maximized would send it to whatever monitor the window is on.
        WindowStartupLocation = WindowStartupLocation.Manual;
        WindowState = WindowState.Normal;

        var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(this);
        Left = bounds.Left / dpi.DpiScaleX;
        Top = bounds.Top / dpi.DpiScaleY;
        Width = bounds.Width / dpi.DpiScaleX;
        Height = bounds.Height / dpi.DpiScaleY;
        WindowState = WindowState.Normal;
    }

    private void TimerElapsed(object? sender, ElapsedEventArgs e)
    {
        // Elapsed fires on a thread-pool thread, so the popup has to be changed through the
        // dispatcher.
        Dispatcher.Invoke(() =>
        {
            ScreenPopup.IsOpen = false;

            MinimizeButton.Visibility = Visibility.Collapsed;
        });
    }

    public void UpdateLiveImageSource(int image, ImageSource bitmapSource)
    {
        Dispatcher.Invoke(() =>
        {
            ExtendedFovWidgetViewExecutor viewExecutor = (ExtendedFovWidgetViewExecutor)DataContext;
            // Index 5 is the wide image; it only replaces the source, leaving detail views and
            // rectangles untouched.
            if (image == 5)
            {
                FullScreenWideImage.Source = bitmapSource;
                return;
            }
            
            // Any index outside 0 to 3 other than 5 is ignored.
            if (image < 0 || image > 3)
            {
                // Handle invalid index
                return;
            }

            // Array of image controls and corresponding rectangles
            Image[] images         = { FullScreenImage0, FullScreenImage1, FullScreenImage2, FullScreenImage3 };
            Rectangle[] rectangles = { RectangleImage0,  RectangleImage1,  RectangleImage2,  RectangleImage3 };

            // Visibility
            for (int i = 0; i < images.Length; i++)
            {
                // Only one detail view and its marker are shown at a time, so an update for one
                // index hides the other three.
                bool isSelected = (i == image);
                images[i].Visibility     = isSelected ? Visibility.Visible : Visibility.Collapsed;
                rectangles[i].Visibility = isSelected ? Visibility.Visible : Visibility.Collapsed;
            }

            // Set the image source on the selected image
            Image       currentImage     = images[image];
            Rectangle   currentRectangle = rectangles[image];
            currentImage.Source = bitmapSource;

            // Update rectangle size/position if needed
            if (FullScreenWideImage.Source == null ||FullScreenWideImage.ActualWidth <= 0 || FullScreenWideImage.ActualHeight <= 0)
            {
                currentRectangle.Width = currentRectangle.Height = 0;
                return;
            }
            ImageSource wideSource = FullScreenWideImage.Source;

            // Left/top/width/height
            var (left, top, width, height, imageWidth, imageHeight) = viewExecutor.GetRectangleParams(image);

            // Convert pixel coords of the rectangle from the "small" images into the wide display container coordinates
            var (finalLeft, finalTop, finalWidth, finalHeight) = 
                ProjectRectBetweenUniformContainers(left, top, width, height, imageWidth, imageHeight,
                    FullScreenWideImage.ActualWidth, FullScreenWideImage.ActualHeight, wideSource.Width, wideSource.Height);
            
            left = finalLeft;
            top = finalTop;
            width = finalWidth;
            height = finalHeight;
            
            Canvas.SetLeft(currentRectangle, left);
            Canvas.SetTop(currentRectangle, top);
            currentRectangle.Width  = width;
            currentRectangle.Height = height;
        });
    }

    /// <summary>
    /// Projects a rectangle from a "small" container into a "large" container,
    /// maintaining the same fractional position/size inside the underlying image data.
    /// <br/>
    /// <br/>We treat the “image” as a rectangle with some pixel dimensions (e.g. 1600×900)
    /// <br/>and we calculate where it is located (and how it is scaled) 
    /// <br/>inside each container by preserving the aspect ratio but uniformly scaling it as large as possible.
    /// <br/>Then we map (left, top, width, height) from the “small” container's layout space into the “source image” space,
    /// <br/>and then from that “source image” space into the “large” container space. 
    /// <br/>This ensures the rectangle occupies the same relative place within the image.
    /// </summary>
    /// <param name="left">Left edge (in pixels) of the rectangle in the small container's coordinate system</param>
    /// <param name="top">Top edge (in pixels) of the rectangle in the small container's coordinate system</param>
    /// <param name="width">Width (in pixels) of the rectangle in the small container</param>
    /// <param name="height">Height (in pixels) of the rectangle in the small container</param>
    /// <param name="fromContainerWidth">Width (in pixels) of the smaller container</param>
    /// <param name="fromContainerHeight">Height (in pixels) of the smaller container</param>
    /// <param name="toContainerWidth">Width (in pixels) of the larger container</param>
    /// <param name="toContainerHeight">Height (in pixels) of the larger container</param>
    /// <param name="imageWidth">The 'X' scale for the image, corresponding to the smaller container</param>
    /// <param name="imageHeight">The 'Y' scale for the image, corresponding to the smaller container</param>
    /// <returns>
    /// A tuple (newLeft, newTop, newWidth, newHeight) describing the rectangle
    /// in the larger container's coordinate system.
    /// </returns>
    private (double, double, double, double) ProjectRectBetweenUniformContainers(double left, double top, double width, double height,
        double fromContainerWidth, double fromContainerHeight, double toContainerWidth, double toContainerHeight, double imageWidth, double imageHeight)
    {
        // --- 1) Determine the rectangle center in the "small" container coordinates ---
        double centerXInSmallContainer = left + (width / 2);
        double centerYInSmallContainer = top + (height / 2);

        // --- 2) Compute how the image is displayed (uniformly scaled) in the small container ---
        double scaleX  = fromContainerWidth  / imageWidth;
        double scaleY  = fromContainerHeight / imageHeight;
        double smallScale = Math.Min(scaleX, scaleY); // The uniform scale factor for the small container

        // The size of the displayed image in the small container
        double smallDisplayedImageWidth  = imageWidth  * smallScale;
        double smallDisplayedImageHeight = imageHeight * smallScale;

        // Offsets introduced by centering the displayed image within the small container
        double offsetXSmall = (fromContainerWidth  - smallDisplayedImageWidth) / 2;
        double offsetYSmall = (fromContainerHeight - smallDisplayedImageHeight) / 2;

        // --- 3) Convert the rectangle center from the small container coords into "source image" coords ---
        // This accounts for offset and scale to get the center in the original imageWidth x imageHeight space.
        double centerXInSmallImage = (centerXInSmallContainer - offsetXSmall) / smallScale;
        double centerYInSmallImage = (centerYInSmallContainer - offsetYSmall) / smallScale;

        // --- 4) Now compute how this same imageWidth x imageHeight image is displayed in the large container ---
        double scaleXLarge   = toContainerWidth  / imageWidth;
        double scaleYLarge   = toContainerHeight / imageHeight;
        double largeScale    = Math.Min(scaleXLarge, scaleYLarge); // The uniform scale factor for the large container

        double largeDisplayedImageWidth  = imageWidth  * largeScale;
        double largeDisplayedImageHeight = imageHeight * largeScale;

        // Offsets introduced by centering the displayed image in the large container
        double offsetXLarge = (toContainerWidth  - largeDisplayedImageWidth) / 2;
        double offsetYLarge = (toContainerHeight - largeDisplayedImageHeight) / 2;

        // --- 5) Convert the center from "source image" coords to the large container coords ---
        double centerXInLargeContainer = centerXInSmallImage * largeScale + offsetXLarge;
        double centerYInLargeContainer = centerYInSmallImage * largeScale + offsetYLarge;

        // --- 6) Adjust rectangle width/height from small container coords to large container coords ---
        // First, find fraction of the small container this rect width/height occupies:
        double rectWidthFractionSmall  = width  / fromContainerWidth;
        double rectHeightFractionSmall = height / fromContainerHeight;

        // Convert that fraction into large container coords:
        double newRectWidthLarge  = rectWidthFractionSmall  * toContainerWidth;
        double newRectHeightLarge = rectHeightFractionSmall * toContainerHeight;

        // --- 7) Finally, convert center coords (in the large container) back into top-left corner ---
        double finalLeft = centerXInLargeContainer - (newRectWidthLarge / 2);
        double finalTop  = centerYInLargeContainer - (newRectHeightLarge / 2);

        // The wide Image is vertically centred inside its grid and the canvas starts at the grid
        // top, so half the leftover grid height is added to line the rectangle up with the drawn
        // image.
        var imageWorkingAreaOffset = FullSizeWideGrid.ActualHeight - FullScreenWideImage.ActualHeight;
        finalTop += imageWorkingAreaOffset / 2;

        return (finalLeft, finalTop, newRectWidthLarge, newRectHeightLarge);
    }

    private void FullScreenFovView_OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            Close();
        }
    }

    private void FullScreenFovView_OnMouseMove(object sender, MouseEventArgs e)
    {
        // Stop then Start restarts the countdown from the full interval.
        _timer.Stop();
        _timer.Start();

        Dispatcher.Invoke(() =>
        {
            ScreenPopup.IsOpen= true;
            MinimizeButton.Visibility = Visibility.Visible;
        });
    }

    private void FullScreenFovView_OnTouchDown(object? sender, TouchEventArgs e)
    {
        ShowFullscreenControls();
    }

    private void MinimizeButton_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var position = e.GetPosition(FullScreenWideImage);
        HandleWideImageInteraction(position);
    }

    /// <summary>
    /// Marked handled so the window-level TouchDown does not also run for this touch.
    /// </summary>
    private void UIElement_OnTouchDown(object? sender, TouchEventArgs e)
    {
        var position = e.GetTouchPoint(FullScreenWideImage).Position;
        HandleWideImageInteraction(position);
        e.Handled = true;
    }

    private void HandleWideImageInteraction(Point position)
    {
        var image = FullScreenWideImage;
        var imageHeight = image.Source.Height;
        var imageWidth = image.Source.Width;

        // This maps by plain ratio of ActualWidth to source width; with Stretch Uniform the Image
        // element takes the displayed size, so no letterbox offset is applied here.
        var pixelX = (int)Math.Floor(position.X / image.ActualWidth  * imageWidth );
        var pixelY = (int)Math.Floor(position.Y / image.ActualHeight * imageHeight);

        // Clamped into [0, imageWidth], so a position right on the far edge can equal imageWidth
        // itself, then snapped down to a multiple of 4.
        pixelX = (Math.Min(Math.Max(pixelX, 0), (int)imageWidth )/4)*4;
        pixelY = (Math.Min(Math.Max(pixelY, 0), (int)imageHeight)/4)*4;

        // The quadrant picks both which rectangle moves and the range the mirror move uses, so it
        // has to be computed from the clamped pixel values.
        var quad = GetQuadrant(pixelX, pixelY, imageWidth, imageHeight);

        // Same one-eighth, multiple-of-4 size as the autofocus ROI, so the requested mirror area
        // matches the ROI size.
        var w = (int)(Math.Floor(imageWidth / 8))/4*4;
        var h = (int)(Math.Floor(imageHeight / 8))/4*4;

        ExtendedFovWidgetViewExecutor viewExecutor = (ExtendedFovWidgetViewExecutor)DataContext;
        viewExecutor.MoveMirrorToClickedPosition(pixelX, pixelY, w, h, quad);

        Rectangle[] rectangles = { RectangleImage0, RectangleImage1, RectangleImage2, RectangleImage3 };
        var currentRectangle = rectangles[quad];

        var width  = currentRectangle.ActualWidth;
        var height = currentRectangle.ActualHeight;

        // The rectangle is placed right away, centred on the click, instead of waiting for the
        // next frame; it keeps its current rendered size.
        var predictedLeft = position.X - width  / 2;
        var predictedTop  = position.Y - height / 2;

        // Clamped so the rectangle stays inside the displayed wide image. If the rectangle is
        // wider than the image, the Max with 0 wins and it is pinned to the left edge.
        predictedLeft = Math.Max(0, Math.Min(predictedLeft, image.ActualWidth  - width ));
        predictedTop  = Math.Max(0, Math.Min(predictedTop,  image.ActualHeight - height));

        Canvas.SetLeft(currentRectangle, predictedLeft);
        Canvas.SetTop(currentRectangle, predictedTop);

        // The predicted position is pushed back to the view executor so later frames start from it
        // rather than snapping back.
        viewExecutor.ChangeRectangleCoordinates(predictedLeft, predictedTop, quad);
    }

    private void ShowFullscreenControls()
    {
        _timer.Stop();
        _timer.Start();

        Dispatcher.Invoke(() =>
        {
            ScreenPopup.IsOpen= true;
            MinimizeButton.Visibility = Visibility.Visible;
        });
    }

    /// <summary>
    /// Determines the quadrant of the FOV window that the chosen FoV position is in.
    /// This is used because display widths and heights are not always uniform, resulting in misaligned coordinates when clicking
    /// on the image. Only 4 coordinate ranges are used because the mirror mover can only accept movement values up to 0xFFFF,
    /// or 65535, so using four possibilities (4 * 0xFFFF) allows for the full range to be used for movement.
    /// </summary>
    /// <param name="pixelX">The absolute x position of the pixel in its image.</param>
    /// <param name="pixelY">The absolute y position of the pixel in its image.</param>
    /// <param name="imageWidth">The width of the image that was clicked on.</param>
    /// <param name="imageHeight">The height of the image that was clicked on.</param>
    /// <returns>The quadrant the position is in. Returns 0 - 3.</returns>
    private int GetQuadrant(int pixelX, int pixelY, double imageWidth, double imageHeight)
    {
        var halfWidth = imageWidth / 2.0;
        var halfHeight = imageHeight / 2.0;

        // A point exactly on the vertical midline counts as left, while a point exactly on the
        // horizontal midline counts as bottom; changing either comparison moves boundary clicks to
        // another quadrant.
        var isLeftSide = pixelX <= halfWidth;
        var  isTopSide = pixelY <  halfHeight;

        if (isLeftSide && isTopSide)
        {
            return 0; // top-left
        }

        if (!isLeftSide && isTopSide)
        {
            return 1; // top-right
        }

        // At this point the point is not in the top half, so only the left-or-right test is left.
        if (!isLeftSide)
        {
            return 3; // bottom-right
        }

        return 2; // bottom-left
    }

    private void LiveViewImage_OnMouseDown0(object sender, MouseButtonEventArgs e)
    {
        var position = e.GetPosition(GetImageByNumber(0));
        RunAutofocusWithParameters(position, 0);
    }

    private void LiveViewImage_OnMouseDown1(object sender, MouseButtonEventArgs e)
    {
        var position = e.GetPosition(GetImageByNumber(1));
        RunAutofocusWithParameters(position, 1);
    }

    private void LiveViewImage_OnMouseDown2(object sender, MouseButtonEventArgs e)
    {
        var position = e.GetPosition(GetImageByNumber(2));
        RunAutofocusWithParameters(position, 2);
    }

    private void LiveViewImage_OnMouseDown3(object sender, MouseButtonEventArgs e)
    {
        var position = e.GetPosition(GetImageByNumber(3));
        RunAutofocusWithParameters(position, 3);
    }
    
    /// <summary>
    /// Marked handled so the window-level TouchDown does not also run for this touch.
    /// </summary>
    private void LiveViewImage_OnTouchDown0(object? sender, TouchEventArgs e)
    {
        var position = e.GetTouchPoint(GetImageByNumber(0)).Position;
        RunAutofocusWithParameters(position, 0);
        e.Handled = true;
    }

    private void LiveViewImage_OnTouchDown1(object? sender, TouchEventArgs e)
    {
        var position = e.GetTouchPoint(GetImageByNumber(1)).Position;
        RunAutofocusWithParameters(position, 1);
        e.Handled = true;
    }

    private void LiveViewImage_OnTouchDown2(object? sender, TouchEventArgs e)
    {
        var position = e.GetTouchPoint(GetImageByNumber(2)).Position;
        RunAutofocusWithParameters(position, 2);
        e.Handled = true;
    }

    private void LiveViewImage_OnTouchDown3(object? sender, TouchEventArgs e)
    {
        var position = e.GetTouchPoint(GetImageByNumber(3)).Position;
        RunAutofocusWithParameters(position, 3);
        e.Handled = true;
    }

    /// <summary>
    /// Calculates the x, y, width, and height parameters from the given postion in the given image index.
    /// Then runs the autofocus. The x,y,width, and height are used to create the ROI to run the autofocus on.
    /// </summary>
    /// <param name="position">The x,y,width,and height position of the given image.</param>
    /// <param name="selectedPosition">The index of the selected image.</param>
    private void RunAutofocusWithParameters(Point position, int selectedPosition)
    {
        var viewExecutor = (ExtendedFovWidgetViewExecutor) DataContext;
        // The pixel size is reset before each autofocus request, so every run starts from that
        // reset state.
        viewExecutor.ResetPixelSize();

        var imageHeight = GetImageByNumber(selectedPosition).Source.Height;
        var imageWidth = GetImageByNumber(selectedPosition).Source.Width;

        var divisions = 8; // 8 seems to be the cut off/limit where the fov viewfinder grabber fails to converge and outputs bogus depth values.
        // The ROI is one eighth of the image in each axis, rounded down to a multiple of 4.
        // Example: 1920 x 1080 gives 240 x 132, since 1080 / 8 = 135 floors to 132.
        var roiWidth = (int)(Math.Floor(imageWidth / divisions)/4)*4;
        var roiHeight = (int)(Math.Floor(imageHeight / divisions)/4)*4;
        // The click is mapped from displayed size to source pixels, then moved left by half the
        // ROI so the ROI is centred on the click.
        var roiX = (int)(Math.Floor(position.X / GetImageByNumber(selectedPosition).ActualWidth * imageWidth)) - (int)Math.Ceiling(roiWidth / 2.0);
        var roiY = (int)(Math.Floor(position.Y / GetImageByNumber(selectedPosition).ActualHeight * imageHeight)) - (int)Math.Ceiling(roiHeight / 2.0);

        // Clamping to imageWidth - roiWidth keeps the whole ROI inside the image, and the integer
        // divide then multiply snaps X down to a multiple of 4. Example: width 1920, roiWidth 240,
        // raw 1750 is clamped to 1680, which stays 1680.
        roiX = (Math.Min(Math.Max(roiX, 0), (int)imageWidth - roiWidth)/4)*4;
        // The Y offset is flipped to a bottom-up origin: the clamped top-down value is subtracted
        // from imageHeight and then roiHeight is removed, so the ROI's top edge in screen terms
        // becomes its low edge in the flipped axis. Example: height 1080, roiHeight 132, roiY 100
        // gives 1080 - 100 - 132 = 848. Because the division by 4.0 is multiplied straight back,
        // this line does not snap Y to a multiple of 4 the way the X line does.
        roiY = (int)(imageHeight - Math.Min(Math.Max(roiY, 0), imageHeight - roiHeight) / 4.0 * 4.0) - roiHeight;

        // The image index is passed as the first argument so autofocus runs on the detail view
        // that was clicked.
        viewExecutor.StartAutofocus(selectedPosition, 0, roiX, roiY, roiWidth, roiHeight, 0, 0, 0, 0, 0, 0);
    }

    /// <summary>
    /// Any index outside 0 to 3 returns null, and callers here read Source and ActualWidth from the
    /// result without checking it.
    /// </summary>
    private Image GetImageByNumber(int selectedPosition)
    {
        switch(selectedPosition)
        {
            case 0:
                return FullScreenImage0;
            case 1:
                return FullScreenImage1;
            case 2:
                return FullScreenImage2;
            case 3:
                return FullScreenImage3;
            default:
                return null;
        }
    }
}
