/*
 * Lets the user drag a widget by its top 40 pixels or resize it by a handle, snapping to a
 * 10-pixel grid, and passes wheel scrolling to the right scroll viewer. The mouse handlers share
 * one set of state: the mode, the element being dragged, the grab offset and the widget id. A
 * header press or ResizeStart sets that state, and mouse moves update the element live. The
 * preview button-up then commits the new position or size to the WidgetWrapperViewModel, brings
 * the widget to the top, releases the mouse capture and clears the state. After a committed move
 * or a size change, the dashboard is asked to grow so the widget fits with a 20-pixel margin.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GeneralModuleUi.Dto;
using MaterialDesignThemes.Wpf;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Utils;

namespace BelnoVia.Mvvm.Views;

/// <summary>
///     Interaction logic for WidgetWrapperView.xaml.
/// </summary>
public partial class WidgetView : UserControl
{
    /// <summary>
    /// Chooses what a mouse move does; with None, moves are ignored.
    /// </summary>
    private EMouseMode _mode = EMouseMode.None;
    private const int GridSizeConst = 10;

    public WidgetView()
    {
        InitializeComponent();
    }

    #region Mouse events

    private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        OpenContextMenuUtils.OpenContextMenu(sender, e);
    }

    private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        //detect if widget was clicked and  was clicked at top 40px of widget in order to move widget
        var fe = sender as FrameworkElement;
        var p = e.GetPosition(fe);
        // The point is relative to the widget, so FirstPos keeps the grab offset, and moves
        // subtract it to keep the widget under the cursor.
        if (p.Y < 40 && fe != null)
        {
            //ok, capture mouse and save widget details
            MovingObject = fe;
            WidgetId = MovingObject.Tag as WidgetWrapperId;
            FirstPos = p;

            Mouse.Capture(MovingObject);
            _mode = EMouseMode.Move;
        }
    }

    public Point FirstPos { get; set; }
    public FrameworkElement MovingObject { get; set; }
    public WidgetWrapperId WidgetId { get; private set; }


    private void UIElement_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (MovingObject != null)
        {
            switch (_mode)
            {
                case EMouseMode.Move:
                    // The final move snaps to the grid and commits the position, unlike the live
                    // moves during the drag.
                    MoveWidget(e, true);
                    break;

                case EMouseMode.Resize:
                    ((WidgetWrapperViewModel)DataContext).SizeChanged(MovingObject.Width, MovingObject.Height, WidgetId);
                    ((WidgetWrapperViewModel)DataContext).PropagateWidgetToTop(WidgetId);
                    break;
            }

            // Releases the capture taken in either mode.
            Mouse.Capture(null);
        }

        // The state is reset even when nothing was being dragged, so a stray button-up still
        // leaves a clean state.
        _mode = EMouseMode.None;
        WidgetId = null;
        MovingObject = null;
    }

    private void UIElement_OnMouseMove(object sender, MouseEventArgs e)
    {
        if (MovingObject == null)
        {
            return;
        }

        switch (_mode)
        {
            case EMouseMode.Resize:
                //Dragging resized element
                var position = e.GetPosition(MovingObject);
                // Width and height snap down to a multiple of 10 with a floor of 20, for example
                // 137 gives 130 and 15 gives 20.
                MovingObject.Width = Math.Max(20, position.X - (position.X % GridSizeConst));
                MovingObject.Height = Math.Max(20, position.Y - (position.Y % GridSizeConst));
                break;

            case EMouseMode.Move:
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // While the button is held, the widget follows the cursor pixel by pixel and
                    // nothing is sent to the view model.
                    MoveWidget(e, false);
                }

                break;
        }
    }

    private void MoveWidget(MouseEventArgs e, bool propagate)
    {
        //if MouseMode == Move, we'll need to process a dashboard movement
        var parent = (Canvas)MovingObject.Parent;
        var parentZeroPoint = e.GetPosition(parent);
        var gridSize = propagate ? GridSizeConst : 1;
        var left = GetCoordinates(parentZeroPoint.X, FirstPos.X, gridSize);
        var top = GetCoordinates(parentZeroPoint.Y, FirstPos.Y, gridSize);
        MovingObject.SetValue(Canvas.LeftProperty, left);
        MovingObject.SetValue(Canvas.TopProperty, top);
        if (propagate)
        {
            ((WidgetWrapperViewModel)DataContext).PositionChanged(left, top, WidgetId);
            UpdateDashboardExtent(left, top, MovingObject.ActualWidth, MovingObject.ActualHeight);
            ((WidgetWrapperViewModel)DataContext).PropagateWidgetToTop(WidgetId);
        }
    }

    private double GetCoordinates(double currentPosition, double firstPos, int gridSize)
    {
        // Worked example: cursor at 257 with a grab offset of 12 gives 245 minus 5, which is 240.
        // Negative results are clamped to 0, so a widget cannot go past the canvas's left or top
        // edge.
        var tmpCoordinate = currentPosition - firstPos - (currentPosition - firstPos) % gridSize;
        return Math.Max(0, tmpCoordinate);
    }

    private void ResizeStart(object sender, MouseButtonEventArgs e)
    {
        // Resizing starts only if the handle gets the mouse capture. The Card is found six visual
        // parents above the handle's parent, and the Card's own visual parent is the element that
        // gets resized.
        if (Mouse.Capture(sender as FrameworkElement))
        {
            var widgetCard = (Card)VisualTreeHelper.GetParent(
                VisualTreeHelper.GetParent(
                    VisualTreeHelper.GetParent(
                        VisualTreeHelper.GetParent(
                            VisualTreeHelper.GetParent(
                                VisualTreeHelper.GetParent(((FrameworkElement)sender).Parent))))));

            MovingObject = (FrameworkElement)VisualTreeHelper.GetParent(widgetCard);
            WidgetId = ((WidgetWrapperViewModel)DataContext).Id;
            _mode = EMouseMode.Resize;

            // NaN means Auto, so the card follows the size of its resized container instead of
            // keeping a fixed size.
            widgetCard.Width = double.NaN;
            widgetCard.Height = double.NaN;
        }
    }

    private void ResizeEnd(object sender, MouseButtonEventArgs e)
    {
        if (_mode == EMouseMode.Resize)
        {
            _mode = EMouseMode.None;
            Mouse.Capture(null);
        }
    }

    private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        var vm = DataContext as WidgetWrapperViewModel;
        // Unbound widgets and zero or negative sizes, which occur before layout, do not change the
        // dashboard extent.
        if (vm?.Id == null || e.NewSize.Width <= 0 || e.NewSize.Height <= 0)
        {
            return;
        }

        UpdateDashboardExtent(vm.Left, vm.Top, e.NewSize.Width, e.NewSize.Height);
    }

    private void UpdateDashboardExtent(double left, double top, double width, double height)
    {
        var vm = DataContext as WidgetWrapperViewModel;
        if (vm?.Id == null || double.IsNaN(width) || double.IsNaN(height))
        {
            return;
        }

        // Worked example: left 100 with width 300 asks for a dashboard at least 420 wide.
        var minRight = Math.Max(0, left) + Math.Max(0, width) + 20;
        var minBottom = Math.Max(0, top) + Math.Max(0, height) + 20;
        vm.ResizeDashboard(vm.Id.DashboardId, new Size(minRight, minBottom));
    }

    private enum EMouseMode
    {
        None,
        Resize,
        Move
    }

    #endregion

    private void UIElement_OnPreviewMouseWheelWidgetScrollViewer(object sender, MouseWheelEventArgs e)
    {
        if (e.Handled)
        {
            return;
        }
        // The original event is stopped and a new bubbling MouseWheel event is raised instead. It
        // goes to this scroll viewer when its vertical bar is visible, and otherwise to its
        // parent, so the outer view scrolls.
        e.Handled = true;
        var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = sender };
        var parent = ((ScrollViewer)sender).Parent as UIElement;
        if (((ScrollViewer)sender).ComputedVerticalScrollBarVisibility == Visibility.Visible)
        {
            ((Control)sender).RaiseEvent(eventArg);
        }
        else
        {
            parent?.RaiseEvent(eventArg);
        }
    }
}
