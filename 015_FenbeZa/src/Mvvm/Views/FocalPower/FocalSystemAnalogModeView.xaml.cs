/*
 * Code-behind for the analog-mode view. It formats the Y axis labels, and when a grid row edit
 * ends it commits and refreshes the grid, then passes the selected row to the view model's
 * command.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using FenbeZa.Mvvm.ViewModels.FocalPower;
using GeneralLensesModule.Dtos;

namespace FenbeZa.Mvvm.Views.FocalPower;

/// <summary>
/// Interaction logic for FocalSystemAnalogModeView.xaml
/// </summary>
public partial class FocalSystemAnalogModeView : UserControl
{
    public FocalSystemAnalogModeView()
    {
        InitializeComponent();

        // Rounds each tick value to four decimals, so 1.234567 shows as 1.2346, with the decimal
        // separator taken from the current culture.
        AxisY.LabelFormatter = val => Math.Round(val, 4).ToString(CultureInfo.CurrentCulture);
    }

    private void UIElement_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Blocks the UI thread for half a second on every visibility change.
        Thread.Sleep(500);
    }

    private void DataGridPlot_OnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
    {
        // CommitEdit raises RowEditEnding again, so the handler detaches itself around the commit
        // to avoid re-entering itself; with no selected row it returns before reaching the
        // command.
        if (DataGridPlot.SelectedItem != null)
        {
            ((DataGrid)sender).RowEditEnding -= DataGridPlot_OnRowEditEnding;

            ((DataGrid)sender).CommitEdit();
            ((DataGrid)sender).Items.Refresh();

            ((DataGrid)sender).RowEditEnding += DataGridPlot_OnRowEditEnding;

        }
        else return;


        var dataContext = (FocalSystemAnalogModeViewModel)DataContext;
        var item = (FocalAnalogDataRow)DataGridPlot.SelectedItem;
        dataContext.DataGridFocusLostCommand.Execute(item);
    }
}
