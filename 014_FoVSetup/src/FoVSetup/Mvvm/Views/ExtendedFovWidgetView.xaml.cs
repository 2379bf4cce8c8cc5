/*
 * Lets the user click one of four live-view images to start an autofocus at that spot, and click a
 * wide-field image to steer toward a point. A click on a live view, when that position's autofocus
 * is enabled and none is running, converts the spot into a pixel region and passes it to the view
 * model. While the run is in progress a close-up rectangle is shown in place of the normal one.
 * When a bound element's IsEnabled turns false, the normal focus rectangle returns and a one-shot
 * 3.5 second timer hides it. Wide-image clicks become a pixel point, a quadrant and a display
 * rectangle position, all sent to the view model.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using FoVSetup.Mvvm.ViewModels;
using Timer = System.Timers.Timer;

namespace FoVSetup.Mvvm.Views;

public partial class ExtendedFovWidgetView : UserControl
{
    /// <summary>
    /// One timer per live-view position, each hiding only its own focus rectangle.
    /// </summary>
    private readonly Timer _timerFocusRectangle0;
    private readonly Timer _timerFocusRectangle1;
    private readonly Timer _timerFocusRectangle2;
    private readonly Timer _timerFocusRectangle3;
    /// <summary>
    /// Set by the last accepted live-view click and read when the run ends; before any click it is
    /// 0, so an end-of-run event then acts on position 0.
    /// </summary>
    private int _selectedImage;

    public ExtendedFovWidgetView()
    {
        InitializeComponent();
        // AutoReset false makes each timer fire once per Start, so the rectangle is hidden a
        // single time rather than every 3.5 seconds.
        _timerFocusRectangle0 = new Timer(3500) { AutoReset = false };
        _timerFocusRectangle1 = new Timer(3500) { AutoReset = false };
        _timerFocusRectangle2 = new Timer(3500) { AutoReset = false };
        _timerFocusRectangle3 = new Timer(3500) { AutoReset = false };
        _timerFocusRectangle0.Elapsed += TimerFocusRectangleElapsed0;
        _timerFocusRectangle1.Elapsed += TimerFocusRectangleElapsed1;
        _timerFocusRectangle2.Elapsed += TimerFocusRectangleElapsed2;
        _timerFocusRectangle3.Elapsed += TimerFocusRectangleElapsed3;
    }

    private void TimerFocusRectangleElapsed0(object? sender, ElapsedEventArgs e)
    {
        // Timers raise Elapsed on a thread-pool thread, so the visibility change is marshalled to
        // the UI thread through the Dispatcher.
        Dispatcher.Invoke(() => FocusRectangle0.Visibility = Visibility.Hidden);
    }

    private void TimerFocusRectangleElapsed1(object? sender, ElapsedEventArgs e)
    {
        Dispatcher.Invoke(() => FocusRectangle1.Visibility = Visibility.Hidden);
    }

    private void TimerFocusRectangleElapsed2(object? sender, ElapsedEventArgs e)
    {
        Dispatcher.Invoke(() => FocusRectangle2.Visibility = Visibility.Hidden);
    }

    private void TimerFocusRectangleElapsed3(object? sender, ElapsedEventArgs e)
    {
        Dispatcher.Invoke(() => FocusRectangle3.Visibility = Visibility.Hidden);
    }


    private void RunAutofocusWithParameters(MouseButtonEventArgs e, int selectedPosition)
    {
        // Clicks are ignored while an autofocus is running, so _selectedImage and the rectangles
        // of the active run are not overwritten.
        if (!((ExtendedFovWidgetViewModel)DataContext).IsAutofocusRunning)
        {
            _selectedImage = selectedPosition;

            ((ExtendedFovWidgetViewModel)DataContext).ResetPixelSize();
            var imageHeight = GetImageByNumber(selectedPosition).Source.Height;
            var imageWidth = GetImageByNumber(selectedPosition).Source.Width;
            var scale = 8;

            // set focus rectangle size
            Point position = e.GetPosition(GetImageByNumber(selectedPosition));
            // The marker is one eighth of the displayed image in each direction; for a 400 by 225
            // display it is 50 by 28.125.
            GetFocusRectangle(selectedPosition).Width = GetImageByNumber(selectedPosition).ActualWidth / scale;
            GetFocusRectangle(selectedPosition).Height = GetImageByNumber(selectedPosition).ActualHeight / scale;

            // draw the focus rectangle at the clicked spot
            var rectViewX = Math.Max(position.X - (GetImageByNumber(selectedPosition).ActualWidth / (scale * 2)), 0);
            rectViewX = Math.Min(rectViewX,
                GetImageByNumber(selectedPosition).ActualWidth - GetImageByNumber(selectedPosition).ActualWidth / scale);
            var rectViewY = Math.Min(position.Y - GetImageByNumber(selectedPosition).ActualHeight / (scale * 2),
                GetImageByNumber(selectedPosition).ActualHeight - GetImageByNumber(selectedPosition).ActualHeight / scale);
            rectViewY = Math.Max(rectViewY, 0);
            Canvas.SetLeft(GetFocusRectangle(selectedPosition), rectViewX);
            Canvas.SetTop(GetFocusRectangle(selectedPosition), rectViewY);
            // calculate the desired AF ROI size in actual image pixels
            var rectPixelWidth = (int)Math.Floor(imageWidth / scale) / 4 * 4;
            var rectPixelHeight = (int)Math.Floor(imageHeight / scale) / 4 * 4;
            // calculate where on the big camera image was clicked
            var clickPixelX = (int)(Math.Floor(position.X / GetImageByNumber(selectedPosition).ActualWidth * imageWidth)
                                    - Math.Ceiling(rectPixelWidth / 2.0));
            var clickPixelY = (int)(Math.Floor(position.Y / GetImageByNumber(selectedPosition).ActualHeight * imageHeight)
                                    - Math.Ceiling(rectPixelHeight / 2.0));
            // The corner is clamped so the whole region fits in the source, then rounded down to a
            // multiple of 4.
            clickPixelX = (int)Math.Min(Math.Max(clickPixelX, 0), imageWidth - rectPixelWidth) / 4 * 4;
            // The Y corner is measured from the bottom edge: a click at the top clamps to 0 and
            // yields 1080 - 0 - 132 = 948.
            clickPixelY = (int)(imageHeight - Math.Min(Math.Max(clickPixelY, 0), imageHeight - rectPixelHeight) / 4.0 * 4) -
                          rectPixelHeight;

            // While autofocus runs, the close-up rectangle replaces the normal marker; the
            // end-of-run handler swaps them back.
            GetFocusRectangle(selectedPosition).Visibility = Visibility.Hidden;
            GetFocusRectangleWhenCloseUp(selectedPosition).Visibility = Visibility.Visible;

            ((ExtendedFovWidgetViewModel)DataContext).StartAutoFocus(selectedPosition, clickPixelX, clickPixelY,
                rectPixelWidth, rectPixelHeight);
        }
    }

    /// <summary>
    /// Position lookups like this one return null outside 0 to 3; the shown callers pass only 0 to
    /// 3 or _selectedImage.
    /// </summary>
    private Rectangle GetFocusRectangleWhenCloseUp(int selectedPosition)
    {
        switch (selectedPosition)
        {
            case 0:
                return FocusRectangleWhenCloseUp0;
            case 1:
                return FocusRectangleWhenCloseUp1;
            case 2:
                return FocusRectangleWhenCloseUp2;
            case 3:
                return FocusRectangleWhenCloseUp3;
            default:
                return null;
        }
    }

    private Rectangle GetFocusRectangle(int selectedPosition)
    {
        switch (selectedPosition)
        {
            case 0:
                return FocusRectangle0;
            case 1:
                return FocusRectangle1;
            case 2:
                return FocusRectangle2;
            case 3:
                return FocusRectangle3;
            default:
                return null;
        }
    }

    private System.Windows.Controls.Image GetImageByNumber(int selectedPosition)
    {
        switch (selectedPosition)
        {
            case 0:
                return LiveViewImage0;
            case 1:
                return LiveViewImage1;
            case 2:
                return LiveViewImage2;
            case 3:
                return LiveViewImage3;
            default:
                return null;
        }
    }

    private Timer GetTimerForPosition(int selectedPosition)
    {
        switch (selectedPosition)
        {
            case 0:
                return _timerFocusRectangle0;
            case 1:
                return _timerFocusRectangle1;
            case 2:
                return _timerFocusRectangle2;
            case 3:
                return _timerFocusRectangle3;
            default:
                return null;
        }
    }

    private void IsAutofocusRunningLabel_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Acts only on the transition to disabled, the moment this view treats as the end of the
        // autofocus run.
        if (!(bool)e.NewValue)
        {
            GetFocusRectangleWhenCloseUp(_selectedImage).Visibility = Visibility.Hidden;
            GetFocusRectangle(_selectedImage).Visibility = Visibility.Visible;
            // Stop before Start restarts the countdown, so a marker shown again gets the full 3.5
            // seconds.
            GetTimerForPosition(_selectedImage).Stop();
            GetTimerForPosition(_selectedImage).Start();
        }
    }

    private void LiveViewImage_OnMouseDown0(object sender, MouseButtonEventArgs e)
    {
        // Each live view has its own enable flag; a disabled position ignores clicks entirely.
        if (((ExtendedFovWidgetViewModel)DataContext).Autofocus0Enabled)
            RunAutofocusWithParameters(e, 0);
    }

    private void LiveViewImage_OnMouseDown1(object sender, MouseButtonEventArgs e)
    {
        if (((ExtendedFovWidgetViewModel)DataContext).Autofocus1Enabled)
            RunAutofocusWithParameters(e, 1);
    }

    private void LiveViewImage_OnMouseDown2(object sender, MouseButtonEventArgs e)
    {
        if (((ExtendedFovWidgetViewModel)DataContext).Autofocus2Enabled)
            RunAutofocusWithParameters(e, 2);
    }

    private void LiveViewImage_OnMouseDown3(object sender, MouseButtonEventArgs e)
    {
        if (((ExtendedFovWidgetViewModel)DataContext).Autofocus3Enabled)
            RunAutofocusWithParameters(e, 3);
    }


    /// <summary>
    /// Keeps the view model informed of the wide image's displayed size whenever the layout changes
    /// it.
    /// </summary>
    private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        ((ExtendedFovWidgetViewModel)DataContext).WideImagePixelHeight = WideFovImage.ActualHeight;
        ((ExtendedFovWidgetViewModel)DataContext).WideImagePixelWidth = WideFovImage.ActualWidth;
    }

    private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var image = WideFovImage;

        // Get mouse position relative to displayed image
        Point pos = e.GetPosition(image);

        // Original image size in pixels
        double imgHeight = image.Source.Height;
        double imgWidth = image.Source.Width;

        // Convert UI position → original image pixel coordinates
        int pixelX = (int)Math.Floor(pos.X / image.ActualWidth * imgWidth);
        int pixelY = (int)Math.Floor(pos.Y / image.ActualHeight * imgHeight);

        // Clamp to valid range
        pixelX = (int)Math.Min(Math.Max(pixelX, 0), imgWidth) / 4 * 4;
        pixelY = (int)Math.Min(Math.Max(pixelY, 0), imgHeight) / 4 * 4;

        // The quadrant is taken from source pixel coordinates; the rectangle size below uses the
        // same divide by 8, rounded down to a multiple of 4, as the live-view region.
        int quadrant = GetQuadrant(pixelX, pixelY, imgWidth, imgHeight);
        var rectPixelWidth = (int)Math.Floor(imgWidth / 8) / 4 * 4;
        var rectPixelHeight = (int)Math.Floor(imgHeight / 8) / 4 * 4;
        
        ((ExtendedFovWidgetViewModel)DataContext).MoveMirrorToClickedPosition(pixelX,pixelY, rectPixelWidth, rectPixelHeight, quadrant);
        
        // The displayed rectangle's size depends on the quadrant, so its placement is computed
        // after the quadrant is known.
        var (rectWidth, rectHeight) = GetWideRectWH(quadrant);
        // Center the rectangle on the click position
        double rectLeft = pos.X - rectWidth / 2;
        double rectTop  = pos.Y - rectHeight / 2;

        // Clamp so it stays inside the displayed image
        rectLeft = Math.Max(0, Math.Min(rectLeft, image.ActualWidth - rectWidth));
        rectTop  = Math.Max(0, Math.Min(rectTop,  image.ActualHeight - rectHeight));
        ((ExtendedFovWidgetViewModel)DataContext).ChangeRectangleCoordinates(rectLeft, rectTop, quadrant);
    }
    
    // Quadrant logic
    private int GetQuadrant(int pixelX, int pixelY, double imageWidth, double imageHeight)
    {
        double halfWidth = imageWidth / 2.0;
        double halfHeight = imageHeight / 2.0;

        // The centre column counts as left (<=) while the centre row counts as bottom (<), so a
        // click exactly on the centre point is quadrant 2.
        bool isLeft = pixelX <= halfWidth;
        bool isTop = pixelY < halfHeight;

        // Numbering is 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right; it picks the
        // WideRect used below.
        if (isLeft && isTop) return 0;
        if (!isLeft && isTop) return 1;
        if (!isLeft && !isTop) return 3;
        return 2;
    }

    // Width and height of rectangle based on quadrant
    private (double rectWidth, double rectHeight) GetWideRectWH(int quadrant)
    {
        // The (0,0) default is not reached from GetQuadrant, which only returns 0 to 3.
        return quadrant switch
        {
            0 => (WideRect0.Width,  WideRect0.Height),
            1 => (WideRect1.Width,  WideRect1.Height),
            2 => (WideRect2.Width,  WideRect2.Height),
            3 => (WideRect3.Width,  WideRect3.Height),
            _ => (0,0)
        };
    }
}
