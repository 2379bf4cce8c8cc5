/*
 * Code-behind for the waveform view. It rounds Y-axis labels to four decimals. When a grid row
 * edit ends with a row selected, it commits and refreshes the grid and then hands that row to the
 * view model's focus-lost command.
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
/// Interaction logic for FocalSystemWaveformModeView.xaml
/// </summary>
public partial class FocalSystemWaveformModeView
{
    public FocalSystemWaveformModeView()
    {
        InitializeComponent();
        // For example, 0.123456 is labelled 0.1235, formatted for the current culture.
        AxisY.LabelFormatter = val => Math.Round(val, 4).ToString(CultureInfo.CurrentCulture);
    }

    private void UIElement_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        Thread.Sleep(500);
    }

    private void DataGridPlot_OnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
    {
        // The handler is detached while CommitEdit runs so the commit does not re-enter it, then
        // reattached; with no selection, the command is not run.
        if (DataGridPlot.SelectedItem != null)
        {
            ((DataGrid)sender).RowEditEnding -= DataGridPlot_OnRowEditEnding;
            ((DataGrid)sender).CommitEdit();
            ((DataGrid)sender).Items.Refresh();
            ((DataGrid)sender!).RowEditEnding += DataGridPlot_OnRowEditEnding;
        }
        else
        {
            return;
        }
        ((FocalSystemWaveformModeViewModel)DataContext).DataGridFocusLostCommand.Execute((FocalWaveformDataRow)DataGridPlot.SelectedItem);
    }
}
