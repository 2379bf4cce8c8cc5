/*
 * Full-screen live view in which a click or touch on the image starts an autofocus run at that
 * point. The constructor stores the autofocus settings, places the window on the chosen monitor,
 * and sets up the timers and a zoomable canvas. StartAutofocusAt parses the stored settings, draws
 * a focus rectangle on the displayed image, converts the point into a source-pixel region aligned
 * to multiples of four, and hands everything to the AutoFocusWidgetViewModel in DataContext. Mouse
 * or touch activity shows the popup controls until 2.5 s pass without input. Enabled-state changes
 * drive a stopwatch shown in TimeLabel and briefly show the focus rectangle again.
 */
#nullable disable

using System;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GenICamGardasoftSetup.Mvvm.ViewModels;
using GenICamGardasoftSetup.Resources;
using LorsaLix.Dtos;
using Action = System.Action;
using Application = System.Windows.Application;
using Localization = GenICamGardasoftSetup.Resources.Localization;
using Point = System.Windows.Point;
using Screen = System.Windows.Forms.Screen;

namespace GenICamGardasoftSetup.Mvvm.Views
{
    public partial class AutofocusFullScreenWindow
    {
        /// <summary>
        /// One-shot timer that hides the popup and minimize button; ShowFullscreenControls restarts
        /// it, so the controls stay until 2.5 s pass without mouse or touch activity.
        /// </summary>
        private readonly Timer _timer;
        /// <summary>
        /// One-shot timer that hides FocusRectangle 3.5 s after UIElement_OnIsEnabledChanged shows
        /// it again.
        /// </summary>
        private readonly Timer _timerFocusRectangle;

        /// <summary>
        /// DispatcherTimer ticks on the UI thread, so dt_Tick can write TimeLabel without
        /// Dispatcher.Invoke.
        /// </summary>
        private DispatcherTimer _dispatcherTimer = new();
        private readonly Stopwatch _stopWatch = new();

        /// <summary>
        /// Range, delta, focus-square and settle-time values arrive as text and are only parsed in
        /// StartAutofocusAt, so invalid input is reported per click rather than failing
        /// construction.
        /// </summary>
        public AutofocusFullScreenWindow(string fineSweepDeltaFp, string coarseSweepDeltaFp,string rangeMin, string rangeMax, string rangeMinCurrent, string rangeMaxCurrent, string focusSquare,
            string settleTime, EAutofocusSavingOptions saveOption, string savePath, float frameConstContinous, 
            float fineSweepConstant, float coarseSweepTriggerTimeShift, float coarseSweepShiftSteps, float exposureTimeAF, 
            int selectedMonitorIndex)
        {
            FineSweepDeltaFp = fineSweepDeltaFp;
            CoarseSweepDeltaFp = coarseSweepDeltaFp;
            RangeMin = rangeMin;
            RangeMax = rangeMax;
            RangeMinCurrent = rangeMinCurrent;
            RangeMaxCurrent = rangeMaxCurrent;
            FocusSquare = focusSquare;
            SettleTime = settleTime;
            SaveOption = saveOption;
            SavePath = savePath;
            FrameConstContinous = frameConstContinous;
            FineSweepConstant = fineSweepConstant;
            CoarseSweepTriggerTimeShift = coarseSweepTriggerTimeShift;
            CoarseSweepShiftSteps = coarseSweepShiftSteps;
            ExposureTimeAF = exposureTimeAF;

            InitializeComponent();
            
            // Set Init Monitor
            SetMonitor(selectedMonitorIndex);

            _dispatcherTimer.Tick += dt_Tick;
            // The 1 ms interval asks for updates as fast as the dispatcher allows; the label only
            // shows hundredths anyway.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);

            // AutoReset false makes each Start fire Elapsed only once.
            _timer = new Timer(2500) {AutoReset = false};
            _timer.Elapsed += TimerElapsed;

            _timerFocusRectangle = new Timer(3500) {AutoReset = false};
            _timerFocusRectangle.Elapsed += TimerFocusRectangleElapsed;

            // The scale transform must stay at index 0, because image_MouseWheel casts Children[0]
            // to ScaleTransform.
            var transformGroup = new TransformGroup();
            var scaleTransform = new ScaleTransform();
            transformGroup.Children.Add(scaleTransform);
            var matrix = new TranslateTransform();
            transformGroup.Children.Add(matrix);
            FullScreenCanvas.RenderTransform = transformGroup;

            // Passing true for handledEventsToo lets wheel events that child elements already
            // handled still zoom the canvas.
            FullScreenCanvas.AddHandler(PreviewMouseWheelEvent, new MouseWheelEventHandler(image_MouseWheel),true);
        }

