/*
 * Code-behind for the dashboard tabs: dashboard actions select the clicked tab and then run view
 * model commands, and the scroll position is saved one second after scrolling stops. Wheel
 * scrolling is blocked over widgets that ask for it, and the tab control is kept on the view
 * model's selected dashboard index.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using BelnoVia.Dto;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Utils;
using LorsaLix.Ui;

namespace BelnoVia.Mvvm.Views;

public partial class WorkspaceContainerView : UserControl
{
    private DispatcherTimer timer = new DispatcherTimer();
    /// <summary>
    /// Set while this code changes SelectedIndex, so the resulting SelectionChanged event is
    /// ignored.
    /// </summary>
    private bool _isSynchronizingSelection;
    private double _scrollHorizontal;
    private double _scrollVertical;

    public WorkspaceContainerView()
    {
        InitializeComponent();

        timer.Interval = TimeSpan.FromMilliseconds(1000);
        timer.Tick += Timer_Tick;
    }

    private void DeleteDashboard_OnClick(object sender, RoutedEventArgs e)
    {
        DeleteTab(sender);
    }

    private void DeleteTab(object sender)
    {
        // The clicked dashboard comes from the DataContext of the context menu item or of the
        // tab's button.
        var deletingItem = IsFiredFromContextMenu(sender);
        // idx0 remembers the selected tab to restore afterwards, or -1 when the tab being deleted
        // is itself selected.
        var idx0 = SaveActualSelectedDashboardIndex(deletingItem);
        WorkspaceTabControl.SelectedItem = deletingItem;

        // Removing a tab before the remembered one shifts it left; e.g. tab 3 selected and tab 1
        // deleted gives idx0 = 2.
        if (WorkspaceTabControl.SelectedIndex < idx0)
        {
            idx0--;
        }

        var i = ((WorkspaceContainerViewModel)DataContext).SelectedDashboardIndex;

        var matches = ((WorkspaceContainerViewModel)DataContext).DashboardList
            .Select((dashboard, idx) => new { dashboard, idx })
            .FirstOrDefault(x => x.dashboard.Id == deletingItem.Id);
        // Position in DashboardList matched by Id, or -1 if none matches; the remove command takes
        // no parameter, so its target is set through SelectedDashboardIndex first.
        var deletingItemIndex = matches?.idx ?? -1;
        ((WorkspaceContainerViewModel)DataContext).SelectedDashboardIndex = deletingItemIndex;

        ((WorkspaceContainerViewModel)DataContext).RemoveDashboardCommand.Execute(null);
        ((WorkspaceContainerViewModel)DataContext).SelectedDashboardIndex = i - 1;

        // When the deleted tab was the selected one, no index is restored and the selection stays
        // as the view model left it.
        if (idx0 != -1)
        {
            WorkspaceTabControl.SelectedIndex = idx0;
        }
    }

    private int SaveActualSelectedDashboardIndex(DashboardModel deletingItem)
    {
        return WorkspaceTabControl.SelectedItem != deletingItem ? WorkspaceTabControl.SelectedIndex : -1;
    }

    private static DashboardModel IsFiredFromContextMenu(object sender)
    {
        return sender is MenuItem ? ((MenuItem)sender).DataContext as DashboardModel : ((Button)sender).DataContext as DashboardModel;
    }

    private void RenameDashboard_OnClick(object sender, RoutedEventArgs e)
    {
        SelectDashboardToWorkWith(sender);
        ((WorkspaceContainerViewModel)DataContext).RenameDashboard.Execute(null);
    }

    private void DuplicateDashboard_OnClick(object sender, RoutedEventArgs e)
    {
        SelectDashboardToWorkWith(sender);
        ((WorkspaceContainerViewModel)DataContext).DuplicateDashboard.Execute(null);
    }

    /// <summary>
    /// The rename and duplicate commands get a null parameter, so the clicked dashboard is made the
    /// selected tab before they run.
    /// </summary>
    private void SelectDashboardToWorkWith(object sender)
    {
        var menuItem = ((MenuItem)sender);
        var selectedItem = menuItem.DataContext as DashboardModel;
        WorkspaceTabControl.SelectedItem = selectedItem;
    }




    private void ScrollViewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        var scroll = (ScrollViewer)sender;

        // Only a real change of either offset restarts the one-second wait; e.g. scroll changes at
        // 0.0, 0.4 and 0.9 s save once, at about 1.9 s.
        if (Math.Abs(_scrollHorizontal - scroll.HorizontalOffset) > 0 || Math.Abs(_scrollVertical - scroll.VerticalOffset) > 0)
        {
            _scrollHorizontal = scroll.HorizontalOffset;
            _scrollVertical = scroll.VerticalOffset;
            if (timer.IsEnabled)
            {
                timer.Stop();
            }

            timer.Start();
        }
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
        timer.Stop();
        ((WorkspaceContainerViewModel)DataContext).SaveScrollPosition(_scrollHorizontal, _scrollVertical);
    }



    private void UIElement_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var workspaceContainerViewModel = (WorkspaceContainerViewModel)DataContext;
        var parentScrollingDisabled = false;
        // SelectedDashboardIndex must be a valid index into DashboardList; where widget hit areas
        // overlap, the last widget in the list decides.
        foreach (var widget in workspaceContainerViewModel.DashboardList[workspaceContainerViewModel.SelectedDashboardIndex].WidgetsList)
        {
            var test = e.MouseDevice.GetPosition(widget.Ui);
            // The hit area reaches 10 px past each side and 5 px past the top and bottom; e.g. a
            // 200 by 100 widget accepts X from -10 to below 210.
            if (test.X >= -10 && test.Y >= -5 && test.X < widget.Ui.ActualWidth + 10 && test.Y < widget.Ui.ActualHeight + 5)
            {
                parentScrollingDisabled = widget.Id.ParentScrollingDisabled;
            }
        }

        if (parentScrollingDisabled)
        {
            // Marking the preview event handled stops the wheel event from reaching the scroll
            // viewer.
            e.Handled = true;
        }
    }

    private void WorkspaceTabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_isSynchronizingSelection || DataContext is not WorkspaceContainerViewModel viewModel)
        {
            return;
        }

        if (viewModel.SelectedDashboardIndex < 0 || viewModel.SelectedDashboardIndex >= WorkspaceTabControl.Items.Count)
        {
            return;
        }

        if (WorkspaceTabControl.SelectedIndex == viewModel.SelectedDashboardIndex)
        {
            return;
        }

        _isSynchronizingSelection = true;

        try
        {
            WorkspaceTabControl.SelectedIndex = viewModel.SelectedDashboardIndex;
        }
        finally
        {
            _isSynchronizingSelection = false;
        }
    }
}
