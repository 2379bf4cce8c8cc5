/*
 * Shows a bound element only when its value is an EthernetCameraDeviceDetailDto and collapses it
 * otherwise; conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using EvmeVo.Dtos;

namespace BelnoVia.Resources
{
    public class CameraEthernetItemToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed rather than Hidden, so any other item, or null, takes no layout space.
            return value is EthernetCameraDeviceDetailDto ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
