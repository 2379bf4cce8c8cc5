/*
 * Code-behind for the live camera view: it sizes the image, zooms it with the mouse wheel, and
 * turns a click on the image into an autofocus region. Once the first non-null DataContext
 * arrives, the view subscribes to the view model's WidgetOpened event. That event sets the default
 * width and starts width tracking. A click computes the region in source-image pixels and passes
 * it to StartAutoFocus. It shows a marker, and a one-shot timer later hides it and calls
 * UpdateFocalPower.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GenICamDriverModule.Mvvm.ViewExecutors;
using Unity;
using Point = System.Windows.Point;

namespace GenICamDriverModule.Mvvm.Views
{
    public partial class LiveViewWidgetView
    {
        /// <summary>
        /// Unity fills this property through property injection when it builds the view.
        /// </summary>
        [Dependency]
        public ICameraPropertiesWidgetViewExecutor CameraPropertiesExecutor { get; set; }

        private readonly int _defaultSizeOfLiveView = 800;
        private double _previousWidth;
        private readonly System.Timers.Timer _timerFocusRectangle;

        public LiveViewWidgetView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;

            // The scale transform must stay at index 0, because image_MouseWheel reads it from
            // that position.
            var transformGroup = new TransformGroup();
            var scaleTransform = new ScaleTransform();
            transformGroup.Children.Add(scaleTransform);
            var translateTransform = new TranslateTransform();
            transformGroup.Children.Add(translateTransform);
            Canvas.RenderTransform = transformGroup;

            // The handler is registered with handledEventsToo set to true, so wheel events still
            // arrive after a child element has marked them handled.
            Canvas.AddHandler(PreviewMouseWheelEvent, new MouseWheelEventHandler(image_MouseWheel), true);

            _timerFocusRectangle = new System.Timers.Timer(3500) { AutoReset = false };
            _timerFocusRectangle.Elapsed += TimerFocusRectangleElapsed;
        }

        private void TimerFocusRectangleElapsed(object? sender, ElapsedEventArgs e)
        {
            // Timer events are raised on a thread-pool thread, so the UI update is marshalled to
            // the dispatcher.
            Dispatcher.Invoke(new Action(() =>
            {
                FocusRectangle.Visibility = Visibility.Hidden;
                _timerFocusRectangle.Stop();
                ((ViewModels.LiveViewWidgetViewModel)DataContext).UpdateFocalPower();
            }));
        }

        private void image_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var mousePos = e.GetPosition(Canvas);
            // The zoom centres on the cursor, with its position given as a fraction of the
            // border's size.
            Canvas.RenderTransformOrigin = new Point(
                mousePos.X / Border.ActualWidth,
                mousePos.Y / Border.ActualHeight);

            var transformGroup = (TransformGroup)Canvas.RenderTransform;
            var scale = (ScaleTransform)transformGroup.Children[0];
            var zoom = e.Delta > 0 ? 0.2 : -0.2;

            // The scale is not allowed to go below 1 when zooming out. For example, at 1.1 a step
            // of -0.2 becomes -0.1, which lands exactly on 1.0.
            if (zoom == -0.2 && transformGroup.Value.M11 + zoom < 1)
                zoom = 1 - transformGroup.Value.M11;

            scale.ScaleX += zoom;
            scale.ScaleY += zoom;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                ((ViewModels.LiveViewWidgetViewModel)DataContext).WidgetOpened += WidgetOpened;
                // The handler unsubscribes itself, so WidgetOpened is attached only once.
                DataContextChanged -= OnDataContextChanged;
            }
        }

        private void WidgetOpened()
        {
            LiveViewImage.Width = Border.Width = Canvas.Width = _defaultSizeOfLiveView;
            LiveViewDockPanel.SizeChanged += LiveViewDockPanel_OnSizeChanged;
        }

        private void LiveViewDockPanel_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width != _previousWidth)
            {
                _previousWidth = LiveViewImage.Width;
                LiveViewImage.Width = Border.Width = Canvas.Width = Math.Max(e.NewSize.Width, 20);
            }
        }

        private static int _sizeOfROIRectange = 128;

        private void LiveViewImage_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            double mHeight = LiveViewImage.Source.Height;
            double mWidth = LiveViewImage.Source.Width;

            var position = e.GetPosition(LiveViewImage);

            _sizeOfROIRectange = ((ViewModels.LiveViewWidgetViewModel)DataContext).GetFocusRectangleSize();
            // The marker is the region size converted from source pixels to displayed units. For
            // example, 128 * (640 / 1280) gives 64.
            FocusRectangle.Width = _sizeOfROIRectange * (LiveViewImage.ActualWidth / mWidth);
            FocusRectangle.Height = _sizeOfROIRectange * (LiveViewImage.ActualHeight / mHeight);

            int xMax = (int)mWidth - _sizeOfROIRectange;
            int yMax = (int)mHeight - _sizeOfROIRectange;

            // The click is mapped into source pixels and moved to the region's top-left corner.
            // For example, X = 320 on a 640-wide view of a 1280-pixel image gives 640 - 64 = 576.
            int xPos = (int)Math.Floor(position.X / LiveViewImage.ActualWidth * mWidth) - _sizeOfROIRectange / 2;
            int yPos = (int)Math.Floor(position.Y / LiveViewImage.ActualHeight * mHeight) - _sizeOfROIRectange / 2;

            // This rounds up to a multiple of 4, so 61 becomes 64 and 64 stays 64.
            xPos = (xPos + 3) & ~0x3;
            yPos = (yPos + 3) & ~0x3;

            // The clamping keeps the whole square inside the image, and negative values become 0.
            if (xPos > xMax) xPos = xMax;
            if (yPos > yMax) yPos = yMax;
            if (xPos < 0) xPos = 0;
            if (yPos < 0) yPos = 0;

            // The drawn rectangle is centred on the click, and xPos and yPos are the area's
            // top-left corner, half a square up and left of the click.
            Canvas.SetLeft(FocusRectangle, position.X - FocusRectangle.Width / 2);
            Canvas.SetTop(FocusRectangle, position.Y - FocusRectangle.Height / 2);
            FocusRectangle.Visibility = Visibility.Visible;

            _timerFocusRectangle.Start();

            ((ViewModels.LiveViewWidgetViewModel)DataContext).StartAutoFocus(xPos, yPos, _sizeOfROIRectange, _sizeOfROIRectange);
        }
    }
}
