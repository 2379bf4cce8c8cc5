using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using WinForms = System.Windows.Forms;
using System.Timers;

namespace GenICamDriverModule.Mvvm.Views;

public partial class FullScreenLiveView
{
    private System.Timers.Timer _timer;

    public FullScreenLiveView()
    {
        InitializeComponent();
        // One-shot delay of 2.5 s: the close button hides after the mouse stays still that long.
        _timer = new System.Timers.Timer(2500) { AutoReset = false };
        _timer.Elapsed += TimerElapsed;
    }

    /// <summary>
    /// Moves the WPF window to a specific monitor.
    /// Uses WinForms.Screen to determine the monitor bounds.
    /// </summary>
    public void SetMonitor(int monitorIndex)
    {
        // Screen order from WinForms decides which monitor an index selects.
        var screens = WinForms.Screen.AllScreens;
        if (screens.Length == 0)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WindowState = WindowState.Maximized;
            return;
        }

        // Clamp the index
        int index = Math.Max(0, Math.Min(monitorIndex, screens.Length - 1));

        // Get the selected screen bounds (System.Drawing.Rectangle → double in WPF)
        var bounds = screens[index].Bounds;

        // Force absolute placement
        WindowStartupLocation = WindowStartupLocation.Manual;

        // Make sure we’re not stuck maximized on the old monitor
        WindowState = WindowState.Normal;

        // Bounds come in device pixels, while WPF positions in device-independent units, so
        // they are divided by the DPI scale.
        var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(this);
        Left   = bounds.Left / dpi.DpiScaleX;
        Top    = bounds.Top / dpi.DpiScaleY;
        Width  = bounds.Width / dpi.DpiScaleX;
        Height = bounds.Height / dpi.DpiScaleY;

        WindowState = WindowState.Normal;
    }

    /// <summary>
    /// The timer fires on a thread-pool thread, so UI changes must go through the Dispatcher.
    /// </summary>
    private void TimerElapsed(object? sender, ElapsedEventArgs e)
    {
        Dispatcher.Invoke(() =>
        {
            ScreenPopup.IsOpen    = false;
            MinimizeButton.Visibility = Visibility.Collapsed;
        });
    }

    /// <summary>
    /// May be called from a non-UI thread, such as a frame callback; Invoke blocks the caller until
    /// the image is set.
    /// </summary>
    public void UpdateLiveImageSource(ImageSource bitmapSource)
    {
        Dispatcher.Invoke(() => FullScreenImage.Source = bitmapSource);
    }

    public void SetImageRotation(double rotationAngle)
    {
        Dispatcher.Invoke(() => FullScreenImageRotateTransform.Angle = rotationAngle);
    }

    private void FullScreenLiveView_OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
            Close();
    }

    private void FullScreenLiveView_OnMouseMove(object sender, MouseEventArgs e)
    {
        // Restarting on each move keeps the close button visible while the mouse moves and hides
        // it 2.5 s after the last move.
        _timer.Stop();
        _timer.Start();

        Dispatcher.Invoke(() =>
        {
            ScreenPopup.IsOpen    = true;
            MinimizeButton.Visibility = Visibility.Visible;
        });
    }

    private void MinimizeButton_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
