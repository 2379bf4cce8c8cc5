/*
 * Code-behind for the full-screen live view window. It places the window over a chosen monitor. It
 * shows a popup and a minimize button while the mouse moves and hides them 2.5 seconds after the
 * last movement. It closes on Escape or on the button, and turns left clicks into source-image
 * pixel positions for the view model.
 */
using System.Windows;
using System.Windows.Input;
using FaceDetectionSetup.Mvvm.ViewModels;
using TimersTimer = System.Timers.Timer;

namespace FaceDetectionSetup.Mvvm.Views;

public partial class FaceDetectionFullScreen
{
    private TimersTimer _timer;

    public FaceDetectionFullScreen()
    {
        InitializeComponent();
        // AutoReset false makes the timer fire once per start. Each mouse move restarts it.
        _timer = new TimersTimer(2500) { AutoReset = false };
        _timer.Elapsed += TimerElapsed;
    }

    public void SetMonitor(int monitorIndex)
    {
        var screens = System.Windows.Forms.Screen.AllScreens;

        if (screens.Length == 0)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WindowState = WindowState.Maximized;
            return;
        }

        // The index is clamped into range: with 2 screens, index 5 becomes 1 and index -1 becomes
        // 0.
        var monitorBounds = screens[Math.Max(0, Math.Min(monitorIndex, screens.Length - 1))].Bounds;

        WindowStartupLocation = WindowStartupLocation.Manual;
        WindowState = WindowState.Normal;

        // Screen bounds are in physical pixels, while WPF sizes are device-independent. At scale
        // 2.0, a width of 3840 becomes 1920.
        var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(this);
        Left = monitorBounds.Left / dpi.DpiScaleX;
        Top = monitorBounds.Top / dpi.DpiScaleY;
        Width = monitorBounds.Width / dpi.DpiScaleX;
        Height = monitorBounds.Height / dpi.DpiScaleY;

        WindowState = WindowState.Normal;
    }

    private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Elapsed runs on a thread-pool thread, so UI changes are marshalled through the
        // Dispatcher.
        Dispatcher.Invoke(delegate
        {
            ScreenPopup.IsOpen = false;
            MinimizeButton.Visibility = Visibility.Collapsed;
        });
    }

    private void FullScreenFovView_OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape) Close();
    }

    private void FullScreenFovView_OnMouseMove(object sender, MouseEventArgs e)
    {
        // Stopping and then starting restarts the full 2.5-second countdown.
        _timer.Stop();
        _timer.Start();
        Dispatcher.Invoke(delegate
        {
            ScreenPopup.IsOpen = true;
            MinimizeButton.Visibility = Visibility.Visible;
        });
    }

    private void MinimizeButton_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var viewModel = (FaceDetectionWidgetViewModel)DataContext;
        // The Image that is showing depends on whether the camera is GenICam.
        var liveViewImage = viewModel.IsGenICam ? LiveViewImageGenICam : LiveViewImage;

        var position = e.GetPosition(liveViewImage);
        var pixelHeight = liveViewImage.Source.Height;
        var pixelWidth = liveViewImage.Source.Width;

        // This scales from the rendered size to the source size. A click at x=300 on a 600-wide
        // control over a 1280-wide source gives 640.
        var pixelX = (int)Math.Floor(position.X / liveViewImage.ActualWidth * pixelWidth);
        var pixelY = (int)Math.Floor(position.Y / liveViewImage.ActualHeight * pixelHeight);
        
        // The value is clamped to the range 0 to width, then rounded down to a multiple of 4 by
        // integer division: 643 becomes 640.
        pixelX = (int)Math.Min(Math.Max(pixelX, 0), pixelWidth) / 4 * 4;
        pixelY = (int)Math.Min(Math.Max(pixelY, 0), pixelHeight) / 4 * 4;
        
        
        viewModel.MoveMirrorToClickedPosition(pixelX, pixelY);
    }
}