        public void SetMonitor(int monitorIndex)
        {
            var monitors = Screen.AllScreens;
            // With no screens reported, the window falls back to centered and maximized.
            if (monitors.Length == 0)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                WindowState = WindowState.Maximized;
                return;
            }

            // The index is clamped into range, so index 5 with two monitors picks monitor 1 and -1
            // picks monitor 0.
            var monitor = monitors[Math.Max(0,Math.Min(monitorIndex,monitors.Length-1))];
            var bounds = monitor.Bounds;
            WindowStartupLocation = WindowStartupLocation.Manual;
            WindowState = WindowState.Normal;
            var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(this);
            // Screen bounds are in physical pixels while WPF positions use device-independent
            // units, hence the division by the DPI scale; a 3840 px wide screen at scale 1.5 gives
            // Width 2560.
            Left = bounds.Left / dpi.DpiScaleX;
            Top = bounds.Top / dpi.DpiScaleY;
            Width = bounds.Width / dpi.DpiScaleX;
            Height = bounds.Height / dpi.DpiScaleY;
            WindowState = WindowState.Normal;
        }


        /// <summary>
        /// Zooms the canvas about the cursor by 0.2 per wheel event in either direction; zooming in
        /// has no upper limit.
        /// </summary>
        private void image_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var pos = e.GetPosition(FullScreenCanvas);
            // RenderTransformOrigin is relative (0 to 1), so the cursor position is divided by the
            // Border's actual size.
            FullScreenCanvas.RenderTransformOrigin = new Point(pos.X / Border.ActualWidth, pos.Y / Border.ActualHeight);

            var transformGroup = (TransformGroup) FullScreenCanvas.RenderTransform;
            var transform = (ScaleTransform) transformGroup.Children[0];

            var zoom = e.Delta > 0 ? .2 : -.2;
            // The condition is true only when zooming out; if that would take the scale below 1,
            // zoom is set so the scale lands on exactly 1, e.g. M11 = 1.1 gives zoom -0.1 instead
            // of -0.2.
            if (Math.Abs(zoom - -0.2) <= 0.0 && transformGroup.Value.M11 + zoom < 1)
            {
                zoom = 1 - transformGroup.Value.M11;
            }

