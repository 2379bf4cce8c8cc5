/*
 * Code-behind for an autofocus widget that shows a live image on a zoomable canvas. A click or
 * touch on the image turns the chosen point into an on-screen focus rectangle and into a
 * source-pixel area of interest whose offsets are multiples of 4. That area and the parameters
 * parsed from the text boxes go to the view model's StartAutoFocus. A right-button drag draws a
 * measuring line, converts it to source pixels, and hands it to the view model for a magnification
 * or length calculation. Two one-shot System.Timers hide the rectangle and the line after 3.5 s,
 * and a DispatcherTimer with a Stopwatch shows elapsed time while the widget is disabled.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GenICamGardasoftSetup.Mvvm.ViewModels;
using GenICamGardasoftSetup.Resources;
using LorsaLix.Dtos;
using Localization = GenICamGardasoftSetup.Resources.Localization;
using Timer = System.Timers.Timer;

namespace GenICamGardasoftSetup.Mvvm.Views
{
	public partial class AutoFocusWidgetView
	{
		/// <summary>
		/// One-shot timers (AutoReset false) that hide the focus line or rectangle 3.5 s after
		/// their last Start. Callers Stop before Start to reset the countdown.
		/// </summary>
		private readonly Timer _timerFocusLine;
		private readonly Timer _timerFocusRectangle;
		/// <summary>
		/// Ticks on the UI thread, so dt_Tick can set TimeLabel directly. It keeps ticking after
		/// the stopwatch stops, but dt_Tick then does nothing.
		/// </summary>
		private readonly DispatcherTimer _dispatcherTimer = new DispatcherTimer();
		private readonly Stopwatch _stopWatch = new Stopwatch();

		private string _currentTime = string.Empty;
		/// <summary>
		/// Zero means the image height has not yet been captured. Once it is set to a nonzero
		/// source height, FrameworkElement_OnSizeChanged stops recalculating.
		/// </summary>
		private double _previousHeight;

		public AutoFocusWidgetView()
		{
			InitializeComponent();

			// The order matters: image_MouseWheel casts Children[0] to ScaleTransform, so the
			// scale must stay first and the translate second.
			var transformGroup = new TransformGroup();
			var scaleTransform = new ScaleTransform();
			transformGroup.Children.Add(scaleTransform);
			var translateTransform = new TranslateTransform();
			transformGroup.Children.Add(translateTransform);

			// Set the RenderTransform of the canvas
			Canvas.RenderTransform = transformGroup;

			// Passing true for handledEventsToo means the zoom still runs when a child element has
			// already marked the wheel event handled.
			Canvas.AddHandler(PreviewMouseWheelEvent, new MouseWheelEventHandler(image_MouseWheel), true);
			_dispatcherTimer.Tick += new EventHandler(dt_Tick);
			_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);

			// 3500 ms delay before the overlay is hidden.
			_timerFocusLine = new Timer(3500) { AutoReset = false };
			_timerFocusLine.Elapsed += TimerFocusLineElapsed;
			_timerFocusRectangle = new Timer(3500) { AutoReset = false };
			_timerFocusRectangle.Elapsed += TimerFocusRectangleElapsed;
			// Aliased edges keep the thin measuring line crisp, with no antialiased blur.
			FocusLine.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
		}

		private void image_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			var position = e.GetPosition(Canvas);
			// Sets the origin as a 0..1 fraction of the Border size, so zooming centres near the
			// cursor rather than the canvas corner.
			Canvas.RenderTransformOrigin = new Point(position.X / Border.ActualWidth,
				position.Y / Border.ActualHeight);

			var transformGroup = (TransformGroup)Canvas.RenderTransform;
			var transform = (ScaleTransform)transformGroup.Children[0];

			// Each wheel notch changes the scale by a fixed 0.2, whatever the size of Delta.
			var scaleSpeed = e.Delta > 0 ? 0.2 : -0.2;
			// When zooming out, the step is shortened so the scale lands on exactly 1 and never
			// goes below it. For example, at M11 = 1.1 a step of -0.2 would give 0.9, so the step
			// becomes -0.1.
			if (Math.Abs(scaleSpeed - -0.2) <= 0 && transformGroup.Value.M11 + scaleSpeed < 1)
			{
				scaleSpeed = 1 - transformGroup.Value.M11;
			}

			transform.ScaleX += scaleSpeed;
			transform.ScaleY += scaleSpeed;
		}

		private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Acts only until the first nonzero source height has been stored.
			var isHeight = _previousHeight == 0;
			if (isHeight)
			{
				var imageSource = LiveViewImage.Source;
				if (imageSource != null)
				{
					var height = imageSource.Height;

					var largerThanZero = Math.Abs(_previousHeight - height) > 0;
					if (largerThanZero)
					{
						_previousHeight = height;
						CalculateHeight();
					}
				}
			}
		}

		/// <summary>
		/// System.Timers raise Elapsed on a thread-pool thread, so the visibility change is
		/// marshalled to the UI thread through Dispatcher.Invoke.
		/// </summary>
		private void TimerFocusRectangleElapsed(object sender, ElapsedEventArgs e)
		{
			Dispatcher.Invoke(() => { FocusRectangle.Visibility = Visibility.Hidden; });
		}

		private void TimerFocusLineElapsed(object sender, ElapsedEventArgs e)
		{
			Dispatcher.Invoke(() => { FocusLine.Visibility = Visibility.Hidden; });
		}

		private void dt_Tick(object sender, EventArgs e)
		{
			if (_stopWatch.IsRunning)
			{
				var t = _stopWatch.Elapsed;
				// Shows minutes:seconds:hundredths. For example, 83.456 s becomes "01:23:45". Only
				// the minutes component (0–59) is shown, so whole hours do not appear.
				_currentTime = $"{t.Minutes:00}:{t.Seconds:00}:{t.Milliseconds / 10:00}";
				TimeLabel.Content = _currentTime;
			}
		}

		/// <summary>
		/// When the widget becomes enabled again, the stopwatch is stopped so the label keeps the
		/// final time. The close-up rectangle gives way to the normal focus rectangle, and the
		/// rectangle's hide timer restarts. When it becomes disabled, timing restarts from zero.
		/// </summary>
		private void UIElement_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)(e.NewValue))
			{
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
				_stopWatch.Restart();
				_dispatcherTimer.Start();
			}
		}

		private void CalculateHeight()
		{
			// Derives the focus area's height from its width, keeping the image's aspect ratio.
			// For example, with a 1920×1080 source and a frame of 480, the ratio is 4 and the
			// label shows 270. Unparsable text or a missing source changes nothing. A frame of 0
			// gives an infinite ratio and a label of 0.
			var succRead = int.TryParse(FocusSquareTextBox.Text, out var frameSize);
			if (!succRead)
			{
			}
			else
			{
				if (LiveViewImage.Source == null)
				{
					return;
				}

				var x = LiveViewImage.Source.Width;
				var y = LiveViewImage.Source.Height;
				// A frame wider than the source image leaves the label unchanged.
				if (frameSize > x)
				{
					return;
				}

				var ratio = x / frameSize;
				var frameY = y / ratio;

				FocusSquareLabel.Content = ((int)frameY).ToString(CultureInfo.CurrentCulture);
			}
		}

		private void LiveViewImage_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			StartAutofocusAt(e.GetPosition(LiveViewImage));
		}

		private void LiveViewImage_OnTouchDown(object sender, TouchEventArgs e)
		{
			// Marking the touch handled stops WPF promoting it to a mouse event, which would start
			// autofocus a second time through LiveViewImage_OnMouseDown.
			StartAutofocusAt(e.GetTouchPoint(LiveViewImage).Position);
			e.Handled = true;
		}

		private void StartAutofocusAt(Point position)
		{
			// DataContext must be an AutoFocusWidgetViewModel; any other type makes the cast
			// throw.
			var viewModel = (AutoFocusWidgetViewModel)DataContext;

			// Clicks are ignored while the view model reports the button as disabled.
			if (viewModel.ButtonEnabled)
			{
				viewModel.ResetPixelSize();

				// The sweep deltas and focus range are required, so any parse failure shows an
				// error and aborts. Parsing uses the current culture.
				if (!float.TryParse(FineSweepDeltaFp.Text, out var deltaFp) ||
					!float.TryParse(CoarseSweepDeltaFp.Text, out var deltaFpCoarse))
				{
					viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_DeltaValuesInvalid,
						ENotificationType.Error);
					return;
				}

				float minFl, maxFl;
				// IsCurrent decides which pair of range boxes supplies the minimum and maximum.
				if (!viewModel.IsCurrent)
				{
					if (!float.TryParse(RangeMinTextBox.Text, out minFl) ||
						!float.TryParse(RangeMaxTextBox.Text, out maxFl))
					{
						viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_RangeValuesInvalid,
							ENotificationType.Error);
						return;
					}
				}
				else
				{
					if (!float.TryParse(RangeMinCurrentTextBox.Text, out minFl) ||
						!float.TryParse(RangeMaxCurrentTextBox.Text, out maxFl))
					{
						viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_RangeValuesInvalid,
							ENotificationType.Error);
						return;
					}
				}

				if (!int.TryParse(FocusSquareTextBox.Text, out var frameSize))
				{
					viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_FocusSquareInvalid,
						ENotificationType.Error);
					return;
				}

				var imageHeight = LiveViewImage.Source.Height;
				var imageWidth = LiveViewImage.Source.Width;

				if (frameSize > imageWidth)
				{
					viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_FocusSquareGreaterThanImageSize,
						ENotificationType.Error);
					return;
				}

				// This is the ratio of image width to frame size, for example 1920 / 480 = 4. The
				// rectangle is therefore a quarter of the displayed width and height, keeping the
				// image's aspect ratio.
				var frameSizeWithPixelDensity = imageWidth / frameSize;

				FocusRectangle.Width = LiveViewImage.ActualWidth / frameSizeWithPixelDensity;
				FocusRectangle.Height = LiveViewImage.ActualHeight / frameSizeWithPixelDensity;

				//Keep the square on the picture area
				var posX = Math.Max(
					position.X - LiveViewImage.ActualWidth / (frameSizeWithPixelDensity * 2), 0);
				// Clamps the rectangle so it stays inside the displayed image. For example, with a
				// displayed width of 800 and a ratio of 4 the rectangle is 200 wide, and a click
				// at x = 750 gives 650, which is capped to 600.
				posX = Math.Min(posX,
					LiveViewImage.ActualWidth - LiveViewImage.ActualWidth / frameSizeWithPixelDensity);
				var posY = Math.Min(
					position.Y - LiveViewImage.ActualHeight / (frameSizeWithPixelDensity * 2), LiveViewImage.ActualHeight - LiveViewImage.ActualHeight / frameSizeWithPixelDensity);

				posY = Math.Max(posY, 0);
				Canvas.SetLeft(FocusRectangle, posX);
				Canvas.SetTop(FocusRectangle, posY);

				// AOI width and height in source pixels, rounded down to a multiple of 4. For
				// example, 1920/4 = 480 stays 480, and 1080/4 = 270 becomes 268.
				var xf = (int)Math.Floor(imageWidth / frameSizeWithPixelDensity) / 4 * 4;
				var yf = (int)Math.Floor(imageHeight / frameSizeWithPixelDensity) / 4 * 4;

				// Maps the click to source pixels and subtracts half the AOI so the click becomes
				// its centre. For example, x = 400 of 800 displayed on a 1920 source gives 960 -
				// 240 = 720.
				var xfi = (int)Math.Floor(position.X / LiveViewImage.ActualWidth * imageWidth) - (int)Math.Ceiling(xf / 2d);
				var yfi = (int)Math.Floor(position.Y / LiveViewImage.ActualHeight * imageHeight) - (int)Math.Ceiling(yf / 2d);

				// Clamps the offset into 0..(image - AOI) and then floors it to a multiple of 4.
				// Flooring only lowers the value, so the AOI still fits inside the image.
				xfi = (int)Math.Min(Math.Max(xfi, 0), imageWidth - xf) / 4 * 4;
				yfi = (int)Math.Min(Math.Max(yfi, 0), imageHeight - yf) / 4 * 4;

				AoiX.Content = xfi.ToString();
				AoiY.Content = yfi.ToString();

				// When the crop is not skipped, the close-up rectangle is shown in place of the
				// normal one.
				if (!viewModel.SkipImageCropOnCamera())
				{
					FocusRectangle.Visibility = Visibility.Hidden;
					FocusRectangleWhenCloseUp.Visibility = Visibility.Visible;
				}
				else
				{
					FocusRectangle.Visibility = Visibility.Visible;
				}

				// A bad settle time falls back to 10 and is written back into the box so the user
				// sees the value used.
				if (!int.TryParse(SettleTimeText.Text, out var settleTime))
				{
					settleTime = 10;
					SettleTimeText.Text = settleTime.ToString();
				}

				// Index 0 of the save toggle means no export path. The same index is also cast to
				// EAutofocusSavingOptions below.
				var exportPath = SaveToggleButton.SelectedIndex != 0
					? ExportPath.Text
					: null;

				if (!string.IsNullOrEmpty(exportPath))
				{
					// A directory that does not exist turns the path into null, but the saving
					// option is still passed on.
					DirectoryInfo dir = new(exportPath);
					exportPath = dir.Exists ? exportPath : null;
				}

				// Unlike the deltas and range, these tuning values do not abort the start. An
				// error is shown and a fallback is used: 1, 3, 1, 1.45 and 1000.
				if (!float.TryParse(FineSweepConstant.Text, out var fineSweepConstant))
				{
					viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_FineSweepConstant, ENotificationType.Error);

					fineSweepConstant = 1;
				}

				if (!float.TryParse(FrameConstContinous.Text, out var frameConstContinous))
				{
					viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_FrameConstContinous, ENotificationType.Error);

					frameConstContinous = 3;
				}

				if (!float.TryParse(CoarseSweepTriggerTimeShift.Text, out var coarseSweepTriggerTimeShift))
				{
					viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_CoarseSweepTriggerTimeShift, ENotificationType.Error);

					coarseSweepTriggerTimeShift = 1;
				}

				if (!float.TryParse(CoarseSweepShiftSteps.Text, out var coarseSweepShiftSteps))
				{
					viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_CoarseSweepShiftSteps, ENotificationType.Error);

					coarseSweepShiftSteps = (float)1.45;
				}

				if (!float.TryParse(ExposureTimeAF.Text, out var exposureTimeAF))
				{
					viewModel.ShowNotification(Localization.AutofocusWidgetView_Error_ExposureTimeAF, ENotificationType.Error);

					exposureTimeAF = 1000;
				}

				// The arguments are positional, so their order must match StartAutoFocus exactly.
				viewModel.StartAutoFocus(xfi, yfi, xf, yf, settleTime, minFl, maxFl, deltaFp, deltaFpCoarse,
					exportPath, (EAutofocusSavingOptions)SaveToggleButton.SelectedIndex, frameConstContinous, fineSweepConstant, coarseSweepTriggerTimeShift, coarseSweepShiftSteps, exposureTimeAF);
			}
		}

		/// <summary>
		/// Hides the line and records its start point. Stopping the timer prevents the line being
		/// hidden during the drag.
		/// </summary>
		private void LiveViewImage_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			FocusLine.Visibility = Visibility.Hidden;
			FocusLine.X1 = e.GetPosition(LiveViewImage).X;
			FocusLine.Y1 = e.GetPosition(LiveViewImage).Y;
			_timerFocusLine.Stop();
		}

		private void LiveViewImage_OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Only the end point is clamped to the displayed image bounds.
			FocusLine.X2 = Math.Min(Math.Max(e.GetPosition(LiveViewImage).X, 0),
				LiveViewImage.ActualWidth);
			FocusLine.Y2 = Math.Min(Math.Max(e.GetPosition(LiveViewImage).Y, 0),
				LiveViewImage.ActualHeight);

			//From a line in the gui to a pixel length in the source
			FocusLine.Visibility = Visibility.Visible;
			// Converts displayed distances into source pixels. For example, 200 px on an 800 px
			// display of a 1920 px source gives 480.
			var pixelX = Math.Abs(FocusLine.X1 - FocusLine.X2) / LiveViewImage.ActualWidth * LiveViewImage.Source.Width;
			var pixelY = Math.Abs(FocusLine.Y1 - FocusLine.Y2) / LiveViewImage.ActualHeight * LiveViewImage.Source.Height;
			var viewModel = (AutoFocusWidgetViewModel)DataContext;
			// With MagLengthIsChecked set, a known length gives the magnification. Otherwise a
			// known magnification gives the object length. Invalid input is reported through the
			// view model.
			if (viewModel.MagLengthIsChecked)
			{
				var valid = double.TryParse(LengthTextBox.Text, out var length);
				if (valid)
				{
					MagTextBox.Text = viewModel.CalculateMag(pixelX, pixelY, length).ToString(CultureInfo.CurrentCulture);
				}
				else
				{
					viewModel.InvalidLengthInput();
				}
			}
			else
			{
				var valid = double.TryParse(MagTextBox.Text, out var mag);
				if (valid)
				{
					LengthTextBox.Text = viewModel.CalculateLengthOfObject(pixelX, pixelY, mag)
						.ToString(CultureInfo.CurrentCulture);
				}
				else
				{
					viewModel.InvalidMagInput();
				}
			}

			// Restarting makes the line disappear 3.5 s after the button is released.
			_timerFocusLine.Stop();
			_timerFocusLine.Start();
		}

		private void FocusSquareTextBox_OnLostFocus(object sender, RoutedEventArgs e)
		{
			CalculateHeight();
		}

		private void CartesianChart_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Setting the limits to NaN clears the fixed axis ranges on both charts.
			CartesianChart.AxisX[0].MinValue = double.NaN;
			CartesianChart.AxisX[0].MaxValue = double.NaN;
			CartesianChart.AxisY[0].MinValue = double.NaN;
			CartesianChart.AxisY[0].MaxValue = double.NaN;

			CartesianChartCurrent.AxisX[0].MinValue = double.NaN;
			CartesianChartCurrent.AxisX[0].MaxValue = double.NaN;
			CartesianChartCurrent.AxisY[0].MinValue = double.NaN;
			CartesianChartCurrent.AxisY[0].MaxValue = double.NaN;
		}

		private void Selector_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Compares the selected item to the localized "Current" text. The current mode uses
			// deltas 100 times larger: 40/4 against 0.4/0.04.
			bool current = (e.AddedItems[0] as string) == Localization.Current;

			CoarseSweepDeltaFp.Text = current ? "40" : "0.4";
			FineSweepDeltaFp.Text = current ? "4" : "0.04";
		}

		private void ButtonBase_FullScreenOnClick(object sender, RoutedEventArgs e)
		{
			// Uses the same fallback defaults as StartAutofocusAt. The delta, range, frame and
			// settle texts are passed to the window unparsed.
			if (!float.TryParse(FineSweepConstant.Text, out var fineSweepConstant))
			{
				((AutoFocusWidgetViewModel)DataContext)
					.ShowNotification(Localization.AutofocusWidgetView_Error_FineSweepConstant, ENotificationType.Error);
				fineSweepConstant = 1;
			}

			if (!float.TryParse(FrameConstContinous.Text, out var frameConstContinous))
			{
				((AutoFocusWidgetViewModel)DataContext)
					.ShowNotification(Localization.AutofocusWidgetView_Error_FrameConstContinous, ENotificationType.Error);
				frameConstContinous = 3;
			}

			if (!float.TryParse(CoarseSweepTriggerTimeShift.Text, out var coarseSweepTriggerTimeShift))
			{
				((AutoFocusWidgetViewModel)DataContext)
					.ShowNotification(Localization.AutofocusWidgetView_Error_CoarseSweepTriggerTimeShift, ENotificationType.Error);

				coarseSweepTriggerTimeShift = 1;
			}

			if (!float.TryParse(CoarseSweepShiftSteps.Text, out var coarseSweepShiftSteps))
			{
				((AutoFocusWidgetViewModel)DataContext)
					.ShowNotification(Localization.AutofocusWidgetView_Error_CoarseSweepShiftSteps, ENotificationType.Error);

				coarseSweepShiftSteps = (float)1.45;
			}

			if (!float.TryParse(ExposureTimeAF.Text, out var exposureTimeAF))
			{
				((AutoFocusWidgetViewModel)DataContext)
					.ShowNotification(Localization.AutofocusWidgetView_Error_ExposureTimeAF, ENotificationType.Error);

				exposureTimeAF = 1000;
			}

			// Passed to the full-screen window together with the shared DataContext.
			var activeMonitorIndex = GetActiveMonitorIndex();

			var afView = new AutofocusFullScreenWindow(FineSweepDeltaFp.Text, CoarseSweepDeltaFp.Text, RangeMinTextBox.Text, RangeMaxTextBox.Text,
				RangeMinCurrentTextBox.Text, RangeMaxCurrentTextBox.Text, FocusSquareTextBox.Text, SettleTimeText.Text, (EAutofocusSavingOptions)SaveToggleButton.SelectedIndex,
				ExportPath.Text, frameConstContinous, fineSweepConstant, coarseSweepTriggerTimeShift, coarseSweepShiftSteps, exposureTimeAF, activeMonitorIndex)
			{
				DataContext = DataContext
			};

			// ShowDialog blocks this handler until the full-screen window closes.
			afView.ShowDialog();
		}

		/// <summary>
		/// Returns the index in Screen.AllScreens of the monitor hosting this control's window,
		/// matched by DeviceName. It returns 0 when there are no screens, no parent window, or no
		/// match.
		/// </summary>
		private int GetActiveMonitorIndex()
		{
			var screens = System.Windows.Forms.Screen.AllScreens;
			if (screens.Length == 0)
			{
				return 0;
			}

			var parentWindow = Window.GetWindow(this);
			if (parentWindow == null)
			{
				return 0;
			}

			var windowHandle = new System.Windows.Interop.WindowInteropHelper(parentWindow).Handle;
			var currentScreen = System.Windows.Forms.Screen.FromHandle(windowHandle);

			for (int i = 0; i < screens.Length; i++)
			{
				if (screens[i].DeviceName == currentScreen.DeviceName)
				{
					return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// Re-sends the fast-autofocus preset whenever a related text box changes, but only when
		/// IsFastAutoFocusEnabled. Unlike FastAutoFocus_OnChecked, invalid current-mode range
		/// values return without a notification.
		/// </summary>
		private void FastAutoFocus_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				//NOTE: avoid exception during initialization.
				if (DataContext is null) return;

				float minFl, maxFl;
				if (!((AutoFocusWidgetViewModel)DataContext).IsCurrent)
				{
					if (!float.TryParse(RangeMinTextBox.Text, out minFl) ||
						!float.TryParse(RangeMaxTextBox.Text, out maxFl))
					{
						((AutoFocusWidgetViewModel)DataContext)
							.ShowNotification(Localization.AutofocusWidgetView_Error_RangeValuesInvalid, ENotificationType.Error);
						return;
					}
				}
				else
				{
					if (!float.TryParse(RangeMinCurrentTextBox.Text, out minFl) ||
						!float.TryParse(RangeMaxCurrentTextBox.Text, out maxFl))
					{
						return;
					}
				}

				if (!float.TryParse(FrameConstContinous.Text, out var frameConstContinous))
				{
					((AutoFocusWidgetViewModel)DataContext)
						.ShowNotification(Localization.AutofocusWidgetView_Error_FrameConstContinous, ENotificationType.Error);
					frameConstContinous = 3;
				}

				if (!int.TryParse(SettleTimeText.Text, out var settleTime))
				{
					settleTime = 10;
					SettleTimeText.Text = settleTime.ToString();
				}

				if (!float.TryParse(CoarseSweepTriggerTimeShift.Text, out var coarseSweepTriggerTimeShift))
				{
					((AutoFocusWidgetViewModel)DataContext)
						.ShowNotification(Localization.AutofocusWidgetView_Error_CoarseSweepTriggerTimeShift, ENotificationType.Error);
					coarseSweepTriggerTimeShift = 1;
				}

				if (!float.TryParse(ExposureTimeAF.Text, out var exposureTimeAF))
				{
					((AutoFocusWidgetViewModel)DataContext)
						.ShowNotification(Localization.AutofocusWidgetView_Error_ExposureTimeAF, ENotificationType.Error);

					// The thrown exception is swallowed by the empty catch below, so it only
					// cancels the preset after the error notification.
					throw new Exception();
				}

				if (!float.TryParse(CoarseSweepDeltaFp.Text, out var coarseSweepDeltaFp))
				{
					((AutoFocusWidgetViewModel)DataContext)
						.ShowNotification(Localization.AutofocusWidgetView_Error_DeltaValuesInvalid, ENotificationType.Error);
					return;
				}

				if (((AutoFocusWidgetViewModel)DataContext).IsFastAutoFocusEnabled)
				{
					((AutoFocusWidgetViewModel)DataContext).PresetFastAutoFocus(exposureTimeAF, minFl, maxFl, settleTime, coarseSweepDeltaFp,
						frameConstContinous, coarseSweepTriggerTimeShift);
				}
			}
			catch { }
		}

		/// <summary>
		/// Runs the same parsing as FastAutoFocus_OnTextChanged but always presets when the option
		/// is checked. It reports invalid range values in both modes. Any exception, including the
		/// deliberate one for a bad exposure time, is swallowed.
		/// </summary>
		private void FastAutoFocus_OnChecked(object sender, RoutedEventArgs e)
		{
			try
			{
				float minFl, maxFl;
				if (!((AutoFocusWidgetViewModel)DataContext).IsCurrent)
				{
					if (!float.TryParse(RangeMinTextBox.Text, out minFl) ||
						!float.TryParse(RangeMaxTextBox.Text, out maxFl))
					{
						((AutoFocusWidgetViewModel)DataContext)
							.ShowNotification(Localization.AutofocusWidgetView_Error_RangeValuesInvalid, ENotificationType.Error);
						return;
					}
				}
				else
				{
					if (!float.TryParse(RangeMinCurrentTextBox.Text, out minFl) ||
						!float.TryParse(RangeMaxCurrentTextBox.Text, out maxFl))
					{
						((AutoFocusWidgetViewModel)DataContext)
							.ShowNotification(Localization.AutofocusWidgetView_Error_RangeValuesInvalid, ENotificationType.Error);
						return;
					}
				}

				if (!float.TryParse(FrameConstContinous.Text, out var frameConstContinous))
				{
					((AutoFocusWidgetViewModel)DataContext)
						.ShowNotification(Localization.AutofocusWidgetView_Error_FrameConstContinous, ENotificationType.Error);
					frameConstContinous = 3;
				}

				if (!int.TryParse(SettleTimeText.Text, out var settleTime))
				{
					settleTime = 10;
					SettleTimeText.Text = settleTime.ToString();
				}

				if (!float.TryParse(CoarseSweepTriggerTimeShift.Text, out var coarseSweepTriggerTimeShift))
				{
					((AutoFocusWidgetViewModel)DataContext)
						.ShowNotification(Localization.AutofocusWidgetView_Error_CoarseSweepTriggerTimeShift, ENotificationType.Error);
					coarseSweepTriggerTimeShift = 1;
				}

				if (!float.TryParse(ExposureTimeAF.Text, out var exposureTimeAF))
				{
					((AutoFocusWidgetViewModel)DataContext)
						.ShowNotification(Localization.AutofocusWidgetView_Error_ExposureTimeAF, ENotificationType.Error);

					throw new Exception();
				}

				if (!float.TryParse(CoarseSweepDeltaFp.Text, out var coarseSweepDeltaFp))
				{
					((AutoFocusWidgetViewModel)DataContext)
						.ShowNotification(Localization.AutofocusWidgetView_Error_DeltaValuesInvalid, ENotificationType.Error);
					return;
				}

				((AutoFocusWidgetViewModel)DataContext).PresetFastAutoFocus(exposureTimeAF, minFl, maxFl, settleTime, coarseSweepDeltaFp,
					frameConstContinous, coarseSweepTriggerTimeShift);
			}
			catch { }
		}
	}
}
