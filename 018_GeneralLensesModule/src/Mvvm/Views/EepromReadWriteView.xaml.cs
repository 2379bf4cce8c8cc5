/*
 * Code-behind for a view with a byte-editing data grid. It rewrites each edited cell into a number
 * string, and it briefly blocks the first two visibility notifications of each element.
 */
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace GeneralLensesModule.Mvvm.Views
{
    public partial class EepromReadWriteView : UserControl
    {
        // to bypass the issue with two calls to the visibility changed event, use a dictionary
        private readonly System.Collections.Generic.Dictionary<int, int> _alreadyCalled =
            new System.Collections.Generic.Dictionary<int, int>();

        public EepromReadWriteView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the edited text while the edit is ending, before the grid takes the value.
        /// </summary>
        private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            ((TextBox) e.EditingElement).Text = ConvertToHexadecimal(((TextBox) e.EditingElement).Text);
        }

        /// <summary>
        /// Drops a "0x" or "0X" prefix, keeps the first two hex digits and returns their decimal
        /// value: "0x1F" gives "31" and "ABC" gives "171". Input that fails to parse, including an
        /// empty string, comes back unchanged.
        /// </summary>
        private string ConvertToHexadecimal(string input)
        {
            try
            {
                var bytesString = input;
                if (input.Length > 1)
                {
                    if (input[1].Equals('x') || input[1].Equals('X'))
                    {
                        bytesString = input.Split(input[1])[1];
                    }
                }

                if (bytesString.Length > 2)
                {
                    bytesString = bytesString.Substring(0, 2);
                }

                var asInt = int.Parse(bytesString, NumberStyles.HexNumber);

                return asInt.ToString();
            }
            catch
            {
                return input;
            }
        }

        private void UIElement_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Counts are keyed by the sender's hash code. Only the first two notifications for a
            // key sleep 500 ms, and they sleep on the UI thread.
            if (!_alreadyCalled.ContainsKey(sender.GetHashCode()))
            {
                _alreadyCalled.Add(sender.GetHashCode(), 1);
            }
            else
            {
                _alreadyCalled[sender.GetHashCode()] += 1;
            }

            if (_alreadyCalled[sender.GetHashCode()] < 3)
                Thread.Sleep(500); // It gives the measurement time to draw itself
        }
    }
}