            transform.ScaleX += zoom;
            transform.ScaleY += zoom;
        }

        private EAutofocusSavingOptions SaveOption { get; set; }
        private string SavePath { get; set; }
        private string SettleTime { get; set; }
        private string FocusSquare { get; set; }
        private string RangeMaxCurrent { get; set; }
        private string RangeMinCurrent { get; set; }
        private string RangeMax { get; set; }
        private string RangeMin { get; set; }
        private string CoarseSweepDeltaFp { get; set; }
        private string FineSweepDeltaFp { get; set; }
        public float FrameConstContinous { get; set; }
        public float FineSweepConstant { get; set; }
        public float CoarseSweepTriggerTimeShift { get; set; }
        public float CoarseSweepShiftSteps { get; set; }
        public float ExposureTimeAF { get; set; }
        
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so UI changes go through
        /// Dispatcher.Invoke.
        /// </summary>
        private void TimerFocusRectangleElapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                FocusRectangle.Visibility = Visibility.Hidden;
            });
        }

        private void dt_Tick(object sender, EventArgs e)
        {
            // Display the value.
            if (_stopWatch.IsRunning)
            {
                var ts = _stopWatch.Elapsed;

                // Shows minutes:seconds:hundredths; hours are dropped, and 83.456 s appears as
                // 01:23:45.
                TimeLabel.Content = $"{ts.Minutes:00}:{ts.Seconds:00}:{ts.Milliseconds / 10:00}";
            }
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                ScreenPopup.IsOpen = false;
                MinimizeButton.Visibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Only Escape is handled; it closes the window.
        /// </summary>
        private void FullScreenLiveView_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard handling
            switch (e.Key)
            {
                case Key.Escape:
                    Close();
                    break;
            }
        }

        private void FullScreenLiveView_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Touch or mouse was used show the fullscreen controls
            ShowFullscreenControls();
        }

        private void FullScreenLiveView_OnTouchDown(object sender, TouchEventArgs e)
        {
            // Touch or mouse was used show the fullscreen controls
            ShowFullscreenControls();
        }

        private void MinimizeButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void LiveViewImage_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            StartAutofocusAt(e.GetPosition(LiveViewImage));
        }

        private void LiveViewImage_OnTouchDown(object sender, TouchEventArgs e)
        {
            StartAutofocusAt(e.GetTouchPoint(LiveViewImage).Position);
            e.Handled = true;
        }

        /// <summary>
        /// Stop then Start restarts the 2.5 s countdown instead of letting an earlier one hide the
        /// controls early.
        /// </summary>
        private void ShowFullscreenControls()
        {
            _timer.Stop();
            _timer.Start();

            Dispatcher.Invoke(() =>
            {
                ScreenPopup.IsOpen = true;
                MinimizeButton.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Does nothing unless the view model reports ButtonEnabled; on any invalid setting it
        /// shows an error notification and returns, though ResetPixelSize has already run.
        /// </summary>
        private void StartAutofocusAt(Point position)
        {
            // Only when autofocus can be started
            if (((AutoFocusWidgetViewModel) DataContext).ButtonEnabled)
            {
                ((AutoFocusWidgetViewModel) DataContext).ResetPixelSize();

                // float.TryParse uses the current culture, so the decimal separator must match the
                // system settings.
                if (!float.TryParse(FineSweepDeltaFp, out var fineSweepDeltaFpValue) ||
                    !float.TryParse(CoarseSweepDeltaFp, out var coarseSweepDeltaFpValue))
                {
                    ((AutoFocusWidgetViewModel) DataContext).ShowNotification(Localization.AutofocusWidgetView_Error_DeltaValuesInvalid, ENotificationType.Error);
                    return;
                }

                float rangeMinValue;
                float rangeMaxValue;
                // IsCurrent selects whether the RangeMin/RangeMax pair or the
                // RangeMinCurrent/RangeMaxCurrent pair is used.
                if (!((AutoFocusWidgetViewModel) DataContext).IsCurrent)
                {
                    if (!float.TryParse(RangeMin, out rangeMinValue) ||  !float.TryParse(RangeMax, out rangeMaxValue))
                    {
                        ((AutoFocusWidgetViewModel) DataContext).ShowNotification(Localization.AutofocusWidgetView_Error_RangeValuesInvalid, ENotificationType.Error);
                        return;
                    }
                }
                else
                {
                    if (!float.TryParse(RangeMinCurrent, out rangeMinValue) ||
                        !float.TryParse(RangeMaxCurrent, out rangeMaxValue))
                    {
                        ((AutoFocusWidgetViewModel) DataContext).ShowNotification(Localization.AutofocusWidgetView_Error_RangeValuesInvalid, ENotificationType.Error);
                        return;
                    }
                }

                if (!int.TryParse(FocusSquare, out var focusSquareValue))
                {
                    ((AutoFocusWidgetViewModel) DataContext).ShowNotification(Localization.AutofocusWidgetView_Error_FocusSquareInvalid, ENotificationType.Error);
                    return;
                }

                // Get the XY scale of the LiveView and TouchPoints
                var imgHeight = LiveViewImage.Source.Height;
                var imgWidth = LiveViewImage.Source.Width;

                // Only the width is checked against the focus square.
                if (focusSquareValue > imgWidth)
                {
                    ((AutoFocusWidgetViewModel) DataContext).ShowNotification(Localization.AutofocusWidgetView_Error_FocusSquareGreaterThanImageSize, ENotificationType.Error);
                    return;
                }

                // scale is source width over focus square, e.g. 2048 / 256 = 8, so the rectangle
                // is one eighth of the displayed width and height and keeps the image's aspect
                // ratio.
                var scale = imgWidth / focusSquareValue;
                FocusRectangle.Width = LiveViewImage.ActualWidth / scale;
                FocusRectangle.Height = LiveViewImage.ActualHeight / scale;

                // The rectangle is centered on the point and clamped so it stays within the
                // displayed image on all sides.
                var left = Math.Max(position.X - LiveViewImage.ActualWidth / (scale * 2), 0);
                left = Math.Min(left, LiveViewImage.ActualWidth - LiveViewImage.ActualWidth / scale);
                var top = Math.Min(position.Y - LiveViewImage.ActualHeight / (scale * 2),
                    LiveViewImage.ActualHeight - LiveViewImage.ActualHeight / scale);
                top = Math.Max(top, 0);
                Canvas.SetLeft(FocusRectangle, left);
                Canvas.SetTop(FocusRectangle, top);

                // Region size in source pixels, rounded down to a multiple of four; 2048 x 1536
                // with scale 8 gives 256 x 192.
                var focusRegionWidth = (int) Math.Floor(imgWidth / scale) / 4 * 4;
                var focusRegionHeight = (int) Math.Floor(imgHeight / scale) / 4 * 4;
                // The point is mapped from displayed to source coordinates and shifted by half the
                // region; a click at x = 400 on an 800-wide display of a 2048-wide image gives
                // 1024 - 128 = 896.
                var focusRegionX = (int) Math.Floor(position.X / LiveViewImage.ActualWidth * imgWidth) -
                                   (int) Math.Ceiling(focusRegionWidth / 2.0);
                var focusRegionY = (int) Math.Floor(position.Y / LiveViewImage.ActualHeight * imgHeight) -
                                   (int) Math.Ceiling(focusRegionHeight / 2.0);
                
                // The corner is clamped to 0 through image size minus region size, then rounded
                // down to a multiple of four by integer division.
                focusRegionX = (int) Math.Min(Math.Max(focusRegionX, 0), imgWidth - focusRegionWidth) / 4 * 4;
                focusRegionY = (int) Math.Min(Math.Max(focusRegionY, 0), imgHeight - focusRegionHeight) / 4 * 4;

                // When the view model does not skip cropping on the camera, the close-up rectangle
                // is shown instead of FocusRectangle.
                if (!((AutoFocusWidgetViewModel) DataContext).SkipImageCropOnCamera())
                {
                    FocusRectangle.Visibility = Visibility.Hidden;
                    FocusRectangleWhenCloseUp.Visibility = Visibility.Visible;
                }
                else
                {
                    FocusRectangle.Visibility = Visibility.Visible;
                }

                // Use default value when settling time is invalid
                var settleTimeValue = 0;
                // A settle time that does not parse as an integer falls back to 10.
                if (!int.TryParse(SettleTime, out settleTimeValue))
                {
                    settleTimeValue = 10;
                }
                // Overwriting the property means that with SaveOption None every later click in
                // this window also passes a null path.
                SavePath = SaveOption == EAutofocusSavingOptions.None ? null : SavePath;
                // Check if the path exists
                if (!string.IsNullOrEmpty(SavePath))
                {
                    // A directory that does not exist is not created; the path is passed on as
                    // null.
                    var diSavePath = new DirectoryInfo(SavePath);
                    SavePath = diSavePath.Exists ? SavePath : null;
                }

                ((AutoFocusWidgetViewModel) DataContext).StartAutoFocus(focusRegionX, focusRegionY, focusRegionWidth,
                    focusRegionHeight, settleTimeValue,
                    rangeMinValue, rangeMaxValue, fineSweepDeltaFpValue, coarseSweepDeltaFpValue, SavePath,
                    SaveOption, FrameConstContinous, FineSweepConstant, CoarseSweepTriggerTimeShift,
                    CoarseSweepShiftSteps, ExposureTimeAF);
            }
        }

        /// <summary>
        /// When the element becomes enabled, the stopwatch stops, the close-up rectangle hides and
        /// FocusRectangle is shown for 3.5 s; when it becomes disabled, timing restarts.
        /// </summary>
        private void UIElement_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool) e.NewValue)
            {
                // Stop the timer
                if (_stopWatch.IsRunning)
                {
                    _stopWatch.Stop();
                }
                
                FocusRectangleWhenCloseUp.Visibility = Visibility.Hidden;

                FocusRectangle.Visibility = Visibility.Visible;
                _timerFocusRectangle.Stop();
                _timerFocusRectangle.Start();
            }
            else
            {
                // Restart resets the elapsed time to zero before counting, so each run is timed
                // from 00:00:00.
                _stopWatch.Restart();
                _dispatcherTimer.Start();
            }
        }
    }
}
