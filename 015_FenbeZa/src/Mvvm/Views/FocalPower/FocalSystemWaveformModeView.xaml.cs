/*
 * Code-behind for the waveform-mode view. It formats the chart's Y-axis labels and, when a grid
 * row edit ends, commits the edit and sends the edited row to the view model's focus-lost command.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using FenbeZa.Dto;
using FenbeZa.Mvvm.ViewModels.FocalPower;
using System.Globalization;
using LiveCharts;
using LiveCharts.Defaults;

namespace FenbeZa.Mvvm.Views.FocalPower
{
    public partial class FocalSystemWaveformModeView
    {
        public FocalSystemWaveformModeView()
        {
            InitializeComponent();

            // Y labels are rounded to four decimals in invariant culture, so 1.234567 shows as
            // "1.2346" whatever the user's locale.
            AxisY.LabelFormatter = val => Math.Round(val, 4).ToString(CultureInfo.InvariantCulture);
        }

        private void UIElement_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Blocks the UI thread for half a second each time visibility changes.
            Thread.Sleep(500);
        }

        /// <summary>
        /// The handler is detached around CommitEdit because committing ends the row edit and would
        /// raise this event again. After the refresh it is attached again.
        /// </summary>
        private void DataGridPlot_OnRowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // Without a selected row there is nothing to commit or send, so the edit ends
            // normally.
            if (DataGridPlot.SelectedItem == null)
            {
                return;
            }

            ((DataGrid) sender).RowEditEnding -= DataGridPlot_OnRowEditEnding;
            ((DataGrid) sender).CommitEdit();
            ((DataGrid) sender).Items.Refresh();
            ((DataGrid) sender).RowEditEnding += DataGridPlot_OnRowEditEnding;

            ((FocalSystemWaveformModeViewModel) DataContext).DataGridFocusLostCommand.Execute(
                (FocalWaveformDataRow) DataGridPlot.SelectedItem);
        }
    }
}
