/*
 * Code-behind for a log view that fills its data grid with a fixed list of log entries built in
 * code. The constructor loads the XAML first and then assigns that list as the grid's items
 * source.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BelnoVia.Dto;

namespace BelnoVia.Mvvm.Views
{
    /// <summary>
    ///     Interaction logic for LogView.xaml.
    /// </summary>
    public partial class LogView
    {
        public LogView()
        {
            InitializeComponent();
            // InitializeComponent must run before this line, because the grid field is only set
            // once the markup is loaded.
            DataGridLogView.ItemsSource = LoadCollectionData();
        }

        private void ButtonsDebugChip_OnClick(object sender, RoutedEventArgs e)
        {
            
        }

        private void ButtonsCriticalChip_OnClick(object sender, RoutedEventArgs e)
        {
            
        }

        private void ButtonsErrorChip_OnClick(object sender, RoutedEventArgs e)
        {
            
        }

        private void ButtonsTodayChip_OnClick(object sender, RoutedEventArgs e)
        {
            
        }

        private void ButtonsCriticalChip_OnDeleteClick(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Returns a new list on each call, holding one Debug, one Information and one Error entry,
        /// all with the same timestamp and source.
        /// </summary>
        private static IEnumerable<LogViewItemDto> LoadCollectionData()
        {
            return new List<LogViewItemDto>
            {
                new LogViewItemDto(new DateTime(2018,12,30,23,59,59), "Debug", "MainClass", "Aplication is started"),
                new LogViewItemDto(new DateTime(2018, 12, 30, 23, 59, 59), "Information", "MainClass", "Aplication is initialized"),
                new LogViewItemDto(new DateTime(2018, 12, 30, 23, 59, 59), "Error", "MainClass", "Aplication is closed")
            };
        }
    }
}
